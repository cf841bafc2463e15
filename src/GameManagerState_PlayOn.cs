/*
 * Open-play state. Enter restores the starting time scale and aims the camera at the ball. Update
 * advances the clock through base.Update and RunTime while updateClock is set, and updates
 * power-ups every frame. Ball triggers are routed by layer: lateral to the game solver, goals to
 * OnGoal, and goal-side exits to a goal kick or a corner. In multiplayer only the holder of ball
 * authority decides and broadcasts goal kick or corner, and the others return. A ball leaving near
 * a goal also raises near-goal and goalkeeper-save events.
 */
using UnityEngine;

public class GameManagerState_PlayOn : GameManagerState
{
	public float closeBallToGoalMagnitude = 13f;

	public bool updateClock = true;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
		Time.timeScale = game.initialTimeScale;
		game.GameCamera.SetTargetGameObject(game.Ball.transform);
	}

	protected override void Update()
	{
		if (updateClock)
		{
			base.Update();
			RunTime();
		}
		game.PowerUpsManager.UpdatePowerUps();
	}

	public override void Leave()
	{
		base.Leave();
	}

	public override void OnManagerTriggerEnter(Collider other)
	{
		string text = LayerMask.LayerToName(other.gameObject.layer);
		if (text == "Lateral")
		{
			Vector3 position = other.transform.position;
			SimpleGameManager.Instance.gameSolver.Lateral(position);
		}
		else if (text == "GoalLeft" || text == "GoalRight")
		{
			game.OnGoal(text == "GoalRight");
		}
		else if (text == "GoalSideLeft" || text == "GoalSideRight")
		{
			if (SimpleGameManager.Instance.isMultiplayer)
			{
				NetworkInfo component = game.Ball.gameObject.GetComponentInParent<NetworkInfo>();
				bool flag = false;
				if (game.Ball.HasAuthorityOverBall())
				{
					// On the right side, a last touch by team 0 gives a goal kick and any other
					// team gives a corner. The left side is the reverse.
					bool flag2 = text == "GoalSideRight";
					if (flag2)
					{
						if (game.Ball.LastPlayerTouched.GetTeam() == 0)
						{
							print("dbg saque de arco");
							// Message 400 carries the restart kind, and the "_true"/"_false"
							// suffix says whether it was the right side.
							SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(400, NetworkGameFSM.GOAL_KICK + "_true");
							SimpleGameManager.Instance.SetSolver(false);
						}
						else
						{
							print("dbg CORNER");
							SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(400, NetworkGameFSM.CORNER_KICK + "_true");
							SimpleGameManager.Instance.SetSolver(false);
							flag = true;
						}
					}
					else if (game.Ball.LastPlayerTouched.GetTeam() == 0)
					{
						print("dbg CORNER 2");
						SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(400, NetworkGameFSM.CORNER_KICK + "_false");
						SimpleGameManager.Instance.SetSolver(false);
						flag = true;
					}
					else
					{
						print("dbg saque de arco");
						SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(400, NetworkGameFSM.GOAL_KICK + "_false");
						SimpleGameManager.Instance.SetSolver(false);
					}
				}
				else
				{
					// Without ball authority the method returns before any local restart or
					// near-goal events.
					print("NADA");
					return;
				}
				if (!flag)
				{
					game.OnSideGoal(text == "GoalSideRight");
				}
				else
				{
					game.OnCornerKick(text == "GoalSideRight");
				}
			}
			else
			{
				game.OnSideGoal(text == "GoalSideRight");
			}
			// The first argument is true for the left side.
			if (game.isBallCloseToGoal(text != "GoalSideRight", closeBallToGoalMagnitude))
			{
				// Every branch gives 0 for the right side and 1 for the left, whatever
				// IsSecondTime returns. goalkeeperSave names slot 0 of team (t+1)%2, so a
				// right-side exit names team 1's goalie.
				int t = 0;
				if (text == "GoalSideRight" && !game.IsSecondTime())
				{
					t = 0;
				}
				else if (text == "GoalSideRight" && game.IsSecondTime())
				{
					t = 0;
				}
				else if (text != "GoalSideRight" && !game.IsSecondTime())
				{
					t = 1;
				}
				else if (text != "GoalSideRight" && game.IsSecondTime())
				{
					t = 1;
				}
				Debug.Log("near goal " + t);
				EventManager.TriggerEvent("neargoal", EventManager.Instance.GetEventData(null, t));
				EventManager.TriggerEvent("goalkeeperSave", EventManager.Instance.GetEventData(game.players[(t + 1) % 2][0]));
			}
		}
	}
}
