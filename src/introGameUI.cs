/*
 * Fills the pre-match intro screen from the shared matchData: both teams' flags and short names,
 * the cup title in international cup mode, and two animated Spine coaches. Start runs as a
 * coroutine. It selects the continue button and sets the title first, waits briefly before reading
 * team data, and creates the home coach. It then waits one second, creates the away coach, and
 * only then fills in both coach names.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using Spine.Unity;

public class introGameUI : MonoBehaviour
{
    public delegate void endAction();

    public controllersManager controlMan;

    public buttonMenu buttonContinue;

    public RawImage flagHome;
	public RawImage flagAway;
	public Text nameHome;
	public Text nameAway;
	public Text DTHomeName;
	public Text DTAwayName;
	public RectTransform DTPositionAndScaleP1;
	public RectTransform DTPositionAndScaleP2;
	public RectTransform DTParent;
	public Text friendlyMatchTitle;
	public Text intCupTitle;

	public IEnumerator Start ()
	{
		buttonContinue.select();

		SetGameModeText();

		yield return new WaitForSeconds(0.001f);

		flagHome.texture = Singleton<matchData>.Instance.homeTeam.country.bandera;
		flagAway.texture = Singleton<matchData>.Instance.awayTeam.country.bandera;
		nameHome.text = Singleton<matchData>.Instance.homeTeam.country.shortName;
		nameAway.text = Singleton<matchData>.Instance.awayTeam.country.shortName;
		
		var homeDT = Singleton<matchData>.Instance.homeTeam.country.DT;
		var awayDT = Singleton<matchData>.Instance.awayTeam.country.DT;

		//Create Spine Object
		var DT = SkeletonGraphic.NewSkeletonGraphicGameObject(homeDT.DTSkeleton, DTParent);
		// Loops a random animation; the integer Random.Range excludes the upper bound, so any
		// index is valid as long as Animations is not empty.
		DT.AnimationState.SetAnimation(0, homeDT.Animations[ Random.Range(0, homeDT.Animations.Length) ], true);
		DT.Skeleton.SetSkin(homeDT.Skin);
		DT.Skeleton.SetSlotsToSetupPose();

		DT.transform.localPosition = DTPositionAndScaleP1.localPosition;
		DT.transform.localScale = DTPositionAndScaleP1.localScale;
		// Moves the coach to child slot 4 of DTParent, which sets its draw order among the other
		// children there.
		DT.transform.SetSiblingIndex(4);

		yield return new WaitForSeconds(1f);

		var DT2 = SkeletonGraphic.NewSkeletonGraphicGameObject(awayDT.DTSkeleton, DTParent);
		DT2.AnimationState.SetAnimation(0, awayDT.Animations[ Random.Range(0, awayDT.Animations.Length) ], true);
		DT2.Skeleton.SetSkin(awayDT.Skin);
		DT2.Skeleton.SetSlotsToSetupPose();
		
		DT2.transform.localPosition = DTPositionAndScaleP2.localPosition;
		DT2.transform.localScale = DTPositionAndScaleP2.localScale;
		DT2.transform.SetSiblingIndex(4);

		DTHomeName.text = homeDT.DTName;
		DTAwayName.text = awayDT.DTName;
	}

	private void SetGameModeText(){
		if(Singleton<matchData>.Instance.gameMode == matchData.GameMode.intCup){
			// Both titles must be assigned for the swap; otherwise the default titles stay as they
			// are.
			if(friendlyMatchTitle != null && intCupTitle != null){
				friendlyMatchTitle.gameObject.SetActive(false);
				intCupTitle.gameObject.SetActive(true);
			}
		}
	}
}
