/*
 * Keeps the referee moving toward a point between their shifted starting spot and the ball, using
 * ball-facing animations. getWaipointDirection interpolates on the XZ plane between
 * (InitialPosition.x + inicialPointXOffset, z) and (ball.x + offset, ball.z). With interpolation
 * 0.5, an initial x of 0 and a ball x of 20, the target x is (100 + 25) / 2 = 62.5.
 */
using UnityEngine;

public class RefereeState_Normal : RefereeState
{
	private Ball ball;

	public string[] forwardAnimations;

	public string[] backwardsAnimations;

	public string[] leftAnimations;

	public string[] rightAnimations;

	public float interpolation = 0.5f;

	public float offset = 5f;

	public float inicialPointXOffset = 100f;

	public override void Enter(FSMData data = null)
	{
		base.Enter(data);
		if (player == null)
		{
			player = GetComponentInParent<Referee>();
			ball = SimpleGameManager.Instance.Ball;
		}
		player.SetAnimationMethod(0, 1, player.Mover.SetFacingBall, forwardAnimations, backwardsAnimations, leftAnimations, rightAnimations);
		player.Mover.MoveFunction = getWaipointDirection;
	}

	public override void Leave()
	{
		base.Leave();
	}

	protected virtual void Update()
	{
		player.Mover.UpdateAnimation();
	}

	protected virtual void FixedUpdate()
	{
		player.Mover.FixedUpdate(1f);
	}

	protected virtual Vector3 getWaipointDirection()
	{
		// The result is an offset, not a normalized vector, so its length shrinks to zero as the
		// referee reaches the target.
		return Vector3.Lerp((player.InitialPosition.x + inicialPointXOffset) * Vector3.right + player.InitialPosition.z * Vector3.forward, (ball.transform.position.x + offset) * Vector3.right + ball.transform.position.z * Vector3.forward, interpolation) - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
	}
}
