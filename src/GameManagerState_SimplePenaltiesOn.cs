/*
 * Runs a single penalty outside a shootout. Enter stores the kicker, stops the ball and sets
 * onTimeUpdate to an empty action, so the clock stays still. The first ball trigger switches
 * onTimeUpdate to RunTime, so the clock runs from then on. Triggers are routed as in open play.
 * Leave returns both penalty indicators to the normal camera and reactivates players.
 */
using System;
using UnityEngine;

public class GameManagerState_SimplePenaltiesOn : GameManagerState
{
	public GamePlayer player;

	public Action onTimeUpdate;

	public float closeBallToGoalMagnitude = 13f;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
		onTimeUpdate = delegate
		{
		};
		player = data.GamePlayerData;
		player.manager.Ball.SetVelocity(Vector3.zero);
	}

	protected override void Update()
	{
		base.Update();
		onTimeUpdate();
		// Ball spin is cleared every frame.
		game.Ball.Rb.angularVelocity = Vector3.zero;
	}

	public override void Leave()
	{
		player.TurnControlledIndicatorToNormalCamera();
		game.players[(player.GetTeam() + 1) % 2][0].TurnControlledIndicatorToNormalCamera();
		game.ActivatePlayers();
		base.Leave();
	}

	public override void OnManagerTriggerEnter(Collider other)
	{
		onTimeUpdate = RunTime;
		RunTime();
		string text = LayerMask.LayerToName(other.gameObject.layer);
		if (text == "Lateral")
		{
			EventManager.TriggerEvent("lateral", EventManager.Instance.GetEventData(null, (game.Ball.LastPlayerTouched.GetTeam() + 1) % 2));
			game.Lateral(other.transform.position);
		}
		else if (text == "GoalLeft" || text == "GoalRight")
		{
			game.OnGoal(text == "GoalRight");
		}
		else if (text == "GoalSideLeft" || text == "GoalSideRight")
		{
			game.OnSideGoal(text == "GoalSideRight");
			if (game.isBallCloseToGoal(text != "GoalSideRight", closeBallToGoalMagnitude))
			{
				Debug.Log("near goal");
				// Right side gives 0 in the first half and 1 in the second. The left side is the
				// reverse.
				int id = 0;
				if (text == "GoalSideRight" && !game.IsSecondTime())
				{
					id = 0;
				}
				else if (text == "GoalSideRight" && game.IsSecondTime())
				{
					id = 1;
				}
				else if (text != "GoalSideRight" && !game.IsSecondTime())
				{
					id = 1;
				}
				else if (text != "GoalSideRight" && game.IsSecondTime())
				{
					id = 0;
				}
				EventManager.TriggerEvent("neargoal", EventManager.Instance.GetEventData(null, id));
			}
		}
	}
}
