/*
 * On start, fills the stats panel from saved preferences, giving a one-time 1000-coin grant while
 * the FirstTimeCoins flag is still 0, then showing the saved win, lose, draw and coin counts.
 */
using UnityEngine;
using UnityEngine.UI;

public class userStats : MonoBehaviour {
    public Text userName;
    public Text win;
    public Text lose;
    public Text draw;
    public Text coins;
    public RawImage avatar;
	public GameObject noConnectionMsg;
	public void Start()
	{

        if (Singleton<PrefsContainer>.Instance.GetInt("FirstTimeCoins") == 0)
        {
            // Setting the flag to 1 makes later starts skip the grant; e.g. 250 saved coins become
            // 1250 the first time only.
            Singleton<PrefsContainer>.Instance.SetInt("FirstTimeCoins", 1);
            int currentCoins = Singleton<PrefsContainer>.Instance.GetInt("Coins");
            currentCoins += 1000;
            Singleton<PrefsContainer>.Instance.SetInt("Coins", currentCoins,true);
        }
        win.text=Singleton<PrefsContainer>.Instance.GetInt("Score_Win").ToString();
        lose.text = Singleton<PrefsContainer>.Instance.GetInt("Score_Lose").ToString();
        draw.text = Singleton<PrefsContainer>.Instance.GetInt("Score_Draw").ToString();
        coins.text = Singleton<PrefsContainer>.Instance.GetInt("Coins").ToString();        
	}
}
