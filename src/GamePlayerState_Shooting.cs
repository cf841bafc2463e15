/*
 * Extends the kicking state for shots at goal. Enter picks a distance zone by comparing the
 * squared distance to the goal point against manager.shootingAreaDivisions. It then loads that
 * zone's strength range, lift curve and aim multiplier, places the aim target returned by
 * GetDebugShooting, and can switch to a forced animation taken from StringData2. Each Update lets
 * vertical input slide the aim along z. GetBallVelocityOnKick turns the charge into the ball
 * velocity and sets backShoot, leftShoot and rightShoot, which ShootAnimation reads. ShootEvent
 * classifies the kick for event listeners.
 */
using UnityEngine;


public class GamePlayerState_Shooting : GamePlayerState_Kicking {
	/// <summary>
	/// Indexed by distance zone: x is the minimum and y the maximum strength. Like curve and
	/// distanceAimMultiplierZone, it needs one entry more than shootingAreaDivisions, because the
	/// zone index can equal that array's length.
	/// </summary>
	public Vector2[] strRange;
	public AnimationCurve[] curve;
	public float[] distanceAimMultiplierZone;
	public bool shootPost;
	bool backShoot;
	public float superShootMultiplier = 1.5f;
	/// <summary>
	/// Multiplies the final ball velocity. It is set to superShootMultiplier while the team's
	/// super-shoot power-up is active.
	/// </summary>
	private float powermultiplier = 1f;
	float lastCharge;
	protected AnimationCurve yCurve;
	private string forcedAnimation = string.Empty;
	public float postZPosition = 10f;
	public float speedKickVariationMultiplier = 1f;

	public float onMaxChargeRandomOffsetZ = 17f;
	public float onMaxChargeRandomOffsetMultiplier = 0.1f;

	public float ZFactor = 10f;
	float distanceAimMultiplier = 0.001f;

	public float backShootMultiplier = 0.5f;
	public float sideShootMultiplier = 0.9f;

	bool leftShoot = false;
	bool rightShoot = false;

	public GamePlayerState_Shooting() {
	}

	protected override void SetAnimationMethod() {}

	[DebuggablePropertyFloat("[Disparos]SHOOT Charge Time", 0f, 3f, 0.1f)]
	public float ChargeTime {
		get {
			return chargeTime;
		}
		set {
			chargeTime = value;
		}
	}
	[DebuggablePropertyFloat("[Disparos]SHOOT Min Strength", 0f, 150f, 1f)]
	public float MinStrength {
		get {
			return minStrength;
		}
		set {
			minStrength = value;
		}
	}
	[DebuggablePropertyFloat("[Disparos]SHOOT Max Strength", 0f, 150f, 1f)]
	public float MaxStrength {
		get {
			return maxStrength;
		}
		set {
			maxStrength = value;
		}
	}
	[DebuggablePropertyFloat("[Disparos]SHOOT Min Angle", 0f, 150f, 1f)]
	public float MinAngle {
		get {
			return minAngle;
		}
		set {
			minAngle = value;
		}
	}
	[DebuggablePropertyFloat("[Disparos]SHOOT Max Angle", 0f, 150f, 1f)]
	public float MaxAngle {
		get {
			return maxAngle;
		}
		set {
			maxAngle = value;
		}
	}

	public override void Enter(FSMData data = null) {
		base.Enter(data);
		Debug.Log("shooting");
		backShoot = false;
		leftShoot = false;
		rightShoot = false;

		// The divisions are compared against a squared distance. For example, with divisions [100,
		// 400], a squared distance of 250 gives zone 1 and 500 falls through to zone 2.
		float distance = (player.transform.position - player.goalPointTransform.position).sqrMagnitude;
		int i = player.manager.shootingAreaDivisions.Length;
		for(int k = 0; k < player.manager.shootingAreaDivisions.Length; k++) {
			if(distance < player.manager.shootingAreaDivisions[k]) {
				i = k;
				break;
			}
		}
		// In tutorial mode powermultiplier is not reset, so it keeps its last value.
		if(!player.manager.tutorial){
			if(player.Iidd != 0 && player.manager.PowerUpsManager.IsPowerUpActive<PowerUp_SuperShoot>(player.GetTeam())) {
				powermultiplier = superShootMultiplier;
			} else {
				powermultiplier = 1f;
			}
		}
		minStrength = strRange[i].x;
		MaxStrength = strRange[i].y;
		yCurve = curve[i];
		distanceAimMultiplier = distanceAimMultiplierZone[i];

		// With shootPost, the aim sits postZPosition along z from the goal point, and Aim never
		// moves it.
		if (!shootPost) {
			player.GetDebugShooting().position = player.goalPointTransform.position;
		} else {
			player.GetDebugShooting().position = player.goalPointTransform.position + Vector3.forward * postZPosition;
		}

		// A non-empty StringData2 names an animation that ShootAnimation plays instead of choosing
		// one. Leave undoes the DontBrake change and calls DisableShooting on the ball for this
		// case.
		forcedAnimation = data.StringData2;
		if (forcedAnimation != string.Empty) {
			if (forcedAnimation != string.Empty) {
				player.AnimationDemo.Animator.CrossFade("Ball Grab Idle", 0);
				player.Mover.DontBrake = 0;
				player.Mover.SetAnimationMethod(-1);
			}
		}
	}

	public override void Leave() {
		base.Leave();
		player.Mover.DontBrake = 1;
		if (forcedAnimation != string.Empty) {
			if (forcedAnimation != string.Empty) {
				player.manager.Ball.DisableShooting();	
			}
		}
	}

	protected override void Update() {
		base.Update();

		Aim();
	}

	/// <summary>
	/// Aim z moves by input * deltaTime * ZFactor * (1 + |dx| * distanceAimMultiplier). For
	/// example, input 1, dt 0.02, ZFactor 10, dx 20 and a multiplier of 0.05 give 0.2 * 2 = 0.4
	/// units per frame.
	/// </summary>
	protected virtual void Aim() {
		if (!shootPost) {
			player.GetDebugShooting().position += (player.PlayerInput.GetAxis("Move Vertical")) * Vector3.forward * Time.deltaTime * ZFactor * (1 + Mathf.Abs(player.transform.position.x - player.GetDebugShooting().position.x) * distanceAimMultiplier);
		}
	}


	protected override void ShootAnimation(float charge, Vector3 ballVelocity = default(Vector3), bool direct = false) {
		// Kept so that ShootEvent can report the charge.
		lastCharge = charge;
		if (forcedAnimation == string.Empty) {
			// Tree hit animations!
			if(player.manager.Ball.transform.position.y > player.playerHeight * 0.6f) {
				// AERIAL HIT FOR ALL
				AirHit();
				player.manager.Ball.SetGravity(true);
			} else if(backShoot) {
				// BACKSHOOT COSTAS CHUTE
				player.Rb.velocity = Vector3.zero;
				if(!direct){
					player.AnimationDemo.ForceAnimation("Pass back");
				}else{
					player.AnimationDemo.ForceAnimation("Pass back 0");
				}
				player.manager.Ball.SetGravity(true);
			} else if(leftShoot || rightShoot){
				if(rightShoot){
					player.AnimationDemo.ForceAnimation("centra con derecha");
				}else{
					player.AnimationDemo.ForceAnimation("centra con izquierda");
				}

				player.manager.Ball.SetGravity(false);
			} else {
				// DEFAULT ANIMATIONS
				if(charge < (0.1f)) {
					if(!direct){
						player.AnimationDemo.ForceAnimation("kick_01");
					}else{
						player.AnimationDemo.ForceAnimation("kick_01 0");
					}
				} else {
					if(!direct){
						player.AnimationDemo.ForceAnimation("Strike Foward Jog (1)");
					}else{
						player.AnimationDemo.ForceAnimation("Strike Foward Jog (1) 0");
					}
				}	
				player.manager.Ball.SetGravity(false);
			}
		} else {
			// A forced animation turns the player to face the ball's velocity and stops them
			// before playing.
			player.LookAtDirection(ballVelocity.normalized);
			player.Rb.velocity = Vector3.zero;
			player.AnimationDemo.ForceAnimation(forcedAnimation);
		}
	}

	protected override void ShootEvent() {
		// A squared distance below 4000 (about 63 units) counts as a shot. Farther kicks from
		// inside the area checked by IsOnArea count as a clearance, and any others raise
		// "onlyShoot".
		float dist = (player.getGoalPoint()-player.transform.position).sqrMagnitude;
		if(dist < 4000f){
			EventManager.TriggerEvent("shoot", EventManager.Instance.GetEventData(player,0,Vector3.zero,null, string.Empty,lastCharge));
		}else if(player.manager.IsOnArea(player.transform.position,player.GetTeam() == 0 ? false: true)){
			EventManager.TriggerEvent("clear", EventManager.Instance.GetEventData(player));	
		}else{
			EventManager.TriggerEvent("onlyShoot", EventManager.Instance.GetEventData(player));
		}
	}

	/// <summary>
	/// After the kick animation, control goes to the after-shooting state with GoNextState as its
	/// callback.
	/// </summary>
	protected override void OnWaitAnimation() {
		FSMData data = new FSMData();
		data.ActionData = GoNextState;
		data.StringData = "kick";
		data.FloatData = 0f;
		player.SetState<GamePlayerState_AfterShooting>(data);
	}

	/// <summary>
	/// Ignores its arguments: the kick is always reported as a shot and not a center, and as a
	/// super shoot only while powermultiplier equals superShootMultiplier.
	/// </summary>
	protected override void ShootBall(bool wasShoot = false, bool wasCenter = false, bool wasSuperShoot = false)
	{
		base.ShootBall(true, false, powermultiplier == superShootMultiplier);
	}

	protected virtual float GetShootMultiplier() {
		return backShootMultiplier;
	}

	/// <summary>
	/// A full charge adds aim error. An aim z of exactly 0 is first moved by a random amount up to
	/// ±12 units. The aim is then pushed farther out on its own side by up to
	/// onMaxChargeRandomOffsetZ. The charge is reduced by a random amount between 0.1 and 0.6 with
	/// the defaults, so a charge of 1 becomes 0.4 to 0.9.
	/// </summary>
	protected override Vector3 GetBallVelocityOnKick(float chargeFactor) {
		if (chargeFactor >= 1f) {
			while (player.GetDebugShooting().position.z == 0f) {
				player.GetDebugShooting().position += Vector3.forward * Random.Range(12f, -12f);
			}
			player.GetDebugShooting().position += Vector3.forward * Random.Range(0, onMaxChargeRandomOffsetZ * Mathf.Abs(player.GetDebugShooting().position.z)/player.GetDebugShooting().position.z);
			chargeFactor = chargeFactor - Random.Range(0.6f, onMaxChargeRandomOffsetMultiplier);
		}
		// AI teams replace the charge with IaRandomCharge and the aim z with a random value within
		// ±IaOffset, which discards the adjustment above.
		if (player.manager.IsTeamIA(player.GetTeam())) {
			chargeFactor = IaRandomCharge();
			player.GetDebugShooting().position = (player.GetDebugShooting().position.x) * Vector3.right + Vector3.forward * Random.Range(-player.IaOffset,player.IaOffset);
		}
		Vector3 kickDir = ((player.GetDebugShooting().position) - player.transform.position).normalized;
		
		
		float str = GetShootStregth(chargeFactor);

		
		float angleDegrees;

		if (!player.manager.Ball.OnGround) {
			angleDegrees = Mathf.Lerp(minAngle, maxAngle, chargeFactor);
		}
		else {
			angleDegrees = Mathf.Lerp(minJumpAngle, maxJumpAngle, chargeFactor);
		}
		float angleRadians = angleDegrees * Mathf.Deg2Rad;
		// A dot product below -0.5 means the kick points more than 120° away from the facing
		// direction, so it becomes a weakened back shot.
		if (Vector3.Dot(player.FacingDirection, kickDir) < -0.5f) {
			// backshoot
			str *= GetShootMultiplier();
			backShoot = true;
			Debug.Log("BACKSHOOT " + player.FacingDirection + " " + kickDir);
		} else {
			float doteando = Vector3.Dot(kickDir,player.modelTransform.forward);
			// A kick between 60° and 120° from the model's forward is a side shot. The sign of
			// kickDir.x together with the model's z facing decides whether it counts as
			// right-footed or left-footed.
			if (Mathf.Abs(doteando) < 0.5) {
				str *= sideShootMultiplier;
				if(kickDir.x > 0) {
					if(player.modelTransform.forward.z < 0) {
						rightShoot = true;
					} else {
						leftShoot = true;
					}
				} else {
					if(player.modelTransform.forward.z > 0) {
						rightShoot = true;
					} else {
						leftShoot = true;
					}
				}
			}
		}

		Debug.Log("kickDir " + kickDir + " chargefactor " + chargeFactor + "yCurve " +  yCurve.Evaluate(chargeFactor));
		return YCalculator(kickDir,str,chargeFactor) * powermultiplier;
	}

	/// <summary>
	/// Linear in the charge; for example, strengths 20 to 40 at a charge of 0.5 give 30.
	/// </summary>
	protected virtual float GetShootStregth(float chargeFactor) {
		return Mathf.Lerp(minStrength, maxStrength, chargeFactor);
	}

	/// <summary>
	/// Lift comes from the zone's yCurve at the charge, so it does not scale with strength. The
	/// runner's own speed is added only when the kick's x does not oppose the body's x velocity;
	/// otherwise direction becomes 0. AI kicks add half of |vx| along the kick direction, and
	/// humans add the full body velocity.
	/// </summary>
	protected virtual Vector3 YCalculator(Vector3 kickDir,float strength, float chargeFactor) {
		float direction = 1;
		if(kickDir.x > 0 && player.Rb.velocity.x < 0 || kickDir.x < 0 && player.Rb.velocity.x > 0) {
			direction = 0;
		}
		if(player.manager.IsTeamIA(player.GetTeam())) {
			return kickDir * strength + Vector3.up * yCurve.Evaluate(chargeFactor) + (speedKickVariationMultiplier * (Mathf.Abs(player.Rb.velocity.x * 0.5f))) * kickDir * direction;
		}
		return kickDir * strength + Vector3.up * yCurve.Evaluate(chargeFactor) + (speedKickVariationMultiplier * player.Rb.velocity) * direction;
	}
}
