/*
 * Once at start, sets the match-type label to the localized text for the current game mode. Quick
 * match, international cup and world ranking have entries; any other mode leaves the label's
 * existing text.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class MatchSetter : MonoBehaviour {

	public Text matchType;

	// Use this for initialization
	void Start () {
		
		LanguageManager lm = LanguageManager.Instance;

		if (matchData.Instance.gameMode == matchData.GameMode.quickMatch){
			matchType.text = lm.GetTextValue ("InGame/Quick Match Mode");
		} else if (matchData.Instance.gameMode == matchData.GameMode.intCup){
			matchType.text = lm.GetTextValue ("InGame/International Cup Mode");
		} else if (matchData.Instance.gameMode == matchData.GameMode.wRanking){
			matchType.text = lm.GetTextValue ("InGame/World Ranking Mode");
		}
		
	}
}
