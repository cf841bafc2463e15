/*
 * Slides this object between the waypoints of a child DOTweenPath. Start tweens it to the first
 * point in half a second, then "pass" moves one waypoint forward and "shot" one back, each over
 * one second. currentScreen tracks the waypoint index and stays between 0 and Count minus 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MainMenuManager : ScreenManager
{
    private DOTweenPath doTweenPath; 
	private Rewired.Player rewiredPlayer;

    private int currentScreen;
	
	void Start ()
	{
		rewiredPlayer = Rewired.ReInput.players.GetPlayer(0);
		doTweenPath = GetComponentInChildren<DOTweenPath>();

		Sequence s = DOTween.Sequence();
		s.Append(transform.DOLocalMove(doTweenPath.wps[0], 0.5f));
	}
	
	void Update ()
	{
		if (rewiredPlayer.GetButtonDown("pass"))
        {
			// At the last waypoint, for example index 2 of 3, the press is ignored, and returning
			// here also skips the "shot" check for this frame.
			if(currentScreen + 1 >= doTweenPath.wps.Count)
				return;

			int newDestiny = currentScreen + 1;

			Sequence s = DOTween.Sequence();
			s.Append(transform.DOLocalMove(doTweenPath.wps[newDestiny], 1));

			if (currentScreen < doTweenPath.wps.Count -1)
            {
				currentScreen++;
            }
        }

        if (rewiredPlayer.GetButtonDown("shot"))
        {
			if(currentScreen -1 < 0)
				return;

			int newDestiny = currentScreen - 1;

			Sequence s = DOTween.Sequence();
			s.Append(transform.DOLocalMove(doTweenPath.wps[newDestiny], 1));

			if (currentScreen > 0)
            {
                currentScreen--;
            }
		}
    }
}
