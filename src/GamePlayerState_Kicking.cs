/*
 * Charges and delivers a kick, including jumping to meet a ball in the air. Enter reads its
 * FSMData for the button name, any pre-charge, flags and a follow-up action. It predicts where the
 * ball will reach jump height and chooses how the player moves. Each FixedUpdate, before the kick
 * is armed, the charge bar fills while the button is held. When the kick condition holds and the
 * ball is in reach, the ball velocity is fixed from the charge factor and the kick animation
 * starts. Otherwise the player chases the ball or jumps for it. After arming, the state waits for
 * an animator state tagged "kick", then shoots the ball and switches to WaitAnimation. If no kick
 * tag appears, it falls back to Auto. Subclasses change the behaviour through the virtual hooks.
 */
using System;
using UnityEngine;
using Rewired;

public class GamePlayerState_Kicking : GamePlayerState
{

    private int state;
    protected string button = "pass";
    public float shootTime = 0.2f;
    public float chargeTime = 2f;
    public float minStrength = 0.01f;
    public float maxStrength = 1f;
    protected float minAngle = -1f;
    protected float maxAngle = 2f;
    protected float minJumpAngle = -3f;
    protected float maxJumpAngle = 0.1f;
    private Vector3 ballVelocity;
    /// <summary>
    /// Counts down from chargeTime minus any pre-charge; the charge factor is (chargeTime -
    /// chargeTimeLeft) / chargeTime.
    /// </summary>
    protected float chargeTimeLeft;
    protected bool shootAlReady;
    protected bool shootDone;
    protected bool missShot;
    private bool startShootingAnimation;
    private bool jump;
    /// <summary>
    /// Squared XZ distance: past about 3.16 units the player runs toward the ball's landing point
    /// instead of stopping to jump.
    /// </summary>
    private float distSqrToJump = 10f;
    private float debugTime;
    /// <summary>
    /// Predicted ball position when it reaches the player's max jump height plus heightOffset; it
    /// is pushed to an unreachable height when no such time exists.
    /// </summary>
    private Vector3 ballDestiny;
    protected float distSQR = float.MaxValue;
    private bool preJumpAnimation;
    /// <summary>
    /// Seconds before the predicted arrival below which the jump intro animation is forced once.
    /// </summary>
    private float preJumpTime = 0.542f;
    protected float heightOffset;
    public float torqueMultiplier = 5f;
    public bool showChargeBar = true;
    public string[] forwardAnimations;

    private Action nextState;
    protected Action chargeBarAction;
    protected bool shootOutOfBounds;
    private bool canCancel;

    protected bool cannotCancel;
    /// <summary>
    /// After the kick is armed, this many seconds are allowed for a kick-tagged animation before
    /// falling back to Auto.
    /// </summary>
    private float fixCounter;
    /// <summary>
    /// Set when the ball trigger is touched during a jump; it skips the distance and height test on
    /// the next kick check.
    /// </summary>
    private bool forceKick;

    public override void Enter(FSMData data = null)
    {
		base.Enter(data);
        canCancel = true;
        distSQR = float.MaxValue;
        forceKick = false;
        // Enter reads data fields directly, so callers must always pass an FSMData.
        button = data.StringData;
        cannotCancel = data.BoolData2;

        // FloatData pre-charges the kick: with chargeTime 2 and FloatData 0.5, 1.5 seconds remain
        // and the bar starts at 0.25.
        chargeTimeLeft = chargeTime - data.FloatData;
        if (player == null)
        {
            player = GetComponentInParent<GamePlayer>();
        }

        shootOutOfBounds = data.BoolData3;
        
        if(player.CheckTired()){
            
            player.Mover.SetRunning(false);
        }
        player.enableAreaColliders(false);

        player.UpdateBar(0);
        // The bar is shown only for human input, and only if showChargeBar or the caller's
        // BoolData asks for it.
        player.shootingBarBackground.SetActive( (showChargeBar || data.BoolData) && player.PlayerInput is Input_Human);
        missShot = true;
        shootDone = false;
        shootAlReady = false;
        jump = false;
        preJumpAnimation = false;
        //se hace esta modificacion para aprovechar la fisica del juego
        debugTime = player.manager.Ball.GetTimeToPosition(player.GetMaxJumpHeight() + heightOffset);
        // -1 is treated as "never reaches that height"; destiny and time then go to MaxValue so
        // the jump tests in SetMoveToDestinyFunction cannot pass.
        if (debugTime != -1)
        {
            ballDestiny = player.manager.Ball.getPositionToTime(debugTime);
        }
        else
        {
            ballDestiny = Vector3.up * float.MaxValue;
            debugTime = float.MaxValue;
        }
        //se acaba la modificacion

        if (!(player.PlayerInput is Input_Human))
        {
            // The AI keeps following the ball, while a human keeps running in the direction they
            // face.
            player.Mover.MoveFunction = player.Mover.FollowBallMove;
        }
        else
        {
             player.Mover.MoveFunction = delegate
            {
                return player.FacingDirection;
            };
        }

        SetAnimationMethod();

        // This follow-up is replaced in OnWaitAnimation when a kick-tagged animation is reached.
        nextState = data.ActionData;

        chargeBarAction = OnChargeBar;
    }

    /// <summary>
    /// Chequea que no se cancele el estado
    /// </summary>
    /// <returns><c>true</c>, if switch to was caned, <c>false</c> otherwise.</returns>
    public override bool CanBeSwitchTo()
    {
        return false;
    }

    protected virtual void SetAnimationMethod()
    {
        player.SetAnimationMethod(0, 1, player.Mover.SetFacingMovDirection, forwardAnimations, forwardAnimations, forwardAnimations, forwardAnimations);
    }

    /// <summary>
    /// Caps speed without changing direction: velocity (3,0,4) has magnitude 5, and with maxSpeed 2
    /// it becomes (1.2,0,1.6). Slower velocities are left as they are, and the movement method is
    /// reset in both cases.
    /// </summary>
    private void BrakePlayer(float maxSpeed)
    {
        float mag = player.Rb.velocity.magnitude;
        Debug.Log("BrakePlayer mag " + mag);
        if (mag > maxSpeed)
        {
            player.Rb.velocity = player.Rb.velocity.normalized;
            player.Rb.velocity *= maxSpeed;
        }
        player.Mover.SetMovementMethod();
    }

    public override void Leave()
    {
		base.Leave();
        player.manager.Ball.onGround = false;
        player.shootingBarBackground.SetActive(false);
        // Leave restores braking, tiredness and running, which the kick changes, so the next state
        // starts from defaults.
        player.Mover.DontBrake = 1;
        player.Mover.SetTired(false);
        player.Mover.SetRunning(false);
    }

    /// <summary>
    /// Logica para cancelar el pase
    /// </summary>
    /// <returns><c>true</c>, if button was canceled, <c>false</c> otherwise.</returns>
    protected virtual bool CancelButton()
    {
        // Pressing pass again cancels only while grounded; once gravity is on (a jump), it does
        // not.
        return player.PlayerInput.GetButtonDown("pass") && !player.Rb.useGravity;
    }

    protected void CheckLooseDistance()
    {
        
        // Because && binds tighter than ||, the state is left when any of these hold: a cancel is
        // allowed and pressed; the player can't touch the ball; the ball is beyond
        // maxLooseKickingDistance (compared squared); or the ball isn't loose while the shot isn't
        // out of bounds and the player is grounded.
        if (canCancel && CancelButton() || !player.CanTouchBall || player.maxLooseKickingDistance < (player.manager.Ball.transform.position - player.transform.position).sqrMagnitude || !(player.manager.Ball.CurrentState is BallState_Loose) && !shootOutOfBounds && !player.Rb.useGravity)
        {
            if (player.PlayerInput is Input_Human)
            {
                player.SetState<GamePlayerState_PlayerControlled>();
            }
            else
            {
                player.SetState<GamePlayerState_Auto>();
            }

        }
    }

    protected void CheckBallCloseness()
    {
        // This 3D squared test is true within about 0.316 units; only then is braking switched
        // off.
        if ((player.transform.position - player.manager.Ball.transform.position).sqrMagnitude < 0.1f)
        {
            player.Mover.DontBrake = 0;
        }
        else
        {
            player.Mover.DontBrake = 1;
        }
    }

    protected virtual void Update()
    {
        // Mover animation and input switching run only until the kick is armed or a jump starts.
        if (!shootAlReady && !jump)
        {
            player.Mover.UpdateAnimation();
            player.OnSwitchInput();
        }
        if (jump)
        {
            // A jump ends when the player drops below y = 0, which triggers the ground-touch
            // handling.
            if(player.transform.position.y < 0)
            {
                jump = false;
                player.OnGroundTouch();
            }
        }
    }
    protected virtual void FixedUpdate()
    {
        // debugTime counts down the time left until the ball reaches ballDestiny; inside
        // FixedUpdate, Time.deltaTime returns the fixed step.
        debugTime -= Time.deltaTime;
        if (!jump)
        {
            // The mover is skipped during a jump so the launch velocity set in
            // SetMoveToDestinyFunction carries the player under gravity.
            player.Mover.FixedUpdate();
        }
        OnFixedUpdate();
    }

    public void OnChargeBar()
    {
        // The bar shows the fraction charged before this step's decrement: with chargeTime 2 and
        // 0.5 left, it shows 0.75.
        player.UpdateBar(1 - chargeTimeLeft / chargeTime);
        chargeTimeLeft -= Time.fixedDeltaTime;
    }

    protected void OnFixedUpdate()
    {


        if (!shootAlReady)
        {
            // Only XZ distance is used here; height is checked separately in the next test.
            distSQR = (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward - (player.manager.Ball.transform.position.x * Vector3.right + player.manager.Ball.transform.position.z * Vector3.forward)).sqrMagnitude;
                
            if (KickBallCondition() )
            {
                // The test is forceKick OR (in kick range AND player top plus offset at least ball
                // height minus 0.15). For example, player y 0, height 1.8 and ball y 1.9 pass,
                // since 1.8 ≥ 1.75.
                if (forceKick || player.kickDistance > distSQR && player.transform.position.y + player.playerHeight + heightOffset >= player.manager.Ball.transform.position.y - 0.15f)
                {
                    state = 1;

                    missShot = false;
                    shootAlReady = true;

                    fixCounter = 2;

                    // The clamp is needed because chargeTimeLeft can go below zero once the bar is
                    // full.
                    float chargeFactor = Mathf.Clamp((chargeTime - chargeTimeLeft) / chargeTime, 0, 1);
                    Debug.Log("kick "+ chargeFactor);
                    ballVelocity = GetBallVelocityOnKick(chargeFactor);
                    Debug.Log("ballVelocity "+ballVelocity);
                    player.enableAreaColliders(false);
                    
                    canCancel = false;
                    ShootAnimation(chargeFactor, ballVelocity);
                    startShootingAnimation = true;

                    // An airborne player shoots at once, while a grounded one brakes and waits for
                    // the kick animation.
                    if (player.Rb.useGravity)
                    {
                        Debug.Log("shoot aereal");
                        AirHit();
                        ShootBall();
                    }
                    else 
                    {
                        BrakePlayer(player.manager.playerBrakeMaxSpeedPreKick);
                    }


                }
                else
                {
                    // Out of reach: chase the ball or set up a jump.
                    SetMoveToDestinyFunction();
                }
            }
            else if (ChargeCondition() )             
            {
                chargeBarAction();
            }
        }
        else
        {
            // fixCounter counts down while the state waits for the kick-tagged animation.
            fixCounter -= Time.deltaTime;
            // ShootBall is guarded by shootDone, so repeated frames in the kick-tagged animation
            // shoot only once.
            if (player.AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).IsTag("kick"))
            {
                state =5;
                
                if(player.manager.Ball.CurrentState is BallState_Dribbling)
                {
                    // Clearing the dribbler lets ShootBall's dribbler check pass.
                    player.manager.Ball.Dribbler = null;
                }
                
                OnWaitAnimation();
                ShootBall();
            }
            else if (fixCounter < 0)
            {
                player.SetState<GamePlayerState_Auto>();
            }

        }
    }

    protected virtual void OnWaitAnimation()
    {
        FSMData fsmData = new FSMData();

        // This replaces the follow-up from Enter, so GoNextState here only zeroes the player's
        // velocity.
        nextState = () =>{ player.Rb.velocity = Vector3.zero; };
        fsmData.ActionData = GoNextState;
        fsmData.StringData = "kick";
        fsmData.FloatData = 0;
        BrakePlayer(player.manager.playerBrakeMaxSpeedKick);
        player.SetState<GamePlayerState_WaitAnimation>(fsmData);
    }

    protected virtual float IaRandomCharge()
    {
        // Inside the area the AI charge range starts at 0.6, elsewhere at 0.7, and both run up to
        // MaxShootStr.
        if (player.manager.IsOnArea(player.transform.position, player.GetTeam() == 0))
        {
            return UnityEngine.Random.Range(.6f, player.MaxShootStr);
        }
        return UnityEngine.Random.Range(.7f, player.MaxShootStr);
    }

    protected virtual void SetMoveToDestinyFunction()
    {

        if (!jump)
        {
            // A jump is considered when the ball is above the predicted point, or above the
            // player's head and still rising faster than 1.
            if (player.manager.Ball.transform.position.y > ballDestiny.y || (player.manager.Ball.transform.position.y > player.playerHeight && player.manager.Ball.Rb.velocity.y > 1)) //if ball will be above
            {
                float timeToMaxJump = player.GetTimeToMaxJump();
                // Far from the landing point, the player runs to it; close to it, the player stops
                // and waits to jump.
                if ((Vector3.right * ballDestiny.x + Vector3.forward * ballDestiny.z - (Vector3.right * player.transform.position.x + Vector3.forward * player.transform.position.z)).sqrMagnitude > distSqrToJump)
                {
                    SetMoveToDestiny(ballDestiny);
                }
                else
                {
                    Debug.Log("player.Mover.StopMovement");
                    player.Mover.StopMovement();
                    if (!preJumpAnimation)
                    {
                        if (debugTime < preJumpTime)
                        {
                            preJumpAnimation = true;
                            player.AnimationDemo.ForceAnimation("Jump Intro");
                        }
                        else
                        {
                            player.AnimationDemo.GoIdle();
                        }
                    }

                }

                // Horizontal speed needed to reach the destiny in the time to peak: x going from 0
                // to 3 in 0.5 seconds gives 6.
                Vector3 horizontalSpeed = GetLinearSpeed(player.transform.position.x, ballDestiny.x, timeToMaxJump) * Vector3.right + GetLinearSpeed(player.transform.position.z, ballDestiny.z, timeToMaxJump) * Vector3.forward;

                // If that speed is faster than the player can run, no jump happens on this step;
                // the test repeats on the next FixedUpdate.
                if (Mathf.Pow(horizontalSpeed.x, 2) + Mathf.Pow(horizontalSpeed.z, 2) > Mathf.Pow(player.speed * player.RunFactor, 2))
                {

                    return;
                }
                // The player jumps only when the destiny is above their head and the ball arrives
                // sooner than the jump peak.
                if (ballDestiny.y > player.transform.position.y + player.playerHeight && debugTime < timeToMaxJump)
                {
                    Debug.Log("jump");
                    EventManager.TriggerEvent("jump", EventManager.Instance.GetEventData(player));
                    jump = true;
                    player.enableAreaColliders(false);
                    player.AnimationDemo.ForceAnimation("Jump Up");
                    player.SetGravity(true);
                    // The vertical speed is chosen so the player's head reaches ballDestiny.y at
                    // timeToMaxJump.
                    player.Rb.velocity = horizontalSpeed.x * Vector3.right + Vector3.up * GetYSpeed(player.transform.position.y, ballDestiny.y - player.playerHeight, timeToMaxJump) + horizontalSpeed.z * Vector3.forward;
                    Debug.Log("jump " + player.Rb.velocity + "   " + timeToMaxJump);


                }
                else
                {
                    Debug.Log("no jump");
                }
            }
            else
            {
                player.Mover.MoveFunction = player.Mover.FollowBallMove;

            }
        }
    }

    protected void SetMoveToDestiny(Vector3 d)
    {
        player.Mover.MoveFunction = delegate
        {
            // The direction is recomputed from the current position on each call; at the destiny,
            // Unity normalizes the zero vector to zero, so the player stops.
            return (d.x * Vector3.right + d.z * Vector3.forward - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward)).normalized;
        };
    }

    public override void OnPlayerTriggerEnter(Collider other)
    {

        if (other.gameObject.tag == "Ground")
        {
            Debug.Log("aftershot ground ");
            player.OnGroundTouch();
        }
        else if (other.gameObject.tag == "Ball" && jump)
        {
            // Touching the ball mid-jump arms the kick on the next FixedUpdate, whatever the
            // distance.
            forceKick = true;
        }
    }

    protected virtual void ShootBall(bool wasShoot = false, bool wasCenter = false, bool superShoot = false)
    {
        if (!shootDone)
        {
            // The shot happens only if nobody is dribbling or this player is the dribbler.
            if (player.manager.Ball.Dribbler == null || player.manager.Ball.Dribbler == player)
            {
                float sqrDist = getXZDistanceSQR();

                // Within about 3.16 units in XZ; otherwise shootDone stays false, so a later call
                // can still shoot.
                if (sqrDist < 10)
                {
                    player.FeetCollider.DisableCollider();
                    ShootEvent();
                    player.manager.Ball.ballPlayerFollow.NullUpdate();
                    shootDone = true;
                    Debug.Log("shootBall sqr " + ballVelocity.sqrMagnitude + " " + ballVelocity);
                    FSMData fsmData = new FSMData();
                    // Each chained assignment records the flag both on the ball and in the data
                    // passed to its loose state.
                    fsmData.BoolData2 = player.manager.Ball.WasSuperShoot = superShoot;
                    fsmData.BoolData = player.manager.Ball.WasShoot = wasShoot;
                    fsmData.BoolData3 = player.manager.Ball.WasCenter = wasCenter;
                    player.manager.Ball.SetState<BallState_Loose>(fsmData);
                    player.manager.Ball.SetVelocity(ballVelocity);
                    player.manager.Ball.LastPlayerTouched = player;
                }
            }
        }
    }

    private float getXZDistanceSQR()
    {
        return (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward - (player.manager.Ball.transform.position.x * Vector3.right + player.manager.Ball.transform.position.z * Vector3.forward)).sqrMagnitude;
    }

    protected virtual void ShootEvent()
    {
        EventManager.TriggerEvent("onlyShoot", EventManager.Instance.GetEventData(player));
    }

    protected virtual void ShootAnimation(float charge = 1f, Vector3 ballVelocity = default(Vector3), bool direct = false)
    {

        player.manager.Ball.ballPlayerFollow.NullUpdate();
        // A ball above 60% of the player's height gets an aerial animation; both ground branches
        // play the same kick.
        if (player.manager.Ball.transform.position.y > player.transform.position.y + player.playerHeight * 0.6f )
        {
            
            AirHit();
        }
        else
        {
            if (player.shootingBar.localScale.x > 0.5f)
            {
                Debug.Log("tiro fuerte");
                player.AnimationDemo.KickBall();
            }
            else
            {
                Debug.Log("tiro colocar");
                player.AnimationDemo.KickBall();

            }
        }
    }

    protected virtual void AirHit()
    {

        var toGoal = (player.getGoalPoint() - player.transform.position);
        toGoal = Vector3.right * toGoal.x + Vector3.forward * toGoal.z;
        toGoal = toGoal.normalized;
        // This is the dot product of the flat goal direction and the model's facing. When |dot| <
        // 0.5, the player faces sideways to the goal and plays a side header chosen by the goal's
        // x sign and the facing's z sign. When dot > 0.5, the player plays a front header.
        // Anything else plays "Chilena", including dot exactly 0.5.
        var angle = Vector3.Dot(toGoal, player.modelTransform.forward);

        if (Mathf.Abs(angle) < 0.5)
        {
            EventManager.TriggerEvent("header", EventManager.Instance.GetEventData(player));
            if(toGoal.x >0){    
                if (player.modelTransform.forward.z > 0)
                {
                    player.AnimationDemo.ForceAnimation("Header R");
                }
                else
                {
                    player.AnimationDemo.ForceAnimation("Header L");
                }
            }
            else
            {
                if (player.modelTransform.forward.z < 0)
                {
                    player.AnimationDemo.ForceAnimation("Header R");
                }
                else
                {
                    player.AnimationDemo.ForceAnimation("Header L");
                }
            }

        }
        else if (angle > 0.5f)
		{
            player.AnimationDemo.ForceAnimation("Header");
            EventManager.TriggerEvent("header", EventManager.Instance.GetEventData(player));
        }
        else
		{
            player.AnimationDemo.ForceAnimation("Chilena");
        }
    }

    #region Checking Conditions た Logic
    protected void GoNextState()
    {
        // With no follow-up action, AI teams and non-human input go to Auto and humans go to
        // PlayerControlled. A follow-up action runs once and is then cleared.
        if(nextState == null){        
            if (player.manager.IsTeamIA(player.GetTeam()))
                player.SetState<GamePlayerState_Auto>();
            
            else if (!(player.PlayerInput is Input_Human))
                player.SetState<GamePlayerState_Auto>();

            else
                player.SetState<GamePlayerState_PlayerControlled>();
        }
        else
        {
            nextState();
            nextState = null;
        }
    }

    protected virtual bool ChargeCondition()
    {
        // Returns true by default, so the bar fills on every step before the kick.
        return true;
    }

    protected virtual bool KickBallCondition()
    {
        // The kick fires when the button is released or the charge runs out.
        return !player.PlayerInput.GetButton(button) || chargeTimeLeft <= 0;
    }

    #endregion
    protected virtual Vector3 GetBallVelocityOnKick(float chargeFactor)
    {
        Vector3 kickDir = player.FacingDirection.normalized;

        Debug.Log("kickDir "+ kickDir);

        // Mathf.Lerp clamps its factor, so strength stays between minStrength and maxStrength.
        float strength = Mathf.Lerp(minStrength, maxStrength, chargeFactor);
        float angle;

        // A ball in the air uses the jump angle range and a ball on the ground uses the ground
        // range. At chargeFactor 0.5, a ground kick gets 0.5 degrees and strength 0.505.
        if (!player.manager.Ball.OnGround)
        {
            Debug.Log("jump hit");
            angle = Mathf.Lerp(minJumpAngle, maxJumpAngle, chargeFactor);
        }
        else
        {
                Debug.Log("ground hit");
                angle = Mathf.Lerp(minAngle, maxAngle, chargeFactor);
        }

        float angleInRad = angle * Mathf.Deg2Rad;

        Vector3 ballVelocity = kickDir * strength;

        // RotateTowards with maxMagnitudeDelta 0 keeps the length; a negative angle tilts the
        // vector away from up, that is, downward.
        ballVelocity = Vector3.RotateTowards(ballVelocity, Vector3.up, angleInRad, 0);
        return ballVelocity;
    }

    /// <summary>
    /// Devuelve la velocidad lineal
    /// </summary>
    /// <returns>The linear speed.</returns>
    /// <param name="d0">posicion inicial</param>
    /// <param name="df">posicion final</param>
    protected float GetLinearSpeed(float d0, float df, float t)
    {
        // The caller must pass t other than zero.
        return (df - d0) / t;
    }

    private float GetYSpeed(float d0, float df, float t)
    {
        // This solves d = v·t + ½·g·t² for v. A rise of 1 in 0.5 seconds with g = -9.81 gives (1 +
        // 1.226) / 0.5 ≈ 4.45.
        float force = (df - d0 - (Physics.gravity.y * 0.5f * (t*t))) / t;
        Debug.Log("GetYSpeed "+force);

        return force;
    }

    protected virtual bool checkCenter(Vector3 targetCenter)
    {
       
        var isOnArea = player.manager.IsOnArea(player.transform.position, player.GetTeam() == 0,true);
       
       
        return isOnArea;
    }
}
