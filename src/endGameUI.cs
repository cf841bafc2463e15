/*
 * Shows the end-of-match screen. Start copies flags, names, scores and per-team stats from the
 * matchData, SimpleGameManager and GameStats singletons, and spawns an animated Spine figure for
 * each team's DT. Update lets any connected Rewired player move a two-button selection and confirm
 * it, which fires the matching callback from setCallbacks and destroys the screen. Other code can
 * hide the rematch option, add penalty scores or show the world cup banner.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;



public class endGameUI : MonoBehaviour {

  public controllersManager controlMan;

  public delegate void endAction();
  public endAction continueAction;
  public endAction endGameAction;

  public buttonMenu buttonContinue;
  public buttonMenu buttonEnd;
  public int selected;

  public RawImage flagHome;
  public RawImage flagAway;
  public Text scoreHome;
  public Text scoreAway;
  public Text nameHome;
  public Text nameAway;
  public Text penaltiesHome;
  public Text penaltiesAway;
  public Text DTHomeName;
  public Text DTAwayName;

  [Header("Stats")]
  public Text PassesHome;
  public Text PassesAway;
  public Text ShotsHome;
  public Text ShotsAway;
  public Text TacklesHome;
  public Text TacklesAway;
  public Text CornersHome;
  public Text CornersAway;

  public Transform DTParent;
  public Transform DTPositionAndScaleP1;
  public Transform DTPositionAndScaleP2;

  /// <summary>
  /// When true, the continue option can be neither selected nor confirmed.
  /// </summary>
  public bool ContinueDesactivated;

  public GameObject YouWinWorldCup;

  /// <summary>
  /// Seconds counted since Start; input is ignored until this reaches inputDelay.
  /// </summary>
  private float inputDelayCounter = 0f;
  public float inputDelay = 0.7f;

  public void setCallbacks(endAction continueActionParam, endAction endGameActionParam) {
    continueAction = continueActionParam;
    endGameAction = endGameActionParam;
  }

  // Use this for initialization
  void Start () {
    inputDelayCounter = 0;


    flagHome.texture = Singleton<matchData>.Instance.homeTeam.country.bandera;
    flagAway.texture = Singleton<matchData>.Instance.awayTeam.country.bandera;
    // Score index 1 feeds the home label and index 0 the away label, while the stats below use
    // index 0 for home.
    scoreHome.text = SimpleGameManager.Instance.Score[1].ToString();
    scoreAway.text = SimpleGameManager.Instance.Score[0].ToString();
    nameHome.text = Singleton<matchData>.Instance.homeTeam.country.shortName;
    nameAway.text = Singleton<matchData>.Instance.awayTeam.country.shortName;

    PassesHome.text = GameStats.Instance.Passes[0].ToString();
    PassesAway.text = GameStats.Instance.Passes[1].ToString();
    ShotsHome.text = GameStats.Instance.Shots[0].ToString();
    ShotsAway.text = GameStats.Instance.Shots[1].ToString();
    TacklesHome.text = GameStats.Instance.Tackles[0].ToString();
    TacklesAway.text = GameStats.Instance.Tackles[1].ToString();
    CornersHome.text = GameStats.Instance.Corners[0].ToString();
    CornersAway.text = GameStats.Instance.Corners[1].ToString();

    ScriptableDT homeDT = Singleton<matchData>.Instance.homeTeam.country.DT;
    ScriptableDT awayDT = Singleton<matchData>.Instance.awayTeam.country.DT;

    DTHomeName.text = homeDT.DTName;
    DTAwayName.text = awayDT.DTName;


    SkeletonGraphic dtLocalGraphic = SkeletonGraphic.NewSkeletonGraphicGameObject(homeDT.DTSkeleton, DTParent);
    // Random.Range with int bounds excludes the upper bound, so any of the DT's animations can be
    // picked; it loops on track 0.
    dtLocalGraphic.AnimationState.SetAnimation(0, homeDT.Animations[Random.Range(0, homeDT.Animations.Length)], true);
    dtLocalGraphic.Skeleton.SetSkin(homeDT.Skin);
    // Called after SetSkin so the slots show the new skin's attachments.
    dtLocalGraphic.Skeleton.SetSlotsToSetupPose();
    dtLocalGraphic.transform.localPosition = DTPositionAndScaleP1.localPosition;
    dtLocalGraphic.transform.localScale = DTPositionAndScaleP1.localScale;
    dtLocalGraphic.transform.SetSiblingIndex(1); // retrasamos su layoout

    //Away DT
    SkeletonGraphic dtAwayGraphic = SkeletonGraphic.NewSkeletonGraphicGameObject(awayDT.DTSkeleton, DTParent);
    dtAwayGraphic.AnimationState.SetAnimation(0, awayDT.Animations[Random.Range(0, awayDT.Animations.Length)], true);
    dtAwayGraphic.Skeleton.SetSkin(awayDT.Skin);
    dtAwayGraphic.Skeleton.SetSlotsToSetupPose();
    dtAwayGraphic.transform.localPosition = DTPositionAndScaleP2.localPosition;
    dtAwayGraphic.transform.localScale = DTPositionAndScaleP2.localScale;
    // Both figures are moved to sibling index 1 in turn, so the away figure ends at 1 and the home
    // figure at 2; in UI order, home is drawn over away.
    dtAwayGraphic.transform.SetSiblingIndex(1); // retrasamos su layoout

  }

  // Update is called once per frame
  void Update () {
    // Counts frame time until inputDelay (0.7 s by default) has passed; every frame before that
    // returns early.
    if (inputDelayCounter < inputDelay)
    {
      inputDelayCounter += Time.deltaTime;
      return;
    }
      // No input is read while the controllers manager reports it is showing an applet.
      if (controlMan != null && !controlMan.showingApplet)
    {
      for (int i = 0; i < controlMan.connectedCount; i++)
      {
        Rewired.Player player = Rewired.ReInput.players.GetPlayer(i);

        if(player.GetButtonDown("UILeft")||player.GetButtonDown("UIUp"))
        {
          // With continue disabled, left or up does nothing, and the same player's press is then
          // checked against right and select. When the move does happen, the continue statement
          // skips those checks for this player.
          if (!ContinueDesactivated)
          {
            EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, string.Empty, 0f, null));
            buttonContinue.select();
            buttonEnd.active();
            selected = 0;
            continue;
          }
        }
        // Right or down always moves to the end button, even when it is already selected, and
        // fires UINext again.
        if(player.GetButtonDown("UIRight")||player.GetButtonDown("UIDown"))
        {
          EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, string.Empty, 0f, null));
          buttonEnd.select();
          buttonContinue.active();
          selected = 1;

        }
        else if(player.GetButtonDown("Select"))
        {
          EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, string.Empty, 0f, null));
          // Select always fires UISelect, but when selected is 0 and continue is disabled, nothing
          // else happens.
          if (selected==0 && !ContinueDesactivated)
          {
            if (continueAction != null)
            {
              continueAction();
            }
            Destroy(gameObject);
          }
          else if(selected == 1)
          {
            if (endGameAction != null)
            {
              endGameAction();
            }
            Destroy(gameObject);
          }
        }
      }
    }

  }

  /// <summary>
  /// Shows shootout scores in parentheses, so 4 and 3 become "(4)" and "(3)".
  /// </summary>
  internal void setPenalties(int homeScore, int awayScore)
  {
    penaltiesHome.text = "(" + homeScore.ToString() + ")";
    penaltiesAway.text = "(" + awayScore.ToString() + ")";
  }
	/// <summary>
	/// Hides the continue button and forces the selection to end. The flag set here stops Update
	/// from moving back to continue or confirming it.
	/// </summary>
	public void QuitRematchButton()
	{
		buttonContinue.gameObject.SetActive (false);
		buttonContinue.active();
		buttonEnd.select();
		selected = 1;
    ContinueDesactivated = true;
	}

  /// <summary>
  /// Reverses QuitRematchButton: shows continue again and selects it.
  /// </summary>
  internal void PutRematchButton()
  {
    buttonContinue.gameObject.SetActive(true);
    buttonContinue.select();
    buttonEnd.active();
    selected = 0;
    ContinueDesactivated = false;
  }

  public void ShowYouWinWorldCup()
  {
    YouWinWorldCup.SetActive(true);
  }

}
