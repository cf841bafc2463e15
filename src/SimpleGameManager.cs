/*
 * Runs one match scene as a singleton Unity component: it finds the court markers and ball, builds
 * both teams from formation prefabs, hands human controllers to players, and drives the match
 * through a GameManagerState state machine. Startup runs in order: Awake sets the static instance
 * and counts human slots; Start picks the half length and then calls Wake, which fills match
 * defaults, allocates the player and input arrays, and enters the first state. During play,
 * states, players and the ball call back into this class for set pieces, switching control,
 * tackles, goals and difficulty. The shared state they rely on is the players[team][slot] array,
 * the four gameInput slots, the ball and the current state. Goals and set-piece rules go through
 * the single-player or multiplayer solver chosen in Start or SetSolver.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
using Rewired;

/// <summary>
/// MonoBehaviour whose static Instance is set in Awake and cleared in OnDestroy or destroyInstance.
/// Start must finish Wake before any state or player uses players, gameInput or stateMachine.
/// Outside the tutorial, the first pass through the Delay state leads to Intro.
/// </summary>
[System.Serializable]
public class SimpleGameManager : MonoBehaviour
{
	#region States

	#region Properties

	#region Debug

	/// <summary>
	/// Objects shown only in tutorial mode; Awake destroys them when tutorial is false.
	/// </summary>
	public GameObject[] tutorialStaff;
	/// <summary>
	/// Objects that Awake activates only outside tutorial mode; they are never destroyed.
	/// </summary>
	public GameObject[] notTutorialStaff;
	public bool debugMode;
	public bool tutorial;
	public bool injured;
	public bool goalkeeperPenalty;
	public bool GoToPenalties;
	public bool isMultiplayer;
	public bool cancelTeam2Speed;
	/// <summary>
	/// Read only in Wake, when match setup has no home country or the tutorial is running; it
	/// decides whether input slot 0 is given the home team.
	/// </summary>
	public bool p1Human = true;
	/// <summary>
	/// Used in the same Wake fallback to decide whether input slot 1 is given the away team.
	/// </summary>
	public bool p2Human = true;
	public bool iaManagerDefense = true;
	public bool foulEnable = true;
	public bool onlyPenalty = true;
	public bool switchToOtherPlayer = true;
	public bool canDodgeGoalKeeper = true;
	public bool canHitGoalkeeper = true;
	/// <summary>
	/// When false, Start replaces totalTime with a value taken from the match duration chosen in
	/// setup.
	/// </summary>
	public bool customTime = true;

	#region GamePlay
	//Played time of a half
	public float totalTime = 60f;
	//Time added when the match goes to extra time
	public float extraTime = 540f;
	//The total time used to define the end of the game.
	private float finalTime = 2700f;
	//int array that denote the different stages of game states 0 = anytime, 1 = second time, 2 = extra time, 3 = penalties
	public int [] endTime = new int[4] { 2700, 5400, 6300, 7200 };
	//Tells the inital number of players
	public int maxPlayer = 7;
	//The time before be able to switch the player to defend
	private float looseTime = 0.4f;
	//Time before used to know if the Loose inputs is active
	public float looseToDefenseInputTime = 1f;
	//the distance to determine when to directly shoot at the ball when receiving it
	public float sqrBallSpeedToDirectShoot = 30f;
	//the distance with the ball to determine when a player will stell the ball when walking
	public float walkStealSqrDistance = 0.4f;
	public float playerBrakeMaxSpeedPreKick = 0.1f;
	public float playerBrakeMaxSpeedKick = 0.1f;
	public float playerBrakeOnLand = 0.1f;
	//Time used to reset the auto release
	public float autoReleaseTime = 5f;
	//Time used to know if the auto release is acting HARD
	public float autoReleaseLongTime = 15f;
	//Value tha represent the distance that needs to be close to the ball to move them
	public float IAStopMovement = 0.045f;
	//Timer to animate the IDLE animation 
	public float animationIdleVariationTimer = .1f;
	//Timer to animate the Run animation
	public float animationRunVariationTimer = 1f;
	#endregion

	#region ShootingAreas
	//Tells if debug shooting areas
	public bool debugShootingAreas;
	//Array that has the horizontal divisions of the shooting areas
	public float[] shootingAreaDivisions;
	#endregion

	#region RunningBar
	//Tells the color when the running bar his Empty
	public Color RunningBarEmptyColor = Color.red;
	//Tells the color when the running bar his Full
	public Color RunningBarFullColor = Color.cyan;
	#endregion

	#region CourtAreas
	//Game areas for penalty shots for team 1
	public GameObject areaCollider1;
	//Game areas for penalty shots for team 2
	public GameObject areaCollider2;
	#endregion

	#endregion

	#region GameEvents
	//GameEventManager class that saves all the initialize info for the global game events
	private GameEventManager gameEventManager;
	#endregion

	#region Tutorial
	//Prefab that handles the player positioning for the first tutorial level
	public GameObject penaltyTutorial;
	//Boolean used to determine if is the first time having a penalty
	private bool firstPenaltyTutorial = false;
	//Prefab used to display the distance for a free kick
	public GameObject freeKickDistance;
	//Boolean used to show if the player have the penalty tutorial
	[SerializeField]
	public bool showingPenaltyTutorial;
	#endregion

	#region Multiplayer
	//IgameSolver interface
	public IGameSolver gameSolver;
	//Solver that handles all the multiplayer info on the non-authority game instance clients
	private Game_MultiplayerNonAuthoritySolver multiplayerNonAuthoritySolver;
	//Solver that handles all the multiplayer info on the authority game instance client
	private Game_MultiplayerWithAuthoritySolver multiplayerWithAuthoritySolver;
	//IBallSolver interface
	public IBallSolver ballSolver;
	//Solver that handles all the multiplayer ball info on the non-authority game instance clients
	private Ball_MultiplayerNonAuthoritySolver ball_multiplayerNonAuthoritySolver;
	//Solver that handles all the multiplayer ball info on the authority game instance client
	private Ball_MultiplayerWithAuthoritySolver ball_multiplayerWithAuthoritySolver;
	#endregion

	#region VHS
	//Ratio between the real match time and the played time
	private float timeMultiplier; 
	//Component that adds the desired VHS effects used to got the stranger things feeling
	private VideoPlayerInstance videoInstance;
	//Is a generic filter in the game that applies the correspondant old video effect 
	public OLDTVFilter3 oldFilter;
	#endregion

	#region PowerUp
	//A constant counter that represents the total match time
	public const float REAL_TOTAL_TIME = 2700f;
	/// <summary>
	/// Set to true by AdditionalTime when stoppage minutes are drawn.
	/// </summary>
	private bool timeadd = false;
	/// <summary>
	/// Stoppage time in seconds (60 to 480), added by GetRealTotalTime to each stage end.
	/// </summary>
	private float aditionalTime = 0.0f;
	private PowerupsManager powerupsManager;
	private powerUpSettings powerUpsSettings;
	#endregion

	/// <summary>
	/// Indexed [team][slot], with two teams of maxPlayer slots each. Slot 0 is created from
	/// prefabGoalie and the other slots from prefabPlayer. SwapTeamSide exchanges the two inner
	/// arrays at half time, so index 0 is always the team currently on that side. ThanosFingerSnap
	/// shrinks both arrays to length 2.
	/// </summary>
	public GamePlayer[][] players;
	private int kickOffTeam;
	private GameObject AreaLeft;
	private GameObject AreaRight;
	private GameObject CenterLeft;
	private GamePlayer currentGp;
	private bool isSecondTime;
	private bool isExtraTime;
	public Text[] UiNumbers;
	public Text[] UiNames;
	private bool inSecondAditionalTime;
	private bool inFirstAditionalTime;
	private GameObject CenterRight;
	/// <summary>
	/// Goals per team index, created as {0,0} in Wake and read by CheckDificulty.
	/// </summary>
	private int[] score;
	public MultiplayerApplication multiplayerApp;
	/// <summary>
	/// Static reference returned by Instance. It is assigned in Awake and set to null by
	/// destroyInstance and OnDestroy.
	/// </summary>
	private static SimpleGameManager instance;
	/// <summary>
	/// Maps a controller id to the Iidd of the player that controller was last switched to.
	/// SwitchPlayer and SwitchPlayerTo write it, and MainHumanPlayer reads slot 0.
	/// </summary>
	private int[] gameInputIndex;
	/// <summary>
	/// Four human controller slots. A null entry means no controller, and each entry's team says
	/// which side it plays. SwitchInputsTeam flips every team value at half time.
	/// </summary>
	private Input_Human[] gameInput;
	private float gameTime;
	public Transform tiempos;
	private bool iaDificultyIncremented;
	private GameCamera1 gameCamera;
	public GamePlayer prefabPlayer;
	public GamePlayer prefabGoalie;
	public Referee prefabReferee;
	private Ball ball;
	private InitialTransform initialGameCameraTransform;
	private InitialTransform initialPlayerTransform;
	private InitialTransform initialBallTransform;
	private GameInput mainHumanInput;
	private Vector3[] goalKickPoints;
	public Transform courtBoundsBottomLeft;
	public Transform courtBoundsTopRight;
	private HUDManager hudManager;
	/// <summary>
	/// Created in Wake, so SetState, CurrentState and PreviousState must not be used before Start
	/// has run.
	/// </summary>
	private FiniteStateMachine<GameManagerState> stateMachine;
	private Referee referee;
	public float[] goalieBallBounceMultiplier;
	public float[] goalieBallBounceMultiplierMax;
	public float gamePlayerY;
	public float modelYOffset;
	public ScriptableCountry homeDefault;
	public ScriptableCountry awayDefault;
	public RectTransform[] runningBar;
	public Color[] runningBarColorsByPlayer;
	public bool defenseForced;
	private Transform doubleGoalAreaLeft;
	private Transform doubleGoalAreaRight;
	private int humanPlayers;
	public TutorialManager tutorialManager;
	public bool selectionDebug;
	public GameObject[] selectionDebugObject;
	/// <summary>
	/// For each team, the Iidd of the player SwitchPlayer last moved input away from. The next
	/// SwitchPlayer search skips that slot.
	/// </summary>
	private int[] lastPlayerSwitched;
	public ScriptableStadium stadium;
	/// <summary>
	/// One bar-update handler per HUD running bar, four per team. Each entry is swapped between
	/// NormalUpdateBar, EmptyUpdateBar and FullUpdateBar to track that bar's state.
	/// </summary>
	private System.Action<int, float>[] onUpdateBar = new System.Action<int, float>[8];
	public matchData.Filter useVHSIngame = matchData.Filter.off;
	public float initialTimeScale = 1.3f;
	public float selectionRadialOffset = -17.5f;
	public float selectionLookingAtOffset = 3f;
	public float selectionXOffset = 3f;
	#endregion
	#endregion

	/// <summary>
	/// When an AI-driven player gains the ball, the first controller found on its team is moved
	/// onto that player. If the team has no controller, GetTeamInputID returns -1 and
	/// SwitchPlayerTo returns without doing anything.
	/// </summary>
	internal void OnPlayerReceiveBall(GamePlayer dribbler)
	{
		if (dribbler.PlayerInput is Input_AI)
		{
			SwitchPlayerTo(dribbler, GetTeamInputID(dribbler.GetTeam()));
		}
	}
	/// <summary>
	/// Gets the video player used for the VHS effect of the game instance
	/// </summary>
	public VideoPlayerInstance GetVideoInstance
	{
		get { return videoInstance; }
	}
	public float TimeMultiplier
	{
		get { return timeMultiplier; }
	}
	public bool TimeAdd
	{
		get { return timeadd; }
		set { timeadd = value; }
	}
	public float AditionalTime
	{
		get { return aditionalTime; }
		set { aditionalTime = value; }
	}
	public PowerupsManager PowerUpsManager
	{
		get { return powerupsManager; }
	}
	public powerUpSettings PowerUpsSettings
	{
		get { return powerUpsSettings; }
	}
	public bool FirstPenaltyTutorial
	{
		// Kept in persistent prefs under "firsPenalty" as 0 or 1, separate from the
		// firstPenaltyTutorial field. Start writes it back to false each time a match begins.
		get { return Singleton<PrefsContainer>.Instance.GetInt("firsPenalty", 0) != 0; }
		set { Singleton<PrefsContainer>.Instance.SetInt("firsPenalty", value ? 1 : 0, true); }
	}

	#region Methods 

	/// <summary>
	/// Only players currently idle or under player control change state. Those with a human input
	/// go to PlayerControlled and all others go to Auto. Players in any other state, such as
	/// mid-animation, are left alone.
	/// </summary>
	public void ActivatePlayers()
	{
		for (int j = 0; j < 2; j++)
		{
			for (int i = 0; i < maxPlayer; i++)
			{
				GamePlayer gp = players[j][i];

				if (gp.CurrentState is GamePlayerState_Iddle || gp.CurrentState is GamePlayerState_PlayerControlled)
				{
					if (gp.PlayerInput is Input_Human)
					{
						gp.SetState<GamePlayerState_PlayerControlled>();
					}
					else
					{
						gp.SetState<GamePlayerState_Auto>();
					}
				}
			}
		}
	}
	public int GetEnemyTeam(int team)
	{
		// Maps 0 to 1 and 1 to 0. For example, team 1 gives (1+1)%2 = 0.
		return (team + 1) % 2;
	}
	/// <summary>
	///     Enable or Disable the Player Colliders
	/// </summary>
	/// <param name="v">Bolean that indicates if active or disable the desired collider</param>
	internal void EnablePlayersColliders(bool v)
	{
		for (int i = 0; i < 2; i++)
		{
			// Starts at slot 1, so the goalkeeper's collider is never changed here.
			for (int j = 1; j < GetPlayers(i).Length; j++)
			{
				GetPlayers(i)[j].BoxCollider.enabled = v;
			}
		}
	}
	/// <summary>
	///     Get the Human Input that it is not assigned
	/// </summary>
	/// <param name="team">Num that refers to the team desired to get</param>
	/// <param name="ignore">The input to ignore</param>
	/// <returns>The input free</returns>
	public GameInput GetHumanInput(int team, GameInput ignore = null)
	{
		// Takes the first slot on the team that has a Rewired player and is not the ignore input.
		// It removes the input from that slot's current player, which drops back to AI input, and
		// returns the removed input. The result is null if no slot matches.
		for (int i = 0; i < 4; i++)
		{
			if (gameInput[i] != null && gameInput[i].RewiredPlayer != null)
			{
				if (gameInput[i].team == team)
				{
					if (gameInput[i] != ignore)
					{
						GameInput input = gameInput[i].currentPlayer.PlayerInput;
						gameInput[i].currentPlayer.SetAIInput();
						return input;
					}
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Clears the static reference so Instance returns null until another manager runs Awake.
	/// </summary>
	public void destroyInstance()
	{
		instance = null;
	}
	internal Transform AreaDoubleGoal(int courtSide)
	{
		// In either half, courtSide 1 returns the right double-goal area and -1 the left one. Any
		// other value returns null.
		if (courtSide == 1 && !isSecondTime)
		{
			return doubleGoalAreaRight;
		}
		if (courtSide == -1 && !isSecondTime)
		{
			return doubleGoalAreaLeft;
		}
		if (courtSide == 1 && isSecondTime)
		{
			return doubleGoalAreaRight;
		}
		if (courtSide == -1 && isSecondTime)
		{
			return doubleGoalAreaLeft;
		}
		return null;
	}

	/// <summary>
	/// Returns the team-1 player with the second-largest x, not counting the one whose Iidd is 0,
	/// or null if fewer than two qualify. player2 holds the current maximum, and maxx holds
	/// player3's x as the bar a later player must beat. Trace for x = 10, 30, 20: 10 becomes
	/// player2; 30 pushes 10 down to player3 (maxx 10) and takes player2; 20 beats maxx but not 30,
	/// so it becomes player3, which is returned.
	/// </summary>
	public GamePlayer GetSecondRightTeamPlayer()
	{
		GamePlayer player2 = null;
		GamePlayer player3 = null;
		float maxx = float.MinValue;

		foreach (GamePlayer p in players[1])
        {
			if (p.transform.position.x > maxx && p.Iidd != 0)
            {
				if (player2 != null)
				{
					if (p.transform.position.x > player2.transform.position.x)
					{
						player3 = player2;
						maxx = player3.transform.position.x;
						player2 = p;
						continue;
					}
				}
				if (player2 == null)
					player2 = p;
				else
                {
					player3 = p;
					maxx = player3.transform.position.x;
				}
            }
        }

		return player3;
	}
	/// <summary>
	/// One-shot read: returns the current firstPenaltyTutorial flag and resets it to false, so a
	/// second call returns false.
	/// </summary>
	internal bool GetTutorialCameraTutorial()
	{
		bool s = firstPenaltyTutorial;
		firstPenaltyTutorial = false;
		return s;
	}
	/// <summary>
	/// Mirror of GetSecondRightTeamPlayer for team 0. It tracks the smallest x and returns the
	/// player with the second-smallest x, with maxx starting at float.MaxValue.
	/// </summary>
	public GamePlayer GetSecondLeftTeamPlayer()
	{
		GamePlayer player2 = null;
		GamePlayer player3 = null;
		float maxx = float.MaxValue;

		foreach (GamePlayer p in players[0])
		{
			if (p.transform.position.x < maxx && p.Iidd != 0)
			{
				if (player2 != null)
				{
					if (p.transform.position.x < player2.transform.position.x)
					{
						player3 = player2;
						maxx = player3.transform.position.x;
						player2 = p;
						continue;
					}
				}
				if (player2 == null)
					player2 = p;
				else
				{
					player3 = p;
					maxx = player3.transform.position.x;
				}
			}
		}

		return player3;
	}
	/// <summary>
	/// Returns false, which blocks the hit, only when goalkeeper hits are disabled, the target's
	/// Iidd is 0, the target is not dribbling a loose ball, and the target stands inside its own
	/// penalty area. Team 1 is tested against the right area and team 0 against the left. Every
	/// other case allows the hit.
	/// </summary>
	internal bool CheckGoalkeeperHit(GamePlayer otherPlayer)
	{
		if (canHitGoalkeeper)
			return true;

		if (otherPlayer.Iidd != 0)
			return true;

		if (otherPlayer.CurrentState is GamePlayerState_Dribbling && !ball.ballPlayerFollow.IsBallGrabbed())
			return true;

		if (IsOnArea(otherPlayer.transform.position, (otherPlayer.GetTeam() == 1), false))
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// A team counts as AI when no non-null controller slot has that team value. Because slot teams
	/// flip at half time, the answer follows the current side, not home or away.
	/// </summary>
	public bool IsTeamIA(int v)
	{
		for (int i = 0; i < 4; i++)
		{
			if (this.GameInput[i] != null)
			{
				if (this.GameInput[i].team == v)
				{
					return false;
				}
			}
		}
		return true;
	}
	#endregion

	#region Singleton
	/// <summary>
	/// Marks extra time and pushes finalTime out by extraTime. It then draws 1 to 8 whole minutes
	/// of stoppage (Random.Range with ints excludes the upper bound). A draw of 3 gives
	/// aditionalTime 180, and child 2 of tiempos shows "+ 3 '".
	/// </summary>
	public void AdditionalTime()
	{
		isExtraTime = true;
		finalTime += extraTime;
		int time = UnityEngine.Random.Range(1, 9);
		aditionalTime = time * 60.0f;
		timeadd = true;
		tiempos.GetChild(2).gameObject.SetActive(true);
		tiempos.GetChild(2).GetChild(0).GetComponent<Text>().text = "+ " + time + " '";
	}
	#endregion

	#region Human Player Input Switching + Players Arrays Ids
	/// <summary>
	/// Returns the first other controller slot on the same team that has a current player. It
	/// returns controllerID itself when switching is off, when the id is negative, or when no
	/// teammate controller exists.
	/// </summary>
	public int GetPlayerIDToPass(int controllerID)
	{
		UnityEngine.Debug.Log("controllerID " + controllerID);
		if (switchToOtherPlayer && controllerID >= 0)
		{
			for (int i = 0; i < 4; i++)
			{
				if (gameInput[i] != null && gameInput[i].currentPlayer != null)
				{
					if (gameInput[i].team == gameInput[controllerID].team && i != controllerID)
					{
						return i;
					}
				}
			}
		}
		return controllerID;
	}
	#endregion

	/// <summary>
	/// Stage end in seconds plus stoppage. For example, index 1 with three added minutes gives 5400
	/// + 180 = 5580.
	/// </summary>
	public float GetRealTotalTime(int index)
	{
		return (endTime[index] + aditionalTime);
	}
	/// <summary>
	/// Uses the goal point of slot 0 of team 1 when right is true, otherwise of team 0. It compares
	/// the true distance to the ball, not the squared distance, with dist.
	/// </summary>
	public bool isBallCloseToGoal(bool right, float dist)
	{
		int a = 0;
		if (right) { a = 1; }
		float dis = (players[a][0].getGoalPoint() - ball.transform.position).magnitude;
		return (dis < dist);
	}
	/// <summary>
	/// For every non-zero slot on both teams, players with Iidd below 6 are reset. The rest are
	/// placed on the x axis at their attack x, with y and z set to 0.
	/// </summary>
	internal void RemovePlayerFromAreas()
	{
		for (int j = 1; j < maxPlayer; j++)
		{
			for (int i = 0; i < 2; i++)
			{
				GamePlayer p = players[i][j];
                if (p.Iidd < 6)
                {
                    p.Reset();
                }
                else
                {
                    p.transform.position = p.InitialAtkPosition.x * Vector3.right;
                }
			}
		}
	}
	/// <param name="victim">The player that received the penalty kick</param>
	public void OnPenalty(GamePlayer victim)
	{
		// The camera is pointed at the ball and the penalty video clip starts before the state
		// change, so both are in place when SimplePenalty starts.
		GameCamera.SetTargetGameObject(Ball.transform);
		GetVideoInstance.PlayVideo(8, true);

		FSMData inData = new FSMData();

		// The kick is always taken by slot 1 of the victim's team, not necessarily by the victim.
		int takesPenalties = 1;

		float penaltyOffset = 0f;
        float penaltyYOffset = 0f;

		// A team-0 victim shoots from goalKickPoints[9] (tagged PenaltyRight) and a team-1 victim
		// from goalKickPoints[8] (tagged PenaltyLeft). Only x and z are passed on, so the spot's
		// height is dropped.
		if (victim.GetTeam() == 0)
		{
			penaltyOffset *= -1;
			inData.Vector3Data = (goalKickPoints[9].x + penaltyOffset) * Vector3.right + (goalKickPoints[9].z + penaltyYOffset )* Vector3.forward;
		}
		else
        {
			inData.Vector3Data = (goalKickPoints[8].x + penaltyOffset) * Vector3.right + (goalKickPoints[8].z + penaltyYOffset) * Vector3.forward;

		}

        inData.GamePlayerData = players[victim.GetTeam()][takesPenalties];
		SetState<GameManagerState_SimplePenalty>(inData);
	}
	public float LooseTime
	{
		get
		{
			return looseTime;
		}
		set
		{
			looseTime = value;
		}
	}
	/// <summary>
	/// True only while looseToDefenseInputTime is less than looseTime and the ball has not been
	/// shot. With the defaults (1 and 0.4) this is false until something sets LooseTime above 1.
	/// </summary>
	public bool CanUseLooseInput()
	{
		return looseToDefenseInputTime < looseTime && !ball.WasShoot;
	}
	public GameObject GetCenterLeft()
	{
		return CenterLeft;
	}
	public GameObject GetCenterRight()
	{
		return CenterRight;
	}
	public bool IsSecondTime()
	{
		return isSecondTime;
	}
	public bool IsExtraTime()
	{
		return isExtraTime;
	}
	public bool InSecondAditionalTime
	{
		get { return inSecondAditionalTime; }
		set { inSecondAditionalTime = value; }
	}
	/// <summary>
	/// Skipped in tutorial. Otherwise every player on both teams reloads the difficulty currently
	/// stored in matchData, so changes made in CheckDificulty take effect at once.
	/// </summary>
	public void UpdateDificulty()
	{
		if (!tutorial)
		{
			for (int t = 0; t < 2; t++)
			{
				foreach (GamePlayer p in players[t])
				{
					p.LoadDificulty(Singleton<matchData>.Instance.difficulty);
				}
			}
		}
	}
	public bool InFirstAditionalTime
	{
		get { return inFirstAditionalTime; }
		set { inFirstAditionalTime = value; }
	}
	/// <summary>
	/// Returns the array itself, so callers that change an element change the match score.
	/// </summary>
	public int[] Score
	{
		get { return score; }
	}
	public Input_Human[] GameInput
	{
		get
		{
			return gameInput;
		}
		set
		{
			gameInput = value;
		}
	}
	/// <summary>
	/// Sets the match clock to zero; the clock itself is advanced outside this class through
	/// GameTime.
	/// </summary>
	public void ResetGameTime() { gameTime = 0f; }
	public float GameTime
	{
		set
		{
			gameTime = value;
		}
		get
		{
			return gameTime;
		}
	}


	/// <summary>
	/// Handles a throw-in. The ball position becomes the reference point, with x held inside
	/// -68..68 and its sign kept. The manager enters OutOfBounds, switchable players go to Auto,
	/// and controller players return to PlayerControlled. The two outfield players of the throwing
	/// team nearest the reference are chosen. The repositioning runs inside the fade callback, so
	/// players move while the screen is faded.
	/// </summary>
	public void Lateral(Vector3 lateralPosition)
	{
        Vector3 refPosition = ball.transform.position;

        if (Mathf.Abs(refPosition.x) > 68)
        {
            refPosition = Vector3.forward * refPosition.z + (refPosition.x / Mathf.Abs(refPosition.x) * 68) * Vector3.right;
        }

        SetState<GameManagerState_OutOfBounds>();

		for (int j = 0; j < 2; j++)
		{
			for (int i = 0; i < maxPlayer; i++)
			{
				GamePlayer p = players[j][i];
				if (p.CurrentState.CanBeSwitchTo())
				{
					p.SetState<GamePlayerState_Auto>();
				}
			}
		}


		// The throwing team defaults to 0 and becomes 1 only when team 0 touched the ball last.
		// The check is skipped when team 1 has no players.
		int lateralTeam = 0;

		if (players[1].Length > 0)
		{
			if (ball.LastPlayerTouched.GetTeam() == 0)
			{
                lateralTeam = 1;
			}
		}
        Debug.Log("lateral lastteamtouched " + lateralTeam);

		for (int i = 0; i < 4; i++)			//activamos el input del player que corresponde
		{
            if (gameInput[i] != null)
            {
                GamePlayer cgp = GetGamePlayerFromHumanController(gameInput[i].RewiredPlayer, gameInput[i].team);

                if (cgp != null)
                {
                    Debug.Log("GamePlayerState_PlayerControlled");
                    cgp.SetState<GamePlayerState_PlayerControlled>();
                }
                else
                {
                    Debug.Log("cgp null "  + i);
                }
            }
        }

		// Slot 0 is excluded, so the thrower gp and the helper gp2 are always outfield players.
		// gp2 also excludes gp.
		GamePlayer gp = GetClosetPlayerToPoint(lateralTeam, refPosition, players[lateralTeam][0]); 
		GamePlayer gp2 = GetClosetPlayerToPoint(lateralTeam, refPosition, players[lateralTeam][0], gp); 

		// The thrower becomes the last toucher before the fade, so anything that reads
		// LastPlayerTouched during the fade already sees it.
		ball.LastPlayerTouched = gp;

		Fade.Instance.Speed = 1f;
		Fade.Instance.StayCounter = 0.5f;
		Fade.Instance.Activate(() =>
		{
			gp2.transform.position = refPosition.x * Vector3.right + gamePlayerY * Vector3.up;
			gp.transform.position = refPosition.x * Vector3.right + lateralPosition.z * Vector3.forward + gamePlayerY * Vector3.up;

			// Moves gp2 along z by 5 times the z part of the unit vector from gp toward the
			// origin. For example, gp at (30, 0, 40) gives -0.8, so gp2 moves 4 units toward the
			// middle.
			gp2.transform.position += (Vector3.zero - gp.transform.position).normalized.z * Vector3.forward * 5;

			for (int i = 0; i < 2; i++)
			{
				players[i][0].transform.position = players[i][0].InitialDefPosition;
			}

			List<GamePlayer> list = new List<GamePlayer>();
			// Opposing players whose x is below ref.x + 150 and who are within sqrt(300), about
			// 17.3 units, in the XZ plane are pulled halfway toward z = 0.
			GetClosetPlayersToPoint(refPosition, (lateralTeam + 1) % 2, true, 150f, 300f, ref list);
			foreach (GamePlayer p in list)
			{
				p.transform.position += 0.5f * (-p.transform.position.z * Vector3.forward);
			}

			gp.SetState<GamePlayerState_Lateral>();
		}, true);
	}
	/// <summary>
	/// Swaps the two players' input objects without changing either player's state.
	/// </summary>
	internal void SwitchInput(GamePlayer player, GamePlayer otherPlayer)
	{
		GameInput gi = player.PlayerInput;
		player.PlayerInput = otherPlayer.PlayerInput;
		otherPlayer.PlayerInput = gi;
	}
	/// <summary>
	/// Acts only during PlayOn. It sets defenseForced and sends each switchable AI player of the
	/// team, except the last toucher, to defence; slot 0 uses the goalkeeper variant.
	/// ChangeTeamPosetion clears the flag again.
	/// </summary>
	public void ForceTeamDefense(int team)
	{
		if (CurrentState is GameManagerState_PlayOn)
		{
			defenseForced = true;
			for (int i = 0; i < maxPlayer; i++)
			{
				if (players[team][i].PlayerInput is Input_AI && players[team][i] != ball.LastPlayerTouched)
				{
					if (players[team][i].CurrentState.CanBeSwitchTo())
					{
						if (i == 0)
						{
							players[team][i].SetState<GamePlayerState_AutoDefenseGoalKeeper>();
						}
						else
						{
							players[team][i].SetState<GamePlayerState_AutoDefense>();
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Clears defenseForced and sends every non-human, switchable player on both teams except the
	/// last toucher back to Auto. The slot loop uses team 0's length for both teams. When there is
	/// a last toucher and a referee, the referee moves to that toucher's team side and
	/// "changeteamside" fires with that team.
	/// </summary>
	internal void ChangeTeamPosetion()
	{
		defenseForced = false;
        for (int t = 0; t < 2; t++)
		{
			for (int i = 0; i < players[0].Length; i++)
			{
				if ((players[t][i] != null) && !(players[t][i].PlayerInput is Input_Human) && players[t][i].CurrentState.CanBeSwitchTo() && (ball.LastPlayerTouched != players[t][i]))
				{
					players[t][i].SetState<GamePlayerState_Auto>();
				}
			}
		}
		if (ball.LastPlayerTouched != null && referee != null)
		{
            referee.SetSide(ball.LastPlayerTouched.GetTeam());

            EventManager.TriggerEvent("changeteamside", EventManager.Instance.GetEventData(intData: ball.LastPlayerTouched.GetTeam()));
		}
	}
	/// <summary>
	/// Goal handling goes through whichever solver Start or SetSolver installed, so single-player
	/// and multiplayer rules differ here.
	/// </summary>
	internal void OnGoal(bool right)
	{
		gameSolver.OnGoal(right);
	}
	/// <summary>
	/// Raises AI difficulty by one step (capped at hard) at most once while the gap is over one
	/// goal and the human side trails. The flag is cleared, and difficulty lowered one step (floor
	/// easy), only when the score is level again. For example, right false, first half, team 0
	/// human and team 1 AI, at 0-2: score[0] &lt; score[1], so difficulty rises; at 2-2 it falls
	/// back.
	/// </summary>
	public void CheckDificulty(bool right)
	{
		if (iaDificultyIncremented == false)
		{
			if (Math.Abs(score[0] - score[1]) > 1)
			{
				int IAteam = 1;
				int HumanTeam = 0;

				if (right)
				{
					IAteam = 0;
					HumanTeam = 1;
				}
				// IsTeamIA(IAteam) == false means that team has a human. The names here are the
				// inverse of what each team holds. The teams' indices swap in the second half, the
				// score's do not.
				int half = IsSecondTime() ? 1 : 0;
				if (IsTeamIA((IAteam + half) % 2) == false && IsTeamIA((HumanTeam + half) % 2) == true && score[IAteam] < score[HumanTeam])
				{
					// The flag is set even when difficulty is already hard, so no further check
					// runs until the score is level.
					iaDificultyIncremented = true;
					if (Singleton<matchData>.Instance.difficulty < matchData.Difficulty.hard)
					{
						++Singleton<matchData>.Instance.difficulty;
						UpdateDificulty();
					}
				}
			}
		}
		else
		{
			if (score[0] - score[1] == 0)
			{
				iaDificultyIncremented = false;
				if (Singleton<matchData>.Instance.difficulty > matchData.Difficulty.easy)
				{
					--Singleton<matchData>.Instance.difficulty;
					UpdateDificulty();
				}
			}
		}
	}
	/// <summary>
	/// The ball is set Loose and then Dribbling with the new owner, so the dribbling state starts
	/// fresh for that player. The previous owner reacts only if the players differ and the
	/// goalkeeper rule allows the hit. Within sqrt(3), about 1.73 units, of the ball it plays a
	/// stand-up animation with zero velocity and then calls OnBallLost. Farther away it calls
	/// OnBallLost at once.
	/// </summary>
	internal void OnBallStole(GamePlayer player, GamePlayer otherPlayer)
	{
		ball.SetState<BallState_Loose>();
		ball.SetState<BallState_Dribbling>(new FSMData(player));

		if (player != otherPlayer && player.manager.CheckGoalkeeperHit(otherPlayer))
		{
			Debug.Log("BALL STOLE");
			if ((ball.transform.position - otherPlayer.transform.position).sqrMagnitude < 3.0f)
			{
				FSMData info = new FSMData();
				info.StringData = "standup";
				info.ActionData = () =>
				{
					OnBallLost(otherPlayer);
				};
				otherPlayer.Mover.SetRunning(false);
				otherPlayer.AnimationDemo.SetActionState(15);
				otherPlayer.SetState<GamePlayerState_WaitAnimation>(info);

				otherPlayer.Rb.velocity = Vector3.zero;
			}
			else
			{
				OnBallLost(otherPlayer);
			}
		}
	}
	/// <summary>
	/// AI players with Iidd above 0 go to AutoDefense and Iidd 0 goes to the goalkeeper defence
	/// state. Human-controlled players return to PlayerControlled.
	/// </summary>
	private void OnBallLost(GamePlayer otherPlayer)
	{
		if (otherPlayer.PlayerInput is Input_AI)
		{
			if (otherPlayer.Iidd > 0)
			{
				otherPlayer.SetState<GamePlayerState_AutoDefense>();
			}
			else
			{
				otherPlayer.SetState<GamePlayerState_AutoDefenseGoalKeeper>();
			}
		}
		else
		{
            Debug.Log("GamePlayerState_PlayerControlled");

            otherPlayer.SetState<GamePlayerState_PlayerControlled>();
		}
	}

	/// <summary>
	/// Returns the victim-team player nearest the hand in the XZ plane, but only if its squared
	/// distance is strictly below hitSqrDistance. Otherwise it returns null. Null entries in the
	/// team are skipped.
	/// </summary>
	internal GamePlayer CheckHitCollition(int victimTeam, Vector3 handPos, float hitSqrDistance)
	{
		GamePlayer playerVictim = null;
		float lastHitDistance = hitSqrDistance;
        handPos = Vector3.right * handPos.x + Vector3.forward * handPos.z;

        foreach (GamePlayer p in players[victimTeam])
            {

            if (p != null)
            {
                Vector3 v = Vector3.right * p.transform.position.x + Vector3.forward * p.transform.position.z;

			    float VecDistance = (v - handPos).sqrMagnitude;

			    if (VecDistance < lastHitDistance)
			    {
				    lastHitDistance = VecDistance;
				    playerVictim = p;
			    }
			}
		}

		UnityEngine.Debug.Log("lastHitDistance " + lastHitDistance);

		return playerVictim;
	}
	/// <summary>
	/// Every player first looks at the ball, and human ones go to PlayerControlled. If any slot is
	/// null the method returns there, before the manager state changes. The last two slots of the
	/// kicking team are then set 1.5 units behind and 2.5 units ahead of the ball along z. The
	/// first is idled with area colliders off, and the second has a move function that returns
	/// zero.
	/// </summary>
	public void OnKickOff(int team)
	{
		for (int j = 0; j < 2; j++)
		{
			foreach (GamePlayer p in players[j])
			{
				if (p == null)
				{
					return;
				}
				if (p.PlayerInput is Input_Human)
				{
					p.SetState<GamePlayerState_PlayerControlled>();
				}
				p.LookAtBall();
			}
		}
		GamePlayer center = players[team][players[team].Length - 1];
		GamePlayer center2 = players[team][players[team].Length - 2];
		// The manager switches to InitialKick before the two centre players are placed and
		// stopped.
		SetState<GameManagerState_InitialKick>();
		center.enableAreaColliders(false);
		center.transform.position = ball.transform.position.x * Vector3.right + (ball.transform.position.z - 1.5f) * Vector3.forward + gamePlayerY * Vector3.up;
		center2.transform.position = ball.transform.position.x * Vector3.right + (ball.transform.position.z + 2.5f) * Vector3.forward + gamePlayerY * Vector3.up;
		center.Rb.velocity = center2.Rb.velocity = Vector3.zero;
		center.SetState<GamePlayerState_Iddle>();
		center2.Mover.MoveFunction = () => { return Vector3.zero; };

		center.LookAtBall();
		
		center2.LookAtBall();
	}
	/// <summary>
	/// Second stage of the kick-off: idles the second-to-last player (or returns if that slot is
	/// null), then puts the last player into KickOff with empty data.
	/// </summary>
	public void HabilitarKickOff(int team)
	{
		GamePlayer center = players[team][players[team].Length - 1];
		if (players[team][players[team].Length - 2] == null)
		{
			return;
		}

		players[team][players[team].Length - 2].SetState<GamePlayerState_Iddle>();

		FSMData info = new FSMData();
		center.SetState<GamePlayerState_KickOff>(info);
	}
	/// <summary>
	/// Searches the four slots in a circle starting at counter and returns the first one on the
	/// team, or -1. For example, counter 2 checks 2, 3, 0, 1.
	/// </summary>
	public int GetTeamInputID(int team, int counter = 0)
	{
		for (int i = 0; i < 4; i++)
		{
			if (gameInput[(i + counter) % 4] != null)
			{
				if (gameInput[(i + counter) % 4].team == team)
				{
					return (i + counter) % 4;
				}
			}
		}
		return -1;
	}
	/// <summary>
	/// As with penalties, slot 1 of the fouled team takes the free kick, from the given position's
	/// x and z.
	/// </summary>
	internal void OnFreeKick(Vector3 position, int victimTeam)
	{
		GameCamera.SetTargetGameObject(Ball.transform);
		FSMData inData = new FSMData();

		int takesPenalties = 1;
		float penaltyOffset = 0f;
		if (victimTeam == 0)
        {
			penaltyOffset *= -1;
		}

		inData.Vector3Data = (position.x + penaltyOffset) * Vector3.right + (position.z) * Vector3.forward;
		inData.GamePlayerData = players[victimTeam][takesPenalties];
		SetState<GameManagerState_FreeKick>(inData);
	}
	internal void OnSideGoal(bool right)
	{
		gameSolver.OnSideGoal(right);
	}
	internal void OnCornerKick(bool right)
	{
		gameSolver.OnCornerKick(right);
	}
	/// <summary>
	/// Resets ball, camera and players, then sets up the kick-off for the team other than teamGoal.
	/// MiddleKickOffPartTwo later enables the same team's kick.
	/// </summary>
	internal void MiddleKickOff(int teamGoal)
	{
		Debug.Log("MiddleKickOff");

		RestartPositions();
		OnKickOff((teamGoal + 1) % 2);
	}
	internal void MiddleKickOffPartTwo(int teamGoal)
	{
		HabilitarKickOff((teamGoal + 1) % 2);
	}
	/// <summary>
	/// Refills list with team players that lie on the chosen side of point.x + selectOffset and
	/// within the squared XZ distance. For example, with selectOffset 150 and checkToLeft true, a
	/// player at x 40 qualifies for point.x 0, since 40 &lt; 150.
	/// </summary>
	public void GetClosetPlayersToPoint(Vector3 point, int team, bool checkToLeft, float selectOffset, float sqrMaxDist, ref List<GamePlayer> list)
	{
		list.Clear();

		for (int i = 0; i < players[team].Length; i++)
		{
            if (players[team][i] != null)
            {
                if (IsPointOnRange(players[team][i].transform.position, checkToLeft, point.x + selectOffset))
                {
                    float f = (point.x * Vector3.right + point.z * Vector3.forward - (players[team][i].transform.position.x * Vector3.right + players[team][i].transform.position.z * Vector3.forward)).sqrMagnitude;

				    if (f < sqrMaxDist)
				    {
					    list.Add(players[team][i]);
				    }
                }
            }
		}
	}
	private bool IsPointOnRange(Vector3 pointToCheck, bool left, float markPoint)
	{
		if (left)
		{
			return pointToCheck.x < markPoint;
		}
		else
		{
			return pointToCheck.x > markPoint;
		}
	}
	/// <summary>
	/// Nearest team player to point by squared XZ distance, skipping up to three excluded players.
	/// When anyInput is false, human-controlled players are skipped too. Returns null when nothing
	/// qualifies.
	/// </summary>
	public GamePlayer GetClosetPlayerToPoint(int team, Vector3 point, 
		GamePlayer forbidden = null, 
		GamePlayer forbidden2 = null,
		bool anyInput = true,
		GamePlayer excludePlayer3 = null)
	{
		float lessDistance = float.MaxValue;
		GamePlayer returnValue = null;
		foreach (GamePlayer p in players[team])
		{
			if (p != forbidden && p != forbidden2 && p != excludePlayer3)
			{
				if (anyInput || !(p.PlayerInput is Input_Human))
				{
					float v = (point.x * Vector3.right + point.z * Vector3.forward - (p.transform.position.x * Vector3.right + p.transform.position.z * Vector3.forward)).sqrMagnitude;

					if (v < lessDistance)
					{
						returnValue = p; lessDistance = v;
					}
				}
			}
		}
		return returnValue;
	}
	public GameCamera1 GameCamera
	{
		get
		{
			return gameCamera;
		}
	}
	public Ball Ball
	{
		get
		{
			return ball;
		}
	}
	public Vector3[] GoalKickPoints
	{
		get
		{
			return goalKickPoints;
		}
	}
	public HUDManager GetHudManager()
	{
		return hudManager;
	}
	public void SetState<T>(FSMData data = null)
	{
		stateMachine.SetState<T>(data);
	}
	public GamePlayer MainHumanPlayer
	{
		get
		{
			// Reads the slot that controller 0 was last switched to, always on team 0.
			return players[0][gameInputIndex[0]];
		}
	}
	public static SimpleGameManager Instance
	{
		get
		{
			return instance;
		}
	}
	public GameInput MainHumanInput
	{
		get { return mainHumanInput; }
	}
	public GamePlayer[] GetPlayers(int team)
	{
		return players[team];
	}
	/// <summary>
	/// Builds the home team and then the away team from their formation numbers in matchData. The
	/// referee is created only outside tutorial and multiplayer, where it must be created by a
	/// CreateReferee call from elsewhere.
	/// </summary>
	private void LoadPlayers()
	{
		int homeFormation = matchData.Instance.homeTeam.formation;
		Debug.Log("formation team 0 " + homeFormation);

		LoadTeam(0, homeFormation.ToString());

		int awayFormation = matchData.Instance.awayTeam.formation;
		Debug.Log("formation team 0 " + awayFormation);
		LoadTeam(1, awayFormation.ToString());

		if (tutorial == false && isMultiplayer == false)
		{
			CreateReferee();
		}
	}
	public int HumanPlayers
	{
		get
		{
			return humanPlayers;
		}
	}
	/// <summary>
	/// The referee gets its states, manager and AI input before being placed relative to the ball.
	/// The network context is attached only when the prefab carries network info, and Normal is
	/// entered last.
	/// </summary>
	public void CreateReferee(MultiplayerContext mcontext = null)
	{
		referee = Instantiate<Referee>(prefabReferee);
		referee.SetStates("RefereeStates");
		referee.Init(this);
		referee.SetAIInput();
		referee.SetInitialPosition(ball.transform, 1);
		if (referee.networkInfo != null)
        {
			referee.networkInfo.m_context = mcontext;
        }
		referee.SetState<RefereeState_Normal>();
	}
	/// <summary>
	/// Loads the formation prefab "Formation/formation" plus the number from Resources and creates
	/// one player per child, up to maxPlayer. Team 1 is mirrored with side -1. Tutorial starts at
	/// child 1, so no goalkeeper is created there. With cancelTeam2Speed, team 1's outfield speed
	/// and every player's dribbling speed, including slot 0, are multiplied by 0.
	/// </summary>
	private void LoadTeam(int team, string formationNumStr)
	{
		GameObject formation = (GameObject)Instantiate(Resources.Load<GameObject>("Formation/formation" + formationNumStr));

		int teamSide = 1;
		float teamSpeedsMultipler = 1;
		if (team == 1)
        {
            teamSide = -1;
            if (cancelTeam2Speed)
            {
                teamSpeedsMultipler = 0;
            }
        }

		int iteratorInitXX = 0;
		if (tutorial)
		{
            iteratorInitXX = 1;
		}
        
		for (int i = iteratorInitXX; i < formation.transform.childCount; i++)
		{
			if (i < maxPlayer)
			{
				GamePlayer p = CreateNewPlayer(team, i);

				if (i != 0)
                {
                    p.speed *= teamSpeedsMultipler;
                }
				p.dribblingSpeed *= teamSpeedsMultipler;

				p.SetInitialPosition(formation.transform.GetChild(i).transform, teamSide);

				
				p.HideTeamColor();
			}
		}

		// The formation instance is destroyed once all players have taken their start transforms
		// from its children.
		Destroy(formation);
	}
	/// <summary>
	/// The order matters: isSecondTime is set before FullSwapSides, and the running bars are
	/// rebuilt last, so they read the flipped controller teams.
	/// </summary>
	public void StartSecondTime()
	{
		isSecondTime = true;
		tiempos.GetChild(0).gameObject.SetActive(false);
		tiempos.GetChild(1).gameObject.SetActive(true);

		FullSwapSides();
		areaCollider1.SetActive(false);
		areaCollider2.SetActive(false);
		ActivateRunningBar();
	}
	public void FullSwapSides()
	{
		SwitchInputsTeam();
		SwapTeamSide();
	}
	/// <summary>
	/// Scales the bar's x to the fill value; for example, 0.5 gives scale (0.5, 1, 1). At exactly 0
	/// the empty marker (child 1) is shown and the handler becomes EmptyUpdateBar. At exactly 1 the
	/// full marker (child 2) is shown and the handler becomes FullUpdateBar. Otherwise both markers
	/// are hidden.
	/// </summary>
	public void NormalUpdateBar(int id, float barPercent)
	{
		runningBar[id].localScale = barPercent * Vector3.right + Vector3.up + Vector3.forward;

		if (barPercent == 0.0f)
		{
			runningBar[id].parent.GetChild(1).gameObject.SetActive(true);
			onUpdateBar[id] = EmptyUpdateBar;
		}
		else if (barPercent == 1.0f)
		{
			runningBar[id].parent.GetChild(2).gameObject.SetActive(true);
			onUpdateBar[id] = FullUpdateBar;
		}
		else
		{
			if (runningBar[id].parent.GetChild(1).gameObject.activeInHierarchy)
			{
				runningBar[id].parent.GetChild(1).gameObject.SetActive(false);
			}
			if (runningBar[id].parent.GetChild(2).gameObject.activeInHierarchy)
			{
				runningBar[id].parent.GetChild(2).gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Does nothing until the bar refills above 0; it then hides the empty marker and hands the bar
	/// back to NormalUpdateBar.
	/// </summary>
	public void EmptyUpdateBar(int id, float barPercent)
	{
		if (barPercent > 0)
		{
			runningBar[id].parent.GetChild(1).gameObject.SetActive(false);
			onUpdateBar[id] = NormalUpdateBar;
		}
	}
	/// <summary>
	/// Does nothing until the bar drops below 1; it then hides the full marker and hands the bar
	/// back to NormalUpdateBar.
	/// </summary>
	public void FullUpdateBar(int id, float barPercent)
	{
		if (barPercent < 1.0f)
		{
			runningBar[id].parent.GetChild(2).gameObject.SetActive(false);
			onUpdateBar[id] = NormalUpdateBar;
		}
	}
	/// <summary>
	/// Converts a controller id and team into the packed HUD index, then calls whichever handler
	/// that bar currently has.
	/// </summary>
	public void UpdateRunningBar(int team, float barPercent, int barId)
    {
		int hubId = GetHudId(barId, team);
		onUpdateBar[hubId](hubId, barPercent);
	}
	private void SwitchInputsTeam()
	{
		for (int i = 0; i < 4; i++)
		{
			if (gameInput[i] != null)
			{
				gameInput[i].team = (gameInput[i].team + 1) % 2;
			}
		}
	}
	/// <summary>
	/// Mirrors each player's three start positions across x = 0 and drops their y. For example,
	/// (20, 1, 5) becomes (-20, 0, 5). Each player is given the opposite team index, and then the
	/// two team arrays are exchanged, so players[0] again holds the team now numbered 0.
	/// </summary>
	private void SwapTeamSide()
	{
		for (int j = 0; j < 2; j++)
		{
			for (int i = 0; i < maxPlayer; i++)
			{
				players[j][i].InitialPosition = players[j][i].InitialPosition.x * Vector3.left + Vector3.forward * players[j][i].InitialPosition.z;
				players[j][i].InitialAtkPosition = Vector3.left * players[j][i].InitialAtkPosition.x + Vector3.forward * players[j][i].InitialAtkPosition.z;
				players[j][i].InitialDefPosition = Vector3.left * players[j][i].InitialDefPosition.x + Vector3.forward * players[j][i].InitialDefPosition.z;

				players[j][i].SetTeam((j + 1) % 2);
			}
		}
		GamePlayer[] tmpPlayers = players[0];
		players[0] = players[1];
		players[1] = tmpPlayers;
	}




	/// <summary>
	/// Both penalty methods look the panel up by a fixed path under the manager's parent.
	/// </summary>
	public void SetPenaltiesUI()
	{
		transform.parent.Find("Canvas/BottomCenter/Penalties").gameObject.SetActive(true);
	}
	public penaltiesUI GetPenaltiesMgr()
	{
		return transform.parent.Find("Canvas/BottomCenter/Penalties").GetComponent<penaltiesUI>();
	}
	/// <summary>
	/// Places both teams using the object tagged CornerPositions. Team t reads child (t + atkTeam)
	/// % 2, and x is mirrored when team 1 attacks. Only non-human players change state: slot 0 gets
	/// the goalkeeper corner state and the rest attack or defend depending on their team. The
	/// team's players must be at least as many as that child's position markers.
	/// </summary>
	public void SetPositionsToCorner(int atkTeam)
	{
		int _offset = 1;
		if (atkTeam == 1) { _offset = -1; }

		GameObject cornerPostions = GameObject.FindGameObjectWithTag("CornerPositions");

		for (int t = 0; t < 2; t++)
		{
			Transform team = cornerPostions.transform.GetChild((t + atkTeam) % 2);
			if (team != null)
			{
				GameObject pos = team.gameObject;

				for (int i = 0; i < pos.transform.childCount; i++)
				{
					GamePlayer gPlayer = players[t][i];

					gPlayer.transform.position = pos.transform.GetChild(i).transform.position.x * _offset * Vector3.right + pos.transform.GetChild(i).transform.position.z * Vector3.forward + gamePlayerY * Vector3.up;

					if (i > 0)
					{
						if (gPlayer.GetTeam() == atkTeam)
						{
							if (gPlayer.PlayerInput is Input_Human == false)
							{
								gPlayer.SetState<GamePlayerState_AutoAttack_Corner>();
							}
						}
						else
						{
							if (gPlayer.PlayerInput is Input_Human == false)
							{
								gPlayer.SetState<GamePlayerState_AutoDefense_Corner>();
							}
						}
					}
					else
					{
						if (gPlayer.PlayerInput is Input_Human == false)
						{
							gPlayer.SetState<GamePlayerState_GoalKeeper_Corner>();
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Called from Start after totalTime is final. For example, a three-minute half (180) gives
	/// 2700 / 180 = 15 match seconds per played second.
	/// </summary>
	private void Wake()
	{
		timeMultiplier = REAL_TOTAL_TIME / totalTime;
		score = new int[2];
		score[0] = score[1] = 0;
		gameCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameCamera1>();
		AreaLeft = GameObject.FindWithTag("AreaLeft");
		AreaRight = GameObject.FindWithTag("AreaRight");
		CenterLeft = GameObject.FindWithTag("CenterAreaLeft");
		CenterRight = GameObject.FindWithTag("CenterAreaRight");

        // Host and guest copies of the court coexist in one scene, so the host takes the first
        // object found with each tag and the guest the second.
        if (transform.parent.name == "Host" || transform.parent.name == "Guest")
		{
			if (transform.parent.name == "Host")
            {
				AreaLeft = GameObject.FindGameObjectsWithTag("AreaLeft")[0];
				AreaRight = GameObject.FindGameObjectsWithTag("AreaRight")[0];
				CenterLeft = GameObject.FindGameObjectsWithTag("CenterAreaLeft")[0];
				CenterRight = GameObject.FindGameObjectsWithTag("CenterAreaRight")[0];
			}

			if (transform.parent.name == "Guest")
			{
				AreaLeft = GameObject.FindGameObjectsWithTag("AreaLeft")[1];
				AreaRight = GameObject.FindGameObjectsWithTag("AreaRight")[1];
				CenterLeft = GameObject.FindGameObjectsWithTag("CenterAreaLeft")[1];
				CenterRight = GameObject.FindGameObjectsWithTag("CenterAreaRight")[1];
			}
		}


		// Both centre areas are moved to y = 0 so only their x and z matter.
		CenterLeft.transform.position = Vector3.right * CenterLeft.transform.position.x + Vector3.forward * CenterLeft.transform.position.z;
		CenterRight.transform.position = Vector3.right * CenterRight.transform.position.x + Vector3.forward * CenterRight.transform.position.z;

		Ball[] balls = GameObject.FindObjectsOfType<Ball>();

        // The guest takes a ball whose name contains "guest"; the host or a single "Managers"
        // setup takes the one named "Ball". The ball found in Awake stays if no name matches.
        foreach (Ball b in balls)
        {
			if (b.name.Contains("guest") && transform.parent.name == "Guest")
			{
				ball = b;
			}

			if (b.name.Equals("Ball") && transform.parent.name == "Host")
            {
				ball = b;
			}

			if (b.name.Equals("Ball") && transform.parent.name == "Managers")
			{
				ball = b;
			}
		}

        Debug.Log("ball found");

		hudManager = GameObject.FindObjectOfType<HUDManager>();
		// A Unity object converts to false when missing, so these defaults apply when setup has no
		// home country, and always in tutorial.
		if (!(bool)matchData.Instance.homeTeam.country || tutorial)
		{
			if (tutorial)
			{
				matchData.Instance.homeTeam.camiseta = 0;
				matchData.Instance.awayTeam.camiseta = 0;
			}
			matchData.Instance.homeTeam.country = homeDefault;
			matchData.Instance.awayTeam.country = awayDefault;

			matchData.Instance.playersTeam = new[] { matchData.playerTeam.none, matchData.playerTeam.none, matchData.playerTeam.none, matchData.playerTeam.none };

			// Slot 0 becomes home whenever p1Human or tutorial is set, whatever the joystick
			// count.
			if (p1Human || tutorial)
			{
				if (ReInput.controllers.joystickCount > 0)
				{
					matchData.Instance.playersTeam[0] = matchData.playerTeam.home;
				}
			}
			if (p1Human || tutorial)
			{
				if (ReInput.controllers.joystickCount == 0)
				{
					matchData.Instance.playersTeam[0] = matchData.playerTeam.home;
				}
			}
			if (p2Human)
			{
				matchData.Instance.playersTeam[1] = matchData.playerTeam.away;
			}
			else
			{
				matchData.Instance.playersTeam[1] = matchData.playerTeam.none;
			}

			matchData.Instance.VHSFilter = matchData.Filter.off;
			matchData.Instance.duration = matchData.Duration.three;
		}

		bool pAway = false;


		for (int i = 0; i < matchData.Instance.playersTeam.Length; i++)
		{
			if (matchData.Instance.playersTeam[i] == matchData.playerTeam.away)
			{
				pAway = true;
			}
		}

		// A side with no human controller gets a random formation from 0 to 3.
		if (!pAway)
		{
			matchData.Instance.awayTeam.formation = UnityEngine.Random.Range(0, 4);
		}

		bool pHome = false;


		for (int i = 0; i < matchData.Instance.playersTeam.Length; i++)
		{
			if (matchData.Instance.playersTeam[i] == matchData.playerTeam.home)
			{
				pHome = true;
			}
		}

		if (!pHome)
		{
			matchData.Instance.homeTeam.formation = UnityEngine.Random.Range(0, 4);
		}


		if (tutorial)
		{
			maxPlayer = 3;
		}

		// Arrays are sized after the tutorial cut to 3 players and before
		// InitializePlayersStructures fills them.
		players = new GamePlayer[2][];
		players[0] = new GamePlayer[maxPlayer];
		players[1] = new GamePlayer[maxPlayer];
		gameInput = new Input_Human[4];

		gameInputIndex = new int[4];

		InitializePlayersStructures(isMultiplayer);

		// The state machine exists only from here on. Tutorial goes straight to TutorialTalk, and
		// other matches pass through Delay, whose action enters Intro.
		stateMachine = new FiniteStateMachine<GameManagerState>(this.gameObject);
        
		if (tutorial)
		{
			SetState<GameManagerState_TutorialTalk>();
			tutorialManager.Init();
		}
		else
		{
			FSMData data = new FSMData();

			data.ActionData = () =>
			{
				SetState<GameManagerState_Intro>();
            };

			SetState<GameManagerState_Delay>(data);
		}
	}

	/// <summary>
	/// The guest enters Intro directly with BoolData true instead of passing through Delay.
	/// </summary>
	public void StartGameForGuest()
	{
		FSMData data = new FSMData();
		data.BoolData = true;
		SetState<GameManagerState_Intro>(data);
	}

	/// <summary>
	/// Enters PlayOn, records team-0 slot 0 as the last toucher, and moves the ball into its remote
	/// out-of-bounds state.
	/// </summary>
	public void PlayOnFromKickOff()
    {
		SetState<GameManagerState_PlayOn>();
		Ball.lastTeamDebug = 0;
		Ball.SetLastPlayerTouchOnly(players[0][0]);
		
		print("send ball to outofbounds_REMOTE");
		ball.SetState<BallState_OutOfBounds_Remote>();
	}

	/// <summary>
	/// Enters PlayOn whether or not this instance has authority over the ball.
	/// </summary>
	public void SetPlayOn()
    {
        if (ball.HasAuthorityOverBall())
        {
			SetState<GameManagerState_PlayOn>();
        }
		else
        {
			SetState<GameManagerState_PlayOn>();
		}
	}

	/// <summary>
	/// Offline, the teams are built and difficulty is applied here. In multiplayer the players are
	/// created elsewhere through CreateNewPlayer with a context. The ten set-piece points are
	/// filled by tag in a fixed order: goal kicks right 0-1, corners right 2-3, goal kicks left
	/// 4-5, corners left 6-7, penalty spots 8-9. OnPenalty depends on that order.
	/// </summary>
	public void InitializePlayersStructures(bool isMultiplayer)
	{
		if (!isMultiplayer)
		{
			LoadPlayers();
			UpdateDificulty();
		}

		gameInputIndex[0] = 0;

		goalKickPoints = new Vector3[10];

		goalKickPoints[0] = GameObject.FindGameObjectWithTag("GoalKickUpRight").transform.position;
		goalKickPoints[1] = GameObject.FindGameObjectWithTag("GoalKickDownRight").transform.position;

		goalKickPoints[2] = GameObject.FindGameObjectWithTag("CornerKickUpRight").transform.position;
		goalKickPoints[3] = GameObject.FindGameObjectWithTag("CornerKickDownRight").transform.position;

		goalKickPoints[4] = GameObject.FindGameObjectWithTag("GoalKickUpLeft").transform.position;
		goalKickPoints[5] = GameObject.FindGameObjectWithTag("GoalKickDownLeft").transform.position;

		goalKickPoints[6] = GameObject.FindGameObjectWithTag("CornerKickUpLeft").transform.position;
		goalKickPoints[7] = GameObject.FindGameObjectWithTag("CornerKickDownLeft").transform.position;

		goalKickPoints[8] = GameObject.FindGameObjectWithTag("PenaltyLeft").transform.position;
		goalKickPoints[9] = GameObject.FindGameObjectWithTag("PenaltyRight").transform.position;

        if (transform.parent.name == "Host" || transform.parent.name == "Guest") {
            if (transform.parent.name == "Host") {
                goalKickPoints[0] = GameObject.FindGameObjectsWithTag("GoalKickUpRight")[0].transform.position;
                goalKickPoints[1] = GameObject.FindGameObjectsWithTag("GoalKickDownRight")[0].transform.position;

                goalKickPoints[2] = GameObject.FindGameObjectsWithTag("CornerKickUpRight")[0].transform.position;
                goalKickPoints[3] = GameObject.FindGameObjectsWithTag("CornerKickDownRight")[0].transform.position;

                goalKickPoints[4] = GameObject.FindGameObjectsWithTag("GoalKickUpLeft")[0].transform.position;
                goalKickPoints[5] = GameObject.FindGameObjectsWithTag("GoalKickDownLeft")[0].transform.position;

                goalKickPoints[6] = GameObject.FindGameObjectsWithTag("CornerKickUpLeft")[0].transform.position;
                goalKickPoints[7] = GameObject.FindGameObjectsWithTag("CornerKickDownLeft")[0].transform.position;

                goalKickPoints[8] = GameObject.FindGameObjectsWithTag("PenaltyLeft")[0].transform.position;
                goalKickPoints[9] = GameObject.FindGameObjectsWithTag("PenaltyRight")[0].transform.position;
            }

            if (transform.parent.name == "Guest") {
                goalKickPoints[0] = GameObject.FindGameObjectsWithTag("GoalKickUpRight")[1].transform.position;
                goalKickPoints[1] = GameObject.FindGameObjectsWithTag("GoalKickDownRight")[1].transform.position;

                goalKickPoints[2] = GameObject.FindGameObjectsWithTag("CornerKickUpRight")[1].transform.position;
                goalKickPoints[3] = GameObject.FindGameObjectsWithTag("CornerKickDownRight")[1].transform.position;

                goalKickPoints[4] = GameObject.FindGameObjectsWithTag("GoalKickUpLeft")[1].transform.position;
                goalKickPoints[5] = GameObject.FindGameObjectsWithTag("GoalKickDownLeft")[1].transform.position;

                goalKickPoints[6] = GameObject.FindGameObjectsWithTag("CornerKickUpLeft")[1].transform.position;
                goalKickPoints[7] = GameObject.FindGameObjectsWithTag("CornerKickDownLeft")[1].transform.position;

                goalKickPoints[8] = GameObject.FindGameObjectsWithTag("PenaltyLeft")[1].transform.position;
                goalKickPoints[9] = GameObject.FindGameObjectsWithTag("PenaltyRight")[1].transform.position;
            }
        }

		// These handlers only log. OnDestroy removes them again.
		Rewired.ReInput.ControllerConnectedEvent += OnControllerConnected;
		Rewired.ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
		Rewired.ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;
	}




	public void OnBoundsTrigger(Collider other)
	{
		CurrentState.OnManagerTriggerEnter(other);
	}
	/// <summary>
	/// Tests point against an axis-aligned rectangle centred on the area's position, with half its
	/// local scale on x and z as half-widths. Edges are exclusive and y is ignored. For example,
	/// position x 50 and scale x 20 accept 40 &lt; x &lt; 60.
	/// </summary>
	public bool IsOnArea(Vector3 point, bool right, bool useCenterArea = false)
	{
		Transform area;
		if (right)
		{
			if (useCenterArea)
			{
				area = CenterRight.transform;
			}
			else
			{
				area = AreaRight.transform;
			}
		}
		else
		{
			if (useCenterArea)
			{
				area = CenterLeft.transform;
			}
			else
			{
				area = AreaLeft.transform;
			}
		}

		return point.x > area.position.x - area.localScale.x * 0.5 &&
		point.x < area.position.x + area.localScale.x * 0.5 &&
		point.z > area.position.z - area.localScale.z * 0.5 &&
		point.z < area.position.z + area.localScale.z * 0.5;
	}
	/// <summary>
	/// Same rectangle test as IsOnArea, for any transform.
	/// </summary>
	public bool IsOnObject(Vector3 point, Transform t)
	{
		return (point.x > t.position.x - t.localScale.x * 0.5 &&
		point.x < t.position.x + t.localScale.x * 0.5 &&
		point.z > t.position.z - t.localScale.z * 0.5 &&
		point.z < t.position.z + t.localScale.z * 0.5);
	}
	public GameManagerState CurrentState
	{
		get
		{
            return (GameManagerState)stateMachine.CurrentState;
		}
	}
	public GameManagerState PreviousState
	{
		get
		{
			return (GameManagerState)stateMachine.PreviousState;
		}
	}
	/// <summary>
	/// False until Wake has run, which callers can check before using CurrentState.
	/// </summary>
	public bool StateMachineInitialized()
	{
		return stateMachine != null;
	}
	/// <summary>
	///     Gives every human controller its player on the team chosen in the match setup
	/// </summary>
	public void AssignAllControls()
	{
		// Rewired's "System" player is skipped. Each other player's id indexes
		// matchData.playersTeam, and home and away are mapped to team indices that swap in the
		// second half.
		for (int i = 0; i < ReInput.players.allPlayerCount; i++)
		{
			Rewired.Player rewiredPlayer = ReInput.players.AllPlayers[i];
			if (rewiredPlayer.name == "System")
			{
				continue;
			}

			if (Singleton<matchData>.Instance.playersTeam[rewiredPlayer.id] == matchData.playerTeam.home)
			{
				int homeTeam = 0;
				if (isSecondTime)
				{
					homeTeam = 1;
				}
				AssingControlToTeam(rewiredPlayer, homeTeam);
				Debug.Log("setted home");
			}
			else if (Singleton<matchData>.Instance.playersTeam[rewiredPlayer.id] == matchData.playerTeam.away)
			{
				int awayTeam = 1;
				if (isSecondTime)
				{
					awayTeam = 0;
				}
				AssingControlToTeam(rewiredPlayer, awayTeam);
				Debug.Log("setted away");
			}
		}

		// This loop sets each non-empty slot's team to the setup enum value minus one. Unlike the
		// first loop, it does not look at isSecondTime.
		for (int i = 0; i < 4; i++)
		{
			if (Singleton<matchData>.Instance.playersTeam[i] != matchData.playerTeam.none)
			{
				gameInput[i].team = (int)Singleton<matchData>.Instance.playersTeam[i] - 1;
			}
		}
	}
	/// <summary>
	/// Runs before Start: it sets the static instance and a first ball reference, initializes UI
	/// sounds, and sets up the tutorial objects. humanPlayers is counted from playersTeam as it is
	/// now, before Wake may replace it with defaults.
	/// </summary>
	private void Awake()
	{
		instance = this;
		ball = FindObjectOfType<Ball>();

		#region UISounds

		Singleton<UISoundManager>.Instance.Initialize();

		#endregion

		foreach (GameObject item in tutorialStaff)
		{
			item.SetActive(tutorial);

			if (!tutorial)
			{
				Destroy(item.gameObject);
			}
		}

		foreach (GameObject item in notTutorialStaff)
		{
			item.SetActive(!tutorial);
		}

		for (int i = 0; i < matchData.Instance.playersTeam.Length; i++)
        {
			if (matchData.Instance.playersTeam[i] != matchData.playerTeam.none)
            {
				humanPlayers++;
            }
        }

		Debug.Log("Human Players (Simple game manager): " + humanPlayers);
	}
	/// <summary>
	/// Order matters here: totalTime is chosen before Wake so the time multiplier uses it. The
	/// camera transform is stored after Wake has found the camera. Controls are assigned before
	/// ActivateRunningBar reads gameInput. Offline, the single-player solvers are installed at
	/// once. In multiplayer both solver pairs are created and SetSolver must choose one.
	/// </summary>
	private void Start()
	{
		if (tutorial == false)
		{
			powerupsManager = new PowerupsManager(this);
			powerUpsSettings = GameObject.FindGameObjectWithTag("PowerUp").GetComponent<powerUpSettings>();
		}

		lastPlayerSwitched = new int[] { 0, 0 };

		freeKickDistance = GameObject.FindGameObjectWithTag("freekickdistance");
		freeKickDistance.SetActive(false);
		oldFilter = FindObjectOfType<OLDTVFilter3>();

		FirstPenaltyTutorial = false;

		EventManager.StartListening("firsttimeend", OnFirstTimeEnd);
		EventManager.StartListening("finalPenalties", OnFinalPenalties);

		doubleGoalAreaLeft = GameObject.FindGameObjectWithTag("DoubleGoalAreaLeft").transform;
		doubleGoalAreaRight = GameObject.FindGameObjectWithTag("DoubleGoalAreaRight").transform;

		if (!customTime)
		{
			if (Singleton<matchData>.Instance.duration == matchData.Duration.three)
			{
				totalTime = 180;
			}
			else if (Singleton<matchData>.Instance.duration == matchData.Duration.eight)
			{
				totalTime = 480;
			}
			else if (Singleton<matchData>.Instance.duration == matchData.Duration.sixteen)
			{
				totalTime = 960;
			}
			else if (Singleton<matchData>.Instance.duration == matchData.Duration.thirty)
			{
				totalTime = 1800;
			}
		}

		gameEventManager = new GameEventManager();

		videoInstance = transform.parent.Find("VideoPlayer").GetComponent<VideoPlayerInstance>();

		gameEventManager.OnEnable();
		Wake();
		// The VHS filter is read from prefs (default 2) after Wake, so it replaces the off value
		// the Wake fallback may have set.
		matchData.Instance.VHSFilter = (matchData.Filter)Singleton<PrefsContainer>.Instance.GetInt("vhs", 2);
		useVHSIngame = matchData.Instance.VHSFilter;
		multiplayerApp = GetComponentInParent<MultiplayerApplication>();

		#region Momentos de la camara 
		Time.timeScale = initialTimeScale;
		initialGameCameraTransform = new SimpleGameManager.InitialTransform(gameCamera.transform.position, gameCamera.transform.rotation);

		#endregion

		if (!isMultiplayer)
		{
			AssignAllControls();
			gameSolver = new Game_SinglePlayerSolver();
			ballSolver = new Ball_SinglePlayerSolver();
		}
		else
		{
			multiplayerNonAuthoritySolver = new Game_MultiplayerNonAuthoritySolver();
			multiplayerWithAuthoritySolver = new Game_MultiplayerWithAuthoritySolver();

			ball_multiplayerNonAuthoritySolver = new Ball_MultiplayerNonAuthoritySolver();
			ball_multiplayerWithAuthoritySolver = new Ball_MultiplayerWithAuthoritySolver();
		}

        #region Runningbar

		ActivateRunningBar();

        #endregion

        #region Debug Shoot Areas

        if (debugShootingAreas) {
            // Each division value is treated as a squared distance. Its square root gives a point
            // that far along -x from team 0's goal point, which is drawn as a vertical line before
            // the editor pauses.
            foreach (float dimiseValue in shootingAreaDivisions) {
                float result = Mathf.Sqrt(dimiseValue);
                Vector3 point = (players[0][0].getGoalPoint()) - Vector3.right * result;
                Debug.Log("v3 " + point + " item " + dimiseValue);

                Debug.DrawLine(point, point + Vector3.up * 10, Color.black);
            }

            Debug.Break();
        }
        #endregion
    }
	/// <summary>
	/// Rebuilds the HUD bars for both teams. An AI team shows only its first bar. A human team
	/// shows one bar per controller on it, packed to the front by ignoreOffset so the layout
	/// matches GetHudId. Trace for team 1 with controllers 0 (team 0) and 1 (team 1): i=0 leaves
	/// bar 4 off and raises the offset to 1; i=1 maps to 4+1-1 = 4 and turns it on. Every handled
	/// bar starts in FullUpdateBar.
	/// </summary>
	private void ActivateRunningBar()
	{
		if (runningBar == null)
		{
			return;
		}
		if (runningBar.Length < 4)
		{
			return;
		}
		for (var teamIndex = 0; teamIndex < 2; teamIndex++)
		{

			bool isTeamIa = IsTeamIA(teamIndex);
			int ignoreOffset = 0;

			for (int j = 0; j < 4; j++)
			{
				runningBar[(teamIndex * 4) + j].parent.GetChild(2).gameObject.SetActive(false);
				runningBar[(teamIndex * 4) + j].parent.parent.gameObject.SetActive(false);
			}

			for (int i = 0; i < 4; i++)
			{
				bool activate = false;

				if (isTeamIa && i == 0)
				{
					activate = true;
				}
				else if (gameInput[i] != null && gameInput[i].team == teamIndex)
				{
					activate = true;
				}

				if (activate)
				{
					runningBar[(teamIndex * 4) + i - ignoreOffset].parent.GetChild(2).gameObject.SetActive(activate);
				}
				
				runningBar[(teamIndex * 4) + i - ignoreOffset].parent.parent.gameObject.SetActive(activate);

				onUpdateBar[(teamIndex * 4) + i - ignoreOffset] = FullUpdateBar;

				runningBar[(teamIndex * 4) + i - ignoreOffset].GetComponent<Image>().color = runningBarColorsByPlayer[i];

				if (!isTeamIa)
				{
					if (gameInput[i] == null || gameInput[i].team != teamIndex)
					{
						ignoreOffset += 1;
					}
				}
			}
		}
	}

	/// <summary>
	/// Both event handlers clear active power-ups at the end of the first half and before the final
	/// penalties.
	/// </summary>
	private void OnFinalPenalties(EventData arg0)
	{
		powerupsManager.removeActivePowerUps();
	}
	private void OnFirstTimeEnd(EventData arg0)
	{
		powerupsManager.removeActivePowerUps();
	}
	/// <summary>
	///     [DEBUG]
	/// </summary>
	[DebuggableFunction("Restart Positions")]
	public void RestartPositions()
	{
		Debug.Log("RestartPositions");
		ball.ResetPosition();

		gameCamera.transform.position = initialGameCameraTransform.position;
		gameCamera.transform.rotation = initialGameCameraTransform.rotation;

		for (int j = 0; j < 1; j++)
		{
			if (players[j].Length > 1)
			{
				for (int i = 0; i < players[j].Length; i++)
				{
					players[j][i].Reset();
				}
			}
		}
		for (int j = 1; j < 2; j++)
		{
			if (players[j].Length > 0)
			{
				for (int i = 0; i < players[j].Length; i++)
				{
					players[j][i].Reset();
				}
			}
		}
	}


	/// <summary>
	/// Update function attached to the Mono Beavivor
	/// </summary>
	private void Update()
	{
		#region DebugKeys

		// Debug keys work only in debugMode. The else-if chain handles at most one key per frame.
		if (debugMode)
		{
			if (Input.GetKeyDown("space"))
			{
				if (isMultiplayer)
				{
					multiplayerApp.BroadCastMessageToConnectedClients(400, NetworkGameFSM.DEBUG_PAUSE);
				}
				Debug.Break();
			}
			else if (Input.GetKeyDown(KeyCode.P))
			{
				if (Ball.LastPlayerTouched != null)
				{
					OnPenalty(Ball.LastPlayerTouched);
				}
			}
			else if (Input.GetKeyDown(KeyCode.O))
			{
				if (Ball.LastPlayerTouched != null)
				{
					Lateral(Vector3.right * ball.LastPlayerTouched.transform.position.x + Vector3.forward * 39.598056f);
				}
			}
			else if (Input.GetKeyDown(KeyCode.R))
			{
				// R destroys the manager's parent and the main camera and reloads the current
				// level; Q does the same but loads scene 0.
				Destroy(transform.parent.gameObject);
				Destroy(Camera.main.gameObject);
				Application.LoadLevel(Application.loadedLevel);
			}
			else if (Input.GetKeyDown(KeyCode.Q))
			{
				Destroy(transform.parent.gameObject);
				Destroy(Camera.main.gameObject);
				SceneManager.LoadScene(0);
			}
			else if (Input.GetKeyDown(KeyCode.K))
			{
				// K and L change the time scale by 0.01 and show the new value on both teams'
				// slot-0 debug text.
				Time.timeScale = Time.timeScale - 0.01f;
				players[0][0].debugText.text = Time.timeScale + "";
				players[1][0].debugText.text = Time.timeScale + "";
			}
			else if (Input.GetKeyDown(KeyCode.L))
			{
				Time.timeScale = Time.timeScale + 0.01f;
				players[0][0].debugText.text = Time.timeScale + "";
				players[1][0].debugText.text = Time.timeScale + "";
			}
			else if (Input.GetKeyDown(KeyCode.B))
			{
				// B, V, G and F drop a loose ball at fixed points moving at 10 units per second
				// along x.
				ball.SetState<BallState_Loose>();
				ball.transform.position = new Vector3(69.4f, 0.08f, -34.6f);
				ball.Rb.velocity = 10 * Vector3.right;
			}
			else if (Input.GetKeyDown(KeyCode.V))
			{
				ball.SetState<BallState_Loose>();
				ball.transform.position = new Vector3(-71.8f, 0.08f, -35f);
				ball.Rb.velocity = 10 * Vector3.left;
			}
			else if (Input.GetKeyDown(KeyCode.G))
			{
				ball.SetState<BallState_Loose>();
				ball.transform.position = new Vector3(68.7f, 0.08f, 36.57f);
				ball.Rb.velocity = 10 * Vector3.right;
			}
			else if (Input.GetKeyDown(KeyCode.F))
			{
				ball.SetState<BallState_Loose>();
				ball.transform.position = new Vector3(-71.8f, 0.08f, 36.57f);
				ball.Rb.velocity = 10 * Vector3.left;
			}
            else if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                powerupsManager.ActivatePowerUp<PowerUp_Speed>(0);
            }
			else if (Input.GetKeyDown(KeyCode.Alpha1))
			{
				powerupsManager.ActivatePowerUp<PowerUp_SuperShoot>(0);
			}
			else if (Input.GetKeyDown(KeyCode.Alpha2))
			{
				powerupsManager.ActivatePowerUp<PowerUp_Test2>(0);
			}
			else if (Input.GetKeyDown(KeyCode.Alpha3))
			{
				powerupsManager.ActivatePowerUp<PowerUp_Test3>(0);
			}

			else if (Input.GetKeyDown(KeyCode.Alpha4))
			{
				powerupsManager.ActivatePowerUp<PowerUp_Area>(0);
			}
            else if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                powerupsManager.ActivatePowerUp<PowerUp_PowerBar>(0);
            }
			else if (Input.GetKeyDown(KeyCode.Alpha6))
			{
				powerupsManager.ActivatePowerUp<PowerUp_Tackle>(0);
			}
			else if(Input.GetKeyDown(KeyCode.Joystick1Button0)) 	//Para Debug de VIBRACIONES
            {
				// Both joystick buttons act on Rewired player 0's first joystick and log motor 0's
				// vibration level.
				Joystick joy = ReInput.players.GetPlayer(0).controllers.Joysticks[0];

				joy.SetVibration(1, 1);

				Debug.Log("VIBRACION " + joy.GetVibration(0));
			}
			else if (Input.GetKeyDown(KeyCode.Joystick1Button1))	//Para Debug de VIBRACIONES
			{
				Joystick joy = ReInput.players.GetPlayer(0).controllers.Joysticks[0];

				joy.StopVibration();
				Debug.Log("VIBRACION " + joy.GetVibration(0));
			}
		}

		#endregion
	}

	/// <summary>
	/// Returns the first team player whose human input id equals the Rewired player's id. Returns
	/// null when none matches or rewiredPlayer is null.
	/// </summary>
	private GamePlayer GetGamePlayerFromHumanController(Rewired.Player rewiredPlayer, int team)
    {
		for (int i = 0; i < players[team].Length; i++)
		{
			if (players[team][i] != null)
			{
				if (rewiredPlayer != null)
				{
					if (players[team][i].PlayerInput is Input_Human)
					{
						if (players[team][i].PlayerInput.GetId() == rewiredPlayer.id)
						{
							return players[team][i];
						}
					}
				}
			}
		}

		return null;

	}
	/// <summary>
	/// The controller's previous player on this team goes back to AI first. The first AI player
	/// whose Iidd is not 0 then gets a new human input and player control, so the previous player
	/// can be picked again if it comes first. If no player qualifies, the controller is left
	/// without a player.
	/// </summary>
	private void AssingControlToTeam(Rewired.Player rewiredPlayer, int team)
	{
		GamePlayer prevGp = GetGamePlayerFromHumanController(rewiredPlayer, team);
		if (prevGp != null)
		{
			prevGp.SetAIInput();
		}

		for (int i = 0; i < players[team].Length; i++)
		{
			if (players[team][i] == null)
			{
				continue;
			}

			if (players[team][i].PlayerInput is Input_AI && players[team][i].Iidd != 0)
			{
				players[team][i].SetPlayerInput(new Input_Human(rewiredPlayer.id, team, this));
				players[team][i].SetState<GamePlayerState_PlayerControlled>();
				return;
			}
		}
	}
	/// <summary>
	/// Releases the controller's current player on the team and then builds a new slot-0 player for
	/// that team, replacing the reference held in that slot.
	/// </summary>
	private void AddOrRemoveHumanPlayer(Rewired.Player rewiredPlayer, int team)
	{
		GamePlayer prevGp = GetGamePlayerFromHumanController(rewiredPlayer, team);
		if (prevGp != null)
		{
			prevGp.SetAIInput();
		}
		CreateNewPlayer(team, 0, null, rewiredPlayer);
	}
	/// <summary>
	/// Creates a player and stores it in players[team][index], replacing whatever was there. The
	/// side's formation sets the defender count: 1 gives 4, 3 gives 2, anything else 3. For
	/// example, with formation 1, slots 1-4 get +0.6 jump strength and slots 5 and up are not
	/// defenders. Players on the local team, or all players offline, get local state sets; the
	/// others get network states.
	/// </summary>
	public GamePlayer CreateNewPlayer(int team, int index, MultiplayerContext multiplayerContext = null, Rewired.Player rewiredPlayer = null)
	{
		GamePlayer script = Instantiate<GamePlayer>(index > 0 ? prefabPlayer : prefabGoalie);

		script.GetComponent<NetworkInfo>().smoothed = script.gameObject;


		int sideFormation = 3;

		if (team == 0)
		{
			sideFormation = matchData.Instance.homeTeam.formation;

		}
		else
		{
			sideFormation = matchData.Instance.awayTeam.formation;
		}


		int maxDefenders = 3;

		switch (sideFormation)
		{
			case 1:
				maxDefenders = 4;
				break;
			case 3:
				maxDefenders = 2;
				break;
			default:
				maxDefenders = 3;
				break;
		}

		if (index > 0)
		{
			if (multiplayerContext == null || team == multiplayerContext.GetClientIndex())
			{
				script.SetStates("PlayerStates");

				if (index > maxDefenders)
				{
					script.IsDefender = false;
				}
				else
				{
					script.maxJumpStrength += 0.6f;
				}
			}
			else
			{
				script.SetStates("NetworkPlayerStates");
			}
		}
		else
		{
            if (multiplayerContext == null || team == multiplayerContext.GetClientIndex()) {
                script.SetStates("GoalKeeperStates");
            }
            else {
                script.SetStates("NetworkPlayerStates");
            }
		}

		script.SetIndex(index);

		// Offline the second SetTeam argument is 0. In a Host/Guest scene it is the other client's
		// index, (clientIndex + 1) % 2.
		if (multiplayerContext == null)
		{
			script.SetTeam(team, 0, true);
		}
		else if (transform.parent.name == "Host" || transform.parent.name == "Guest")
        {
			script.SetTeam(team, (multiplayerContext.GetClientIndex() + 1) % 2, true);
		}
        else
        {
			script.SetTeam(team, 0, true);
		}

		players[team][index] = script;

		if (multiplayerContext != null)
		{
			script.Init(this, (team == multiplayerContext.GetClientIndex()) == false);
		}
		else
        {
			script.Init(this, false);
		}
		script.SetAIInput();

		// In multiplayer every player is registered with NetworkSync. The local client takes
		// authority only over its own team's players and attaches their network info to itself.
		if (multiplayerContext != null)
		{
			NetworkInfo networkInfo = script.GetComponent<NetworkInfo>();

			if (networkInfo != null)
			{
				networkInfo.SetAuthorityIndex(team);
				NetworkSync.instance.gamePlayers.Add(script);

				if (team == multiplayerContext.GetClientIndex())
				{
					Debug.Log("[Initial auth]Set auth index " + multiplayerContext.GetClientIndex() + " on " + networkInfo.GetCubeId());
					multiplayerContext.TakeAuthorityOverObject(networkInfo);
					networkInfo.Initialize(multiplayerContext, networkInfo.GetCubeId(), (ushort)0);
					networkInfo.AttachCubeToLocalPlayer();
					networkInfo.IncreaseAuthoritySequence();
				}
			}
		}

		return script;
	}
    
	/// <param name="currentPlayer"></param>
	public void SwitchPlayer(GamePlayer currentPlayer, bool dontGoAuto = false, bool force = false)
    {
        int teamIndex = currentPlayer.GetTeam();

		currentGp = currentPlayer;

        Vector3 searchVector = ball.transform.position +
          (currentPlayer.PlayerInput.GetAxis("Move Horizontal") * Vector3.right + currentPlayer.PlayerInput.GetAxis("Move Vertical") * Vector3.forward) * selectionRadialOffset;
        
		if (ball.Dribbler != null)
        {
            searchVector += ball.Dribbler.modelTransform.forward * selectionLookingAtOffset;
        }

        searchVector -= Vector3.right * selectionXOffset * currentPlayer.CourtSide;

        if (selectionDebug)
        {  
            selectionDebugObject[currentPlayer.GetTeam()].transform.position = searchVector;
        }

        int playerToSwitchTo = 0;

        for (int i = 1; i < players[teamIndex].Length; i++)
        {
            if (currentPlayer == players[teamIndex][i])
            {
                playerToSwitchTo = i;
                break;
            }
        }

        GamePlayer nextPlayer = null;

        int nextId = playerToSwitchTo;

		if (searchVector.y > currentPlayer.playerHeight)
        {
            float time = ball.GetTimeToPosition(searchVector.y);
            if (time > 0)
            {
                searchVector = ball.getPositionToTime(time);
            }
        }

        float distance = float.MaxValue;
        for (int i = 1; i < players[teamIndex].Length; i++)
        {
			// Candidates must be outfield, AI-driven, switchable, not the current player, and not
			// the slot recorded in lastPlayerSwitched for this team. The closest one by full 3D
			// squared distance wins.
			if (players[teamIndex][i] != null && lastPlayerSwitched[teamIndex] != i)
			{
				//El código de abajo es si tenemos que seleccionar el más cercano
				if (currentPlayer != players[teamIndex][i] && players[teamIndex][i].PlayerInput is Input_AI && players[teamIndex][i].CurrentState.CanBeSwitchTo())
				{
					float newDist = (players[teamIndex][i].transform.position - searchVector).sqrMagnitude;
					if (newDist < distance)
					{
						distance = newDist;
						nextPlayer = players[teamIndex][i];
					}
				}
			}
        }

        // With no candidate, nothing changes and the controller stays on its player.
        if (nextPlayer == null)
        {
            Debug.Log("No free players");
            return;
        }

		lastPlayerSwitched[teamIndex] = currentPlayer.Iidd;

        GameInput humanInput = currentPlayer.PlayerInput;
        nextPlayer.SetPlayerInput(humanInput);
        nextPlayer.CancelInvoke();

        nextPlayer.SetState<GamePlayerState_PlayerControlled>();

        currentPlayer.SetAIInput();

        // && binds tighter than ||, so force alone sends the old player to Auto. Otherwise it goes
        // to Auto only if switchable, not held back by dontGoAuto, and not the dribbler.
        if (currentPlayer.CurrentState.CanBeSwitchTo() && !dontGoAuto && ball.Dribbler != currentPlayer || force)
        {
            currentPlayer.SetState<GamePlayerState_Auto>();   
        }

        gameInputIndex[humanInput.GetId()] = nextPlayer.Iidd;
        ApplyPlayerToUI(nextPlayer);
    }

	/// <summary>
	/// Indexes the team by input parity; for example, input 3 returns players[1][3]. Inputs 4 and
	/// above return null.
	/// </summary>
	public GamePlayer GetPlayerInput(int input)
	{
		if (input < 4)
		{
			return players[input % 2][input];
		}
		return null;
	}

	/// <summary>
	/// Writes the player's shirt number and name into the HUD slot computed by GetHudId. A missing
	/// or empty name shows a placeholder, and slots past the UI arrays are skipped.
	/// </summary>
	public void ApplyPlayerToUI(GamePlayer gp)
    {
        int hudId = GetHudId(gp.PlayerInput.GetId(), gp.GetTeam());
        if (hudId < UiNumbers.Length)
        {
            UiNumbers[hudId].text = gp.Shirtnumber.ToString();
            string pName = gp.PlayerName;
            UiNames[hudId].text = (pName == string.Empty || pName == null) ? "Nombre Missing" : pName;
        }
    }
	public void ResetUINames()
	{
		foreach (Text text in UiNumbers)
		{
			text.text = string.Empty;
		}

		foreach (Text text in UiNames)
		{
			text.text = string.Empty;
		}
	}
	/// <summary>
	/// Packs controller ids into each team's block of four HUD slots by not counting earlier slots
	/// that are empty or on the other team. For example, team 1 with controller 0 on team 0 and
	/// controller 2 asked: i=0 counts and i=1 (team 1) does not, so the result is 4 + 2 - 1 = 5.
	/// </summary>
	private int GetHudId(int controlID, int team)
	{
        // Si no hay control, devuelve el id del primer player del equipo. (porteros)
        if (controlID == -1)
        {
            return 4 * team; 
        }

		int result = 0;
		for (int i = 0; i < controlID; i++)
        {
			if (gameInput[i] == null || gameInput[i].team != team)
            {
				++result;
			}
		}
		return team * 4 + controlID - result;
	}
	/// <summary>
	/// Parks every player of both teams and the referee at (-100, -100, 0) in idle state. The loop
	/// uses team 0's length for both teams.
	/// </summary>
	public void ReUbicatePlayers(int team)
	{
		for (int i = 0; i < players[0].Length; i++)
		{
			players[0][i].SetState<GamePlayerState_Iddle>();
			players[1][i].SetState<GamePlayerState_Iddle>();
			players[0][i].transform.position = Vector3.zero + Vector3.down * 100 + Vector3.left * 100;
			players[1][i].transform.position = Vector3.zero + Vector3.down * 100 + Vector3.left * 100;
		}

		referee.transform.position = Vector3.zero + Vector3.down * 100 + Vector3.left * 100;
	}
	/// <summary>
	/// ThanosFingerSnap is scheduled one second later by name, while the penalty rearrangement runs
	/// right away.
	/// </summary>
	public void EliminatePlayers(int notCurrent)
	{
		Invoke("ThanosFingerSnap", 1.0f);

		ReacomodatePlayers(notCurrent);
	}

	/// <summary>
	/// For notCurrent 0, players[0][0] and players[1][1] enter WaitAnimation and are hidden, while
	/// players[0][1] and players[1][0] are shown. Both share one FSMData instance.
	/// </summary>
	public void ReacomodatePlayers(int notCurrent)
	{
		//Reacomodatemos y desactivamos los penalties incorrectos

		FSMData info = new FSMData();

		int remainingPenaltieTeam = (notCurrent + 1) % 2;

		players[0][notCurrent].SetState<GamePlayerState_WaitAnimation>(info);
		players[1][remainingPenaltieTeam].SetState<GamePlayerState_WaitAnimation>(info);

		players[0][notCurrent].gameObject.SetActive(false);
		players[1][remainingPenaltieTeam].gameObject.SetActive(false);

		players[0][remainingPenaltieTeam].gameObject.SetActive(true);
		players[1][notCurrent].gameObject.SetActive(true);
	}
	/// <summary>
	/// Destroys every slot from 2 up on both teams and shrinks each team array to two entries, so
	/// later loops over players[team].Length see only slots 0 and 1.
	/// </summary>
	private void ThanosFingerSnap()
	{
		for (int i = 2; i < players[0].Length; i++)
		{
			Destroy(players[0][i].gameObject);
			Destroy(players[1][i].gameObject);
		}

		System.Array.Resize(ref players[0], 2);
		System.Array.Resize(ref players[1], 2);

	}
	public void PenaltyPlayerSwap()
	{
		players[0][1].SetTeamGoals(1, 0);
		players[1][1].SetTeamGoals(0, 0);
	}
	/// <param name="position"></param>
	public void PenaltyGoalieSwap(Transform position)
	{
		for (int i = 0; i < 2; i++)
		{

			players[i][0].InitialPosition = players[i][0].InitialPosition.x * Vector3.left + Vector3.forward * players[i][0].InitialPosition.z;
			players[i][0].InitialAtkPosition = Vector3.left * players[i][0].InitialAtkPosition.x + Vector3.forward * players[i][0].InitialAtkPosition.z;
			players[i][0].InitialDefPosition = Vector3.left * players[i][0].InitialDefPosition.x + Vector3.forward * players[i][0].InitialDefPosition.z;

			players[i][0].SetTeam(i);
			players[i][0].NewInit();
		}

		players[0][0].SetTeamGoals(1, 0);
		players[1][0].SetTeamGoals(0, 0);

		players[0][0].SetInitialPosition(position, 1);
		players[1][0].SetInitialPosition(position, 1);
	}
	/// <param name="nextPlayer"></param>
	/// <param name="controlID"></param>
	public void SwitchPlayerTo(GamePlayer nextPlayer, int controlID, bool goAuto = true, bool ignoreBallDribbler = false)
	{
		if (nextPlayer == null)
		{
			return;
		}

		if (CurrentState is GameManagerState_PenaltiesOn && nextPlayer.Iidd == 0 || controlID == -1)
		{
			return;
		}


		// A controller with no current player is logged and left as it is.
		GamePlayer gPlayerToSwitch = gameInput[controlID].currentPlayer;

		if (gPlayerToSwitch == null)
		{
			Debug.Log("controlID " + controlID);
			return;
		}

		if ((nextPlayer.PlayerInput is Input_Human == false) && 
			(gPlayerToSwitch != nextPlayer))
		{
			if (gPlayerToSwitch != ball.Dribbler || ignoreBallDribbler)
			{

				GameInput humanInputToSwitch = gPlayerToSwitch.PlayerInput;

				Debug.Log("nextPlayer " + nextPlayer + " controlID " + controlID + " humanInputToSwitch.GetId" + humanInputToSwitch.GetId());

				nextPlayer.SetPlayerInput(humanInputToSwitch);
				nextPlayer.CancelInvoke();


				// As in SwitchPlayer, this records the target's Iidd as the controller's current
				// slot.
				int nextId = nextPlayer.Iidd;

				gameInputIndex[humanInputToSwitch.GetId()] = nextId;

				// With goAuto, the old player's HUD pointer is turned off if it was under control,
				// and it moves to auto later. It loses the human input only after that.
				if (goAuto)
				{
					if (gPlayerToSwitch.CurrentState is GamePlayerState_PlayerControlled)
					{
						GamePlayerState_PlayerControlled state = gPlayerToSwitch.CurrentState as GamePlayerState_PlayerControlled;
						state.DisableHudPointer();
					}

					gPlayerToSwitch.GoLateAuto();
				}

				gPlayerToSwitch.SetAIInput();
			}
		}
	}

	public void CancelAllPlayersInvokes()
	{
		for (int i = 0; i < 2; i++)
		{
			foreach (GamePlayer gp in players[i])
			{
				gp.CancelInvoke();
			}
		}
	}
	/// <param name="team"></param>
	public void SendTeamToAttack(int team)
	{
		for (int i = 1; i < players[team].Length; i++)
		{
			if (players[team][i].PlayerInput is Input_Human == false &&
				players[team][i].CurrentState.CanBeSwitchTo())
			{
				players[team][i].SetState<GamePlayerState_AutoAttack>();
			}
		}
	}
	/// <param name="team"></param>
	public void SendTeamToDefWaypoints(int team)
	{
		for (int i = 1; i < players[team].Length; i++)
		{
			if (players[team][i].PlayerInput is Input_Human == false &&
				players[team][i].CurrentState.CanBeSwitchTo())
			{
				players[team][i].SetState<GamePlayerState_GoDefenseNode>();
			}
		}
	}
	/// <summary>
	/// Destroys slots 2 through maxPlayer - 1 on both teams and sets them to null, keeping the
	/// array lengths. OnKickOff and other null-checking loops then stop or skip at those slots.
	/// </summary>
	public void DestroyPlayers()
	{
		for (int j = 0; j < 2; j++)
		{
			for (int i = 2; i < maxPlayer; i++)
			{
				Destroy(players[j][i].gameObject);
				players[j][i] = null;
			}
		}
	}






	private void OnControllerConnected(Rewired.ControllerStatusChangedEventArgs args)
	{
		Debug.Log("A controller was connected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
	}
	private void OnControllerDisconnected(Rewired.ControllerStatusChangedEventArgs args)
	{
		Debug.Log("A controller was disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
	}
	private void OnControllerPreDisconnect(Rewired.ControllerStatusChangedEventArgs args)
	{
		Debug.Log("A controller is being disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
	}
	/// <param name="hasAuthority"></param>
	public void SetSolver(bool hasAuthority)
	{
		if (hasAuthority)
		{
			gameSolver = multiplayerWithAuthoritySolver;
			ballSolver = ball_multiplayerWithAuthoritySolver;
		}
		else
		{
			gameSolver = multiplayerNonAuthoritySolver;
			ballSolver = ball_multiplayerNonAuthoritySolver;
		}
	}

	/// <summary>
	/// Position and rotation snapshot of the camera, taken in Start and restored by
	/// RestartPositions.
	/// </summary>
	private class InitialTransform
	{
		public Vector3 position;
		public Quaternion rotation;

		public InitialTransform(Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}
	}

	/// <summary>
	/// Clears the static instance and removes the EventManager listeners and Rewired handlers added
	/// in Start and InitializePlayersStructures.
	/// </summary>
	private void OnDestroy()
	{
		stadium = null;
		instance = null;
		EventManager.StopListening("firsttimeend", OnFirstTimeEnd);
		EventManager.StopListening("finalPenalties", OnFinalPenalties);
		Rewired.ReInput.ControllerConnectedEvent -= OnControllerConnected;
		Rewired.ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
		Rewired.ReInput.ControllerPreDisconnectEvent -= OnControllerPreDisconnect;
	}
}
