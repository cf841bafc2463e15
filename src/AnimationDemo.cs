/*
 * Drives the Animator of one Human. Awake must be called first: it caches the transform, the
 * Animator, the human's network info and an "Areas" child, and nearly every other method uses the
 * cached animator. UpdateMovement4 picks a state name from four direction arrays (forward,
 * backward, left, right), indexed by movement state, by comparing the movement and looking
 * directions. It crossfades into that state at a time offset taken from a counter that wraps every
 * 0.6 seconds. UpdateMovement and UpdateInputMovementWithMag set the Walking and Jogging bools
 * from input magnitude and keep a yaw angle for the transform. ForceAnimation cuts straight to a
 * named state and publishes its number through NetworkSync; UpdateNetworkDirect plays a received
 * number back, with lastAnimation suppressing repeated crossfades.
 */
using UnityEngine;
using System;


/// <summary>
/// Serializable pair of a name and a state number; accionesEspeciales below is typed as an array of
/// it.
/// </summary>
[Serializable]
internal class Accion
{
    public string nombre;
    public int numState;
}
[Serializable]
internal class Modo
{
    public string nombre;
    public string key;
}

[Serializable]
public class AnimationDemo
{

    Animator animator;

    NetworkInfo networkInfo;

    /// <summary>
    /// -1 is the reset value that ResetAnimationStates restores.
    /// </summary>
    int lastDirection = -1;

    /// <summary>
    /// State index of the last crossfade made by UpdateMovement4; ResetAnimationValues sets it to
    /// -1 so the next call crossfades whatever state it gets.
    /// </summary>
    public int lastState;

    /// <summary>
    /// Indexed by the movement state passed to UpdateMovement4, so every state used must be below
    /// the array length; animationForward[0] doubles as the idle animation. setAnimations stores
    /// the caller's arrays themselves, so later edits to those arrays show through here.
    /// </summary>
    private string[] animationForward = new string[4];
    private string[] animationBackward = new string[4];
    private string[] animationRight = new string[4];
    private string[] animationLeft = new string[4];

    /// <summary>
    /// Name of the last state crossfaded by UpdateMovement4 or SetAnimationDummy; comparing against
    /// it keeps the same state from restarting every frame.
    /// </summary>
    public string lastAnimation = string.Empty;
    public void ResetAnimationStates()
    {
        lastDirection = -1;
        lastAnimation = string.Empty;
    }

    public Animator Animator
    {
        get { return animator; }
    }
    /// <summary>
    /// Seconds accumulated by UpdateMovement4 and wrapped into [0, 0.6); passed as the normalized
    /// time offset of each crossfade, e.g. 0.75 accumulated becomes 0.15.
    /// </summary>
    float animationCounter = 0;
    /// <summary>
    /// Crossfade duration, normalized to the target state's length; apply180 also reuses it as a
    /// canTurn value.
    /// </summary>
    const float CROSSFADE = 0.1f;
    /// <summary>
    /// Used only for the goalkeeper crossfades, as the offset 0.18 * 2 / 3 = 0.12.
    /// </summary>
    const float TIME_TO_CHANGE_ANIMATION = 0.18f;

    float timerToChangeAnimation = 0;

    private string currentStateName = string.Empty;
    public string CurrentStateName
    {
        get { return currentStateName; }
        set { currentStateName = value; }
    }

    bool idleAnimation = false;

    private int iid = -1;
    public int Iid
    {
        get { return iid; }
        set { iid = value; }
    }

    Human human;
    internal void setAnimations(string[] forwardAnimations, string[] backwardsAnimations, string[] leftAnimations, string[] rightAnimations)
    {
        animationForward = forwardAnimations;

        animationBackward = backwardsAnimations;

        animationLeft = leftAnimations;

        animationRight = rightAnimations;
    }
    float walkSpeed;
    float runSpeed;
    float actualSpeed;

    float time = 0;

    float canTurn = 0;

    Accion[] accionesEspeciales;

    Transform detectAreas;

    Vector3 movDir;

    GameObject ball;

    GameObject cutomizeArea;

    bool wasMoving = false;

    float startTime;

    bool needsUTurn = false;
    bool needsSharpTurn = false;

    public bool NeedsUTurn
    {
        set { needsUTurn = value; }
        get { return needsUTurn; }
    }
    public bool NeedsSharpTurn
    {
        set { needsSharpTurn = value; }
        get { return needsSharpTurn; }
    }
    bool turnSideRight = false;

    bool overrideDirection = false;

    Vector3 facingDirection = Vector3.right;

    bool isRotating = false;

    int status = 0;
    bool rotationAllowed = true;

    public bool OverrideDirection
    {
        set { overrideDirection = value; }
        get { return overrideDirection; }
    }
    internal void GoIdle()
    {
        ForceAnimation("idle");
    }

    Vector3 initialPosition;

    Transform transform;
    /// <summary>
    /// A plain method, not a Unity message, because the class is not a MonoBehaviour; the owner
    /// must pass its transform. facingDirection starts at zero, so UpdateMovement leaves the
    /// rotation alone until it has computed an angle.
    /// </summary>
    public void Awake(Transform transform, Human humanParent)
    {
        human = humanParent;
        networkInfo = humanParent.networkInfo;
        this.transform = transform;
        animator = transform.GetComponent<Animator>();
        facingDirection = Vector3.zero;
        detectAreas = transform.Find("Areas");
    }

    /// <summary>
    /// Maps the nested movement bools to one state; Running matters only while Walking and Jogging
    /// are both set, and with Walking false the idle state is used whatever the others say.
    /// </summary>
    public void ForceConnectedAnimation()
    {
        if (animator.GetBool("Walking"))
        {
            if (animator.GetBool("Jogging"))
            {
                if (animator.GetBool("Running"))
                {
                    animator.CrossFade("Fast Run 0", CROSSFADE);
                }
                else
                {
                    animator.CrossFade("run_Dribble", CROSSFADE);
                }
            }
            else
            {
                animator.CrossFade("Walk_Ball", CROSSFADE);
            }
        }
        else
        {
            animator.CrossFade("Offensive Idle 0", CROSSFADE);
        }
    }


    /// <summary>
    /// The parameter shadows the field of the same name; this only crossfades on layer 0 at the
    /// shared counter offset and records nothing.
    /// </summary>
    private void SetAnimation(string lastAnimation)
    {
        animator.CrossFade(lastAnimation, CROSSFADE, 0, animationCounter);
    }

    internal void ResetAnimationDemo()
    {
        animationCounter = 0;
    }

    /// <summary>
    /// Turns the number received in networkInfo.AnimationState back into a state name before
    /// playing it.
    /// </summary>
    internal void UpdateNetworkDirect()
    {
        SetAnimationDummy(NetworkSync.instance.gamePlayerAnimationStatesParse.GetState(human.networkInfo.AnimationState));
    }

    /// <summary>
    /// Skips names equal to lastAnimation, so a value received repeatedly does not restart its
    /// state.
    /// </summary>
    private void SetAnimationDummy(string animation)
    {
        if (animation != lastAnimation)
        {
            animator.CrossFade(animation, CROSSFADE, 0, animationCounter);
            lastAnimation = animation;
        }
    }
    #region Movements with angles

    /// <summary>
    /// Zeroing both timers lets the next UpdateMovement4 call switch animation at once.
    /// </summary>
    public void ResetAnimationValues()
    {
        animationRunVariationTimerCounter = animationIdleVariationTimerCounter = 0;

        lastState = -1;
    }

    float animationRunVariationTimerCounter = 0;
    float animationIdleVariationTimerCounter = 0;

    /// <summary>
    /// Returns false for idle and forward movement and true for backward or sideways.
    /// animationAngle is compared with the dot of two unit vectors, so it acts as a cosine: with
    /// 0.7, forward means under about 45.6 degrees apart, backward means over about 134.4, and
    /// anything between counts as sideways. Within the same state, a different animation can be
    /// chosen only after the run timer goes negative, and each switch reloads both timers from
    /// SimpleGameManager.
    /// </summary>
    public bool UpdateMovement4(int state, Vector3 movementDir, Vector3 lookingDir, bool lockLookDirection, float animationAngle)
    {
        animationRunVariationTimerCounter -= Time.deltaTime;
        animationIdleVariationTimerCounter -= Time.deltaTime;
        animationCounter += Time.deltaTime;

        // Keeps the counter in [0, 0.6) even after a long frame; 1.3 becomes 0.1.
        while (animationCounter >= .6f)
        {
            animationCounter -= .6f;
        }

        // Idle waits until the idle timer, reloaded on every moving switch, has run out. lastState
        // keeps the moving value until then, so the check repeats each frame.
        if (state == 0)
        {
            if (state != lastState || lastAnimation != animationForward[0])
            {
                if (animationIdleVariationTimerCounter < 0)
                {
                    lastAnimation = animationForward[0];
                    SetAnimation(animationForward[0]);
                    lastState = state;

                    // In idle the look direction is applied only on the frame the idle state is
                    // entered.
                    if (lockLookDirection)
                    {
                        human.LookAtDirection(lookingDir);
                    }
                }
            }
            return false;
        }
        else
        {
            // Both vectors are normalized so the dot products below are cosines; zero vectors stay
            // zero, giving a dot of 0, which is handled as sideways.
            lookingDir = lookingDir.normalized;
            movementDir = movementDir.normalized;

            var dot = Vector3.Dot(movementDir, lookingDir);

            if (dot > animationAngle)
            {
                if (state != lastState || (lastAnimation != animationForward[state] && animationRunVariationTimerCounter < 0))
                {
                    animationRunVariationTimerCounter = SimpleGameManager.Instance.animationRunVariationTimer;
                    animationIdleVariationTimerCounter = SimpleGameManager.Instance.animationIdleVariationTimer;
                    lastAnimation = animationForward[state];
                    SetAnimation(animationForward[state]);
                    lastState = state;
                }

                if (lockLookDirection)
                {
                    human.LookAtDirection(movementDir);
                }

                return false;

            }
            else if (dot < -animationAngle)
            {
                if (state != lastState || (lastAnimation != animationBackward[state] && animationRunVariationTimerCounter < 0))
                {
                    animationRunVariationTimerCounter = SimpleGameManager.Instance.animationRunVariationTimer;
                    animationIdleVariationTimerCounter = SimpleGameManager.Instance.animationIdleVariationTimer;
                    lastAnimation = animationBackward[state];
                    SetAnimation(animationBackward[state]);
                    lastState = state;
                }

                if (lockLookDirection)
                {
                    human.LookAtDirection(-movementDir);
                }
                return true;

            }
            else
            {
                // The movement direction is rotated 90 degrees about Y, which takes forward
                // (0,0,1) to (1,0,0). For movement (0,0,1) and looking (-1,0,0), perpDot is -1, so
                // animationLeft plays and the human is turned to face (-1,0,0).
                var perpDot = Vector3.Dot(Quaternion.AngleAxis(90, Vector3.up) * movementDir, lookingDir);
                if (perpDot < 0)
                {
                    if (state != lastState || (lastAnimation != animationLeft[state] && animationRunVariationTimerCounter < 0))
                    {
                        animationRunVariationTimerCounter = SimpleGameManager.Instance.animationRunVariationTimer;
                        animationIdleVariationTimerCounter = SimpleGameManager.Instance.animationIdleVariationTimer;
                        lastAnimation = animationLeft[state];
                        SetAnimation(animationLeft[state]);
                        lastState = state;
                    }

                    if (lockLookDirection)
                    {
                        human.LookAtDirection(-(Quaternion.AngleAxis(90, Vector3.up) * movementDir));
                    }
                }
                else
                {
                    if (state != lastState || (lastAnimation != animationRight[state] && animationRunVariationTimerCounter < 0))
                    {
                        animationRunVariationTimerCounter = SimpleGameManager.Instance.animationRunVariationTimer;
                        animationIdleVariationTimerCounter = SimpleGameManager.Instance.animationIdleVariationTimer;
                        lastAnimation = animationRight[state];
                        SetAnimation(animationRight[state]);
                        lastState = state;
                    }

                    if (lockLookDirection)
                    {
                        human.LookAtDirection((Quaternion.AngleAxis(90, Vector3.up) * movementDir));
                    }
                }

                return true;
            }
        }

    }
    #endregion
    #region movements
    /// <summary>
    /// The angle computed on the previous call is applied before a new one is computed, so the
    /// rotation lags one call. It is not applied during a U-turn or sharp turn, or while
    /// facingDirection is zero. Vector3.Angle only gives 0 to 180, so directions with negative x
    /// use 360 minus it: (-1,0,0) gives 90, stored as 270. With x exactly 0 the previous angle is
    /// kept.
    /// </summary>
    public void UpdateMovement(Vector3 movementDir, Vector3 delayedDir)
    {
        if (!needsUTurn && !needsSharpTurn && facingDirection != Vector3.zero)
        {
            transform.eulerAngles = facingDirection;
        }

        if (overrideDirection)
        {
            if (delayedDir.x > 0)
            {
                facingDirection = Vector3.up * Vector3.Angle(Vector3.forward, delayedDir);
            }
            else if (delayedDir.x < 0)
            {
                facingDirection = Vector3.up * (360 - Vector3.Angle(Vector3.forward, delayedDir));
            }
        }
        else
        {
            // Reads the Walking bool as left by the previous update, since it is only set further
            // down.
            if (animator.GetBool("Walking"))
            {
                if (movementDir.x > 0)
                {
                    facingDirection = Vector3.up * Vector3.Angle(Vector3.forward, movementDir);
                }
                else if (movementDir.x < 0)
                {
                    facingDirection = Vector3.up * (360 - Vector3.Angle(Vector3.forward, movementDir));
                }
            }
        }

        // Only x and z count; a purely vertical vector is treated as no input.
        if (movementDir.x != 0 || movementDir.z != 0)
        {
            UpdateInputMovementWithMag(movementDir.sqrMagnitude);
        }
        else
        {
            animator.SetBool("Jogging", false);
            animator.SetBool("Walking", false);
        }

        movDir = movementDir;
        // When Iid is 0 the animator also gets BallAngle, the cosine from GetDotAngleGK.
        if (iid == 0)
        {
            Animator.SetFloat("BallAngle", GetDotAngleGK());
        }
    }

    public void UpdateInputMovement(Vector3 mov)
    {
        if (mov.sqrMagnitude != 0)
        {
            UpdateInputMovementWithMag(mov.sqrMagnitude);
        }
        else
        {
            animator.SetBool("Jogging", false);
            animator.SetBool("Walking", false);
        }
    }

    /// <summary>
    /// The thresholds are on squared magnitude: 0.49 means a length above 0.7, and 0.065 a length
    /// above about 0.255. For example, 0.3 walks but does not jog. The same flags are mirrored into
    /// human.Mover.
    /// </summary>
    public void UpdateInputMovementWithMag(float sqMag)
    {
        animator.SetBool("Jogging", sqMag > 0.49f);
        human.Mover.SetJogging(sqMag > 0.49f);
        animator.SetBool("Walking", sqMag > 0.065f);
        human.Mover.SetWalking(sqMag > 0.065f);
    }
    #endregion
    /// <summary>
    /// A zero duration switches states immediately. The state number is published only when
    /// networkInfo exists and the name is not null.
    /// </summary>
    internal void ForceAnimation(string v)
    {
        animator.CrossFade(v, 0f, 0);
        if (networkInfo != null && v != null)
            networkInfo.AnimationState = NetworkSync.instance.gamePlayerAnimationStatesParse.GetNumber(v);
    }

    private string currentAnimState = string.Empty;

    public void TestBall()
    {
        if (ball == null)
            ball = human.manager.Ball.gameObject;

    }

    /// <summary>
    /// Cosine between the last movement direction and the direction to the ball, from -1 to 1; a
    /// zero movement vector gives 0. The ball is looked up on first use.
    /// </summary>
    public float GetDotAngleGK()
    {
        if (ball == null)
            ball = human.manager.Ball.gameObject;


        var angle = Vector3.Dot(movDir.normalized, (ball.transform.position - transform.position).normalized);

        return angle;

    }

    public void setRunning(bool b)
    {

        animator.SetBool("Running", b);
    }
    public bool getRunning()
    {
        return animator.GetBool("Running");
    }

    public void ResetTurning()
    {
        needsUTurn = false;
        needsSharpTurn = false;
    }

    void ResetState()
    {
        animator.SetInteger("State", 0);
    }

    public void setSpeed(int i)
    {
        actualSpeed = i;
    }
    public void setSpeedToRun()
    {
        actualSpeed = runSpeed;
    }
    public void setSpeedToJog()
    {

    }
    public void setSpeedToWalk()
    {
        actualSpeed = walkSpeed;
    }
    public void setSpeedToNone()
    {
        actualSpeed = 0;
    }
    public void PreventRotation()
    {
        rotationAllowed = false;

    }
    public void AllowRotation()
    {
        rotationAllowed = true;
    }
    public void removeInjury()
    {
    }
    void removeInjuryNow()
    {
        animator.SetBool("Injured", false);
    }

    public void SetInjury(bool b)
    {
        animator.SetBool("Injured", b);
    }

    /// <summary>
    /// The goal vector is flattened onto the ground plane before comparing it with the facing. With
    /// |dot| under 0.5 the goal is more than 60 degrees to either side, and a cross is played:
    /// right or left chosen from the sign of the goal's x and of the facing's z. Otherwise the
    /// ShootPush trigger fires. HasBall is cleared in both cases.
    /// </summary>
    public void KickBall()
    {
        var vgoal = ((GamePlayer)human).getGoalPoint() - human.transform.position;

        vgoal = Vector3.right * vgoal.x + Vector3.forward * vgoal.z;
        vgoal = vgoal.normalized;

        var dot = Vector3.Dot(vgoal, human.modelTransform.forward);

        if (Mathf.Abs(dot) < .5f)
        {
            if (vgoal.x > 0)
            {
                if (human.modelTransform.forward.z > 0)
                {
                    ForceAnimation("centra con derecha");
                }
                else
                {
                    ForceAnimation("centra con izquierda");
                }
            }
            else
            {
                if (human.modelTransform.forward.z < 0)
                {
                    ForceAnimation("centra con derecha");

                }
                else
                {
                    ForceAnimation("centra con izquierda");
                }
            }
        }
        else
        {
            animator.SetTrigger("ShootPush");
        }
        animator.SetBool("HasBall", false);
    }
    public void LeaveAttackMode()
    {
        ModoAtk(false);
    }
    public void ModoAtk(bool b)
    {
        animator.SetBool("ModoAtaque", b);
    }
    public virtual void SetInitialPosition(Transform t)
    {
        transform.position = t.position;
        initialPosition = t.position;
    }
    public void ResetBallPosession()
    {
        //set the bool walking to false
        animator.SetBool("Walking", false);
    }

    public void SetBallPosession(bool b)
    {

        animator.SetBool("HasBall", b);
    }
    public void SetTackling()
    {
        animator.CrossFade("Soccer Tackle", 0);

    }
    /// <summary>
    /// Zeroing facingDirection stops the next UpdateMovement from overwriting the turn's rotation
    /// until it computes a new angle.
    /// </summary>
    public void SetTurningAround()
    {
        animator.CrossFade("U Turn", 0f);

        canTurn = -10;

        facingDirection = Vector3.zero;
    }
    /// <summary>
    /// Rotates 10 degrees toward the turn side at once, as the turn state starts.
    /// </summary>
    public void SetTurningSharp()
    {
        if (turnSideRight)
        {
            animator.CrossFade("Turn to R", 0f);
            transform.Rotate(0, 10, 0);
        }
        else
        {
            animator.CrossFade("Turn to L", 0f);
            transform.Rotate(0, -10, 0);
        }


        canTurn = -10;

        facingDirection = Vector3.zero;
    }
    public void apply180()
    {
        canTurn = CROSSFADE;
    }
    public void ResetMovement()
    {
        setRunning(false);
        Animator.SetBool("Jogging", false);
        Animator.SetBool("Walking", false);
    }
    /// <summary>
    /// Picks r when b is true and l otherwise. A state tagged Save that is already playing is not
    /// restarted, but the chosen name is returned either way.
    /// </summary>
    public string SetSaving(bool b, string r, string l)
    {
        var direction = b ? r : l;

        if (!animator.GetCurrentAnimatorStateInfo(0).IsTag("Save"))
            animator.CrossFade(direction, 0f);
        return direction;
    }
    public bool IsTurning()
    {
        return animator.GetCurrentAnimatorStateInfo(0).IsTag("Turn");
    }
    public void SetNormalSpeed()
    {
        animator.speed = 1;
    }

    /// <summary>
    /// These goalkeeper methods slow the animator and start the clip at offset 0.12; SetNormalSpeed
    /// restores a speed of 1.
    /// </summary>
    public string SetCenterMiddle()
    {
        animator.speed = .6f;
        animator.CrossFade("catch 4", CROSSFADE, 0, TIME_TO_CHANGE_ANIMATION * 2 / 3f);
        return "catch 4";

    }
    public string SetCenterBlockingBack()
    {
        animator.speed = .7f;
        animator.CrossFade("Goalie Middle Backward", CROSSFADE, 0, TIME_TO_CHANGE_ANIMATION * 2 / 3f);

        return "Goalie Middle Backward";
    }
    public string SetCenterBlocking()
    {
        animator.speed = .7f;
        animator.CrossFade("catch 2", CROSSFADE, 0, TIME_TO_CHANGE_ANIMATION * 2 / 3f);
        return "catch 2";
    }
    public string SetCenterBlockingForward()
    {
        animator.speed = .7f;
        animator.CrossFade("catch 3", CROSSFADE, 0, TIME_TO_CHANGE_ANIMATION * 2 / 3f);
        return "catch 3";
    }
    public string SetCenterMiddleBlockingForward()
    {
        animator.speed = .7f;
        animator.CrossFade("Goalie Middle Forward", CROSSFADE, 0, TIME_TO_CHANGE_ANIMATION * 2 / 3f);
        return "Goalie Middle Forward";
    }


    public void SetActionState(int index)
    {
        animator.SetInteger("State", index);
    }
    public bool IsNotAnimation(string currentAnimation)
    {
        return currentAnimation != lastAnimation;
    }
    public void SetCurrentState(string s)
    {
        currentAnimState = s;
    }

    public string GetCurrentState()
    {
        return currentAnimState;
    }
    /// <summary>
    /// Returns the first clip playing on layer 0, or an empty string if none is.
    /// </summary>
    public string GetAnimationName()
    {
        if (animator.GetCurrentAnimatorClipInfo(0).Length > 0)
            return animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
        return string.Empty;
    }

    internal void UpdateTurnSide(bool b)
    {
        turnSideRight = b;
    }
}
