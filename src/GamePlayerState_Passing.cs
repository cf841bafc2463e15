/*
 * Drives a pass kick. Entry stores an optional AI aim target and a forced animation name, and
 * Awake turns the strength range into minimum and maximum auto-aim distances. At kick time
 * GetBallVelocityOnKick picks a receiving teammate or falls back to an unaimed kick. The target
 * goes to TargetNextState, which switches control and puts the receiver into the receive-pass
 * state. OnAutoAimTarget then turns the target, the charge and the up curve into a velocity.
 * ShootAnimation picks a directional pass clip, but a non-empty forced animation replaces it,
 * freezes the passer and pushes the ball down on release.
 */
using UnityEngine;

public class GamePlayerState_Passing : GamePlayerState_Kicking
{
    /// <summary>
    /// Target handed in through the entry data's GamePlayerData. When set, it takes the place of
    /// stick-based auto aim and decides the AI charge in IaRandomCharge.
    /// </summary>
    private GamePlayer aiAimPlayer;

    /// <summary>
    /// Teammate passed as the one to skip in each closest-player lookup in GetBallVelocityOnKick.
    /// </summary>
    protected GamePlayer discartPlayerPass;

    /// <summary>
    /// Animation name from the entry data's StringData2. Empty keeps the normal directional pass
    /// clips. Any other value switches on the forced-animation branches in Enter, ShootAnimation,
    /// ShootEvent, ShootBall and Leave.
    /// </summary>
    private string forcedAnimation = string.Empty;

    /// <summary>
    /// Maps a charge of 0 to 1 to the upward part of the kick. OnAutoAimTarget also reads the same
    /// value as degrees of tilt toward vertical.
    /// </summary>
    public AnimationCurve UpShootCurve;

    public float chargeOffset = 0f;

    /// <summary>
    /// Position of the last auto-aim target, written in OnAutoAimTarget.
    /// </summary>
    protected Vector3 lastAutoAimPosition;

    /// <summary>
    /// Aim point lerped by charge between minDistancePoint and maxDistancePoint. It is only
    /// recomputed on the human free-aim path, so other paths read the last value.
    /// </summary>
    private Vector3 distancePoint;
    private Vector3 minDistancePoint;
    private Vector3 maxDistancePoint;
    /// <summary>
    /// Cosine threshold: a ball direction whose dot with facing is below -0.65 (about 130 degrees
    /// or more from facing) counts as a back pass.
    /// </summary>
    private const float dotIntervalBack = -0.65f;
    /// <summary>
    /// Extra acceptance radius for stick auto aim. It grows linearly with charge.
    /// </summary>
    private float radius;

    /// <summary>
    /// Exposes the inherited chargeTime to the debug menu as a 0 to 3 slider in steps of 0.1. The
    /// strength and angle properties below do the same for their fields with 0 to 150 sliders.
    /// </summary>
    [DebuggablePropertyFloat("[Disparos]PASS Charge Time", 0, 3, 0.1f)]
    public float ChargeTime
    {
        get
        {
            return this.chargeTime;
        }

        set
        {
            this.chargeTime = value;
        }
    }

    [DebuggablePropertyFloat("[Disparos]PASS Min Strength", 0, 150, 1)]
    public float MinStrength
    {
        get
        {
            return this.minStrength;
        }

        set
        {
            this.minStrength = value;
        }
    }

    [DebuggablePropertyFloat("[Disparos]PASS Max Strength", 0, 150, 1)]
    public float MaxStrength
    {
        get
        {
            return this.maxStrength;
        }

        set
        {
            this.maxStrength = value;
        }
    }

    [DebuggablePropertyFloat("[Disparos]PASS Min Angle", 0, 150, 1)]
    public float MinAngle
    {
        get
        {
            return this.minAngle;
        }

        set
        {
            this.minAngle = value;
        }
    }

    [DebuggablePropertyFloat("[Disparos]PASS Max Angle", 0, 150, 1)]
    public float MaxAngle
    {
        get
        {
            return this.maxAngle;
        }

        set
        {
            this.maxAngle = value;
        }
    }

    public GamePlayerState_Passing()
    {

    }

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        // Enter reads data without a null check, so callers must pass FSMData even though the
        // parameter defaults to null.
        aiAimPlayer = data.GamePlayerData;
        forcedAnimation = data.StringData2;

        if (forcedAnimation != string.Empty && forcedAnimation != string.Empty)
        {
            // With a forced animation the player cuts with zero fade to the ball-grab idle pose
            // before the forced kick plays.
            player.AnimationDemo.Animator.CrossFade("Ball Grab Idle", 0.0f);
            player.Mover.DontBrake = 0;
            player.Mover.SetAnimationMethod(-1);
        }
    }

    /// <summary>
    /// Precomputes squared distances so the auto-aim checks can compare against sqrMagnitude. The
    /// squared radius offset comes from the public offset (13 gives 169), so its initial 100 is
    /// replaced. Example: minStrength 20 times 0.65 gives a minimum distance of 13 (169 squared),
    /// and maxStrength 40 times 1 gives 40 (1600 squared). In the tutorial the offset becomes
    /// 10000, so any teammate within 10000 units of the aim point is accepted.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        if (SimpleGameManager.Instance.tutorial)
        {
            shootStrengthAutoAimRadiusOffset = 10000;
        }

        shootStrengthAutoAimSqrRadiusOffset = shootStrengthAutoAimRadiusOffset * shootStrengthAutoAimRadiusOffset;
        minDistanceToAutoAim = minStrength * minDistMultiplierPerStrength;
        minDistanceSqrToAutoAim = minDistanceToAutoAim * minDistanceToAutoAim;
        maxDistanceToAutoAim = maxStrength * maxDistMultiplierPerStrength;
        maxDistanceSqrToAutoAim = maxDistanceToAutoAim * maxDistanceToAutoAim;
        maxDistanceToAutoAim = Mathf.Sqrt(maxDistanceSqrToAutoAim);
    }

    /// <summary>
    /// Picks the AI charge from the squared distance to its target. Beyond 400 (20 units) it
    /// charges fully. Under 200 (about 14 units) it picks 0.3 to 0.5. In between it picks 0.2 to
    /// 0.3. A zero distance falls into the 0.3 to 0.5 band.
    /// </summary>
    protected override float IaRandomCharge()
    {
        // With no aim target the distance counts as zero, as in the lob.
        float distance = aiAimPlayer != null ? (aiAimPlayer.transform.position - player.transform.position).sqrMagnitude : 0f;
        if (aiAimPlayer != null && distance > 400)
        {
            return 1f;
        }
        else if (distance < 200)
        {
            return UnityEngine.Random.Range(0.3f, 0.5f);
        }

        return UnityEngine.Random.Range(0.2f, 0.3f);
    }

    public override void Leave()
    {
        base.Leave();
        // On exit from a forced-animation pass, the ball's shooting is switched off.
        if (forcedAnimation != string.Empty && forcedAnimation != string.Empty)
        {
            player.manager.Ball.DisableShooting();
        }
    }

    /// <summary>
    /// Scales the whole kick velocity when the ball is above height 1 at kick time.
    /// </summary>
    private float onAirMultiplier = 0.7f;
    public float minAngleProjectionToAutoAim = 1.0f;
    [Header("Auto Aim")]
    private float shootStrengthAutoAimSqrRadiusOffset = 100f;
    public float shootStrengthAutoAimRadiusOffset = 13f;
    /// <summary>
    /// Acceptance radius per unit of charge. At charge 0.5 with multiplier 4 the radius is 2, which
    /// adds 4 to the squared offset.
    /// </summary>
    public float shootStrengthAutoAimRadiusOffsetDistanceMultiplier = 4f;
    /// <summary>
    /// Multipliers applied to minStrength and maxStrength in Awake to bound the free-aim line.
    /// </summary>
    public float minDistMultiplierPerStrength = 0.65f;
    public float maxDistMultiplierPerStrength = 1f;
    private float maxDistanceSqrToAutoAim = 1f;
    private float maxDistanceToAutoAim = 1f;
    private float minDistanceSqrToAutoAim = 1f;
    private float minDistanceToAutoAim = 1f;
    /// <summary>
    /// Sideways x nudge added to auto-aimed kicks, signed by zSide: +1 for team 0, -1 for other
    /// teams, and 0 when checkCenter fails.
    /// </summary>
    public float centerOffset = 2f;
    /// <summary>
    /// Scales down kicks aimed behind the player (dot below dotIntervalBack) when the ball is not
    /// in the air.
    /// </summary>
    public float BackShootMultiplier = 0.9f;
    /// <summary>
    /// Scales the base kick velocity on the path where no target is found and checkCenter fails.
    /// </summary>
    public float notAutoAimMultiplier = 2f;

    /// <summary>
    /// Chooses the pass velocity in a fixed order. A stored AI target wins, and AI teams then
    /// replace the charge with IaRandomCharge. A human with no target aims along the stick and
    /// accepts the nearest teammate to the lerped aim point if it is within the radius. With still
    /// no target, a failed checkCenter gives an unaimed base kick. A passing checkCenter gives the
    /// teammate nearest the team's center point.
    /// </summary>
    protected override Vector3 GetBallVelocityOnKick(float chargeFactor)
    {
        float xMult = 1f;
        GamePlayer autoAimTarget = null;
        float yScale = 1;
        int zSide = 1;
        Vector3 centerPoint;
        // Team 0 aims at the right center and keeps zSide at +1. Any other team uses the left
        // center and flips zSide to -1.
        if (player.GetTeam() != 0)
        {
            centerPoint = player.manager.GetCenterLeft().transform.position;
            zSide = -1;
        }
        else
        {
            centerPoint = player.manager.GetCenterRight().transform.position;
        }

        // One result decides both whether the center offset applies and which fallback runs when
        // no teammate was picked.
        bool checkCenterRes = checkCenter(centerPoint);
        if (!checkCenterRes)
        {
            zSide = 0;
        }

        if (aiAimPlayer != null)
        {
            autoAimTarget = aiAimPlayer;
        }

        if (player.manager.IsTeamIA(player.GetTeam()))
        {
            chargeFactor = IaRandomCharge();
        }
        else if (autoAimTarget == null)
        {
            // Stick input in world axes. Normalizing a zero vector gives zero, which the next
            // check replaces with the model's forward.
            Vector3 free_aim_dir = (player.PlayerInput.GetAxis("Move Vertical") * Vector3.forward + player.PlayerInput.GetAxis("Move Horizontal") * Vector3.right).normalized;
            if (free_aim_dir == Vector3.zero)
            {
                free_aim_dir = player.modelTransform.forward;
            }

            minDistancePoint = free_aim_dir * minDistanceToAutoAim + player.transform.position;
            maxDistancePoint = free_aim_dir * maxDistanceToAutoAim + player.transform.position;
            distancePoint = Vector3.Lerp(minDistancePoint, maxDistancePoint, chargeFactor);
            counter = 2f;

            radius = shootStrengthAutoAimRadiusOffsetDistanceMultiplier * chargeFactor;
            GamePlayer res = player.manager.GetClosetPlayerToPoint(player.GetTeam(), distancePoint, player, discartPlayerPass);
            if (res != null)
            {
                // The candidate is accepted when its squared distance to the aim point is within
                // offset squared plus radius squared. For example, 169 + 4 = 173, which is about
                // 13.2 units.
                if (shootStrengthAutoAimSqrRadiusOffset + (radius * radius) > (res.transform.position - distancePoint).sqrMagnitude)
                {
                    autoAimTarget = res;
                }

                // The nearest teammate starts following the ball even when it is not accepted as
                // the target.
                res.Mover.MoveFunction = res.Mover.FollowBallMove;
            }
        }

        if (autoAimTarget == null)
        {
            if (!checkCenterRes)
            {
                // On this path the nearest teammate to the aim point still takes control if it can
                // be switched to. The ball, however, follows the scaled base kick direction and is
                // not aimed at that teammate.
                autoAimTarget = player.manager.GetClosetPlayerToPoint(player.GetTeam(), distancePoint, player, discartPlayerPass);
                if (autoAimTarget.CurrentState.CanBeSwitchTo())
                {
                    player.manager.SwitchPlayerTo(autoAimTarget, player.manager.GetPlayerIDToPass(player.PlayerInput.GetId()), true, false);
                    autoAimTarget.SetState<GamePlayerState_RecivePass>();
                }

                var notAutoAimBallVel = base.GetBallVelocityOnKick(chargeFactor);
                notAutoAimBallVel *= notAutoAimMultiplier;
                // Ball height above 1 takes precedence. An airborne kick gets the air multiplier
                // and is never scaled as a back pass.
                if (player.manager.Ball.transform.position.y > 1)
                {
                    yScale = onAirMultiplier;
                }
                else if (Vector3.Dot(player.FacingDirection, (notAutoAimBallVel.x * Vector3.right + notAutoAimBallVel.z * Vector3.forward).normalized) < dotIntervalBack)
                {
                    xMult = BackShootMultiplier;
                }

                // Only the horizontal part of the base velocity is kept. Its vertical part is
                // replaced by the up curve value for this charge.
                return ((notAutoAimBallVel.x * Vector3.right + notAutoAimBallVel.z * Vector3.forward + Vector3.up * UpShootCurve.Evaluate(chargeFactor)) * yScale) * xMult;
            }

            autoAimTarget = player.manager.GetClosetPlayerToPoint(player.GetTeam(), centerPoint, player, discartPlayerPass);
        }
        else
        {
            maxDistancePoint = autoAimTarget.transform.position;
        }

        // Control and the receiver's state change before the velocity is computed. Subclasses can
        // override TargetNextState to skip this.
        TargetNextState(autoAimTarget);
        if (player.manager.Ball.transform.position.y > 1)
        {
            yScale = onAirMultiplier;
        }
        else if (Vector3.Dot(player.FacingDirection, (autoAimTarget.transform.position - player.transform.position).normalized) < dotIntervalBack)
        {
            xMult = BackShootMultiplier;
        }

        if (player.Iidd == 0)
        {
            if (player.PlayerInput is Input_Human)
            {
                player.manager.SwitchPlayer(player, false);
            }
        }

        // Example: a team 1 passer with checkCenter true gets x shifted by -2 (the default
        // centerOffset) before both multipliers apply.
        return (OnAutoAimTarget(autoAimTarget, chargeFactor) + Vector3.right * centerOffset * zSide) * yScale * xMult;
    }

    /// <summary>
    /// Charge kept from ShootAnimation so that ShootEvent can report it in the pass event.
    /// </summary>
    private float lastCharge;

    /// <summary>
    /// A passer that is nearly standing (squared speed under 1) and faces the ball direction within
    /// a 0.9 dot plays the plain Soccer Pass clip. Otherwise the clip is Pass plus back, right or
    /// left, with no suffix for forward, and " 0" is appended for a direct kick, for example "Pass
    /// right 0".
    /// </summary>
    protected override void ShootAnimation(float charge, Vector3 ballVelocity = new Vector3(), bool direct = false)
    {
        lastCharge = charge;
        if (forcedAnimation == string.Empty || forcedAnimation == string.Empty)
        {
            Vector3 ball_direction = (ballVelocity.x * Vector3.right + ballVelocity.z * Vector3.forward).normalized;
            Vector3 facing_direction = player.modelTransform.forward.normalized;
            float dot = Vector3.Dot(ball_direction, facing_direction);
            if ((player.Rb.velocity.sqrMagnitude < 1f) && dot > 0.9f)
            {
                player.AnimationDemo.ForceAnimation("Soccer Pass");
            }
            else
            {
                Debug.Log("balldir " + ball_direction + " facing " + facing_direction);
                Debug.Log("passing dot " + dot);
                string animation_suffix = string.Empty;
                if (dot > 0.9f)
                {
                    Debug.Log("pass forward");
                }
                else if (dot < dotIntervalBack)
                {
                    animation_suffix = " back";
                    Debug.Log("pass back");
                }
                else if (Vector3.Dot(ball_direction, ToRight(facing_direction)) > 0)
                {
                    animation_suffix = " right";
                    Debug.Log("pass right");
                }
                else
                {
                    animation_suffix = " left";
                    Debug.Log("pass left");
                }

                if (direct)
                {
                    animation_suffix += " 0";
                }

                player.AnimationDemo.ForceAnimation("Pass" + animation_suffix);
            }
        }
        else
        {
            // With a forced animation the passer turns toward the ball, stops, and the mover
            // function returns zero so the passer does not drift.
            player.LookAtDirection(ballVelocity.normalized);
            player.Rb.velocity = Vector3.zero;
            player.Mover.MoveFunction = () => { return Vector3.zero; };
            player.AnimationDemo.ForceAnimation(forcedAnimation);
        }
    }

    protected override void ShootEvent()
    {
        // Forced-animation kicks raise no pass event.
        if (forcedAnimation == string.Empty || forcedAnimation == string.Empty)
        {
            EventManager.TriggerEvent("pass", EventManager.Instance.GetEventData(player, 0, Vector3.zero, null, string.Empty, lastCharge, null));
        }
    }

    protected virtual void TargetNextState(GamePlayer autoAimTarget)
    {
        if (autoAimTarget.CurrentState.CanBeSwitchTo())
        {
            player.manager.SwitchPlayerTo(autoAimTarget, player.manager.GetPlayerIDToPass(player.PlayerInput.GetId()), false, true);
            autoAimTarget.SetState<GamePlayerState_RecivePass>();
        }
    }

    /// <summary>
    /// wasCenter is always passed on as false and wasSuperShoot is not forwarded. Forced kicks also
    /// get 2 units per second of extra downward ball velocity.
    /// </summary>
    protected override void ShootBall(bool wasShoot = false, bool wasCenter = false, bool wasSuperShoot = false)
    {
        base.ShootBall(wasShoot, false);

        if (forcedAnimation != string.Empty && forcedAnimation != string.Empty)
        {
            player.manager.Ball.Rb.velocity += Vector3.down * 2;
        }
    }

    /// <summary>
    /// Builds the velocity toward the target: the direction times a strength lerped from min to max
    /// by charge, plus the up curve value upward, then tilted toward vertical by at most that value
    /// in degrees. Example: min 20, max 40 and charge 0.5 give a strength of 30. A curve value of 5
    /// adds 5 upward and tilts by up to 5 degrees.
    /// </summary>
    protected virtual Vector3 OnAutoAimTarget(GamePlayer autoAimTarget, float chargeFactor)
    {
        Vector3 playerBallTarget = autoAimTarget.transform.position - player.transform.position;
        float strength = Mathf.Lerp(this.minStrength, this.maxStrength, chargeFactor);
        float upCurveValue = UpShootCurve.Evaluate(chargeFactor);
        float maxUpAngle = upCurveValue * Mathf.Deg2Rad;
        lastAutoAimPosition = autoAimTarget.transform.position;
        Vector3 ballDirection = (playerBallTarget.normalized * strength) + (Vector3.up * upCurveValue);
        return Vector3.RotateTowards(ballDirection, Vector3.up, maxUpAngle, 0.0f);
    }

    private float counter = -1f;
    private Vector4 color = new Vector4(1, 0, 0, 0.5f);

    private Vector3 ToRight(Vector3 v3)
    {
        return Quaternion.AngleAxis(90f, Vector3.up) * v3;
    }
}
