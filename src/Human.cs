/*
 * Holds the tuning values for one player: stamina rates, movement thresholds and speeds. It also
 * switches the player's input source, turns the model to face a point, places the player at its
 * start position and wires animation settings. Awake caches the Transform and NetworkInfo. Init
 * must run next, with the game manager, because it creates the AI input and the AnimationDemo. The
 * Injured setter, LookAtBall and SetInitialPosition all rely on those, or on the stored manager.
 * Stamina is never stored here: UpdateStamina only returns a per-frame change for the caller to
 * apply.
 */
using UnityEngine;

public class Human : MonoBehaviour
{
    #region Public members
    [Header("Stamina")]
    [Range(0f, 0.3f)]
    public float RunningRepletionRate;


    /// <summary>
    /// Unlike the other rates, the range allows negative values, so jogging can slowly drain
    /// stamina instead of restoring it.
    /// </summary>
    [Range(-0.3f, 0.3f)]
    /**
    * Stamina recovery while moving at jogging speed
    */
    public float joggingRepletionRecoveryRate;
    [Range(0f, 0.3f)]
    /**
    * Stamina recovery while moving at walking speed
    */
    public float walkingRecoveryRate;

    [Range(0f, 1f)]
    public float dodgeStamina;

    [Range(0f, 1f)]
    public float dodgeAirStamina;

    [Range(0f, 1f)]
    public float slideTackleStamina;
    #endregion
    #region Human class has players

    /// <summary>
    /// Returned unchanged by GetID.
    /// </summary>
    protected int iidd;
    #endregion
    #region Public members
    /// <summary>
    /// Hides Component.transform with a plain field, which Awake fills from
    /// GetComponent&lt;Transform&gt;().
    /// </summary>
    public new Transform transform;

    public GameObject TPose;
    [Header("Move Clamp")]
    [Range(0f, 1f)]
    public float walkAt = 0.1f;

    [Range(0f, 1f)]
    public float jogAt = 0.5f;

    [Range(0f, 1f)]
    public float jogNotForward = 0.5f;

    [Range(0f, 1f)]
    /**
    * Point at which player can no longer run
    */
    public float tired = 0.5f;

    /**
    * Stamina needed to hit on sprint
    */
    [Range(0f, 1f)]
    public float pushHitStamina = 0.5f;

    /**
    * Time between values fetch from speed
    */
    float speedTimeAnimationTick = 0.025f;

    public bool debug;
    public bool hasball;
    public bool modeatk;
    public float goingIdleDecreaseSpeed = 0.5f; //Proportional speed of decay

    [DebuggableFloat("[PLAYER]Player Run Factor", 1f, 3f, 0.05f)]
    public float runFactor = 1f;
    #endregion
    #region Protected fields
    protected GameInput playerInput;
    #endregion
    #region References
    public SimpleGameManager manager;
    private GameInput aiInput;
    private Transform initialTransform;


    public float SpeedTimeAnimationTick { get { return speedTimeAnimationTick; } }

    #endregion

    private Vector3 facingDirection = Vector3.right;
    public NetworkInfo networkInfo;
    
    [Header("Reference")]
    public Transform modelTransform;
    #region Properties
    public float RunFactor { get { return runFactor; } }

    public Vector3 FacingDirection { get => facingDirection; set => facingDirection = value; }

    protected AnimationDemo animationDemo;
    public AnimationDemo AnimationDemo { get => animationDemo; }
    #endregion
    #region Player Input
    public virtual GameInput PlayerInput
    {
        get
        {
            return playerInput;
        }
        set
        {
            playerInput = value;
        }
    }
    #endregion

    public virtual State GetCurrentState()
    {
        return null;
    }

    private bool injured;

    protected Rigidbody rb;

    private GamePlayerMover mover;

    private float delayAmount = 0.15f;
    private float delayCap = 0.2f;

    private Vector3 initialPosition;

    private float animationSlideCorrection;

    public float DelayAmount { get => delayAmount; }
    public float DelayCap { get => delayCap; }
    public Rigidbody Rb { get => rb; set => rb = value; }

    public float speed = 1f;
    public float dribblingSpeed = 1f;
    public float dribblingRotationSpeed = 3f;
    public float animationDotAngle = .7f;
    public float animationDribblingDotAngle = .9f;

    

    private bool isTeamIA;

    public virtual void OnPlayerTriggerEnter(Collider other)
    {

    }

    public virtual void SetAIInput()
    {
        // Restores the Input_AI instance created in Init. Before Init runs, aiInput is still null.
        PlayerInput = aiInput;
        UpdateControllerIndicator();
        return;
    }

    public virtual void UpdateControllerIndicator()
    {

    }

    public bool Injured
    {
        get
        {
            return injured;
        }

        set
        {
            injured = value;
            // Forwards to animationDemo, which only exists after Init, so setting Injured earlier
            // throws.
            animationDemo.SetInjury(value);
        }
    }

    public GamePlayerMover Mover
    {
        get
        {
            return mover;
        }

        set
        {
            mover = value;
        }
    }

    public virtual void Init(SimpleGameManager manager)
    {
        this.manager = manager;

        // Both fields point at the same new Input_AI, so SetAIInput can bring it back after a
        // human input has replaced PlayerInput. Each call to Init creates a fresh AI input.
        aiInput = playerInput = new Input_AI();

        // Repeated Init calls keep the existing AnimationDemo rather than building a second one.
        if (animationDemo == null)
        {
            animationDemo = new AnimationDemo();
            animationDemo.Awake(this.modelTransform, this);
        }

        return;
    }
    protected virtual void Awake()
    {
        transform = GetComponent<Transform>();
        networkInfo = GetComponent<NetworkInfo>();

        return;
    }

    public float AnimationSlideCorrection
    {
        get
        {
            return animationSlideCorrection;
        }
    }

    public Vector3 InitialPosition
    {
        get
        {
            return initialPosition;
        }

        set
        {
            initialPosition = value;
        }
    }
    public virtual void SetInitialPosition(Transform t, int flip = 1, float offset = 0)
    {
        initialTransform = t;
        float offsetZ = 0;

        if(t.parent != null) {
            offsetZ += t.parent.localPosition.x;
            if(t.parent.parent != null) {
                offset += t.parent.parent.position.x;
            }
        }

        // World x is offset plus the grandparent's world x, plus (local x + parent local x) times
        // flip. For example, local 2, parent 3, grandparent 10, offset 0 and flip -1 give 10 + 5 ×
        // -1 = 5. Z comes from t's world z, and y is the manager's shared player height.
        initialPosition = ((offset + (t.localPosition.x + offsetZ) * flip) * Vector3.right + Vector3.forward * t.position.z + Vector3.up * (manager.gamePlayerY));

        transform.position = initialPosition;

        return;

    }

    public void SetStates(string statesName)
    {
        // Loads the prefab at Resources path "PlayerStates/<statesName>", then parents the new
        // instance under this player.
        GameObject States = GameObject.Instantiate(Resources.Load<GameObject>("PlayerStates/" + statesName));

        States.transform.SetParent(transform);
    }

    public virtual bool IsRunning()
    {
        return false;
    }

    public void LookAtBall()
    {
        LookAtPoint(manager.Ball.transform.position);
        return;
    }

    public void LookAtPoint(Vector3 point)
    {
        // Drops the y component so only the horizontal direction sets the yaw.
        Vector3 direction = (point.x * Vector3.right + point.z * Vector3.forward) - (transform.position.x * Vector3.right + transform.position.z * Vector3.forward);
        // Vector3.Angle is unsigned (0 to 180), so a direction to the left (negative x) becomes
        // 360 minus the angle. For example, direction (-1, 0, 0) gives angle 90 and a yaw of 270.
        if(direction.x >= 0)
        {
            modelTransform.eulerAngles = Vector3.up * Vector3.Angle( Vector3.forward, direction);

        } else if(direction.x < 0)
        {
            modelTransform.eulerAngles = Vector3.up * (360 - Vector3.Angle(Vector3.forward, direction));
        }
        // Only LookAtPoint refreshes facingDirection; LookAtDirection rotates the model without
        // updating it.
        facingDirection = modelTransform.forward;
        return;
    }

    public void LookAtDirection(Vector3 dir)
    {
        // When dir.x is exactly 0, neither branch runs and the model keeps its current yaw.
        if(dir.x > 0)
        {
            modelTransform.eulerAngles = new Vector3(0, Vector3.Angle(Vector3.forward, dir), 0) ;
        } else if(dir.x < 0)
        {
            modelTransform.eulerAngles = new Vector3(0, 360 - Vector3.Angle(Vector3.forward, dir), 0);
        }
        return;
    }

    internal void SetAnimationMethod(int movMethod, int animMethod, System.Action facingMethod, string[] forwardAnimations, string[] backwardsAnimations, string[] leftAnimations, string[] rightAnimations)
    {
        // Clears the animation states first, then switches the mover's methods and runs the facing
        // callback, and installs the new animation name lists last. Mover must already be
        // assigned.
        this.AnimationDemo.ResetAnimationStates();
        Mover.SetMovementMethod(movMethod);
        Mover.SetAnimationMethod(animMethod);
        facingMethod();
        this.AnimationDemo.setAnimations(forwardAnimations, backwardsAnimations, rightAnimations, leftAnimations);
    }

    #region expressions
    internal int GetID()
    {
        return iidd;
    }
    #endregion

    public bool IsTeamIA { get => isTeamIA; set => isTeamIA = value; }

    /// <summary>
    /// Returns the stamina change for this frame rather than applying it. Running takes priority
    /// over jogging. For example, a rate of 0.1 with a deltaTime of 0.02 returns -0.002.
    /// </summary>
    public float UpdateStamina(bool running, bool jogging)
    {
        if(running)
        {
            return -RunningRepletionRate * Time.deltaTime;
        } else if(jogging)
        {
            // A tired jogger loses stamina at a fixed 1 per second, ignoring the jogging rate.
            if (Mover.IsTired())
            {
                return -Time.deltaTime;
            }

            return joggingRepletionRecoveryRate * Time.deltaTime;


        } else
        {
            return walkingRecoveryRate * Time.deltaTime;
        }
    }
}
