/*
 * Plays a short standing tackle lasting duration seconds. Enter stops the player, sets the mover
 * to return zero movement and swaps the area colliders for the tackle collider. Only on the first
 * Update frame does it test whether the ball's dribbler can be hit. When the timer ends, it
 * returns to player control or Auto.
 */
using UnityEngine;


public class GamePlayerState_Tackle : GamePlayerState {

	float duration = 0.45f;
	bool alreadyHit;

	public float sqrHitDistance = 0.65f;

	bool gotBall;
	float counter;
	bool catchBall;

	public GamePlayerState_Tackle() {
		
	}

	public override void Enter (FSMData data = null) {
		base.Enter(data);
		if(player == null) {
			player = GetComponentInParent<GamePlayer>();
		}
		alreadyHit = false;
		player.enableAreaColliders(false);
		player.enableTackleCollider(true);
		gotBall = false;
		player.Mover.MoveFunction = () => Vector3.zero;
		player.AnimationDemo.Animator.CrossFade("Small Tackle",0);
		counter = duration;
		catchBall = false;
		player.Rb.velocity = Vector3.zero;

	}

	public override void Leave() {
		base.Leave();
		player.enableTackleCollider(false);
		player.enableAreaColliders(true);
	}

	public override bool CanBeSwitchTo() {
		return false;
	}

	void Update() {
		counter -= Time.deltaTime;
		if (counter > 0) {
			if(!alreadyHit) {
				alreadyHit = true;

				Ball ball = player.manager.Ball;
				if(ball.Dribbler != null && !(ball.Dribbler.CurrentState is GamePlayerState_DodgeAir)) {

					// sqrHitDistance is a squared distance, so 0.65 reaches about 0.81 units from
					// the tackle collider.
					if((ball.transform.position - player.tackleCollider.transform.position).sqrMagnitude < sqrHitDistance && player.manager.CheckGoalkeeperHit(ball.Dribbler)) {
						EventManager.TriggerEvent("tack",EventManager.Instance.GetEventData(player));
						GamePlayer target = ball.Dribbler;
						catchBall = true;
						target.GetHit("getting Hit");
						ball.SetState<BallState_Loose>(null);
					}

					
				}
				
			}
		} else {
			if(player.PlayerInput is Input_Human) {
				player.SetState<GamePlayerState_PlayerControlled>(null);
			} else {
				player.SetState<GamePlayerState_Auto>(null);
			}
		}
	}
	
	/// <summary>
	/// Contacts play no part; the hit is decided only by the distance test in Update.
	/// </summary>
	public override void OnPlayerTriggerEnter(Collider other) {
		//nothing here
	}
}
