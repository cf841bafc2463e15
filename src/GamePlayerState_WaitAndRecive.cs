/*
 * Briefly holds the player still, then routes them by the ball's height and motion. A ball already
 * at 0.7 of the player's height or higher sends them to WaitAirBall at once. After WAIT_TIME (0.1
 * s), a ball rising faster than 5 or above head height leads to WaitAirBall if it uses gravity, or
 * to GoToBallAWhile if not. Otherwise the player goes to StayAWhile.
 */
using UnityEngine;

public class GamePlayerState_WaitAndRecive : GamePlayerState
{
	private float timeLeft;

	public float WAIT_TIME = 0.1f;

	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
		if (player == null)
		{
			player = GetComponentInParent<GamePlayer>();
		}
		player.Rb.velocity = Vector3.zero;
		timeLeft = WAIT_TIME;
	}

	public override void Leave()
	{
		base.Leave();
	}

	private void Update()
	{
		timeLeft -= Time.deltaTime;
		if (player.manager.Ball.transform.position.y >= player.playerHeight * 0.7f)
		{
			player.SetState<GamePlayerState_WaitAirBall>(new FSMData(Vector3.zero));
		}
		else if (timeLeft < 0f)
		{
			Ball ball = player.manager.Ball;
			if (ball.Rb.velocity.y > 5f || ball.transform.position.y > player.playerHeight)
			{
				float timeToPosition = ball.GetTimeToPosition(player.playerHeight);
				Vector3 position = ball.getPositionToTime(timeToPosition);
				if (player.manager.Ball.Rb.useGravity)
				{
					player.SetState<GamePlayerState_WaitAirBall>();
				}
				else
				{
					player.SetState<GamePlayerState_GoToBallAWhile>();
				}
			}
			else
			{
				player.SetState<GamePlayerState_StayAWhile>();
			}
		}
	}
}
