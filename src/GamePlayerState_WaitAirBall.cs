/*
 * Moves the player to where a high ball is predicted to come down to 0.8 of the player's height.
 * On arrival, an AI player waits to receive and a human player takes control. If the ball drops
 * below 0.7 of the height first, the player switches to Auto.
 */
using UnityEngine;

public class GamePlayerState_WaitAirBall : GamePlayerState_GoToPosition
{
	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
		Vector3 vector = SimpleGameManager.Instance.Ball.getPositionToTime(SimpleGameManager.Instance.Ball.GetTimeToPosition(player.playerHeight * 0.8f));
		// Keeps only x and z, so the destination stays on the ground under the predicted point.
		destiny = vector.x * Vector3.right + Vector3.forward * vector.z;
		if (SimpleGameManager.Instance.IsTeamIA(player.GetTeam()))
		{
			OnReady = delegate
			{
				player.SetState<GamePlayerState_WaitAndRecive>();
			};
		}
		else
		{
			OnReady = delegate
			{
				SimpleGameManager.Instance.SwitchPlayerTo(player, player.manager.GetTeamInputID(player.GetTeam(), 0), true, false);
				player.SetState<GamePlayerState_PlayerControlled>();
			};
		}
	}

	protected override void Update()
	{
		base.Update();
		if (SimpleGameManager.Instance.Ball.transform.position.y < player.playerHeight * 0.7f)
		{
			player.SetState<GamePlayerState_Auto>();
		}
	}
}
