/*
 * Fills the match header's flags and short country names from the matchData singleton each time
 * this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlagSetter : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Children are read by index: 0 and 1 take the home and away flag textures, and 3 and 4 take
    /// the short names; child 2 is untouched. A side whose country is null keeps whatever it showed
    /// before.
    /// </summary>
    private void OnEnable()
    {
        if (Singleton<matchData>.Instance.homeTeam.country != null)
        {
            transform.GetChild(0).GetComponent<RawImage>().texture = Singleton<matchData>.Instance.homeTeam.country.bandera;
            transform.GetChild(3).GetComponent<Text>().text = Singleton<matchData>.Instance.homeTeam.country.shortName;
        }
        if (Singleton<matchData>.Instance.awayTeam.country != null)
        {
            transform.GetChild(1).GetComponent<RawImage>().texture = Singleton<matchData>.Instance.awayTeam.country.bandera;
            transform.GetChild(4).GetComponent<Text>().text = Singleton<matchData>.Instance.awayTeam.country.shortName;
        }
    }
}
