/*
 * Runs a goalkeeper's save against a penalty or shot. Enter reads the two input components in
 * data.Vector3Data: y drives a forward slide, and a nonzero x adds a jump. From those same
 * components Enter picks a bottom, middle, top or centered animation and sets a countdown. Update
 * lands the keeper through AddToGround and runs the countdown. It leaves through CheckNextState,
 * either directly or after waitAnimation, once the countdown ends or the animator reaches an
 * Idle-tagged state. WasGoal must be called before CheckNextState runs so that the post-penalty
 * reaction matches the result.
 */
using UnityEngine;


public class GamePlayerState_SavingPenalties : GamePlayerState {

	/// <summary>
	/// Scales data.Vector3Data.y into the forward velocity set in Enter.
	/// </summary>
	public float velocity = 2.5f;
	/// <summary>
	/// Threshold on |y|: above it the jump uses diagonalJumpStr and the keeper dives; at or below
	/// it the jump uses centerJumpStr and the save is centered.
	/// </summary>
	public float centerOffset = 0.2f;

	string currentAnimationName = string.Empty;

	/// <summary>
	/// Thresholds on |x| that split a dive into bottom (below division1), middle (below division2)
	/// and top saves.
	/// </summary>
	[Range(0,1)]
	public float division1 = 0.3f;
	[Range(0,1)]
	public float division2 = 0.6f;

	/// <summary>
	/// Sideways push added to a jump, toward the ball's side on x.
	/// </summary>
	public float xOffset = 0.5f;
	public float delayOnGround = 2f;
	public float centerJumpStr = 8f;
	public float diagonalJumpStr = 13f;
	/// <summary>
	/// Fraction of horizontal speed kept per second when a non-bottom dive lands; it is scaled by
	/// deltaTime in a Lerp from zero.
	/// </summary>
	public float brakeStr = 0.1f;
	public float InitialPositionY;


	bool wasGoal = false;

	bool centered = false;

	bool bottomSave = false;

	bool nearGround;


	public GamePlayerState_SavingPenalties() {}

	/// <summary>
	/// Every branch below overwrites counterTime, so the 9 set here never survives Enter.
	/// </summary>
	public override void Enter(FSMData data = null) {
		base.Enter(data);
		bottomSave = false;
		wasGoal = false;
		counterTime = 9f;
		downThrow = false;
		currentAnimationName = string.Empty;


		if(player == null) {
			player = GetComponentInParent<GamePlayer>();
		}

		// When help is set and the last shooter's aim z lies within 6 units, an input y with the
		// same sign as this player's aim z is replaced by aim z / 12; for example, an aim z of 6
		// becomes y = 0.5, while x is kept.
		if(help){
			// cheat code
			if(Mathf.Abs(player.manager.Ball.LastPlayerTouched.GetDebugShooting().position.z) < 6) {

				float max = 12f;

				if(data.Vector3Data.y * player.GetDebugShooting().position.z > 0){
					data.Vector3Data = data.Vector3Data.x * Vector3.right + player.GetDebugShooting().position.z/max * Vector3.up;
				}
			}
		}

		// treinnamiento inicial
		player.Rb.velocity = Vector3.forward * velocity * data.Vector3Data.y;

		// calcular o salto do gol
		if(Mathf.Abs(data.Vector3Data.x) > 0) {
			// A jump only happens for nonzero x; gravity is switched on so that AddToGround can
			// later detect the landing.
			InitialPositionY = player.manager.gamePlayerY;
			player.SetGravity(true);
			Vector3 ballDirectionForAddToGround = (player.manager.Ball.transform.position - player.transform.position);
			// Unit vector toward the ball on x only; zero if the ball shares the keeper's x.
			ballDirectionForAddToGround = Vector3.right * System.Math.Sign(ballDirectionForAddToGround.x);

			// Upward speed is |x| times the jump strength; for example, x = 0.5 with |y| = 0.5
			// gives 0.5 * 13 = 6.5 up, plus 0.5 sideways toward the ball with the defaults.
			if(Mathf.Abs(data.Vector3Data.y) > centerOffset) {
				player.Rb.velocity += Vector3.up * Mathf.Abs(data.Vector3Data.x) * diagonalJumpStr + (ballDirectionForAddToGround*xOffset);
			} else {
				player.Rb.velocity += Vector3.up * Mathf.Abs(data.Vector3Data.x) * centerJumpStr + (ballDirectionForAddToGround*xOffset);
			}
		}

		//ativar os colidores de bloqueio
		player.enableBlockColliders(true);
		// definição animação

		Vector3 c = Vector3.right * Mathf.Abs(data.Vector3Data.y) + Vector3.up * Mathf.Abs(data.Vector3Data.x);
		delayOnGround = 0f;

		// c.x is |y| and c.y is |x|; for example, y = 0.8 and x = 0.2 give a dive (0.8 > 0.2), and
		// because 0.2 < division1 it is a bottom save.
		if(Mathf.Abs(c.x) > centerOffset) {
			nearGround = false;
			float a = Vector3.Angle(c, Vector3.right);
			Debug.Log("goalkeeper diving angle " + a);

			if(c.y < division1) {
				nearGround = true;
				delayOnGround = 0.75f;
				// Bottom saves use a 0.5 s countdown, and downThrow sends Update's timeout into
				// waitAnimation instead of straight to CheckNextState.
				counterTime = 0.5f;
				downThrow = true;
				float distThrow = Mathf.Abs(data.Vector3Data.y);
				Debug.Log("dist throw "+ distThrow);
				bottomSave = true;
				// |y| below 0.4 plays the slow bottom save; otherwise the Fast variant plays. For
				// example, y = 0.8 gives Fast.
				if(distThrow < 0.4f){
					// The sign of -y * CourtSide picks the right or left animation, so the same
					// input mirrors between court sides.
					currentAnimationName = player.AnimationDemo.SetSaving((data.Vector3Data.y * -1 * player.CourtSide) > 0,"Bottom Right Save","Bottom Left Save");
				}else{
					currentAnimationName = player.AnimationDemo.SetSaving((data.Vector3Data.y * -1 * player.CourtSide) > 0,"Bottom Right Save Fast","Bottom Left Save Fast");
				}
				Debug.Log("down animation");
			} else if(c.y < division2) {
				counterTime = 2.5f;
				delayOnGround = 1f;
				currentAnimationName = player.AnimationDemo.SetSaving((data.Vector3Data.y * -1 * player.CourtSide) > 0,"Goalkeeper Diving Save R","Goalkeeper Diving Save L");
				Debug.Log("midle animation");
			} else {
				counterTime = 2.5f;
				delayOnGround = 1f;
				currentAnimationName = player.AnimationDemo.SetSaving((data.Vector3Data.y * -1 * player.CourtSide) > 0,"Top Right Save","Top Left Save");
				Debug.Log("top animation");
			}

			centered = false;
			Debug.Log("GOALKEEPER ANGLE " + a);
		} else {
			centered = true;
			// Gravity is on after a jump, and the keeper then blocks in the center for 2.5 s;
			// otherwise the keeper plays the chest-clear animation for 1.1 s.
			if (player.Rb.useGravity) {

				player.AnimationDemo.SetCenterBlocking();
				counterTime = 2.5f;
			} else {
				player.AnimationDemo.Animator.CrossFade("clear chest ball", 0);
				counterTime = 1.1f;
			}
		}
		

	}

	/// <summary>
	/// Turns off the block colliders that Enter switched on.
	/// </summary>
	public override void Leave() {
		base.Leave();
		player.enableBlockColliders(false);
	}

	/// <summary>
	/// Stores the penalty result that CheckNextState reads to choose between the defeat animations
	/// and a cheer.
	/// </summary>
	public void WasGoal(bool wasGoal) {
		this.wasGoal = wasGoal;
	}

	/// <summary>
	/// Seconds left before Update forces the exit path; each branch of Enter sets it.
	/// </summary>
	float counterTime = 9f;

	bool downThrow = false;

	public bool help = false;

	/// <summary>
	/// AddToGround runs first each frame so that a landing is handled before the timeout check.
	/// </summary>
	public void Update() {

		AddToGround();

		counterTime -= Time.deltaTime;
		if(counterTime < 0) {
			if (downThrow) {
				if(!bottomSave) {
					player.AnimationDemo.Animator.CrossFade(currentAnimationName + " 0",0);
				}
				waitAnimation();
			} else {
				CheckNextState();
			}
		} else {
			// Before the countdown ends, the state still leaves early once the animator returns to
			// an Idle-tagged state.
			if(player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle")) {
				CheckNextState();
			}
		}



	}

	/// <summary>
	/// Acts only while gravity is on, the keeper is falling and is below manager.gamePlayerY. It
	/// then turns gravity off, snaps y to that height and strips the vertical velocity.
	/// </summary>
	void AddToGround () {
		if (player.Rb.useGravity) {
			
			if(player.Rb.velocity.y < 0) {
				if(player.transform.position.y < player.manager.gamePlayerY) {
					player.SetGravity(false);
					player.transform.position = player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward + Vector3.up * player.manager.gamePlayerY;

					//set the velocity in the ground axis for a better delay while animation
					if (!downThrow) {
						if (nearGround) {
							

							player.Rb.velocity = player.Rb.velocity.x * Vector3.right + player.Rb.velocity.z * Vector3.forward;

							if (!centered) {
								
								if (!bottomSave) {
									player.AnimationDemo.Animator.CrossFade(currentAnimationName + " 0", 0);
								}
								waitAnimation();
							}
						} else {
							
							// A landed mid or top dive hands off to waitAnimation and then almost
							// stops. For example, with brakeStr 0.1 and deltaTime 0.02, only 0.002
							// of the horizontal speed remains.
							if(!centered) {
								if (!bottomSave) {
									player.AnimationDemo.Animator.CrossFade(currentAnimationName + " 0", 0);
								}
								waitAnimation();
							}
							player.Rb.velocity = Vector3.Lerp(Vector3.zero, player.Rb.velocity.x * Vector3.right + player.Rb.velocity.z * Vector3.forward, brakeStr * Time.deltaTime);

						}
					} else {
						// Bottom saves keep their horizontal speed on landing, so the keeper
						// slides until Update's countdown runs out.
						player.Rb.velocity = player.Rb.velocity.x * Vector3.right + player.Rb.velocity.z * Vector3.forward;
						Debug.Log("goalkeeperspeed " + player.Rb.velocity);
					}
				}
			}
		}
	}

	/// <summary>
	/// Zeroes velocity, then either decides the next state at once when already Idle or enters the
	/// wait state. The wait state gets the tag "receive" for centered saves or "Save" for dives,
	/// and it calls CheckNextState when it finishes.
	/// </summary>
	void waitAnimation() {
		player.Rb.velocity = Vector3.zero;

		if (player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle")) {
			CheckNextState();
		} else {

			FSMData waitData = new FSMData();
			waitData.BoolData = true;
			
			if(centered) {
				waitData.StringData = "receive";
			} else {
				waitData.StringData = "Save";
			}
			
			waitData.ActionData = () => { CheckNextState(); };
			player.SetState<GamePlayerState_WaitAnimation>(waitData);
		}
	}

	/// <summary>
	/// During the penalties-on manager state, a goal makes the keeper play one defeat animation and
	/// then wait; a save makes the keeper cheer. Outside penalties, a human-controlled keeper is
	/// handed to SwitchPlayer and any other keeper returns to Auto.
	/// </summary>
	void CheckNextState() {
		if(player.manager.CurrentState is GameManagerState_PenaltiesOn) {
			// After Penalties
			if(wasGoal) {
				// Random.Range(0, 4) yields 0 to 3, so Defeat and Disappointed each play a quarter
				// of the time and Defeat Idle plays half the time.
				switch(Random.Range(0,4)) {
					case 0:
						player.AnimationDemo.ForceAnimation("Defeat");
						break;
					case 1:
						player.AnimationDemo.ForceAnimation("Disappointed");
						break;
					default:
						player.AnimationDemo.ForceAnimation("Defeat Idle");
						break;
				}
				FSMData data3 = new FSMData();
				data3.BoolData = true;
				player.SetState<GamePlayerState_WaitAnimation>(data3);

			} else {
				// Goal Cheers
				FSMData data2 = new FSMData();
				data2.IntData = 2;
				player.SetState<GamePlayerState_GoalCheer>(data2);
			}
		} else {
			if (player.PlayerInput is Input_Human) {
				player.manager.SwitchPlayer(player, true);	
			} else {
				player.SetState<GamePlayerState_Auto>(null);
			}
		}
	}

	/// <summary>
	/// Touching Ground while gravity is on runs the landing check immediately instead of waiting
	/// for the next Update.
	/// </summary>
	public override void OnPlayerTriggerEnter(Collider other) {
		if(other.gameObject.tag == "Ground" && player.Rb.useGravity) {
			AddToGround();
		}
	}
}
