/*
 * Goalkeeper defence: each physics step it checks the ball's owner and state, then hands off to
 * attack, chases a nearby dribbler, reacts to a loose ball, or holds a waypoint between its
 * defensive spot and the ball. For a loose ball, one early step runs CheckAnticipation, which
 * predicts where the ball arrives and may switch to an anticipation state. Later steps judge fast
 * balls inside the area and switch to a saving state once reactionTime has passed. The flags
 * looseBall, ballLooseCheck and react carry this across steps, and Mover.MoveFunction is swapped
 * among the direction methods here.
 */
using System;
using UnityEngine;
public class GamePlayerState_AutoDefenseGoalKeeper: GamePlayerState_AutoDefense {
	/// <summary>
	/// Z where the ball's ground track crosses InitialDefPosition.x; GetBallZ sets it on each
	/// loose-ball step that passes the first check.
	/// </summary>
	float ballZDestiny;
	/// <summary>
	/// True while the ball is loose; the first step after that replays AnimationMethod once and
	/// clears it.
	/// </summary>
	bool looseBall = false;
	public float timeToEngageBall=0.34f;
	public float throwSqrDistance=150;
	public float throwDistanceRefOffset=700;
	public float throwDistanceRefMultiplier=0.7f;
	public float zRadius=3;
	public float throwAtSqrMagnitud=900;
	public float maxThrowSqrDistance=400;
	public float dotToSave=0.78f;
	public float speedToSave=0.3f;
	public string[] forwardFarAnimations;
	public string[] leftFarAnimations;
	public string[] rightFarAnimations;
	/// <summary>
	/// Set when a fast ball is in reach before reactionTime has passed; cleared once LooseTime
	/// exceeds reactionTime + 0.75, when facing returns to the ball.
	/// </summary>
	bool react=false;
	public float reactionTime=0.4f;
	public float sqrDistanceToGrabBall=400;
	public float anticipationSpeed=150;
	/// <summary>
	/// Limits the anticipation check to one run per loose ball; cleared when the ball stops being
	/// loose.
	/// </summary>
	bool ballLooseCheck=false;
	/// <summary>
	/// Countdown in seconds for Update's once-a-second animation and position check.
	/// </summary>
	float tick2=1;
	public float timeToDistanceAnticipateMultiplier=100;
	public override void Enter(FSMData data=null){
		base.Enter (data);
		ball=player.manager.Ball;
		react = false;
		if(player.AnimationDemo.Iid==-1){
			player.AnimationDemo.Iid=player.Iidd;
		}
		player.Mover.SetRunning(true);
		ballLooseCheck=false;
		looseBall = false;
		player.Mover.MoveFunction=getWaipointDirection;
		// During a goal, if the ball is behind the keeper along its court side, a random reaction
		// plays, and WaitAnimation returns to Auto afterwards.
		if(player.manager.CurrentState is GameManagerState_Goal){
			if(ball.transform.position.x*player.CourtSide<player.transform.position.x*player.CourtSide){
				// Range(0,5) yields 0–4, so values 3 and 4 both give "Dismissing", twice as likely
				// as each other clip.
				switch(UnityEngine.Random.Range(0,5)){
				case 0:
					player.AnimationDemo.Animator.CrossFade("Defeat",0f);
					break;
				case 1:
					player.AnimationDemo.Animator.CrossFade("Disappointed",0f);
					break;
				case 2:
					player.AnimationDemo.Animator.CrossFade("Yelling",0f);
					break;
				default:
					player.AnimationDemo.Animator.CrossFade("Dismissing",0f);
					break;
				}
				FSMData animData = new FSMData ();
				animData.StringData = "defeat";
				animData.ActionData = () => {
					player.SetState<GamePlayerState_Auto> ();
				};
				// Zeroed so the keeper does not slide during the reaction.
				player.Rb.velocity=Vector3.zero;
				player.SetState<GamePlayerState_WaitAnimation> (animData);
			}
		}
	}
	public override void Leave ()
	{
		base.Leave ();
	}
	protected override void Update ()
	{
		player.LookAtBall ();
		base.Update ();
		tick2 -= Time.deltaTime;
		if(tick2<0){
			// Ball within about 23.5 units (550 squared) uses AnimationMethod; farther away uses
			// the far clip sets, facing the ball.
			if((player.transform.position- ball.transform.position).sqrMagnitude<550){
				AnimationMethod();
			}else{
				player.SetAnimationMethod (0, 1, new Action (player.Mover.SetFacingBall), forwardFarAnimations, backwardsAnimations, leftFarAnimations, rightFarAnimations);
			}
			tick2 = 1;
			// More than about 26.5 units (700 squared) from its defensive spot, the keeper is sent
			// back there and then resumes Auto.
			if((player.transform.position- player.InitialDefPosition).sqrMagnitude>700){
				FSMData data=new FSMData();
				data.BoolData=true;
				data.Vector3Data=player.InitialDefPosition;
				data.ActionData = () => {
					player.SetState<GamePlayerState_Auto> ();
				};
				data.FloatData=300;
				player.SetState<GamePlayerState_GoToPosition> (data);
			}
		}
	}
	protected override void FixedUpdate(){
		player.Mover.FixedUpdate (1);
		float sqrDistance=(ball.transform.position-player.transform.position).sqrMagnitude;
		// Checked in priority order: own team has the ball, a dribbler near the defensive spot
		// when attacking, loose ball, anything else.
		if ((ball.Dribbler != null && ball.Dribbler.GetTeam()==player.GetTeam())) {
			player.SetState<GamePlayerState_AutoAttack> ();
		}else if ((player.InitialDefPosition - ball.transform.position).sqrMagnitude <chaseDistance &&attack && ball.CurrentState is BallState_Dribbling) {
			FSMData Data=new FSMData();
			Data.GamePlayerData=ball.Dribbler;
			Data.BoolData = attack;
			Data.FloatData=chaseDistance;
			player.SetState<GamePlayerState_Chase> (Data);
		}else if(ball.CurrentState is BallState_Loose){
			if(looseBall==false){
				looseBall=true;
			}
			if(react==true && reactionTime+0.75<ball.manager.LooseTime){
				react=false;
				player.Mover.SetFacingBall();
			}
			// Only the first loose-ball step with the ball beyond throwSqrDistance (150, about
			// 12.2 units) lands here; it sends the keeper to the waypoint only for a rising ball
			// that CheckAnticipation did not claim. Every step after it, or a first step with the
			// ball closer, takes the else branch.
			if(ballLooseCheck==false && sqrDistance>throwSqrDistance){
				ballLooseCheck=true;
				float ballvelSqr = ball.Rb.velocity.sqrMagnitude;
				if(ball.Rb.velocity.y>0 && CheckAnticipation()==false){
					Debug.Log("go to waypoint");
					GoToWaypoint();
				}
			}else{	
				ballZDestiny = GetBallZ(player.InitialDefPosition.x);
				float ballvelSqr2 = ball.Rb.velocity.sqrMagnitude;
				float aux=0;
				// aux is a squared reach that grows with ball speed: speed² 900 gives (900 − 700)
				// · 0.7 · 0.7 = 98, about 9.9 units. At speed² 700 or less aux stays 0, no
				// distance passes, and base.FixedUpdate runs.
				if(ballvelSqr2>throwDistanceRefOffset){
					aux=(ballvelSqr2-throwDistanceRefOffset)*throwDistanceRefMultiplier*throwDistanceRefMultiplier;
				}
				if(player.manager.IsOnArea(ball.transform.position,player.CourtSide==-1,false) && sqrDistance< aux && sqrDistance< maxThrowSqrDistance) {
					// Above throwAtSqrMagnitud the ball counts as a shot to save; slower balls are
					// chased with getBallDirection.
					if(ballvelSqr2>throwAtSqrMagnitud){
						if(player.manager.LooseTime>reactionTime){
							player.LookAtPoint(player.manager.Ball.LastPlayerTouched.transform.position);
							player.Mover.SetFacingNothing();
							Debug.Log("throwAtSqrMagnitud vel "+ballvelSqr2);
							// A save starts only for a ball moving toward the keeper's side whose
							// predicted position after timeToEngageBall is inside the area and not
							// below ground.
							if(player.manager.Ball.Rb.velocity.x*player.CourtSide<0){
							Vector3 arrivalPoint= player.manager.Ball.getPositionToTime(timeToEngageBall);
								if(player.manager.IsOnArea(arrivalPoint,player.CourtSide==-1,false) && arrivalPoint.y>=0){
									FSMData data=new FSMData();
									data.FloatData=timeToEngageBall;
									data.Vector3Data=arrivalPoint;
									player.SetState<GamePlayerState_Saving>(data);
									Debug.Log("speed at save "+ballvelSqr2);
									Debug.Log(" throwSqrDistance+aux "+ throwSqrDistance+ " "+aux);
								}
							}
						}else{
							react=true;
							player.Mover.SetFacingNothing();
						}
					}else{
						player.Mover.MoveFunction=getBallDirection;
						player.Mover.SetFacingBall();
					}
					prevBallPos = ball.transform.position;
				}else{
					base.FixedUpdate();
				}
			}
		}else{
			if(looseBall){
				looseBall=false;
				AnimationMethod();
			}
			ballLooseCheck=false;
			// Out of bounds the keeper stands still; otherwise it returns to its waypoint.
			if(!(ball.CurrentState is BallState_OutOfBounds)){
				player.Mover.MoveFunction =getWaipointDirection;
			}else{
				player.Mover.MoveFunction= () => {
					return Vector3.zero;
				};
			}
		}
	}
	/// <summary>
	/// Returns true when the ball's predicted arrival point is close enough to the defensive spot.
	/// The allowed squared distance grows with arrival time: 0.5 s × 100 = 50, about 7.1 units.
	/// True is returned even when no state switch follows, so the caller skips the waypoint.
	/// </summary>
	private bool CheckAnticipation(){
		float ballArriveTime = player.manager.Ball.GetTimeToPosition(0);
		Vector3 arrivalPoint = player.manager.Ball.getPositionToTime(ballArriveTime);
		float xDist = (arrivalPoint - player.InitialDefPosition).sqrMagnitude;
		float distRef = ballArriveTime * timeToDistanceAnticipateMultiplier;
		if(xDist<distRef){
			Debug.Log("arrivalPoint.x * player.CourtSide * -1 "+arrivalPoint.x * player.CourtSide * -1+" player.manager.players[(player.GetTeam() + 1) % 2][0].getGoalPoint().x "+player.manager.players [(player.GetTeam () + 1) % 2][0].getGoalPoint().x);
			// Past |x| 68.5 and beyond the opposing keeper's goal-point x, the point moves to that
			// x, with z from the ball's line evaluated at x = −68 × CourtSide.
			if(Mathf.Abs(arrivalPoint.x)>68.5){
				if(arrivalPoint.x * player.CourtSide * -1 >player.manager.players [(player.GetTeam () + 1) % 2][0].getGoalPoint().x){
					Debug.Log("arrivalPoint Fix "+ player.manager.players [(player.GetTeam () + 1) % 2][0].getGoalPoint().x);
					arrivalPoint=player.manager.players [(player.GetTeam () + 1) % 2][0].getGoalPoint().x*Vector3.right+Vector3.forward*
					CalculateZ(ball.transform.position,arrivalPoint,-68f * player.CourtSide);
				}
			}

			Debug.Log("goalkeeper arrivalPoint "+arrivalPoint);
			if(player.manager.Ball.Rb.velocity.x*player.CourtSide<0){
				// Z is clamped to ±6.1, and the keeper anticipates only if the point is at least
				// about 0.32 units away horizontally.
				if(arrivalPoint.z<-6.1f){
					arrivalPoint=arrivalPoint.x*Vector3.right+Vector3.forward*(-6.1f);
				}else if(arrivalPoint.z>6.1f){
					arrivalPoint=arrivalPoint.x*Vector3.right+Vector3.forward*(6.1f);
				}
				Vector3 dist =arrivalPoint.x*Vector3.right+arrivalPoint.z*Vector3.forward-
						(player.transform.position.x*Vector3.right+player.transform.position.z*Vector3.forward);
				if(dist.sqrMagnitude>=0.1f){
					FSMData data=new FSMData();
					data.Vector3Data=arrivalPoint;
					data.FloatData=throwDistanceRefMultiplier;
					data.FloatData2=timeToEngageBall;
					player.SetState<GamePlayerState_GoalkeeperAnticipate>(data);
				}
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Z on the line through position and arrivalPoint at xPoint. For example, (0, 0) and (10, 5)
	/// give m = 0.5, so xPoint 20 returns 10. Equal x values make the slope infinite or NaN.
	/// </summary>
	private float CalculateZ(Vector3 position, Vector3 arrivalPoint,  float xPoint){
		float m=(position.z-arrivalPoint.z)/(position.x-arrivalPoint.x);
		return m * (xPoint -position.x) + position.z;
	}
	/// <summary>
	/// Above speed² 150, aims ahead of the ball along its horizontal velocity by |dx| · dist² ·
	/// 0.01. For example, dx 5 and dist² 100 lead the ball by 5 units. The result is flat, with y
	/// dropped.
	/// </summary>
	protected override Vector3 getBallDirection(){
		float velmag2=ball.Rb.velocity.sqrMagnitude;
		if(velmag2>anticipationSpeed){
			Vector3 ballPos = ball.transform.position;
			ballPos += (ball.Rb.velocity.z*Vector3.forward +ball.Rb.velocity.x*Vector3.right).normalized *
			(Mathf.Abs (ballPos.x - player.transform.position.x) * (ball.transform.position - player.transform.position).sqrMagnitude*0.01f);
			return 
				ballPos.x*Vector3.right+ballPos.z*Vector3.forward-
				(player.transform.position.x*Vector3.right+player.transform.position.z*Vector3.forward);
		}else{
			return base.getBallDirection();
		}
	}
	/// <summary>
	/// Z of the ball's ground track at x = xx, taken from its current position and its velocity
	/// slope z/x; zero x velocity divides by zero.
	/// </summary>
	private float GetBallZ(float xx){
		float m = ball.Rb.velocity.z/ ball.Rb.velocity.x;
		float b = ball.transform.position.z - m*ball.transform.position.x;
		return xx*m+b;
	}

	protected Vector3 getBallDirectionUp(){
		return 
			player.InitialDefPosition.x*Vector3.right+ballZDestiny*Vector3.forward-
			(player.transform.position.x*Vector3.right+player.transform.position.z*Vector3.forward);
	}

	/// <summary>
	/// Shared zero-direction function returned while the reaction delay holds the keeper still.
	/// </summary>
	static Func<Vector3> lc = () => {
		return Vector3.zero;
	};
	public override void OnPlayerTriggerEnter (Collider other)
	{
		base.OnPlayerTriggerEnter (other);

	}
	/// <summary>
	/// The target interpolates each axis separately from the defensive spot toward the ball. For
	/// example, interpolationX 0.25 with spot x −60 and ball x −20 gives −50.
	/// </summary>
	protected override Vector3 getWaipointDirection(){
		Vector3 dir=
			Vector3.Lerp (player.InitialDefPosition.x * Vector3.right, ball.transform.position.x * Vector3.right,
				interpolationX) - 
			player.transform.position.x * Vector3.right + (Vector3.Lerp (player.InitialDefPosition.z * Vector3.forward, ball.transform.position.z * Vector3.forward,
				interpolationZ) - 
				player.transform.position.z * Vector3.forward);
		float dis=dir.sqrMagnitude;
		// Runs only when the target is more than about 12.2 units away.
		player.Mover.SetRunning(dis>150);
		counterToReactionMove -= Time.fixedDeltaTime;

		// Arriving within about 0.7 units restarts the delay, so a moving target is followed only
		// after reactionToMoveTime has run down.
		if(dis <0.5f) {
			counterToReactionMove = reactionToMoveTime;
		}

		if(counterToReactionMove>0){
			return lc();
		}else{
			return dir;
		}
	}
	/// <summary>
	/// Empty, so the base ball-clearing logic never runs for the keeper.
	/// </summary>
	protected override void CheckClearBall(){
		
	}
}
