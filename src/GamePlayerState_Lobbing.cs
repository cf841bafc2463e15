/*
 * Computes and launches a lofted pass toward a teammate and hands control to the receiver; when
 * checkCenter says so, it is a cross aimed around a center point instead. GetBallVelocityOnKick
 * does the work. It picks a target: a preset AI target, an auto-aimed teammate near a point set by
 * stick direction and charge, or the teammate nearest the aim point. It then picks a peak height,
 * solves the launch speed from gravity, shows the predicted landing spot and sets the receiver's
 * state. The center flag and landing check it stores then steer ShootBall, ShootAnimation and
 * ShootEvent. A forced animation name given on Enter replaces the directional pass animations.
 */
using Rewired;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayerState_Lobbing : GamePlayerState_Kicking
{
    /// <summary>
    /// Preset target from the FSMData; when set, auto-aim is skipped.
    /// </summary>
    private GamePlayer aiAimPlayer;
    /// <summary>
    /// Extra peak height added for centers only.
    /// </summary>
    private float centerHeightOffset = 3f;
    /// <summary>
    /// Adds peak height in proportion to the squared aim distance.
    /// </summary>
    public float heightDistanceMultiplier;
    public float centerOffset = 2f;
    /// <summary>
    /// Animation name from StringData2; when not empty, the player is frozen into it for the shot
    /// instead of the directional pass set.
    /// </summary>
    private string forcedAnimation = string.Empty;
    public float minCenterTopY = 1.1f;
    public float maxCenterTopY = 1.2f;
    public float minAngleProjectionToAutoAim = 1f;
    public float minTopY = 6f;
    public float maxTopY = 18f;
    [Range(0f, 1f)]
    public float longCenterRange = 0.7f;
    /// <summary>
    /// Set in Awake to the square of shootStrengthAutoAimRadiusOffset: 15 gives 225.
    /// </summary>
    private float shootStrengthAutoAimSqrRadiusOffset = 100f;
    public float shootStrengthAutoAimRadiusOffset = 15f;
    public float shootStrengthAutoAimRadiusOffsetDistanceMultiplier = 0.001f;
    /// <summary>
    /// Auto-aim distances are these multipliers times minStrength and maxStrength, worked out in
    /// Awake.
    /// </summary>
    public float minDistMultiplierPerStrength = 0.65f;
    public float maxDistMultiplierPerStrength = 1f;
    private float maxDistanceSqrToAutoAim = 1f;
    private float maxDistanceToAutoAim = 1f;
    private float minDistanceSqrToAutoAim = 1f;
    private float minDistanceToAutoAim = 1f;
    private Vector3 distancePoint;
    private Vector3 minDistancePoint;
    private Vector3 maxDistancePoint;
    /// <summary>
    /// Seconds left to draw the aim gizmos; set to 2 on each auto-aim kick.
    /// </summary>
    private float counter = -1f;
    private Vector4 color = new Vector4(1f, 0f, 0f, 0.5f);
    private float distanceSqrToEnemy;
    /// <summary>
    /// Result of checkCenter for the current kick; it changes target choice, height, gravity, drag
    /// and animation.
    /// </summary>
    private bool center;
    /// <summary>
    /// Whether the predicted landing spot lies in the area; it picks the event name.
    /// </summary>
    private bool itWasOnArea;
    /// <summary>
    /// Charge of the last non-center kick without a preset target; it is sent with the event.
    /// </summary>
    private float lastCharge;

    /// <summary>
    /// Reads data directly, so callers must pass an FSMData; a non-empty forced animation puts the
    /// player in a grab idle with no automatic movement animation.
    /// </summary>
    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        aiAimPlayer = null;
        aiAimPlayer = data.GamePlayerData;
        forcedAnimation = data.StringData2;
        if (forcedAnimation != string.Empty && forcedAnimation != string.Empty)
        {
            player.AnimationDemo.Animator.CrossFade("Ball Grab Idle", 0f);
            player.Mover.DontBrake = 0;
            player.Mover.SetAnimationMethod(AnimationMethods.NO_ANIMATION);
        }
    }

    /// <summary>
    /// Debug-menu properties that expose the inherited charge time, strengths and angles.
    /// </summary>
    [DebuggablePropertyFloat("[Disparos]LOB Charge Time", 0f, 3f, 0.1f)]
    public float ChargeTime
    {
        get
        {
            return chargeTime;
        }
        set
        {
            chargeTime = value;
        }
    }

    [DebuggablePropertyFloat("[Disparos]LOB Min Strength", 0f, 150f, 1f)]
    public float MinStrength
    {
        get
        {
            return minStrength;
        }
        set
        {
            minStrength = value;
        }
    }

    [DebuggablePropertyFloat("[Disparos]LOB Max Strength", 0f, 150f, 1f)]
    public float MaxStrength
    {
        get
        {
            return maxStrength;
        }
        set
        {
            maxStrength = value;
        }
    }

    [DebuggablePropertyFloat("[Disparos]LOB Min Angle", 0f, 150f, 1f)]
    public float MinAngle
    {
        get
        {
            return minAngle;
        }
        set
        {
            minAngle = value;
        }
    }

    [DebuggablePropertyFloat("[Disparos]LOB Max Angle", 0f, 150f, 1f)]
    public float MaxAngle
    {
        get
        {
            return maxAngle;
        }
        set
        {
            maxAngle = value;
        }
    }

    /// <summary>
    /// Ignores its flags and passes on only the center flag found for this kick.
    /// </summary>
    protected override void ShootBall(bool wasShoot = false, bool wasCenter = false, bool wasSuperShoot = false)
    {
        base.ShootBall(false, center, false);
    }

    /// <summary>
    /// Without a forced animation, the pass animation follows the angle between the ball's ground
    /// direction and the model's facing.
    /// </summary>
    protected override void ShootAnimation(float charge, Vector3 ballVelocity = default(Vector3), bool direct = false)
    {
        if (forcedAnimation == string.Empty || forcedAnimation == string.Empty)
        {
            Vector3 a = (ballVelocity.x * Vector3.right + ballVelocity.z * Vector3.forward).normalized;
            Vector3 normalized = player.modelTransform.forward.normalized;
            float num = Vector3.Dot(a, normalized);
            // A nearly standing player (squared speed below 1) passing within about 26 degrees of
            // facing (dot above 0.9) gets a plain pass, except on centers.
            if (!center && player.Rb.velocity.sqrMagnitude < 1f && num > 0.9f)
            {
                player.AnimationDemo.ForceAnimation("Soccer Pass");
                return;
            }
            Debug.Log(string.Concat(new object[]
            {
                "balldir ",
                a,
                " facing ",
                normalized
            }));
            Debug.Log("passing dot " + num);
            // Name is "Pass center" plus back, right or left, with " 0" appended for direct;
            // forward adds nothing, so a straight direct pass plays "Pass center 0".
            string text = string.Empty;
            text = " center";
            if (num > 0.9f)
            {
                Debug.Log("pass forward");
            }
            else if (num < -0.9f)
            {
                text += " back";
                Debug.Log("pass back");
            }
            else if (Vector3.Dot(a, this.ToRight(normalized)) > 0f)
            {
                text += " right";
                Debug.Log("pass right");
            }
            else
            {
                text += " left";
                Debug.Log("pass left");
            }
            if (direct)
            {
                text += " 0";
            }
            player.AnimationDemo.ForceAnimation("Pass" + text);
        }
        else
        {
            // With a forced animation the player faces the shot, stops, and the mover keeps
            // returning zero movement.
            player.LookAtDirection(ballVelocity.normalized);
            player.Rb.velocity = Vector3.zero;
            player.Mover.MoveFunction = (() => Vector3.zero);
            player.AnimationDemo.ForceAnimation(forcedAnimation);
        }
    }

    public override void Leave()
    {
        base.Leave();
        if (forcedAnimation != string.Empty && forcedAnimation != string.Empty)
        {
            player.manager.Ball.DisableShooting();
        }
    }

    /// <summary>
    /// Turns a direction 90 degrees about up; in Unity's axes forward becomes right.
    /// </summary>
    private Vector3 ToRight(Vector3 v3)
    {
        return Quaternion.AngleAxis(90f, Vector3.up) * v3;
    }

    /// <summary>
    /// Auto-aim distances use minStrength and maxStrength as they are at Awake; later changes
    /// through the debug properties do not recompute them.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        shootStrengthAutoAimSqrRadiusOffset = shootStrengthAutoAimRadiusOffset * shootStrengthAutoAimRadiusOffset;
        minDistanceToAutoAim = minStrength * minDistMultiplierPerStrength;
        minDistanceSqrToAutoAim = minDistanceToAutoAim * minDistanceToAutoAim;
        maxDistanceToAutoAim = maxStrength * maxDistMultiplierPerStrength;
        maxDistanceSqrToAutoAim = maxDistanceToAutoAim * maxDistanceToAutoAim;
        maxDistanceToAutoAim = Mathf.Sqrt(maxDistanceSqrToAutoAim);
    }

    /// <summary>
    /// Charge from 0 to 1 sets aim distance and peak height; AI teams replace it with
    /// IaRandomCharge.
    /// </summary>
    protected override Vector3 GetBallVelocityOnKick(float chargeFactor)
    {
        GamePlayer gamePlayer = null;
        if (player.manager.IsTeamIA(player.GetTeam()))
        {
            chargeFactor = IaRandomCharge();
        }
        if (aiAimPlayer != null)
        {
            gamePlayer = aiAimPlayer;
        }
        Vector3 vector;
        int num = 0;
        Vector3 a;
        // Team 0 aims centers at the right center point, any other team at the left one.
        if (player.GetTeam() != 0)
        {
            a = player.manager.GetCenterLeft().transform.position;
        }
        else
        {
            a = player.manager.GetCenterRight().transform.position;
        }
        center = checkCenter(a);
        if (!center)
        {
            float num2 = -1f;
            if (gamePlayer == null)
            {
                counter = 2f;
                // Aim direction is the move stick on the ground plane, or the model's facing when
                // the stick is centered.
                Vector3 normalized = (player.PlayerInput.GetAxis("Move Vertical") * Vector3.forward + player.PlayerInput.GetAxis("Move Horizontal") * Vector3.right).normalized;
                if (normalized == Vector3.zero)
                {
                    normalized = player.modelTransform.forward;
                }
                minDistancePoint = normalized * minDistanceToAutoAim + player.transform.position;
                maxDistancePoint = normalized * maxDistanceToAutoAim + player.transform.position;
                // The aim point slides from the min to the max auto-aim distance with charge: a
                // charge of 0.5 puts it halfway.
                distancePoint = Vector3.Lerp(minDistancePoint, maxDistancePoint, chargeFactor);
                lastCharge = chargeFactor;
                foreach (GamePlayer gamePlayer2 in player.manager.GetPlayers(player.GetTeam()))
                {
                    if (gamePlayer2 != player && gamePlayer2 != null)
                    {
                        Vector3 vector2 = gamePlayer2.transform.position - player.transform.position;
                        distanceSqrToEnemy = vector2.sqrMagnitude;
                        vector2.Normalize();
                        float num3 = Vector3.Dot(player.FacingDirection, vector2);
                        // A teammate qualifies if its direction's projection on the player's
                        // facing beats minAngleProjectionToAutoAim and earlier picks, it is within
                        // the max auto-aim distance, and it stands near the aim point. The best
                        // projection wins.
                        if (num3 > minAngleProjectionToAutoAim && num3 > num2 && distanceSqrToEnemy < maxDistanceSqrToAutoAim && (distancePoint - gamePlayer2.transform.position).sqrMagnitude < shootStrengthAutoAimSqrRadiusOffset + chargeFactor * shootStrengthAutoAimRadiusOffsetDistanceMultiplier)
                        {
                            num2 = num3;
                            gamePlayer = gamePlayer2;
                        }
                    }
                }
            }
            // Without a qualifying teammate, the ball goes to the aim point itself and the
            // teammate nearest it becomes receiver.
            if (gamePlayer == null)
            {
                vector = distancePoint - player.transform.position;
                gamePlayer = player.manager.GetClosetPlayerToPoint(player.GetTeam(), distancePoint, player, null, true, null);
            }
            else
            {
                vector = gamePlayer.transform.position - player.transform.position;
                player.manager.SwitchPlayerTo(gamePlayer, player.manager.GetPlayerIDToPass(player.PlayerInput.GetId()), true, false);
            }
        }
        else
        {
            num = 1;
            // Long center: the target takes the center point's x and a z of 70 on the side
            // opposite the player, so a player at z = 10 aims at z = -70. A z of exactly zero is
            // nudged first so the sign division never divides by zero.
            if (chargeFactor > longCenterRange)
            {
                if (player.transform.position.z == 0f)
                {
                    player.transform.position += Vector3.forward * 0.001f;
                }
                a = Vector3.right * a.x + Vector3.forward * Mathf.Abs(player.transform.position.z) / -player.transform.position.z * 70f;
            }
            if (gamePlayer == null)
            {
                gamePlayer = player.manager.GetClosetPlayerToPoint(player.GetTeam(), a, player, null, true, null);
            }
            Vector3 position = gamePlayer.transform.position;
            // A receiver outside the area, with no preset target, is aimed at with its own z but
            // the thrower's x.
            if (!player.manager.IsOnArea(gamePlayer.transform.position, player.GetTeam() == 0, true) && aiAimPlayer == null)
            {
                position = position.z * Vector3.forward + Vector3.right * player.transform.position.x;
            }
            // centerOffset shifts the target along x with the sign of CourtSide.
            vector = position + Vector3.right * centerOffset * (float)player.CourtSide - player.transform.position;
            Debug.Log("CENTER " + gamePlayer);
        }
        float num4;
        if (center)
        {
            num4 = Mathf.Lerp(minCenterTopY, maxCenterTopY, chargeFactor);
        }
        else
        {
            num4 = Mathf.Lerp(minTopY, maxTopY, chargeFactor);
        }
        // Peak height is the charge-based base, plus centerHeightOffset on centers, plus the
        // distance term; a negative result is flipped positive.
        float num5 = num4 + centerHeightOffset * (float)num + heightDistanceMultiplier * vector.sqrMagnitude;
        if (num5 < 0f)
        {
            num5 *= -1f;
        }
        float num6 = Physics.gravity.y;
        if (center)
        {
            num6 = player.manager.Ball.GravityCenter;
            player.manager.Ball.SetCenterDrag();
        }
        else
        {
            player.manager.Ball.SetNormalDrag();
        }
        // With gravity g below zero and peak h, the upward launch speed is sqrt(2 · |g| · h). d =
        // 2v / |g| is the time to climb and fall back to launch height. Example: h = 6 and g =
        // -9.81 give v ≈ 10.85 and d ≈ 2.21 s.
        float num7 = Mathf.Sqrt(2f * num6 * -num5);
        float d = -2f * num7 / num6;
        Debug.Log("LOB HEIGHT " + num7);
        Vector3 b;
        if (center)
        {
            // Centers fly under drag, so the ground speed is raised num8 times, one per two fixed
            // steps of flight, by 1 / (1 - drag · fixedDeltaTime).
            int num8 = Mathf.FloorToInt(d / (Time.fixedDeltaTime * 2f));
            b = vector / d;
            for (int i = 0; i < num8; i++)
            {
                b = (Vector3.right * b.x + Vector3.forward * b.z) * (1f / (1f - player.manager.Ball.CurrentDrag * Time.fixedDeltaTime));
            }
        }
        else
        {
            b = vector / d;
        }
        float num9 = 0f;
        // Centers add 0.8 to the z speed in its own direction; the zero check avoids dividing by
        // zero when taking the sign.
        if (b.z != 0f)
        {
            num9 = b.z + (float)Math.Abs(b.z) / b.z * 0.8f * (float)num;
        }
        Vector3 vector3 = Vector3.right * b.x + Vector3.up * num7 + Vector3.forward * num9;
        Debug.Log("ballvelocity " + vector3);
        player.manager.Ball.SetVelocity(vector3);
        player.manager.Ball.SetGravity(true);
        // Predicts where the ball will be when it returns to height 0, shows it on the HUD and
        // hands it to a RecivePass receiver.
        Vector3 positionToTime = player.manager.Ball.getPositionToTime(player.manager.Ball.GetTimeToPosition(0f));
        player.manager.GetHudManager().ShowBallPrediction(positionToTime);
        player.manager.SwitchPlayerTo(gamePlayer, player.manager.GetPlayerIDToPass(player.PlayerInput.GetId()), true, false);
        // Receivers whose state allows switching get control: AI teams and non-center passes use
        // RecivePass with the landing point, and a human's center goes to PlayerControlled.
        if (gamePlayer.CurrentState.CanBeSwitchTo())
        {
            if (player.manager.IsTeamIA(player.GetTeam()) || !center)
            {
                FSMData fSMData = new FSMData();
                fSMData.Vector3Data = positionToTime;
                player.manager.SwitchPlayerTo(gamePlayer, player.manager.GetPlayerIDToPass(player.PlayerInput.GetId()), false, true);
                gamePlayer.SetState<GamePlayerState_RecivePass>(fSMData);
            }
            else
            {
                player.manager.SwitchPlayerTo(gamePlayer, player.manager.GetPlayerIDToPass(player.PlayerInput.GetId()), false, true);
                gamePlayer.SetState<GamePlayerState_PlayerControlled>(null);
            }
        }
        itWasOnArea = player.manager.IsOnArea(positionToTime, player.GetTeam() == 0, false);
        if (player.Iidd == 0 && player.PlayerInput is Input_Human)
        {
            player.manager.SwitchPlayer(player, false, false);
        }
        return vector3;
    }

    /// <summary>
    /// Fires "center" when the predicted landing spot was in the area, otherwise "lobbing", both
    /// carrying lastCharge.
    /// </summary>
    protected override void ShootEvent()
    {
        if (itWasOnArea)
        {
            EventManager.TriggerEvent("center", EventManager.Instance.GetEventData(player, 0, Vector3.zero, null, string.Empty, lastCharge, null));
        }
        else
        {
            EventManager.TriggerEvent("lobbing", EventManager.Instance.GetEventData(player, 0, Vector3.zero, null, string.Empty, lastCharge, null));
        }
    }

    /// <summary>
    /// Draws the aim point and the min and max points for two seconds after an auto-aim kick,
    /// counting down on each gizmo draw.
    /// </summary>
    private void OnDrawGizmos()
    {
        counter -= Time.deltaTime;
        if (counter > 0f)
        {
            Gizmos.color = color;
            Gizmos.DrawSphere(distancePoint, shootStrengthAutoAimRadiusOffset + Mathf.Sqrt(lastCharge * shootStrengthAutoAimRadiusOffsetDistanceMultiplier));
            Gizmos.color = Color.cyan;
            Gizmos.DrawSphere(minDistancePoint, 0.5f);
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(maxDistancePoint, 0.5f);
        }
    }

    protected override float IaRandomCharge()
    {
        // With no aim target the distance counts as zero.
        float sqrMagnitude = aiAimPlayer != null ? (aiAimPlayer.transform.position - player.transform.position).sqrMagnitude : 0f;
        // More than 20 units away (squared 400) with a target gives full charge. Under about 14.1
        // units (squared 200) gives 0.3 to 0.5. In between gives 0.2 to 0.3.
        if (aiAimPlayer != null && sqrMagnitude > 400f)
        {
            return 1f;
        }
        if (sqrMagnitude < 200f)
        {
            return UnityEngine.Random.Range(0.3f, 0.5f);
        }
        return UnityEngine.Random.Range(0.2f, 0.3f);
    }
}
