/*
 * Sets up each kick of a penalty shootout from a top-down view. Every Enter chooses the kicking
 * team, the kicker and the opposing goalkeeper. It places them and the ball relative to the object
 * tagged "PenaltyRight" and gives them the penalty-kick and penalty-defense player states. The
 * first Enter also does the one-time shootout setup and stores the spot in startPos. Later Enters
 * alternate teams and reuse startPos. lastTeam, character and lastInputID persist between Enters,
 * so the order of entries decides whose turn it is. Leave puts the other team's field players back
 * under player control.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameManagerState_PenalTopDown : GameManagerState
{
	/// <summary>
	/// -1 means no shootout kick has been set up yet. After that it holds the team kicking now, 0
	/// or 1.
	/// </summary>
	private int lastTeam = -1;

	public float duration = 1f;

	public float kickDistanse = 6f;

	private penaltiesUI pui;

	private Vector3 startPos;

	private float t;

	public GamePlayer currentKicker;

	public GamePlayer currentGoalie;

	private Transform penaltyPos;

	private float counter;

	private Vector3 position;

	private GamePlayer player;

	private int nodeId;

	public int character;

	/// <summary>
	/// Per team, the input ID given to that team's most recent kicker. It is used to move control
	/// on to the next input for the following kicker.
	/// </summary>
	private int[] lastInputID = new int[2];

	public override void Enter(FSMData data = null)
	{
		FSMData fSMData = new FSMData();
		penaltyPos = GameObject.FindGameObjectWithTag("PenaltyRight").transform;
		game.GameCamera.SetTargetGameObject(penaltyPos);
		// First kick only: team 1 opens, and the penalties UI, clock, player swap and startPos are
		// set up here.
		if (lastTeam == -1)
		{
			lastTeam = 1;
			Fade.Instance.StayCounter = 0f;
			Fade.Instance.Speed = 1f;
			Fade.Instance.Activate(delegate
			{
			}, useDelay: true);
			character = 0;
			lastInputID[0] = 0;
			lastInputID[1] = 0;
			game.SetPenaltiesUI();
			pui = game.GetPenaltiesMgr();
			game.GameTime = game.GetRealTotalTime(3);
			game.GetHudManager().clockText.text = string.Empty;
			game.tiempos.parent.gameObject.SetActive(value: false);
			game.PenaltyPlayerSwap();
			float x = penaltyPos.position.x;
			float z = penaltyPos.position.z;
			// Keeps only x and z, so the spot lies on the ground plane. The ball's height is added
			// when the ball is placed.
			fSMData.Vector3Data = x * Vector3.right + z * Vector3.forward;
			fSMData.GamePlayerData = game.players[lastTeam][1];
			duration = 0.5f;
			base.Enter(data);
			counter = duration;
			position = fSMData.Vector3Data;
			player = fSMData.GamePlayerData;
			game.Ball.SetLastPlayerTouchOnly(player);
			startPos = x * Vector3.right + z * Vector3.forward;
			EventManager.TriggerEvent("startPenalty", EventManager.Instance.GetEventData(game.players[lastTeam][1]));
			EventManager.TriggerEvent("finalPenalties", EventManager.Instance.GetEventData(game.players[lastTeam][1]));
		}
		else
		{
			// Alternates 1, 0, 1, 0 on successive kicks.
			lastTeam = (lastTeam + 1) % 2;
			Fade.Instance.StayCounter = 0f;
			Fade.Instance.Speed = 3f;
			Fade.Instance.Activate(delegate
			{
			}, useDelay: true);
			fSMData.GamePlayerData = game.players[lastTeam][1];
			fSMData.Vector3Data = startPos;
			duration = 0.2f;
			base.Enter(data);
			counter = duration;
			position = fSMData.Vector3Data;
			player = fSMData.GamePlayerData;
			game.Ball.LastPlayerTouched = player;
			// Team 1 always opens, so character rises once per pair of kicks. Each team's n-th
			// kicker then sees character n-1.
			if (lastTeam == 1)
			{
				character++;
			}
		}
		GameObject gameObject = GameObject.FindGameObjectWithTag("penaltyShotBar");
		if (gameObject != null)
		{
			gameObject.GetComponent<Image>().enabled = false;
		}
		GameObject gameObject2 = GameObject.FindGameObjectWithTag("penaltyShotBarBackground");
		if (gameObject2 != null)
		{
			gameObject2.GetComponent<RawImage>().enabled = false;
		}
		game.Ball.onChangePosession = delegate
		{
		};
		int num = (lastTeam + 1) % 2;
		// Cycles through slots 1 to maxPlayer-1 and skips slot 0, which is used as the goalie.
		// Example with maxPlayer 7: character 0 gives 1, 5 gives 6, and 6 wraps back to 1.
		int num2 = character % (SimpleGameManager.Instance.maxPlayer - 1) + 1;
		game.players[lastTeam][num2].SetTeamGoals(0, 0);
		game.ReUbicatePlayers(lastTeam);
		currentKicker = game.players[lastTeam][num2];
		currentGoalie = game.players[num][0];
		currentGoalie.CourtSide = -1;
		currentKicker.CourtSide = 1;
		currentKicker.TurnControlledIndicatorToPenalCamera(currentKicker.CourtSide);
		currentGoalie.TurnControlledIndicatorToPenalCamera(currentKicker.CourtSide);
		game.Ball.SetState<BallState_Loose>();
		game.Ball.ballPlayerFollow.StopAll();
		// GamePlayerData still holds the kicking team's slot-1 player here, so that player's goal
		// point is used. The goalie stands 0.4 units left of it.
		currentGoalie.transform.position = fSMData.GamePlayerData.getGoalPoint() + Vector3.left * 0.4f;
		fSMData.GamePlayerData = currentGoalie;
		currentGoalie.Rb.velocity = Vector3.zero;
		currentKicker.AnimationDemo.ForceConnectedAnimation();
		// The kicker starts kickDistanse units in -x from the spot, 6 by default.
		currentKicker.transform.position = fSMData.Vector3Data + Vector3.left * kickDistanse;
		currentKicker.Rb.velocity = Vector3.zero;
		game.Ball.StopBall();
		currentKicker.InitialPosition = currentKicker.transform.position;
		currentKicker.InitialDefPosition = currentKicker.transform.position;
		currentKicker.InitialAtkPosition = currentKicker.transform.position;
		currentKicker.SetState<GamePlayerState_PenaltyKick>(new FSMData
		{
			IntData = 1
		});
		currentGoalie.SetState<GamePlayerState_PenaltyDefense>(data);
		game.Ball.SetPosition(fSMData.Vector3Data + Vector3.up * game.Ball.InitialPosition.y);
		IAManager.Instance.Active = false;
		game.Ball.Dribbler = null;
		// The goalie takes its team's input 0 first. The kicker then gets the input ID after the
		// one its team's previous kicker used, and that ID is stored for the team's next turn.
		game.SwitchPlayerTo(currentGoalie, game.GetTeamInputID(currentGoalie.GetTeam(), 0), goAuto: false, ignoreBallDribbler: false);
		if (currentKicker.PlayerInput is Input_Human)
		{
			game.SwitchPlayer(currentKicker, true);
		}
		lastInputID[lastTeam] = game.GetTeamInputID(currentKicker.GetTeam(), lastInputID[lastTeam] + 1);
		game.SwitchPlayerTo(currentKicker, lastInputID[lastTeam], goAuto: false, ignoreBallDribbler: true);
		game.Ball.StopBall();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void Leave()
	{
		base.Leave();
		// player is the kicking team's slot-1 player, so the team opposite the kickers is
		// released.
		SetOtherTeamStatic((player.GetTeam() + 1) % 2);
		game.GetHudManager().clearInfo();
	}

	private void SetOtherTeamStatic(int t)
	{
		// Starting at 1 leaves slot 0, the goalie, in its current state.
		for (int i = 1; i < game.GetPlayers(t).Length; i++)
		{
			FSMData newState = new FSMData();
			game.GetPlayers(t)[i].SetState<GamePlayerState_PlayerControlled>(newState);
		}
	}
}
