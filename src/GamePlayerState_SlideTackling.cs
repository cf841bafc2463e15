/*
 * Runs a sliding tackle in a fixed facing direction. Enter chooses the scoop or tackle animation,
 * sets the starting speed, swaps the area colliders for the tackle collider and raises "tackle".
 * FixedUpdate drives the slide and decays its speed. Trigger contacts knock opponents into the Hit
 * state, can take the ball, and can call a foul or a penalty. Once touchTheBall is set, later
 * contacts are ignored. After a 0.4 s delay, Update leaves as soon as the animator leaves its
 * tackle-tagged state, and the next state depends on who holds the ball.
 */
using UnityEngine;


public class GamePlayerState_SlideTackling : GamePlayerState {
	
	public float plusSpeed = 5f;
	Vector3 tackleDirection = Vector3.zero;
	/// <summary>
	/// Recomputed only outside tutorial mode, so in a tutorial it keeps its last value.
	/// </summary>
	float extraSpeed = 0f;

	public float speed = 2f;

	/// <summary>
	/// Factor applied to the slide speed every tick seconds.
	/// </summary>
	public float brakeMultiplier = 0.96f;
	float timeCounter = 1f;
	float tick = 0.1f;

	/// <summary>
	/// Delay before Update may leave the state; set to 0.4 s in Enter.
	/// </summary>
	float timeToStartColliding;

	public float brakeOnHit = 0.5f;

	bool hasJustEntered;
	bool touchTheBall;
	bool gotBall;
	Vector3 direction;
	float totalSpeed;

	/// <summary>
	/// Set by a scoop; lets the tackle knock down a player even when CanStealBall refuses.
	/// </summary>
	bool hitEverything;

	bool scoop;

	public GamePlayerState_SlideTackling() {

	}

	public override void Enter (FSMData data = null) {
		base.Enter(data);
		
		scoop = false;
		touchTheBall = false;
		if(player == null) {
			player = GetComponentInParent<GamePlayer>();
		}
		if(!player.manager.tutorial){
			if(player.manager.PowerUpsManager.IsPowerUpActive<PowerUp_Tackle>(player.GetTeam())) {
				extraSpeed = plusSpeed;
				player.StartSuperTackleFx();
			} else {
				extraSpeed = 0;
			}
		}
		hasJustEntered = true;
		hitEverything = false;
		if(data != null && data.BoolData) {
			player.AnimationDemo.Animator.CrossFade("Scoop",0);
			hitEverything = true;
			scoop = true;
		} else {
			player.AnimationDemo.SetTackling();
		}
		

		timeCounter = tick;
		timeToStartColliding = 0.4f;
		Input_Human[] arrayOInputs = player.manager.GameInput;
		// The slide starts at base speed plus the current speed plus any power-up bonus; for
		// example, 2 + 6 + 0 = 8.
		totalSpeed = speed + player.Rb.velocity.magnitude + extraSpeed;
		player.enableAreaColliders(false);
		player.enableTackleCollider(true);
		gotBall = false;
		EventManager.TriggerEvent("tackle",EventManager.Instance.GetEventData(player));
		
		direction = player.FacingDirection.normalized;
		player.LookAtDirection(direction);
	}

	public override void Leave() {
		base.Leave();
		player.StopSuperTackleFx();
		player.enableTackleCollider(false);
		player.enableAreaColliders(true);
		Debug.Log("tackle leave");
		player.AnimationDemo.Animator.CrossFade("Standing Idle (1)", 0);
	}

	void Update() {
		timeToStartColliding -= Time.deltaTime;
		if (timeToStartColliding < 0f) {
			if(!player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("tackle")) {
				if(player.manager.Ball.Dribbler == player) {
					if(scoop) {
						// A scoop that ends holding the ball goes to goalkeeper grabbing and turns
						// off the block and area colliders.
						player.SetState<GamePlayerState_GoalKeeperGrabbing>();
						player.enableBlockColliders(false);
						player.enableAreaColliders(false);
					} else {
						player.SetState<GamePlayerState_Dribbling>(null);
					}	
				} else if(player.PlayerInput is Input_Human) {
					player.SetState<GamePlayerState_PlayerControlled>(null);
				} else if (player.manager.Ball.CurrentState is BallState_Loose) {
					player.SetState<GamePlayerState_GoToBallAWhile>(new FSMData(3f));
				} else {
					player.SetState<GamePlayerState_Auto>(null);
				}
			}
		}
		
		// Called every frame, whether or not the state changes.
		player.OnSwitchInput();
	}

	/// <summary>
	/// Velocity is overwritten each physics step. The speed decays geometrically: 8 * 0.96^10 ≈ 5.3
	/// after one second. The while loop catches up when a step spans more than one tick.
	/// </summary>
	void FixedUpdate() {
		player.Rb.velocity = direction * totalSpeed;
		
		timeCounter -= Time.deltaTime;
		while(timeCounter <= 0) {
			totalSpeed *= brakeMultiplier;
			timeCounter += tick;
		}
	}

	public override bool CanBeSwitchTo() {
		return false;
	}

	public override void OnPlayerTriggerEnter(Collider other) {
		base.OnPlayerTriggerEnter(other);
		if(other.gameObject.CompareTag("ReceiveDamage") && !touchTheBall) {
			if(player.manager.CurrentState is GameManagerState_PlayOn || player.manager.tutorial) {
				GamePlayerCollider collider = other.GetComponent<GamePlayerCollider>();
				GamePlayer tackledPlayer = collider.Player;

				// VERIFICA SE FOI NA AREA PARA CHAMAR O PENALTI
				bool penalty = player.manager.IsOnArea(tackledPlayer.transform.position,(player.GetTeam() == 0 ? false : true));
				string penaltyString = "foul";
				// Every valid player hit cuts the slide speed, to half with the default
				// brakeOnHit.
				totalSpeed *= brakeOnHit;
				if(penalty){
					penaltyString = "penalty";
				}
				
				if(player.manager.injured){
					tackledPlayer.Injured = true;	
				}

				if(CanStealBall(tackledPlayer) || hitEverything) {
					// The ball changes hands only if the tackled player was dribbling. It is made
					// loose and slowed to 30% before the tackler takes it over.
					if(tackledPlayer.CurrentState is GamePlayerState_Dribbling || tackledPlayer.CurrentState is GamePlayerState_TutorialDribbling) {					
						EventManager.TriggerEvent("slideTackle",EventManager.Instance.GetEventData(player));
						if(!player.manager.IsTeamIA(player.GetTeam())){
							EventManager.TriggerEvent("foulvibration",EventManager.Instance.GetEventData(player));
						}
						player.manager.Ball.SetState<BallState_Loose>(null);
						player.manager.Ball.Rb.velocity *= 0.3f;
						Ball ball = player.manager.Ball;
						touchTheBall = true;
						GamePlayer lastPlayerTouched = ball.LastPlayerTouched;
	
						ball.Dribbler = player;
						ball.LastPlayerTouched = player;
						ball.ballPlayerFollow.SetNewPlayer(player.modelTransform.transform, false);
						ball.ballPlayerFollow.InitiateBallFollow();
						player.manager.OnBallStole(player, lastPlayerTouched);
					}
					FSMData data = new FSMData();

					data.Vector3Data = player.FacingDirection;
					tackledPlayer.enableAreaColliders(false);
					tackledPlayer.SetState<GamePlayerState_Hit>(data);

					tackledPlayer.shootingBarBackground.SetActive(false);

					tackledPlayer.Rb.velocity *= 0.1f;
					
					// && binds tighter than ||, so a call needs either an opponent with fouls
					// enabled, or penalty-only mode with the tackle in the area and the Iidd or
					// goalkeeperPenalty condition met.
					if(player.GetTeam() != tackledPlayer.GetTeam() && player.manager.foulEnable ||(player.manager.onlyPenalty && penalty && (player.Iidd != 0 || player.manager.goalkeeperPenalty))) {
						Debug.Log("freekick " + penaltyString);
						if(penaltyString == "foul"){
							player.manager.OnFreeKick(tackledPlayer.transform.position, tackledPlayer.GetTeam());
						}else{
							player.manager.OnPenalty(tackledPlayer);
						}
						EventManager.TriggerEvent(penaltyString,EventManager.Instance.GetEventData(player));
					}

				}
			}
		} else if(other.gameObject.CompareTag("Ball") && !touchTheBall) {
			touchTheBall = true;
			Ball ball = player.manager.Ball;

			// The || makes tutorial mode skip every other condition, including a null Dribbler,
			// which CanStealBall rejects.
			if(ball.CurrentState is BallState_Dribbling && ball.Dribbler != null && ball.Dribbler != player && player.manager.CurrentState is GameManagerState_PlayOn || player.manager.tutorial) {
				if(CanStealBall(ball.Dribbler)) {
					EventManager.TriggerEvent("slideTackle",EventManager.Instance.GetEventData(player));

					GamePlayer lastPlayerTouched = ball.LastPlayerTouched;

					ball.Dribbler = player;
					ball.LastPlayerTouched = player;
					ball.ballPlayerFollow.SetNewPlayer(player.modelTransform.transform, false);
					ball.ballPlayerFollow.InitiateBallFollow();

					player.manager.OnBallStole(player, lastPlayerTouched);
				}
			}
		}
	}
	
	/// <summary>
	/// Requires all three objects to exist, the other player to be on the opposing team, and
	/// CheckGoalkeeperHit to pass. A target in the DodgeAir state can only be stolen from when this
	/// player's Iidd is 0 or less and manager.canDodgeGoalKeeper is off.
	/// </summary>
	bool CanStealBall(GamePlayer otherPlayer) {

		if (!otherPlayer || !player || !player.manager) {
			return false;
		}
		return (otherPlayer.GetTeam() != player.GetTeam()) && (!(otherPlayer.CurrentState is GamePlayerState_DodgeAir) || (player.Iidd <= 0 && !player.manager.canDodgeGoalKeeper)) && player.manager.CheckGoalkeeperHit(otherPlayer);
	}

}
