/*
 * Keeps the player in place within the go-to-ball-a-while behavior. Enter drops vertical velocity
 * and plays a standing idle, Update also refreshes the mover's animation, and the empty
 * FixedUpdate skips the inherited physics step.
 */
using UnityEngine;


public class GamePlayerState_StayAWhile : GamePlayerState_GoToBallAWhile {

	public GamePlayerState_StayAWhile() {}

	public override void Enter(FSMData data = null) {
		base.Enter(data);
		if(player == null) {
			player = GetComponentInParent<GamePlayer>();
		}
		player.Rb.velocity = player.Rb.velocity.x * Vector3.right + player.Rb.velocity.z * Vector3.forward;
		player.AnimationDemo.Animator.CrossFade("Standing Idle (1)",0);
	}

	protected override void Update() {
		base.Update();
		player.Mover.UpdateAnimation();
	}

	public override void Leave()
	{
		base.Leave();
	}

	protected override void FixedUpdate() {}
}
