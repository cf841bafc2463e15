/*
 * Drives a physics football and keeps its game-facing state. Collision and trigger callbacks are
 * passed to the current BallState from the state machine, which switches rigidbody drag and
 * gravity between ground, air and shot modes. The class predicts where the ball will be and when
 * it reaches a given height, and tracks which players touched it last. Possession changes raise
 * events, and multiplayer broadcasts go out from the client that holds authority. Awake caches
 * components and managers, and Start records the spawn transform and finds effects and nets, so
 * most public calls assume both have run.
 */
using UnityEngine;
using System;

public class Ball : MonoBehaviour 
{
    public NetworkInfo networkInfo;

    #region Shoot Effect
    [Header ("Shoot Effect")]
	public Transform		model;
	private TrailRenderer trail;
    public bool menuBall = false;
    NetCloth[] nc;

	public TrailRenderer	superShootTrail;

	public float			currentDrag = 0f;
    public Collider ownCollider;

    [Range(0f, 1f)]
    private bool  wasSuperShoot;

	private bool wasShoot;

	private bool wasCenter;

	public float maxRotation = 170f;
	public float minRotation = 1f;
	public float rotationSpeed = 500f;
    public float rotationSpeedMenu = -40000f;
    public float rotationSpeedDribbling = 500f;
    public float rotationSpeedWalking = 20000f;
	private float rotationCounter = 0f;
    public float walkDistance = 10f;
    public float dribblingCorrection = 0.0017f;
    public float speedDribblingCorrection = 0.0017f;

	public Vector3 LastKickPoint {
		get { return lastKickPoint; }
		set { lastKickPoint = value; }
	}

	public float CurrentDrag {
		get { return currentDrag; }
		set { currentDrag = value; }
	}

	public bool WasSuperShoot {
		get { return wasSuperShoot; }
		set { wasSuperShoot = value; }
	}

	public bool WasShoot {
		get { return wasShoot; }
		set { wasShoot = value; }
	}

	public bool WasCenter {
		get { return wasCenter; }
		set { wasCenter = value; }
	}

    #endregion

    private Vector3 lastKickPoint = Vector3.zero;

	private Vector3 ballRotation = Vector3.zero;

    public int lastTeamDebug = -1;

    /// <summary>
    /// Spins the visual model by a horizontal displacement. The parent transform's rotation is
    /// reset to identity first. The spin step is squared length × deltaTime × speed, capped at
    /// maxRotation, and raised to minRotation for small nonzero values only when useMinRotation is
    /// set; zero input adds no spin. Example: distance (2,0,1), deltaTime 0.02, speed 500 gives 5 ×
    /// 0.02 × 500 = 50 degrees, added to rotationCounter, which wraps modulo 360.
    /// </summary>
    public void RotateModel(Vector3 distance, float rotationSpeed, bool useMinRotation = false)
    {
        transform.rotation = Quaternion.Euler(Vector3.zero);

        float multiplier = distance.sqrMagnitude * Time.deltaTime * rotationSpeed;

        if (multiplier != 0f)
        {
		    if (multiplier > maxRotation)
                multiplier = maxRotation;
		    else if (multiplier < minRotation)
		    {
		    	if (useMinRotation) multiplier = minRotation;
		    }
        }

		rotationCounter += multiplier;
		rotationCounter %= 360;

		// Vector3.Angle is unsigned, so the sign of z picks a yaw about up or down; the roll about
		// forward carries the accumulated spin.
		if (distance.z >= 0)
		{
			ballRotation = Vector3.Angle(Vector3.left, distance.x * Vector3.right + distance.z * Vector3.forward) * Vector3.up + Vector3.forward * rotationCounter;
			this.model.transform.rotation = Quaternion.Euler(ballRotation);

		} else
		{
			ballRotation = Vector3.Angle(Vector3.left, distance.x * Vector3.right + distance.z * Vector3.forward) * Vector3.down + Vector3.forward * rotationCounter;
			this.model.transform.rotation = Quaternion.Euler(ballRotation);

		}

    }

    #region Velocity and Gravity Control

	private float lastDribblingDistance = 0f;
	public float LastDribblingDistance
	{
		get { return lastDribblingDistance; }
		set { lastDribblingDistance = value; }
	}

	private bool fast = false;
    // Gravity
    public void SetGravity(bool v)
    {
        rb.useGravity = v;
    }

	public bool Fast
	{
		get { return fast; }
		set { fast = value; }
	}

    // Dribbler
	private GamePlayer dribbler = null;
	/// <summary>
	/// Any assignment, null included, resets lastDribblingDistance to zero.
	/// </summary>
	public GamePlayer Dribbler
	{
		get { return dribbler; }
		set {
			dribbler = value;
            lastDribblingDistance = 0f;
		}
	}
    #endregion

    public GameObject collideGO = null;

	#region Ball Gets
	private Rigidbody rb;

    public bool       onGround = false;
	private float initialYZoom;

	public float dragOnAir;
	public float angularDragOnAir;

	public float dragOnGround;
	public float angularDragOnGround;

	public float InitialYZoom { 
		get { return initialYZoom; }
	}

	private GamePlayer lastPlayerTouched = null;

	[Range(0f, 1f)]
	public float brakeOnGroundMultiplier = .5f;


	private bool onDoubleArea = false;
	public bool OnDoubleArea {
		get { return onDoubleArea; }
		set { onDoubleArea = value; }
	}

    public void SetVelocity(Vector3 v)
    {
        rb.velocity = v;
    }

    public SimpleGameManager manager;
    public IAManager iaMan;

    public BallPlayerFollow ballPlayerFollow;

	private GamePlayer b4LastPlayerTouched = null;


	public GamePlayer B4LastPlayerTouched {
		get { return b4LastPlayerTouched; }
	}

	public GamePlayer LastPlayerTouched {
		get {
			return this.lastPlayerTouched; 
		}
		// When the old and new toucher are both non-null and differ, the touch is recorded and
		// "playertouch" fires. onChangePosession runs only if the new team differs from
		// lastTeamDebug or the manager forces defense. A repeat touch by the same player only
		// refreshes lastTeamDebug and the IA manager. Null clears the record and sets
		// lastTeamDebug to -1 without events. A first touch after null always counts as a
		// possession change.
		set {
			if (this.lastPlayerTouched != null && value != null) { 

				if (lastPlayerTouched != value) {
					var teamAux = lastTeamDebug;
					if (teamAux != value.GetTeam() || manager.defenseForced) {
						UpdateLastPlayerTouched(value);
						EventManager.TriggerEvent("playertouch", 
							EventManager.Instance.GetEventData(
								value, 
								InputType.None,
								Vector3.zero, 
								null, 
								"", 
								0, 
								null));
						this.onChangePosession();
					}
					else{
						EventManager.TriggerEvent("playertouch", 
							EventManager.Instance.GetEventData(
								value, 
								InputType.None,
								Vector3.zero,
								null, 
								"", 
								0, 
								null));
						UpdateLastPlayerTouched(value);
					}
				}
				// Read after the update, so lastTeamDebug holds the new player's team for the next
				// comparison.
				lastTeamDebug = LastPlayerTouched.GetTeam();
				iaMan.UpdateTeamPosetion(lastTeamDebug);

			}
			// Si es el primero que toca la pelota
			else if (value == null) 	// Para quitar el LastPlayerTouched
			{
				this.lastTeamDebug = -1;
				UpdateLastPlayerTouched (null);
			} else {
                UpdateLastPlayerTouched (value);
                this.onChangePosession ();

				lastTeamDebug = LastPlayerTouched.GetTeam();
				iaMan.UpdateTeamPosetion(lastTeamDebug);
			}

			// HasAuthorityOverBall is false outside multiplayer. In multiplayer, only the
			// authority client mirrors the toucher into NetworkSync by cube id and broadcasts code
			// 400. Players without a NetworkInfo child are not sent.
			if (value != null && HasAuthorityOverBall()) 
			{
				var net = value.GetComponentInChildren<NetworkInfo>();
				if(net)
				{
					int cube = net.GetCubeId();
					NetworkSync.instance.lastPlayerTouched = NetworkSync.instance.gamePlayers[cube];
					SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(400, NetworkGameFSM.LASTPLAYER + "_" + cube);
				}
			}
		}
	}

    private BallEffects ballEffects;

    /// <summary>
    /// Zero trail time clears both trails at once. ballEffects is assigned in Start, so this needs
    /// Start to have run.
    /// </summary>
    public void StopTrail()
    {
		trail.time = 0f;
		superShootTrail.time = 0f;
        ballEffects.superShootFx.SetActive(false);
    }

    #endregion
	private Vector3 initialPosition;

	public Vector3 InitialPosition {
		get { return initialPosition; }
	}

	private Quaternion initialRotation;

    public FiniteStateMachine<BallState> stateMachine;


	private float lobDrag;
	private float gravityCenter = 0f;

	public float GravityCenter
	{
		get { return gravityCenter; }
		set { gravityCenter = value; }
	}

    public void SetPosition(Vector3 v)
    {
        transform.position = v;
    }


	/// <summary>
	/// Enters the loose state, then returns to the spawn recorded in Start with no motion. The ball
	/// transform receives initialRotation, which Start read from the model.
	/// </summary>
	public void ResetPosition()
	{
		this.SetState<BallState_Loose>();
		this.SetPosition(initialPosition);
		this.SetVelocity(Vector3.zero);
		transform.rotation = initialRotation;
		rb.angularVelocity = Vector3.zero;
	}

	/// <summary>
	/// Freezes the ball as if grounded: trails and effect off, no linear or angular velocity, every
	/// net disabled and ground drag applied. Angular drag is left as it was, unlike in SetOnGround.
	/// </summary>
	public void StopBall()
	{
        StopTrail();
		SetVelocity(Vector3.zero);
		transform.rotation = initialRotation;
		rb.angularVelocity = Vector3.zero;
        this.onGround = true;
        NetOut();
        Rb.drag = this.dragOnGround;
	}

    public void NetOut()
    {
        // nc is filled in Start with every NetCloth in the scene.
        for (int i = 0; i < nc.Length; i++)
        {
            nc[i].Disable();
        }
    }
    public bool OnGround
    {
        get { return onGround; }
    }

	/// <summary>
	/// Runs before Start, so the state machine exists by the time Start enters the first state. It
	/// also installs the default possession-change handler.
	/// </summary>
	private void Awake()
	{
		ownCollider = GetComponent<Collider>();

        onChangePosession = new Action(OnChangePossesionIA);
		trail = GetComponent<TrailRenderer> ();

		rb = GetComponent<Rigidbody> ();

        stateMachine = new FiniteStateMachine<BallState>(this.gameObject);

		manager = GameObject.FindObjectOfType<SimpleGameManager>();
        iaMan = GameObject.FindObjectOfType<IAManager>();

    }

    public BallEffects BallEffects
    {
        get { return ballEffects; }
    }

    public System.Action onChangePosession;

	/// <summary>
	/// Records the scale, position and model rotation used by ResetPosition, StopBall and
	/// BallState.Leave, then enters BallState_OutOfBounds.
	/// </summary>
	private void Start()
	{
		this.initialYZoom = transform.localScale.y;
		this.initialPosition = transform.position;
		this.initialRotation = model.transform.rotation;
		this.SetState<BallState_OutOfBounds>();

        ballEffects = GameObject.FindObjectOfType<BallEffects>();
        nc = FindObjectsOfType<NetCloth>();
    }

    private void OnChangePossesionIA()
    {
        manager.ChangeTeamPosetion();
    }

    #region DEBUG
    /// <summary>
    /// Each drag setter pushes its value into the rigidbody only when the value matches the current
    /// phase. Otherwise it waits for the next SetOnGround or ground exit.
    /// </summary>
    [DebuggablePropertyFloat("[Ball]Ball Angular Drag On Air", 0, 50, .05f)]
    public float AngularDragOnAir
    {
        get { return angularDragOnAir; }
        set {
            angularDragOnAir = value;
            if (!onGround)
                rb.angularDrag = value;
        }
    }

    [DebuggablePropertyFloat("[Ball]Ball Drag On Air", 0, 50, .05f)]
    public float DragOnAir
    {
        get { return dragOnAir; }
        set {
            dragOnAir = value;
            if (!onGround)
                rb.drag = value;
        }
    }

    [DebuggablePropertyFloat("[Ball]Ball Angular Drag On Ground", 0, 50, .05f)]
    public float AngularDragOnGround
    {
        get { return angularDragOnGround; }
        set {
            angularDragOnGround = value;
            if (onGround)
                rb.angularDrag = value;
        }
    }

    [DebuggablePropertyFloat("[Ball]Ball Drag On Ground", 0, 50, .05f)]
    public float DragOnGround
    {
        get { return dragOnGround; }
        set {
            dragOnGround = value;
            if (onGround)
                rb.drag = value;
        }
    }

    #endregion
    /// <summary>
    /// The current state reacts first. Only non-Ground objects are stored, so ground contacts never
    /// replace the last obstacle in collideGO.
    /// </summary>
    private void OnCollisionEnter(Collision hit)
    {
        CurrentState.OnBallCollisionEnter(hit);

        if (hit.gameObject.CompareTag("Ground") == false) {
            collideGO =  hit.gameObject;
        }
    }

	public float groundRotation = 3f;

	/// <summary>
	/// Acts only on the first contact while airborne; calls made while onGround do nothing. A ball
	/// with no dribbler fires "ballbounce" with its vertical speed at impact.
	/// </summary>
	public void Bounce()
	{
		if (!onGround) {
            if (this.dribbler == null)
            {
                EventManager.TriggerEvent("ballbounce", EventManager.Instance.GetEventData(null, InputType.None, this.transform.position, null, "", this.rb.velocity.y, null));
            }
            var sqrDist = (rb.velocity.x * Vector3.right + rb.velocity.z * Vector3.forward).sqrMagnitude;

            // Above squared speed 200 (about 14.1 units/s), the horizontal part is scaled by
            // brakeOnGroundMultiplier and the vertical part is kept. Example: (12,-5,6) has
            // sqrMagnitude 205, and with 0.5 it becomes (6,-5,3).
            if (Rb.velocity.sqrMagnitude > 200f)
            {
                Rb.velocity = Rb.velocity.y * Vector3.up + brakeOnGroundMultiplier *
                    (rb.velocity.x * Vector3.right + Rb.velocity.z * Vector3.forward);
            }

            StopTrail();

            SetOnGround();

		}
	}

    /// <summary>
    /// Hides the super-shoot effect and switches both drags to the ground values. Leaving Ground in
    /// OnCollisionExit reverses this.
    /// </summary>
    public void SetOnGround()
    {
        onGround = true;
        ballEffects.superShootFx.SetActive(false);
        Rb.angularDrag = this.angularDragOnGround;
        Rb.drag = this.dragOnGround;
    }
    private void OnTriggerEnter(Collider col)
	{
        // A Net-layer trigger shortens active trails to 0.15 s, empties the shot update so the
        // custom downward force stops, and turns standard gravity back on. Other triggers go to
        // the current state and then to the manager's bounds check.
        if (col.gameObject.layer == LayerMask.NameToLayer("Net"))
        {
            if (trail.time > 0)
                trail.time = .15f;
            if (superShootTrail.time > 0)
                superShootTrail.time = .15f;
            onShootUpdate = delegate ()
            {
            };
            SetGravity(true);

        }
        else {
            this.CurrentState.OnBallTriggerEnter(col);
            manager.OnBoundsTrigger(col);
        }

	}

	[Range(0, -1f)]
	public float playerBounceMultiplier = -0.7f;

	/// <summary>
	/// Leaving Ground marks the ball airborne. Air drag is applied only when neither a shot nor a
	/// center is active, so the zero drag set by StartShooting is kept during a shot.
	/// </summary>
	private void OnCollisionExit(Collision other)
	{
        if (other.gameObject.CompareTag("Ground"))
        {
            onGround = false;

			if (!wasShoot && !wasCenter)
			{
				rb.angularDrag = angularDragOnAir;
				rb.drag = this.dragOnAir;
			}
        }
	}

    public BallState CurrentState
    {
        // Collision and trigger forwarding depends on this cast yielding a BallState.
        get { return (BallState)this.stateMachine.CurrentState; }
    }

    public BallState PreviousState
    {
        get { return (BallState)this.stateMachine.PreviousState; }

    }

	/// <summary>
	/// Moves the old toucher into b4LastPlayerTouched before storing the new one, null included.
	/// "ball recover" fires only when both exist and their teams differ.
	/// </summary>
	private void UpdateLastPlayerTouched(GamePlayer p)
	{
		this.b4LastPlayerTouched = this.lastPlayerTouched;

		if (this.lastPlayerTouched != null && p != null) {

            if (p.GetTeam() != this.lastPlayerTouched.GetTeam())
                EventManager.TriggerEvent("ball recover", EventManager.Instance.GetEventData(p, InputType.None, Vector3.zero, null, "", 0f, null));
        }
		this.lastPlayerTouched = p;


	}

	/// <summary>
	/// Records the toucher without the possession logic or "playertouch" event of the
	/// LastPlayerTouched setter. It sets defenseForced, which makes the setter's next differing
	/// touch count as a possession change whatever the team. Only the authority client in
	/// multiplayer broadcasts code 400.
	/// </summary>
	public void SetLastPlayerTouchOnly (GamePlayer player){
		
		this.UpdateLastPlayerTouched(player);
        manager.defenseForced = true;

		if(SimpleGameManager.Instance.isMultiplayer){
			if (HasAuthorityOverBall()) 
			{
				var net = player.GetComponentInChildren<NetworkInfo>();
				if(net)
				{
					int cube = net.GetCubeId();
					NetworkSync.instance.lastPlayerTouched = NetworkSync.instance.gamePlayers[cube];
					SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(400, NetworkGameFSM.LASTPLAYER + "_" + cube);
				}
			}
		}
	}

    public Rigidbody Rb
    {
        get { return this.rb; }
    }

    public void SetState<T>(FSMData data = null)
    {
        this.stateMachine.SetState<T>(data);
    }

	public float LobDrag
	{
		set { lobDrag = value; }
	}


    private bool shootingAllowed = true;

    bool waitingStealConfirmation;

    public bool ShootingAllowed
    {
        get { return shootingAllowed; }
    }

    public bool WaitingStealConfirmation
    {
        get { return waitingStealConfirmation; }
        set { waitingStealConfirmation = value; }
    }

    /// <summary>
    /// Blocks shooting for one second. A second call inside that second adds another Invoke, and
    /// the first one still re-enables shooting.
    /// </summary>
    public void DisableShooting()
    {
        shootingAllowed = false;
        Invoke("AllowShoot", 1f);
    }

    void AllowShoot()
    {
        shootingAllowed = true;
    }

	/// <summary>
	/// While standard gravity is on, this returns Physics.gravity.y. During a shot gravity is off,
	/// so the value comes from BallState_Loose.
	/// </summary>
	public float GetCurrentGravity(){
		return rb.useGravity ? Physics.gravity.y : ((BallState_Loose)stateMachine.GetState<BallState_Loose>()).CurrentGravityShoot;
	}

	public void SetNormal()
	{
		((BallState_Loose)stateMachine.GetState<BallState_Loose>()).SetNormal();

	}

	/// <summary>
	/// Predicts the position t seconds ahead. Vertical motion uses the closed form y + vy·t +
	/// ½g·t², and horizontal motion is stepped with currentDrag. Partial steps are dropped, so when
	/// t is under fixedDeltaTime the horizontal offset is zero.
	/// </summary>
	public Vector3 getPositionToTime(float t){
		Debug.Log("time " + t);
		Vector3 dragCalculation = CalculateDrag(rb.velocity, t);
        float xPos = transform.position.x + dragCalculation.x;
        float yPos = transform.position.y + rb.velocity.y * t + GetCurrentGravity() * 0.5f * (t * t);
        float zPos = transform.position.z + dragCalculation.z; 
        
		return (xPos * Vector3.right + yPos * Vector3.up + zPos * Vector3.forward);
	}

    /// <summary>
    /// Each fixed step multiplies horizontal velocity by (1 − currentDrag·fixedDeltaTime), the
    /// factor UpdateDrag uses, and adds the distance moved. Vertical speed is discarded. Example:
    /// vx 10, drag 1, step 0.02 and time 0.04 give 9.8·0.02 + 9.604·0.02 ≈ 0.388.
    /// </summary>
    private Vector3 CalculateDrag(Vector3 vel, float time) {
        int loops = Mathf.FloorToInt(time / Time.fixedDeltaTime);
        Vector3 move = Vector3.zero;
        for (int i = 0; i < loops; i++)
        {
            vel = (Vector3.right * vel.x + Vector3.forward * vel.z) * (1 - currentDrag * Time.fixedDeltaTime);
            move += vel * Time.fixedDeltaTime;
        }

        return move;
    }


    public void SetCenterDrag()
    {
        currentDrag = lobDrag;
    }

	public void SetNormalDrag()
	{
        currentDrag = 0;
	}

	/// <summary>
	/// Solves y0 + vy·t + ½g·t² = position. The result is -1 when the height is never reached or
	/// both roots are negative, and otherwise the larger root. Example: y0 10, vy 0, g -10 and
	/// target 0 give roots ±1.414, which have opposite signs, so the result is 1.414 s.
	/// </summary>
	public float GetTimeToPosition(float position){
		Debug.Log("GetTimeToPosition " + position);
		float a = GetCurrentGravity()*0.5f;
		float b = rb.velocity.y;
		float c = transform.position.y - position;
		float discriminant = (b*b)-(4*a*c);
		
		if (discriminant < 0){
			Debug.Log("negative root");
			return -1f;
		}

		float sqrtD = Mathf.Sqrt(discriminant);
		float t1 = (-b + sqrtD)/(2*a);
		float t2 = (-b - sqrtD)/(2*a);

		if (t1*t2 > 0){ // the same sign
			if (t1>0) {
				return t1>t2?t1:t2;
			}else return -1f;
		}else {
			return t1>t2?t1:t2;
		}
	}

	public void callFUPdate(){
	}
    #region Override Methods
	public System.Action onUpdate = ()=>{};
    /// <summary>
    /// Both delegates start empty, so invoking them never meets null. StartShooting installs the
    /// shot behaviour, and the net trigger and CheckShoot empty it again.
    /// </summary>
    public System.Action onShootUpdate = ()=>{};

    #endregion

    /// <summary>
    /// True only in multiplayer, when NetworkInfo's authority index equals this client's index plus
    /// one. For example, client 0 owns authority index 1.
    /// </summary>
    public bool HasAuthorityOverBall() 
	{
        bool has_authority = false;
        if (SimpleGameManager.Instance.isMultiplayer && networkInfo != null)
        {

            has_authority = networkInfo.GetAuthorityIndex() == SimpleGameManager.Instance.multiplayerApp.GetClientIndex() + 1;
        }
		return has_authority;
    }

    /// <summary>
    /// Replays a shot from vectors[0] velocity, [1] position and [2].x shot gravity, so the array
    /// needs at least three elements. It takes authority, enters the loose state with BoolData4 set
    /// and stops player following before placing the ball.
    /// </summary>
    public void ActivateShootAuthority(Vector3[] vectors)
    {
        Debug.Log("ball.Rb.velocity, ball.transform.position, Vector3.right * currentGravityShoot " + vectors[0] + " " + vectors[1] +" "+ vectors[2]);
        
        SimpleGameManager.Instance.multiplayerApp.context.TakeAuthorityOverObject(this.networkInfo);
        FSMData fsmdata = new FSMData();
        fsmdata.BoolData4 = true;
        this.SetState<BallState_Loose>(fsmdata);
        if (ballPlayerFollow != null)
            ballPlayerFollow.NullUpdate();
        transform.position = vectors[1];
        this.SetVelocity(vectors[0]);
        StartShooting(vectors[2].x);

    }
	public float lastShootSpeed;

	/// <summary>
	/// Turns standard gravity off and installs onShootUpdate. On each call it forces drag to zero,
	/// stores the horizontal squared speed in lastShootSpeed and applies currentGravityShoot as an
	/// upward acceleration. WasShoot stays set until CheckShoot clears it.
	/// </summary>
	public void StartShooting(float currentGravityShoot)
	{

		Rb.drag = 0f;
        SetGravity (false);

		onShootUpdate = delegate () {

			Rb.drag = 0f;


			lastShootSpeed = (rb.velocity.x * Vector3.right + rb.velocity.z * Vector3.forward).sqrMagnitude;
			Rb.AddForce(currentGravityShoot * Vector3.up, ForceMode.Acceleration);
			this.UpdateDrag(0f);

		};

        WasShoot = true;

		
	}

    /// <summary>
    /// Damps only horizontal velocity for one fixed step and keeps vertical speed. Example: drag 5
    /// and step 0.02 multiply x and z by 0.9.
    /// </summary>
    public void UpdateDrag(float drag)
    {
        Debug.Log($"{rb.velocity} {drag}");
        SetVelocity(Rb.velocity.y*Vector3.up + (Vector3.right * Rb.velocity.x + Vector3.forward * Rb.velocity.z) * (1 - drag*Time.fixedDeltaTime));
    }
    #region Acceleration

	/// <summary>
	/// Squash tuning read by BallState.FixedUpdate: squash starts above the squared-speed
	/// threshold, grows with the multiplier and is capped at the max compression.
	/// </summary>
	public float startSqrSpeedShotEffect = 600;
	public float increaseMultiplierShotEffect = 0.2f;
	public float maxCompresionShotEffect = 0.11f;

    #endregion

}
