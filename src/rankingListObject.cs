/*
 * Groups the UI references of one row in a country ranking list: place, flag, name, games,
 * results, points and a highlight object.
 */
using UnityEngine;
using UnityEngine.UI;

public class rankingListObject : MonoBehaviour {

    public int CountryID;
    public Text place;
    public RawImage CountryFlag;
    public Text CountryName;
    public Text Games;
    public Text Win;
    public Text Draw;
    public Text Lose;
    public GameObject highlight;
    public Text CountryPoints;

}
