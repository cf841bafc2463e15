/*
 * Drives one Human's rigidbody movement, facing and animation from a direction source that can be
 * swapped. FixedUpdate takes a vector from MoveFunction and gives it first to the current facing
 * delegate, then to the current movement delegate, which turns the stick magnitude into a gait
 * code and a velocity. The gait flags and speedFactor are shared by the Set* methods,
 * GetClampedSpeed and the animation delegates, so what one frame writes shapes the next. The
 * constructor installs input-driven defaults, and the SetMovementMethod, SetAnimationMethod and
 * SetFacing* calls swap them.
 */
using System;
using UnityEngine;

[Serializable]
public class GamePlayerMover {
    /// <summary>
    /// AnimationMethod4 writes this from the animator's result and AnimationMethod4NotLock clears
    /// it. GetClampedSpeed reads it to block RUN and to choose jogNotForward.
    /// </summary>
    bool notWalkingForward;
    #region movement

    #region public
    private Vector3 movementDir = Vector3.zero;
    public float deltaMin = 0.06f;
    #endregion

    #region protected

    private const int IDLE = 0;
    private const int WALK = 1;
    private const int JOG = 2;
    private const int RUN = 3;

    /// <summary>
    /// Multiplier on the base speed: 1 normally, player.RunFactor while running and player.tired
    /// while tired. The tired value stays until a SetRunning, SetJogging or SetWalking call resets
    /// it.
    /// </summary>
    private float speedFactor = 1f;
	private float timeToCall = -1f;
	private int movementState;

    private Human player;
    private float lastSpeed;
    private Transform transform;

    private bool isMoving;

    #endregion

    #region main movement
    /// <summary>
    /// Its magnitude matters as well as its direction, because GetClampedSpeed classifies the
    /// squared length.
    /// </summary>
    public Func<Vector3> MoveFunction;
    public Func<Vector3> PrevFunction;
    #endregion

    #endregion

    private Vector3 processedDir = Vector3.zero;
    private Vector3 lastPosition;
    private bool tired;
    private float deltaSpeed;
    private bool changingDirection;

    /// <summary>
    /// Sets every delegate before any FixedUpdate call and replaces the field defaults of
    /// delayAmount and delayCap with the player's values. The Ball found here is the one
    /// SetFacingBallFunc uses later.
    /// </summary>
    public GamePlayerMover (Human player) {
		this.player = player;
		transform = player.modelTransform;

		MoveFunction = this.InputMove;

        processedDir = Vector3.zero;

        SetFacingMovDirection();
		ball = UnityEngine.Object.FindObjectOfType<Ball>();

        SetMovementMethod(0);

        delayAmount = player.DelayAmount;
        delayCap = player.DelayCap;

        SetAnimationMethod(0);
	}

	private bool braking = false;
	float centerTime = 0f;
	const float CENTER_MAX_TIME = 0.4f;

	int lastMove = 0;

	float time = 0.0f;

	float canTurn = 0f;


    public bool IsTired(){ return tired; }
    public int LastMove{
		get{
			return lastMove;
		}
	}

	public int DontBrake{
		set{
			dontBrake = value;
		}
	}

	private Vector3 oldDir = Vector3.zero;
	private Vector3 prevDir = Vector3.zero;

	float delayAmount = 0.05f;
	float delayCap = 3f;

	bool turnSideRight = false;

	float speedTimeCounter = -1f;
	/// <summary>
	/// Multiplies lastSpeed as 0 or 1. DelayedMovement sets it to 0 on zero input so the player
	/// stops instead of sliding along FacingDirection.
	/// </summary>
	int dontBrake = 1;

    #region normal movement
    System.Action<Vector3> facingMethod;

    public bool IsRunning { get { return isRunning; } }
    public bool IsJogging { get { return isJogging; } }

    /// <summary>
    /// -2 replays network data and -1 does nothing. 0 drives the non-locking four-way blend and
    /// resets dontBrake to 1. Any other value forces lastState to -1 and uses the locking variant.
    /// Only the 0 branch checks AnimationDemo for null.
    /// </summary>
    public void SetAnimationMethod ( int normal) {
        if ( normal == -2) {
            AnimationMethod = AnimationMethodNetworkDirect;
        }
        else
        if (normal == -1) {
            AnimationMethod = () => { return; };
        }
        else if ( normal == 0 )
        {
            if (player.AnimationDemo != null)
            {
                player.AnimationDemo.ResetAnimationValues();
            }
            AnimationMethod = AnimationMethod4NotLock;
            dontBrake = 1;
        } else {
            player.AnimationDemo.lastState = -1;
            AnimationMethod = AnimationMethod4;
        }
    }

    void NormalAnimationMethod2 () {
        AnimationMethod4();
    }

    System.Action AnimationMethod;

    public void UpdateAnimation () {
        AnimationMethod();
    }

    public void logAnim()
    {
    }

    void NormalAnimationMethod () {
        var moveDirection = MoveFunction();

        player.AnimationDemo.UpdateMovement(moveDirection, processedDir );

    }

    void AnimationMethod4NotLock () {
        notWalkingForward = false;
        player.AnimationDemo.UpdateMovement4( movementState, movementDir, player.FacingDirection, false, player.animationDribblingDotAngle  );

    }

    void AnimationMethod4 () {
        notWalkingForward = player.AnimationDemo.UpdateMovement4(movementState, movementDir, player.FacingDirection, true, player.animationDotAngle ) ;
    }

    void AnimationMethodNetworkDirect () {
        player.AnimationDemo.UpdateNetworkDirect();
    }

    public void UpdateMovDir () {
        var moveDirection = MoveFunction();

        player.AnimationDemo.UpdateInputMovement( moveDirection );
    }

    /// <summary>
    /// Running takes effect only when not tired. The smoke event fires on every call with true, and
    /// UpdateRunning makes such a call every time it runs while the button is held.
    /// </summary>
    public void SetRunning ( bool b ) {
        if ( b && !tired ) {
            speedFactor = player.RunFactor;

			EventManager.TriggerEvent("smoke", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, string.Empty, 0 , player ));

            isRunning = true;
        } else {
            speedFactor = 1f;
            isRunning = false;
        }
    }

    bool isRunning = false;
    bool isJogging = false;
    /// <summary>
    /// While dribbling and already running, only the run factor is reapplied and isJogging keeps
    /// its value.
    /// </summary>
    public void SetJogging ( bool b ) {
        if (player.GetCurrentState() is GamePlayerState_Dribbling)
        {
            if (player.Mover.isRunning)
            {
                speedFactor = player.RunFactor;
            }
            else
            {
                isJogging = b;
                speedFactor = 1f;
            }
        }
        else
        {
            isJogging = b;
        }
    }

    bool isWalking = false;
    public void SetWalking ( bool b ) {
        isWalking = b;
        speedFactor = 1f;
    }

    public void UpdateRunning(bool isIA = false) {
		if ( player.PlayerInput.GetButton( "run" ) || isIA ) {
            player.AnimationDemo.Animator.SetBool( "Running", true );
            player.Mover.SetRunning( true );
        } else {
            player.Mover.SetRunning( false );
            player.AnimationDemo.Animator.SetBool( "Running", false );

		}
	}

	/// <summary>
	/// Flat offset to the ball, not normalized. For example, ball (10, y, 5) and player (4, y, -3)
	/// give (6, 0, 8). Its length grows with distance.
	/// </summary>
	public Vector3 FollowBallMove () {
        var moveVec = player.manager.Ball.transform.position.x * Vector3.right + player.manager.Ball.transform.position.z * Vector3.forward - ( player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward ) ;
        // EJEMPLO pentania izquierda y bola derecha: ( 0, -35 ) - ( -10, 20 ) = (10, -55) direcci√≥n norte derecha 
        return moveVec;
	}

    public Vector3 InputMove () {
        return Vector3.right * player.PlayerInput.GetAxis("Move Horizontal") + Vector3.forward * player.PlayerInput.GetAxis("Move Vertical");
    }

    /// <summary>
    /// Facing is updated before velocity because DelayedMovement moves along
    /// player.FacingDirection, not movementDir. A modifier of 0 stops the player.
    /// </summary>
    public void FixedUpdate (float modifier = 1f) {
        movementDir = MoveFunction();

        facingMethod( movementDir );

        movementState = movementMethod( movementDir, modifier );

    }

    void NormalRunningMethod () {
        if ( isRunning ) {
            speedFactor = player.RunFactor;
        } else {
            speedFactor = 1f;
        }
    }

    public int GetMovementSpeed () {
        return isRunning ? 2 : isJogging ? 1 : 0;
    }

    /// <summary>
    /// Becoming tired cancels running, but recovering does not restore it; running comes back only
    /// through a later SetRunning(true).
    /// </summary>
    public void SetTired ( bool b ) {
        tired = b;
        if ( b ) {
            isRunning = false;
            player.AnimationDemo.Animator.SetBool( "Running", false );
		}
        player.AnimationDemo.Animator.SetBool( "Tired", b );
	}

    #endregion

    #region MOVEMENT TYPES
    void StartNormalMovement () {
        SetAnimationMethod(0);
        SetMovementMethod(0);
    }

    void StartNetworkMovement() {
        SetAnimationMethod(-2);
        SetMovementMethod(-1);
    }

    Func<Vector3, float, int> movementMethod;

    /// <summary>
    /// -1 freezes the player, 0 and 2 use input speed, and 1 uses dribble speed along the facing.
    /// Any other value keeps the previous delegate. Choosing 1 clears oldDir, so the next
    /// GetDotPelota treats the input as a fresh start.
    /// </summary>
    public void SetMovementMethod(int method = 0){
        switch (method){
            case -1:
                movementMethod = DontMove;
                break;
            case 0:
                movementMethod = NormalMovementHuman;
                break;
            case 1:
                
                oldDir = Vector3.zero;
                movementMethod = DelayedMovement;
                break;
            case 2:
                movementMethod = NormalMovementHuman;
                break;
        }
    }

    int DontMove(Vector3 movementDir, float modifier ){
        player.Rb.velocity = Vector3.zero;
        return IDLE;
    }

    /// <summary>
    /// lastSpeed is player.speed × speedFactor × dontBrake × modifier × auxSpeed. With speed 6,
    /// factor 1 and auxSpeed 0.5, the velocity is 3 along the normalized input. Any zero factor,
    /// including IDLE's auxSpeed of 0, zeroes the velocity and returns IDLE.
    /// </summary>
    int NormalMovementHuman (Vector3 movementDir, float modifier ) {
        float auxSpeed = 0f;
        int movementState = GetClampedSpeed( movementDir.sqrMagnitude, ref auxSpeed );

        if ( tired ) {
            speedFactor = player.tired;
        }

        lastSpeed = player.speed * speedFactor * dontBrake * modifier * auxSpeed ;
        if ( lastSpeed == 0 ) {
            player.Rb.velocity = Vector3.zero;
            movementDir = Vector3.zero;
			return IDLE;
        }
       
			movementDir = movementDir.normalized;
			player.Rb.velocity = movementDir * lastSpeed;
        return movementState;
    }

    /// <summary>
    /// Pushes along FacingDirection, which SetFacingMovFunc stores unnormalized. A facing longer
    /// than about 1.05 (squared length over 1.1) is normalized first.
    /// </summary>
    int DelayedMovement (Vector3 movementDir, float modifier ) {
        if ( movementDir == Vector3.zero ) {
            dontBrake = 0;
        }
        else {
            dontBrake = 1;
        }

        float auxSpeed = 0f;
        int movementState = GetClampedSpeed( movementDir.sqrMagnitude, ref auxSpeed );

        if ( tired ) {
            speedFactor = player.tired;
        }

        lastSpeed = player.dribblingSpeed * speedFactor * dontBrake * auxSpeed * modifier;
        if ( lastSpeed == 0 ) {
            player.Rb.velocity = Vector3.zero;
            movementDir = Vector3.zero;
			return IDLE;
        }
            
		

        if ( player.FacingDirection.sqrMagnitude > 1.1 ) {
            player.FacingDirection = player.FacingDirection.normalized;
		}

		player.Rb.velocity = player.FacingDirection * lastSpeed;
        return movementState;
    }

    /// <summary>
    /// The speed scale written to auxSpeed is the threshold itself: jogAt, jogNotForward or walkAt.
    /// JOG needs isWalking or isRunning to be set already. From rest, a full stick (sqrMag 1)
    /// therefore returns WALK on the first call and JOG on the next. RUN needs isRunning and
    /// isJogging together, but JOG clears isRunning, so RUN depends on SetRunning(true) being
    /// called again between frames.
    /// </summary>
    int GetClampedSpeed ( float sqrMag, ref float auxSpeed ) {
        if ( isRunning && sqrMag >= 0.9f && !notWalkingForward && IsJogging) {
            auxSpeed = 1f;
            return RUN;
        }
        if ( sqrMag > player.jogAt ) {
            if ( isWalking || isRunning ) {
                if ( !notWalkingForward ) {
                    auxSpeed = player.jogAt;
                }
                else {
                    auxSpeed = player.jogNotForward;
                }
                isJogging = true;
                isRunning = false;
                isWalking = true;
                return JOG;
            }
        }

        if ( sqrMag > player.walkAt ) {
            auxSpeed = player.walkAt;
            isJogging = false;
            isRunning = false;
            isWalking = true;
            return WALK;
        }

        auxSpeed = 0f;
        isJogging = false;
        isRunning = false;
        isWalking = false;
        return IDLE;
    }


    #endregion

    /// <summary>
    /// Must alternate with StartMovement. A second StopMovement saves the zero lambda into
    /// PrevFunction. A StartMovement with no StopMovement before it installs whatever PrevFunction
    /// holds.
    /// </summary>
    public void StopMovement () {
        isRunning = false;
        isJogging = false;
        player.Rb.velocity = Vector3.zero;
        PrevFunction = MoveFunction;
        MoveFunction = () => { return Vector3.zero; };

        player.AnimationDemo.UpdateMovement(player.Rb.velocity, processedDir );
    }

    public void PreInvokeStart (float t) {
        timeToCall = Time.time + t;
    }

    public void StartMovement () {
        timeToCall = -1f;
        MoveFunction = PrevFunction;
	}
	
    /// <summary>
    /// Call it once per frame, because oldDir stores this call's input and the NeedsUTurn and
    /// NeedsSharpTurn flags are rewritten each time. From rest, the model snaps 180° when the input
    /// is more than about 127° from its forward (dot &lt; -0.6). It snaps 90° toward turnSideRight
    /// when the input is more than about 70° away (dot &lt; 0.35). While moving, a reversal of more
    /// than about 99° (dot &lt; -0.15) snaps 180°, a change of more than about 11° sets Angled, and
    /// 0.5 s of steady input clears it.
    /// </summary>
    public void GetDotPelota () {
		Vector3 movDir = MoveFunction();

            processedDir = DelayDir(prevDir, movDir);

            bool start180 = false;
            bool start90 = false;
            if ( movDir != Vector3.zero) {
                UpdateTurnSideRight (movDir);
                if ( oldDir == Vector3.zero) {
                    player.AnimationDemo.Animator.SetBool("Angled", false);
				float dot = Vector3.Dot(player.modelTransform.forward.normalized, movDir.normalized);
				if(dot < -0.6f){
                        player.modelTransform.Rotate(0, 180, 0);
                        canTurn = -10;
                        start180 = true;
				} else if ( dot < 0.35f ) {
                        if ( turnSideRight ) {
                            player.modelTransform.Rotate( 0, 90, 0 );
                        } else {
                            player.modelTransform.Rotate( 0, -90, 0 );
                        }
                        canTurn = -10;
                        start90 = true;
                    }
                } else {
				float dot2 = Vector3.Dot(oldDir.normalized, movDir.normalized);
				canTurn -= Time.deltaTime;
				if(dot2 < -0.15f){
					if(canTurn <= 0){
					player.modelTransform.Rotate(0, 180, 0);
                            start180 = true;
                            player.AnimationDemo.Animator.SetBool("Angled", false);
                            canTurn = -10;
					}
				} else 
					if(dot2 < 0.98f){
					player.AnimationDemo.Animator.SetBool("Angled", true);
					time = 0.0f;
					} else {
                    time += Time.deltaTime;
					if(time >= 0.5f){
						time = 0f;
						player.AnimationDemo.Animator.SetBool("Angled", false);
					}
				}
			}
		} else {
            player.AnimationDemo.Animator.SetBool("Angled", false);
        }

        player.AnimationDemo.NeedsUTurn = start180;
        player.AnimationDemo.NeedsSharpTurn = start90;

        oldDir = movDir;
	}

    public bool EvaluateTurning(Vector3 ballPos) {
        Vector3 normalMovDir = MoveFunction();
        GamePlayer gp = (GamePlayer) player;
        float dotTurn = Vector3.Dot(gp.GetControlsVec().normalized ,(transform.position - ballPos).normalized); 
        return true;

    }

    /// <summary>
    /// With no history, the input is taken as is. Otherwise the target lies delayAmount of the way
    /// (5% at 0.05) from the old direction to the new one, and prevDir rotates toward it by at most
    /// delayCap radians. resetPrevDir empties the history so the next call snaps.
    /// </summary>
    Vector3 DelayDir (Vector3 original, Vector3 inputDir ) {
        if (original == Vector3.zero) {
            prevDir = inputDir;
        }
        else {
            var aux = Vector3.Lerp(original.normalized, inputDir.normalized, delayAmount );
            prevDir = Vector3.RotateTowards(prevDir, aux, delayCap, 1);
        }
        return prevDir;
    }


    public void resetPrevDir () {
        prevDir = Vector3.zero;
	}

	Ball ball;

	internal void UpdateTurnSideRight ( Vector3 movDir ) {
		// A positive dot with the model's right axis means the input points right. BallSideRight
		// is set to the opposite side.
		turnSideRight = Vector3.Dot(player.modelTransform.right.normalized, movDir.normalized) > 0;
        player.AnimationDemo.UpdateTurnSide( turnSideRight );
        player.AnimationDemo.Animator.SetBool( "BallSideRight", !turnSideRight );
	}

    public void SetFacingMovDirection () {
        facingMethod = SetFacingMovFunc;
    }

    public void SetFacingInputDirection() {
        facingMethod = SetInputDirection;
    }

    /// <summary>
    /// Faces the raw stick input, not the movementDir passed in, and keeps the previous facing when
    /// the stick is released.
    /// </summary>
    private void SetInputDirection(Vector3 movementDir) {
        Vector3 input = InputMove();
        if (input == Vector3.zero) {
            return;
        } else {
            player.FacingDirection = input.normalized;
        }
    }

    void SetFacingMovFunc (Vector3 movementDir) {
        if ( movementDir == Vector3.zero ) {
            return;
        }

        player.FacingDirection = movementDir;
    }

    public void SetFacingBall () {
        facingMethod = SetFacingBallFunc;
    }

    public void SetFacingDelayedDirection () {
        facingMethod = SetFacingDelayedDirectionFunc;
    }

    /// <summary>
    /// Turns a fraction of the remaining angle on each call. For example, a rotation speed of 5
    /// with a 0.02 s step turns 10% of it.
    /// </summary>
    void SetFacingDelayedDirectionFunc (Vector3 movementDir) {
        if ( movementDir == Vector3.zero ) {
            return;
        }
        
        player.FacingDirection = Vector3.Slerp( player.FacingDirection, movementDir.normalized, Time.deltaTime * player.dribblingRotationSpeed );
        player.LookAtDirection( player.FacingDirection );
    }

    /// <summary>
    /// Returns +1 when targetDir is clockwise from fwd as seen from up (Vector3.forward to
    /// Vector3.right gives +1), -1 for the other side and 0 when the two are parallel.
    /// </summary>
    float AngleDir ( Vector3 fwd, Vector3 targetDir, Vector3 up ) {
        Vector3 perp = Vector3.Cross( fwd, targetDir );
        float dir = Vector3.Dot( perp, up );

        if ( dir > 0f ) {
            return 1f;
        }
        else if ( dir < 0f ) {
            return -1f;
        }
        else {
            return 0f;
        }
    }

    /// <summary>
    /// Uses the Ball cached in the constructor, not player.manager.Ball, and stores the flat offset
    /// without normalizing it.
    /// </summary>
    void SetFacingBallFunc ( Vector3 movementDir ) {
        player.FacingDirection = ball.transform.position.x * Vector3.right + ball.transform.position.z * Vector3.forward - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward) ;
    }

    public void SetFacingNothing () {
        facingMethod = (Vector3 Vector3 ) => { return; };
    }
}
