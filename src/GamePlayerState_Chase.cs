/*
 * Chase state: moves a player toward a dribbler or the loose ball through ChasePlayer, and on a
 * difficulty-based tick may push, tackle or slide tackle. Enter chases only in PlayOn, and only if
 * this player is the closest teammate to the ball, the closest one is not chasing, or this player
 * has Iidd 0; otherwise it drops straight back to defence. Update leaves when the target no longer
 * matches the ball's state or timeCounter runs out. FixedUpdate also leaves on a released gkrush
 * button, on straying from the defensive node, or when a closer teammate is already chasing. Iidd
 * 0 always returns to the goalkeeper state.
 */
using UnityEngine;

public class GamePlayerState_Chase : GamePlayerState {
	GameObject objectToChase;
	Ball ball;
	/// <summary>
	/// Seconds before the chase gives up: 6 for defenders with Iidd &gt; 0, 999 for button-driven
	/// or tutorial chases, otherwise 3.
	/// </summary>
	float timeCounter;
	int buttonID;
	bool isBall;
	float tick;
	/// <summary>
	/// Whether this chase may attack the dribbler, copied from BoolData in Enter.
	/// </summary>
	bool attack;
	/// <summary>
	/// Set once the chaser is within chaseOffsetDistance of its target; ChasePlayer then starts
	/// closing the offset.
	/// </summary>
	bool gotClose;
	bool ignoreGoBack;
	bool isIA;
	float minDistToAttack;
	float closePlayerCounter;
	/// <summary>
	/// Scales the lateral offset in ChasePlayer; it starts at 1 and shrinks toward 0 after
	/// gotClose.
	/// </summary>
	float closeMultiplier;
	public float distanceSqrToNode=400;
	public float[] tickTime = new float[3]; 
	public float distanceSqrToNodeDefenseBackWards=490;
	public float chaseOffsetDistance=2;
	public float tickTimeToMantainDistance=1;
	public string[] forwardAnimations;
	public float offset=1;
	public float closingSpeed=1;
	public override void Enter(FSMData data=null){
		base.Enter (data);
		if(player==null){
			player=GetComponentInParent<GamePlayer>();
		}
		isIA=player.manager.IsTeamIA (player.GetTeam ());
		if (isIA) {
			player.manager.ApplyPlayerToUI (player);
		}
		closeMultiplier = 1;
		ball = player.manager.Ball;
		// IntData 0 gives −1, meaning no button; a value of 0 or more names the GameInput slot
		// whose "gkrush" must stay held.
		buttonID = data.IntData - 1;
		gotClose = false;
		ignoreGoBack = data.BoolData2;
		minDistToAttack = player.iaDefenseShortAttackDistance;
		// Uses whichever of the short attack and slide tackle distances is larger, so either
		// attack can be reached.
		if(player.iaDefenseSlideTackleDistance>minDistToAttack){
			minDistToAttack=player.iaDefenseSlideTackleDistance;
		}
		if(player.IsDefender && player.Iidd>0){
			timeCounter=6;
		}else if(buttonID>=0 || player.manager.tutorial){
			timeCounter=999;
			gotClose=true;
		}else{
			timeCounter=3;
		}
		// Iidd 0 takes its node distance from the caller's chase distance plus 50, and holds no
		// distance from the target.
		if(player.Iidd==0){
			distanceSqrToNode=data.FloatData+50;
			tickTimeToMantainDistance=0;
		}
		if(player.manager.tutorial){
			distanceSqrToNode=999999;
		}
		GamePlayer closetP=player.manager.GetClosetPlayerToPoint(player.GetTeam(),ball.transform.position,null, null, true, null);
		if((closetP==player || !(closetP.CurrentState is GamePlayerState_Chase) || player.Iidd==0) && player.manager.CurrentState is GameManagerState_PlayOn){
				attack = data.BoolData;
				if(data.GamePlayerData){
					objectToChase=((GamePlayer)(data.GamePlayerData)).gameObject;
					isBall=false;
				}else{
					objectToChase=player.manager.Ball.gameObject;
					isBall=true;
				}
					player.SetAnimationMethod (0, 1, new System.Action(player.Mover.SetFacingMovDirection), forwardAnimations, forwardAnimations, forwardAnimations, forwardAnimations);
				player.Mover.MoveFunction=ChasePlayer;
		}else{
			if(player.Iidd==0){
				player.SetState<GamePlayerState_AutoDefenseGoalKeeper>();
			}else{
				player.SetState<GamePlayerState_AutoDefense>();
			}
		}
		// Difficulty is cast to an index into tickTime, which has three entries.
		tick=tickTime[(int)Singleton<matchData>.Instance.difficulty];
	}
	public override void Leave(){
		base.Leave ();
		if(IAManager.Instance.Chaser==player){
			IAManager.Instance.Chaser=null;
		}
	}
	protected virtual void FixedUpdate(){
			// Chasing a player is pointless once the ball is loose.
			if(ball.CurrentState is BallState_Loose && objectToChase!=ball.gameObject){
					LeaveState ();
			}else{
				player.Mover.FixedUpdate (1);
				float sqrDistance=(ball.transform.position-player.transform.position).sqrMagnitude;
				// Runs only while the player is past the target plus offset along its own court
				// direction.
				player.Mover.SetRunning(player.transform.position.x*player.CourtSide>(objectToChase.transform.position.x+offset*player.CourtSide)*player.CourtSide);
				tick -= Time.deltaTime;
				if (buttonID > -1 && !player.manager.GameInput [buttonID].GetButton ("gkrush")) {
					LeaveState ();
				}else if(tick<0){
					tick=tickTime[(int)Singleton<matchData>.Instance.difficulty];
					if(ball.Dribbler!=null && attack && sqrDistance<minDistToAttack){
						// Only Iidd 0 or an AI team attacks here; other chasers leave once in
						// range.
						if(player.Iidd==0 || isIA){
							Debug.Log("dribbler speed "+ball.Dribbler.Rb.velocity.sqrMagnitude);
							Debug.Log("dist "+sqrDistance);
							// Within about 2.35 units it faces the dribbler directly. Farther away
							// it leads the dribbler by up to 5 units along its facing, scaled by
							// speed² / 70 clamped to 1; a lead bending more than 60° from the
							// dribbler is dropped.
							if(sqrDistance<5.5f){
								player.FacingDirection=ball.Dribbler.transform.position-player.transform.position;
							}else{
								player.FacingDirection =
									ball.Dribbler.transform.position+
									ball.Dribbler.modelTransform.forward*Mathf.Clamp01(ball.Dribbler.Rb.velocity.sqrMagnitude/70)*5
									-player.transform.position;
								Vector3 dir=(ball.Dribbler.transform.position-player.transform.position).normalized;
								if(Vector3.Dot(dir,player.FacingDirection.normalized)<0.5f){
									player.FacingDirection=ball.Dribbler.transform.position-player.transform.position;
								}
							}
							bool isDiagonal=false;
								isDiagonal = player.manager.IsOnArea(player.transform.position,player.GetTeam()!=0,true);
							bool tackled=false;
							// Without a button, inside short range: a 50% chance, or always within
							// 2 units. Iidd 0 always pushes; others push only outside the area, on
							// a random roll under iaDefensePushOrTackle and with stamina above the
							// push cost, and otherwise tackle.
							if(sqrDistance<player.iaDefenseShortAttackDistance && buttonID==-1){
								if(Random.Range(0,1f)<0.5f || sqrDistance<4f){
									float rndPush= Random.Range(0,1f);
									if(player.Iidd==0 || (!isDiagonal && rndPush<player.iaDefensePushOrTackle && player.StaminaMeter > player.pushHitStamina)){
										player.TryToPushHit();
									}else{
										player.SetState<GamePlayerState_Tackle>();
									}
									tackled=true;
								}
							}
							// Reached only by Iidd 0 or AI players, so the inner check lets only
							// Iidd 0 slide tackle.
							if(!tackled && sqrDistance<player.iaDefenseSlideTackleDistance){
								if (!isDiagonal || player.Iidd==0)
								{
									float rndPush= Random.Range(0,1f);
									if(rndPush<player.iaDefensePushOrTackle)
										{
											if((!isIA || player.Iidd==0)){
												Debug.Log("Dbg dist SLIDE from chase: "+sqrDistance);
												FSMData dataSlide=new FSMData();
												dataSlide.BoolData=isDiagonal;
												player.SetState<GamePlayerState_SlideTackling>(dataSlide);
											}
										}
								}
							}
						}else{
							LeaveState();
						}
					}
				}else{
					// Defenders already past the ball along their court side get the larger
					// backwards node distance.
					float distNode=distanceSqrToNode;
					if(player.IsDefender){
						if(player.transform.position.x*player.CourtSide>(ball.transform.position.x+offset*player.CourtSide)*player.CourtSide){
							distNode=distanceSqrToNodeDefenseBackWards;
						}
					}
					float nodeDist= (player.InitialDefPosition-player.transform.position).sqrMagnitude;
					if(player.Iidd !=0){
						if(isIA || buttonID==-1){
							if(nodeDist>distNode && ignoreGoBack==false){
								player.SetState<GamePlayerState_GoDefenseNode>();
								return;
							}
						}
					}
					closePlayerCounter-=Time.fixedDeltaTime;
					if(player.Iidd!=0 && closePlayerCounter<0){//on defense but not goal keeper
						closePlayerCounter=0.15f; 
						// Excludes the team's index-0 player when looking for the player closest
						// to the ball.
						GamePlayer closetPlayerBall=player.manager.GetClosetPlayerToPoint(player.GetTeam(),ball.transform.position,player.manager.players[player.GetTeam()][0], null, true, null);
						if(closetPlayerBall!=player && closetPlayerBall.CurrentState is GamePlayerState_Chase){
							LeaveState();
						}
					}
				}
			}
	}
	void LeaveState(){
		if(player.Iidd==0){
			player.SetState<GamePlayerState_AutoDefenseGoalKeeper>();
		}else{
			player.SetState<GamePlayerState_AutoDefense>();
		}
	}
	protected virtual void Update(){
		player.Mover.UpdateAnimation();
		timeCounter-=Time.deltaTime;
		if ((!(ball.CurrentState is BallState_Dribbling) && !isBall)|| //search for dribbling
			(!(ball.CurrentState is BallState_Loose) && isBall)		|| //search for loose
			timeCounter<0){
			if(player.Iidd==0){
				player.SetState<GamePlayerState_AutoDefenseGoalKeeper>();
			}else{
				player.SetState<GamePlayerState_AutoDefense>();
			}
		}
	}
	/// <summary>
	/// Returns a flat direction to the target plus an offset. Before gotClose, a player chase keeps
	/// chaseOffsetDistance toward the player's goal side while tick is above
	/// tickTimeToMantainDistance. Once gotClose is set, closeMultiplier drops by closingSpeed per
	/// second, so with 1 the offset is gone after one second.
	/// </summary>
	public Vector3 ChasePlayer(){
		Vector3 objectPosition=objectToChase.transform.position.x * Vector3.right+objectToChase.transform.position.z * Vector3.forward;
		Vector3 offsetPosition = Vector3.right * offset*player.CourtSide*closeMultiplier;

		if(isBall==false && tick>tickTimeToMantainDistance && gotClose==false){
			offsetPosition=(player.getGoalPoint().x * Vector3.left - objectPosition).normalized * chaseOffsetDistance;
		}else if(gotClose==false) {
			if ((player.transform.position - objectPosition).sqrMagnitude < chaseOffsetDistance*chaseOffsetDistance) {
				gotClose = true;
			}
		}else{
			closeMultiplier-=Time.deltaTime*closingSpeed;
			if(closeMultiplier<0){
				closeMultiplier=0;
			}
		}
		Vector3 dir=objectPosition+offsetPosition-
			(player.transform.position.x * Vector3.right+player.transform.position.z * Vector3.forward);
		return dir;
	}
}
