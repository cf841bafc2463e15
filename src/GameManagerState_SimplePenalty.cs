/*
 * Turns the free-kick flow into a single penalty. OnReady sets the opposing goalie to penalty
 * defense, 0.4 units times its CourtSide from the kicker's goal point. It stops the ball, raises
 * the penalty events, plays video 7 and turns both indicators to the penalty camera.
 * NextPlayerState gives the kicker the penalty-kick state with IntData 0, and NextGameState enters
 * SimplePenaltiesOn with the kicker.
 */
using UnityEngine;

public class GameManagerState_SimplePenalty : GameManagerState_FreeKick
{
	private Camera penalCam;

	protected override void OnReady()
	{
		base.OnReady();
		GamePlayer gamePlayer = game.players[(player.GetTeam() + 1) % 2][0];
		gamePlayer.SetState<GamePlayerState_PenaltyDefense>();
		gamePlayer.transform.position = player.getGoalPoint() + Vector3.right * 0.4f * gamePlayer.CourtSide;
		player.manager.Ball.SetState<BallState_Loose>();
		player.manager.Ball.SetVelocity(Vector3.zero);
		player.manager.Ball.Rb.angularVelocity = Vector3.zero;
		EventManager.TriggerEvent("penaltyKick", EventManager.Instance.GetEventData());
		GameObject gameObject = GameObject.FindGameObjectWithTag("PenaltyPositions");
		SimpleGameManager.Instance.GetVideoInstance.PlayVideo(7, player.CourtSide == 1);
		EventManager.TriggerEvent("startPenalty", EventManager.Instance.GetEventData(player, player.GetTeam()));
		EventManager.TriggerEvent("simplePenalty", EventManager.Instance.GetEventData(player, player.GetTeam()));
		for (int i = 0; i < 2; i++)
		{
			// Index (i + team) % 2 gives the kicker's team child 0 and the other team child 1.
			GameObject gameObject2 = gameObject.transform.GetChild((i + player.GetTeam()) % 2).transform.gameObject;
			for (int j = 1; j < 7; j++)
			{
				GamePlayer gamePlayer2 = SimpleGameManager.Instance.players[i][j];
				if (gamePlayer2 != gamePlayer && gamePlayer2 != player)
				{
					// Slots 1-6 take children 0-5. Each player's x is mirrored by the kicker's
					// CourtSide, and its y is dropped.
					gamePlayer2.transform.position = player.CourtSide * gameObject2.transform.GetChild(j - 1).transform.position.x * Vector3.right + gameObject2.transform.GetChild(j - 1).transform.position.z * Vector3.forward;
					gamePlayer2.SetState<GamePlayerState_Iddle>();
				}
			}
		}
		player.TurnControlledIndicatorToPenalCamera(player.CourtSide);
		gamePlayer.TurnControlledIndicatorToPenalCamera(player.CourtSide);
	}

	protected override void NextPlayerState()
	{
		player.SetState<GamePlayerState_PenaltyKick>(new FSMData
		{
			IntData = 0
		});
	}

	protected override void NextGameState()
	{
		game.SetState<GameManagerState_SimplePenaltiesOn>(new FSMData
		{
			GamePlayerData = player
		});
	}

	public override void Leave()
	{
		base.Leave();
	}
}
