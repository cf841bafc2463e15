using UnityEngine;

public class setTeamForMenu : MonoBehaviour
{

    public int Team = 0;

    // Start is called before the first frame update
    void Start()
    {
        // Runs in Start, after every Awake, and applies Team using player index 0.
        this.transform.GetComponent<GamePlayer>().SetTeam(Team, 0, true);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
