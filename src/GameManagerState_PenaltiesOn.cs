/*
 * Judges one shootout kick after it is struck. Enter reads the kicking team from IntData and the
 * kicker from GamePlayerData, and takes the other team's slot-0 player as goalie. A ball trigger
 * decides the result: a goal layer scores, while lateral and goal-side layers count as misses. If
 * no trigger arrives within two seconds, a miss is forced. Every result is reported to the
 * penalties manager, told to a goalie in the saving state and shown through the kicker's
 * animation. RedirectGoal then chooses between ending the match and another kick.
 */
using UnityEngine;

public class GameManagerState_PenaltiesOn : GameManagerState
{
	private float timerToForceMiss;

	private float t;

	private bool teamHome = true;

	public float closeBallToGoalMagnitude = 13f;

	public bool updateClock = true;

	private GamePlayer kicker;

	private int team;

	private GamePlayer goalie;

	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
		timerToForceMiss = 2f;
		team = data.IntData;
		goalie = game.players[(team + 1) % 2][0];
		kicker = data.GamePlayerData;
	}

	protected override void Update()
	{
		t += Time.deltaTime;
		if (t > 0.5f)
		{
			t = 0f;
		}
		if (updateClock)
		{
			base.Update();
		}
		// Counts down from 2 (or from a SetTimer value). The first frame it is at or below 0 fires
		// the forced miss.
		if (timerToForceMiss > 0f)
		{
			timerToForceMiss -= Time.deltaTime;
		}
		else if (timerToForceMiss > -1f)
		{
			// Dropping to -10 puts the timer below -1, so the forced miss runs only once per
			// Enter.
			timerToForceMiss = -10f;
			Debug.Log("penalty goal timeout");
			int team = this.team;
			game.GetPenaltiesMgr().Goal(team, goal: false);
			if (goalie.CurrentState is GamePlayerState_SavingPenalties)
			{
				GamePlayerState_SavingPenalties gamePlayerState_SavingPenalties = (GamePlayerState_SavingPenalties)goalie.CurrentState;
				gamePlayerState_SavingPenalties.WasGoal(wasGoal: false);
			}
			FSMData fSMData = new FSMData();
			fSMData.BoolData = true;
			kicker.SetState<GamePlayerState_WaitAnimation>(fSMData);
			kicker.AnimationDemo.Animator.CrossFade("Disappointed", 0f);
			RedirectGoal(goalie);
		}
	}

	public override void Leave()
	{
		base.Leave();
	}

	public override void OnManagerTriggerEnter(Collider other)
	{
		// The result is chosen by the layer name of the collider the ball entered.
		string text = LayerMask.LayerToName(other.gameObject.layer);
		int team = this.team;
		if (text == "Lateral")
		{
			EventManager.TriggerEvent("lateral", EventManager.Instance.GetEventData(null, (game.Ball.LastPlayerTouched.GetTeam() + 1) % 2));
			game.GetPenaltiesMgr().Goal(team, goal: false);
			if (goalie.CurrentState is GamePlayerState_SavingPenalties)
			{
				GamePlayerState_SavingPenalties gamePlayerState_SavingPenalties = (GamePlayerState_SavingPenalties)goalie.CurrentState;
				gamePlayerState_SavingPenalties.WasGoal(wasGoal: false);
			}
			FSMData fSMData = new FSMData();
			fSMData.BoolData = true;
			kicker.SetState<GamePlayerState_WaitAnimation>(fSMData);
			kicker.AnimationDemo.Animator.CrossFade("Disappointed", 0f);
			RedirectGoal(goalie);
			game.Ball.SetState<BallState_OutOfBounds>();
		}
		else if (text == "GoalLeft" || text == "GoalRight")
		{
			Debug.Log("goal de " + text);
			game.GetPenaltiesMgr().Goal(team, goal: true);
			if (goalie.CurrentState is GamePlayerState_SavingPenalties)
			{
				GamePlayerState_SavingPenalties gamePlayerState_SavingPenalties2 = (GamePlayerState_SavingPenalties)goalie.CurrentState;
				gamePlayerState_SavingPenalties2.WasGoal(wasGoal: true);
			}
			FSMData fSMData2 = new FSMData();
			fSMData2.BoolData = true;
			kicker.SetState<GamePlayerState_WaitAnimation>(fSMData2);
			kicker.AnimationDemo.Animator.CrossFade("Rallying", 0f);
			// On a goal the kicker goes to RedirectGoal. On every miss the goalie does, so the
			// side that succeeded is the one that reacts.
			RedirectGoal(kicker);
			game.Ball.SetState<BallState_OutOfBounds>();
			EventManager.TriggerEvent("penaltyGoal", EventManager.Instance.GetEventData(null, 0));
		}
		else if (text == "GoalSideLeft" || text == "GoalSideRight")
		{
			Debug.Log("goal kick, de " + text);
			game.GetPenaltiesMgr().Goal(team, goal: false);
			if (goalie.CurrentState is GamePlayerState_SavingPenalties)
			{
				GamePlayerState_SavingPenalties gamePlayerState_SavingPenalties3 = (GamePlayerState_SavingPenalties)goalie.CurrentState;
				gamePlayerState_SavingPenalties3.WasGoal(wasGoal: false);
			}
			FSMData fSMData3 = new FSMData();
			fSMData3.BoolData = true;
			kicker.SetState<GamePlayerState_WaitAnimation>(fSMData3);
			kicker.AnimationDemo.Animator.CrossFade("Disappointed", 0f);
			RedirectGoal(goalie);
			game.Ball.SetState<BallState_OutOfBounds>();
		}
	}

	public void SetTimer(float f)
	{
		timerToForceMiss = f;
	}

	/// <summary>
	/// Kicks the trailing team still has out of five. Example: home leading with AwayTurns 3 gives
	/// 2.
	/// </summary>
	private int ShotsLeft(bool homeWin)
	{
		if (homeWin)
		{
			return 5 - game.GetPenaltiesMgr().AwayTurns;
		}
		return 5 - game.GetPenaltiesMgr().HomeTurns;
	}

	private void RedirectGoal(GamePlayer gp)
	{
		// num is the home score minus the away score. While MaxSuperated is false, the shootout
		// ends once the lead exceeds the trailer's remaining kicks: home 3-0 with three away kicks
		// taken gives 3 > 2. While it is true, equal turns end on any difference, and unequal
		// turns end when num > 1 or num < 0. Otherwise PenalTransition leads to the next kick.
		int num = game.GetPenaltiesMgr().HomeScore - game.GetPenaltiesMgr().AwayScore;
		if ((!game.GetPenaltiesMgr().MaxSuperated && Mathf.Abs(num) > ShotsLeft(num > 0)) || (game.GetPenaltiesMgr().MaxSuperated && game.GetPenaltiesMgr().SameTurns && Mathf.Abs(num) > 0) || (game.GetPenaltiesMgr().MaxSuperated && !game.GetPenaltiesMgr().SameTurns && (num > 1 || num < 0)))
		{
			if (gp.CurrentState is GamePlayerState_SavingPenalties)
			{
				GamePlayerState_SavingPenalties gamePlayerState_SavingPenalties = (GamePlayerState_SavingPenalties)gp.CurrentState;
				gamePlayerState_SavingPenalties.WasGoal(wasGoal: false);
			}
			else
			{
				// Random.Range with int bounds gives 0 or 1 here.
				gp.SetState<GamePlayerState_GoalCheer>(new FSMData
				{
					IntData = Random.Range(0, 2)
				});
			}
			if (kicker != null && goalie != null)
			{
				kicker.TurnControlledIndicatorToNormalCamera();
				goalie.TurnControlledIndicatorToNormalCamera();
			}
			game.SetState<GameManagerState_End>();
		}
		else
		{
			game.SetState<GameManagerState_PenalTransition>();
		}
	}
}
