/*
 * Drives one match player: it turns input into state changes on a per-player finite state machine,
 * spends and refills stamina, switches hit, tackle and block colliders, works out jump physics,
 * assigns team goals and scores teammates as pass targets. Init must run first: it builds the
 * mover and state machine, instantiates the model, finds the model's child colliders and sets
 * staminaUpdate. Team and index must be set before Init, because it looks up the shooting
 * reference tag and the roster entry from them. Every frame, Update runs the checkTouchBall
 * delegate. The Player*Input methods are polled by states and pick at most one action per call, in
 * a fixed priority order.
 */
using UnityEngine;
using System;
using DG.Tweening;

[System.Serializable]
public class GamePlayer : Human
{
    #region Debug

    public TextMesh debugText;
    #endregion

    #region PLAYER_SOLVER
    /// <summary>
    /// Chosen by SetPlayerSolver during Init: in multiplayer it depends on IsDummy, otherwise it is
    /// the single-player solver.
    /// </summary>
    public IPlayerSolver playerSolver;
    #endregion

    #region randomizer
    private int hair1;
    private int hair2;
    private int nose;
    private int skin;
    /// <summary>
    /// shirtnumber and playerName are copied from the home or away roster entry at index iidd in
    /// Init and NewInit.
    /// </summary>
    private int shirtnumber;

    private string playerName;
    #endregion

    #region COLLIDERS
    [Header("Colliders")]
    public GameObject tackleSlideCollider;
    public GameObject tackleCollider;
    public GameObject areaColliders;
    public GameObject damageColliders;
    public GameObject[] blockColliders;
    public Transform rightHand;
    /// <summary>
    /// Set by Init and NewInit through GetComponent&lt;BoxCollider&gt;.
    /// </summary>
    private Collider boxCollider;
    #endregion

    #region STAMINA
    private System.Action updateFunc;
    private System.Action fixedUpdateFunc;
    /// <summary>
    /// Init sets this to NormalUpdateBar, and UpdateRunningBar invokes it. Pointing it at
    /// PoweredUpdateBar keeps the meter pinned at 1. It stays null until Init runs.
    /// </summary>
    public System.Action staminaUpdate;
    #endregion

    #region FX
    /// <summary>
    /// Assigned in Start only when GetID() is above 0, so they stay null for other players and the
    /// Start/Stop FX methods check for that.
    /// </summary>
    private InstantiateTrail playerTrail;
    private InstantiateSuperTackleFx superTackleFx;
    #endregion

    #region IA DEFENSE (está en el otro lado)
    private bool isDefender = true;

    #endregion

    #region IA ATACK
    [Header("IA")]
    public float iaMultiplierPassOnCenterArea = 1;
    public float iaMultiplierPassOnShootArea = 1;
    public float iaMultiplierPassMarkFree = 1;
    public float iaMultiplierPassClose = 1;
    public float iaPassSqrMaxDistance = 1000;
    public float iaMultiplierPassForward = 1;
    #endregion

    #region IA Defense Tackle_Push
    [Header("IA Defense Tackle&Push")]
    [Range(0f, 20f)]
    public float iaDefenseSlideTackleDistance = 6f;
    [Range(0f, 10f)]
    public float iaDefenseShortAttackDistance = 2.5f;

    [Range(0f, 1f)]
    public float iaDefensePushOrTackle = 0.5f;
    #endregion

    #region RECIVE_PASS

    /// <summary>
    /// Passed as FloatData by RecibeBall when no follow-up action is given.
    /// </summary>
    public float receiveCut = 1f;
    public float iaMultiplierPassOnWin = 1;

    /// <summary>
    /// Runs on every Update. It does nothing until SetCannontTouchBall installs a check.
    /// </summary>
    System.Action checkTouchBall = () =>
    {
    };
    bool canTouchBall = true;
    #endregion



    #region collisions
    /// <summary>
    /// Derived in SetTeam as (t + 1) % 2.
    /// </summary>
    private int otherteam;
    private PlayerControlledIndicator controlledIndicator;

    #endregion

    #region FSM
    [UnityEngine.SerializeField]
    public FiniteStateMachine<GamePlayerState> stateMachine;
    #endregion

    #region shooting
    public Transform goalPointTransform;
    /// <summary>
    /// The goal position projected onto the ground plane (y = 0), set by SetTeamGoals.
    /// </summary>
    private Vector3 goalPoint;
    public Transform shootingBar;
    public GameObject shootingBarBackground;
    private Vector3 initialAtkPosition;
    /// <summary>
    /// Captured in Start and restored by Reset.
    /// </summary>
    private Quaternion initialRotation;
    /// <summary>
    /// Found in Init by the tag "shootingreference" followed by the team number.
    /// </summary>
    private Transform debugShooting;

    #endregion

    private bool canBeStealedInDribbling = true;

    #region jumping
    /// <summary>
    /// Both are computed in Init and NewInit from maxJumpStrength, playerHeight and the physics
    /// gravity.
    /// </summary>
    private float timeToMaxJump;
    private float maxJumpHeight;
    #endregion

    #region States

    /// <summary>
    /// Cleared whenever enableBlockColliders turns the block colliders on.
    /// </summary>
    private bool ballTouched;
    private Animator animator;
    private bool isDummy;
    private DisableColliderOnDribbling feetCollider;
    /// <summary>
    /// Kept in [0, 1] by the clamps in the update methods. The Try* methods subtract a cost only
    /// when the meter is strictly above it, so the value stays positive.
    /// </summary>
    private float staminaMeter = 1;

    #endregion

    #region IA_OFFSET
    /// <summary>
    /// These defaults hold until LoadDificulty overwrites them for easy, medium or hard.
    /// </summary>
    private float maxShootStr = 1;
    private float iaOffset = 9.5f;
    private bool iaDirectPass = true;
    private bool iaChoosePassByRoulette = true;
    public float kickDistance = 0.6f;
    public float recibeMultiplier = 0.1f;

    /// <summary>
    /// +1 for team 0 and -1 otherwise. Multiplying an x coordinate by it makes "forward" positive
    /// for either team.
    /// </summary>
    private int courtSide = 1;

    #endregion

    private int _team = 1;

    public float receiveTimeOffset = 0.8f;

    public bool IsDefender
    {
        get { return isDefender; }
        set { isDefender = value; }
    }
    public string PlayerName { get { return playerName; } }
    public int Shirtnumber { get { return shirtnumber; } }

    /// <summary>
    /// Clears the mover's tired flag directly rather than going through CheckTired.
    /// </summary>
    public void RefillEnergy()
    {
        staminaMeter = 1;
        Mover.SetTired(false);
    }

    public bool CanTouchBall
    {
        get { return canTouchBall; }
    }

    /// <summary>
    /// Blocks touching until a different player becomes the ball's last toucher. The installed
    /// check runs every Update. Once it sees another toucher, it re-enables touching and swaps
    /// itself back to a no-op, so it fires only once. While this player stays the last toucher,
    /// touching stays blocked.
    /// </summary>
    public void SetCannontTouchBall()
    {
        this.canTouchBall = false;
        checkTouchBall = () =>
        {
            if (manager.Ball.LastPlayerTouched != this)
            {
                canTouchBall = true;
                checkTouchBall = () => { };
            }
        };
    }


    public float StaminaMeter { get { return staminaMeter; } }

    private Vector3 initialDefPosition = Vector3.right;

    /// <summary>
    /// Acts only when the player is less than one unit above manager.gamePlayerY. It snaps y to
    /// that height, turns gravity off (which freezes Y) and keeps a tenth of the horizontal speed;
    /// for example, velocity (5, 3, 2) becomes (0.5, 0, 0.2).
    /// </summary>
    public void AddToGround()
    {
        if (transform.position.y < manager.gamePlayerY + 1)
        {
            SetGravity(false);
            transform.position = transform.position.x * Vector3.right + transform.position.z * Vector3.forward +
                Vector3.up * manager.gamePlayerY;

            Rb.velocity *= 0.1f;
            Rb.velocity = Rb.velocity.x * Vector3.right + Rb.velocity.z * Vector3.forward;

        }
    }

    public float MaxShootStr
    {
        get
        {
            return maxShootStr;
        }
    }

    public float IaOffset
    {
        get
        {
            return iaOffset;
        }

    }

    public bool IaDirectPass { get { return iaDirectPass; } }
    public bool IaChoosePassByRoulette { get { return iaChoosePassByRoulette; } }

    public int CourtSide
    {
        get { return courtSide; }
        set { courtSide = value; }
    }

    public Collider BoxCollider { get { return boxCollider; } }
    [DebuggableFloat("[PLAYER]Max Jump Strength", 0f, 300f, 0.5f)]
    public float maxJumpStrength = 5f;
    [DebuggableFloat("[PLAYER]Player Height", 0f, 300f, 0.5f)]
    public float playerHeight = 2f;
    [DebuggableFloat("[Disparos]SqrDistance to start kicking", 0f, 300f, 0.5f)]
    public float maxLooseKickingDistance = 60f;
    public float ballSpeedResistance = 60f;
    public float ballSpeedControl = 600f;
    public float ballDistanceControl = 180f;

    public bool allowWalkSteal = true;

    public void enableTackleCollider(bool b)
    {
        tackleCollider.SetActive(b);
    }
    /// <summary>
    /// The damage colliders are switched the opposite way, so a sliding player cannot receive
    /// damage hits while the slide collider is live.
    /// </summary>
    public void enableSlideTackleCollider(bool b)
    {
        tackleSlideCollider.SetActive(b);
        damageColliders.SetActive(!b);
    }


    /// <summary>
    /// Puts the player into a "standup" wait. When the wait finishes, its action returns an
    /// AI-driven player to Auto and a human-driven one to PlayerControlled. Area colliders are
    /// disabled first, so the player cannot pick up the ball while down.
    /// </summary>
    public void GetHit(string animationName = "getting Hit")
    {
        enableAreaColliders(false);
        FSMData dat = new FSMData();
        dat.StringData = "standup";
        dat.BoolData = true;
        dat.BoolData2 = false;
        dat.ActionData = () =>
        {
            if (playerInput is Input_AI)
            {
                SetState<GamePlayerState_Auto>();
            }
            else
            {
                SetState<GamePlayerState_PlayerControlled>();
            }
        };

        Mover.SetRunning(false);
        AnimationDemo.ForceAnimation(animationName);
        SetState<GamePlayerState_WaitAnimation>(dat);
        Rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// Enabling while this player is the dribbler does not activate the areas. Instead, the ball's
    /// collider is replayed into the current state's trigger handler. In every other case, HasBall
    /// is cleared, the areas are set to b and the feet collider is re-enabled.
    /// </summary>
    public void enableAreaColliders(bool b)
    {
        if (b && manager.Ball.Dribbler != null && manager.Ball.Dribbler == this)
        {
            CurrentState.OnPlayerTriggerEnter(manager.Ball.GetComponent<Collider>());
        }
        else
        {
            AnimationDemo.Animator.SetBool("HasBall", false);
            areaColliders.SetActive(b);
            FeetCollider.EnableCollider();
        }
    }

    public override State GetCurrentState()
    {
        return CurrentState;
    }
    /// <summary>
    /// Damage colliders are turned on whatever b is. Only the block colliders follow the flag.
    /// </summary>
    public void enableBlockColliders(bool b)
    {
        if (b) ballTouched = false;
        damageColliders.SetActive(true);
        foreach (GameObject c in blockColliders)
        {
            c.SetActive(b);
        }
    }



    /// <summary>
    /// Restores input-driven movement, default movement and animation methods (index 0), and facing
    /// along the direction of movement.
    /// </summary>
    internal void ResetMover()
    {
        Mover.MoveFunction = Mover.InputMove;
        AnimationDemo.ResetAnimationStates();
        Mover.SetMovementMethod(0);
        Mover.SetAnimationMethod(0);
        Mover.SetFacingMovDirection();
    }

    /// <summary>
    /// Charges as though the player were neither running nor jogging. It neither reports to the bar
    /// nor rechecks tiredness.
    /// </summary>
    public void RechargeStamina()
    {
        staminaMeter = Mathf.Clamp(staminaMeter + UpdateStamina(false, false), 0, 1);
    }

    public void PoweredUpdateBar()
    {
        staminaMeter = 1;
        manager.UpdateRunningBar(_team, staminaMeter, playerInput.GetId());

    }

    /// <summary>
    /// The stamina delta depends on whether the mover is running or jogging. The result is clamped
    /// to [0, 1], reported to the manager's bar for this team and input, and then the tired flag is
    /// refreshed.
    /// </summary>
    public void NormalUpdateBar()
    {
        staminaMeter = Mathf.Clamp(staminaMeter + UpdateStamina(this.Mover.IsRunning, this.Mover.IsJogging), 0, 1);
        manager.UpdateRunningBar(_team, staminaMeter, playerInput.GetId());
        CheckTired();
    }

    /// <summary>
    /// The threshold is inclusive: 0.1 counts as tired, 0.11 does not.
    /// </summary>
    public bool CheckTired()
    {
        bool b = staminaMeter <= 0.1f;
        Mover.SetTired(b);
        return b;
    }

    public void UpdateRunningBar()
    {
        staminaUpdate();
    }

    /// <summary>
    /// The ball's velocity is stored for the Hit state before it is reversed, so the state sees the
    /// incoming direction; for example, (10, 0, -4) is passed in and the ball leaves with (-10, 0,
    /// 4).
    /// </summary>
    public void GetHitByBall(string where = "")
    {
        FSMData dat = new FSMData();
        dat.Vector3Data = manager.Ball.Rb.velocity;
        dat.StringData = where;
        enableAreaColliders(false);
        SetState<GamePlayerState_Hit>(dat);
        manager.Ball.Rb.velocity *= -1;
    }

    /// <summary>
    /// The comparison is strict. With a meter equal to the cost, the push fails and the "Cannot"
    /// animation plays with no blend.
    /// </summary>
    public void TryToPushHit()
    {
        if (staminaMeter > pushHitStamina)
        {
            staminaMeter -= pushHitStamina;
            SetState<GamePlayerState_TryToHit>();

        }
        else
        {
            AnimationDemo.Animator.CrossFade("Cannot", 0f);
        }
    }

    public void TryToDodge()
    {
        if (staminaMeter > dodgeStamina)
        {
            staminaMeter -= dodgeStamina;
            SetState<GamePlayerState_Dodge>();

        }
        else
        {
            AnimationDemo.Animator.CrossFade("Cannot", 0f);
        }
    }
    /// <summary>
    /// The air dodge is gated on its own cost, the same way as the ground dodge above.
    /// </summary>
    public void TryToDodgeAir()
    {
        if (staminaMeter > dodgeAirStamina)
        {
            staminaMeter -= dodgeAirStamina;
            SetState<GamePlayerState_DodgeAir>();

        }
        else
        {
            AnimationDemo.Animator.CrossFade("Cannot", 0f);
        }
    }

    public override GameInput PlayerInput
    {
        get
        {
            return playerInput;
        }
    }
    void Update()
    {
        checkTouchBall();
    }


    /// <summary>
    /// Drops y to 0, not to manager.gamePlayerY.
    /// </summary>
    internal void AdjustPosition()
    {
        transform.position = transform.position.x * Vector3.right + transform.position.z * Vector3.forward;
    }

    public int OtherTeam { get { return otherteam; } }

    public int GetTeam()
    {
        return _team;
    }

    /// <summary>
    /// For t = 0, otherteam is 1 and courtSide is +1; for t = 1, otherteam is 0 and courtSide is
    /// -1. client picks which of the objects found with the goal tag is used.
    /// </summary>
    public void SetTeam(int t, int client = 0, bool setTeamGoals = true)
    {
        _team = t;
        otherteam = (t + 1) % 2;
        if (t == 0)
            courtSide = 1;
        else
            courtSide = -1;

        if (setTeamGoals)
            SetTeamGoals(t, client);

    }

    /// <summary>
    /// Assigns the opposite team's goal with client 0. otherteam and courtSide are left unchanged.
    /// </summary>
    public void SetTeamCrossed(int t)
    {
        _team = t;
        int other;
        if (t == 0)
            other = 1;
        else
            other = 0;
        SetTeamGoals(other);
    }

    /// <summary>
    /// Team 0 aims at the object tagged "rightgoal", and any other team at "leftgoal".
    /// </summary>
    public void SetTeamGoals(int t, int client = 0)
    {
        if (t == 0)
            goalPointTransform = GameObject.FindGameObjectsWithTag("rightgoal")[client].transform;
        else
        {
            goalPointTransform = GameObject.FindGameObjectsWithTag("leftgoal")[client].transform;
        }
        goalPoint = goalPointTransform.position.x * Vector3.right + goalPointTransform.position.z * Vector3.forward;
    }

    public void OnSwitchInput(bool dontGoAuto = false, bool force = false)
    {
        if (PlayerInput.GetButtonDown("L1"))
            manager.SwitchPlayer(this, dontGoAuto, force);
    }

    /// <summary>
    /// Only the first pressed button in this order acts: pass, deep pass (not while grabbing),
    /// shot, lob, jump. Jump gives an air dodge when not running and a ground dodge when running.
    /// Run input is read only when none of these buttons was pressed.
    /// </summary>
    internal void PlayerDribbleInput(bool isGrabbing = false)
    {
        if (PlayerInput.GetButtonDown("pass"))
            SetState<GamePlayerState_Passing>(new FSMData("pass"));
        else if (PlayerInput.GetButtonDown("deeppass") && !isGrabbing)
        {
            FSMData d = new FSMData("deeppass");
            SetState<GamePlayerState_DeepPass>(d);

        }
        else if (PlayerInput.GetButtonDown("shot"))
            SetState<GamePlayerState_Shooting>(new FSMData("shot"));
        else if (PlayerInput.GetButtonDown("lob"))
            SetState<GamePlayerState_Lobbing>(new FSMData("lob"));

        else if (PlayerInput.GetButtonDown("jump"))
        {
            if (!Mover.IsRunning)
                TryToDodgeAir();
            else
                TryToDodge();

        }
        else
            PlayerRunInput();
    }

    /// <summary>
    /// Same priority as PlayerDribbleInput, without the deep pass and shot options.
    /// </summary>
    internal void PlayerDribbleTutorialInput(bool isGrabbing = false)
    {
        if (PlayerInput.GetButtonDown("pass"))
            SetState<GamePlayerState_Passing>(new FSMData("pass"));

        else if (PlayerInput.GetButtonDown("lob"))
            SetState<GamePlayerState_Lobbing>(new FSMData("lob"));

        else if (PlayerInput.GetButtonDown("jump"))
        {
            if (!Mover.IsRunning)
                TryToDodgeAir();
            else
                TryToDodge();

        }
        else
            PlayerRunInput();
    }


    internal void Rest()
    {
        SetState<GamePlayerState_Iddle>(null);
    }

    /// <summary>
    /// Each branch stops the body before changing state. The deep pass goes into the Passing state
    /// under the "solvepass" key. Unlike the field-player version, nothing falls back to run input.
    /// </summary>
    internal void GoalkeeperDribbleInput(bool isGrabbing)
    {
        if (PlayerInput.GetButtonDown("deeppass") & !isGrabbing)
        {
            FSMData dat = new FSMData("solvepass");
            dat.StringData2 = "Goalkeeper Pass";
            rb.velocity = Vector3.zero;
            SetState<GamePlayerState_Passing>(dat);

        }
        else if (PlayerInput.GetButtonDown("pass"))
        {
            FSMData dat = new FSMData("pass");
            dat.StringData2 = "Goalkeeper Pass";
            rb.velocity = Vector3.zero;
            SetState<GamePlayerState_Passing>(dat);

        }
        else if (PlayerInput.GetButtonDown("shot"))
        {
            FSMData dat = new FSMData("shot");
            dat.StringData2 = "Goalkeeper Placing Ball";
            rb.velocity = Vector3.zero;
            SetState<GamePlayerState_Shooting>(dat);
        }
        else if (PlayerInput.GetButtonDown("lob"))
        {
            FSMData dat = new FSMData("lob");
            dat.StringData2 = "Goalkeeper Placing Ball";
            rb.velocity = Vector3.zero;
            SetState<GamePlayerState_Lobbing>(dat);
        }
    }

    public void PlayerRunInput()
    {
        if (PlayerInput.GetButton("run"))
        {
            Mover.SetRunning(true);
            AnimationDemo.setRunning(true);
        }
        else
        {
            Mover.SetRunning(false);
            AnimationDemo.setRunning(false);

        }
    }

    /// <summary>
    /// Acts only while falling (negative y velocity). Horizontal speed is scaled by
    /// manager.playerBrakeOnLand: with 0.5, (4, 0, 2) becomes (2, 0, 1). The "standup" wait then
    /// always ends in Auto, whether the input is AI or human.
    /// </summary>
    public void OnGroundTouch()
    {
        if (Rb.velocity.y < 0)
        {
            if (Rb.useGravity)
            {
                SetGravity(false);
                transform.position = transform.position.x * Vector3.right + transform.position.z * Vector3.forward;
                Rb.velocity = Rb.velocity.x * Vector3.right + Rb.velocity.z * Vector3.forward;
            }
            AnimationDemo.Animator.CrossFade("Jump Land", 0.5f);
            EventManager.TriggerEvent("land", EventManager.Instance.GetEventData(this, 0, Vector3.zero));
            transform.position = transform.position.x * Vector3.right + transform.position.z * Vector3.forward;
            Vector3 velProy = Rb.velocity.x * Vector3.right + Rb.velocity.z * Vector3.forward;
            Rb.velocity = velProy.normalized * velProy.magnitude * manager.playerBrakeOnLand;
            FSMData fsm = new FSMData();
            fsm.StringData = "standup";
            fsm.ActionData = () =>
              {
                  SetState<GamePlayerState_Auto>();
              };
            SetState<GamePlayerState_WaitAnimation>(fsm);
        }
    }

    /// <summary>
    /// The gkrush check is separate from the chain below. It sends the team's player at index 0 to
    /// chase the dribbler, tagged with this input's id + 1, but only if that player is not already
    /// chasing and its state allows a switch. A tackle, push or steal pressed in the same frame
    /// still acts.
    /// </summary>
    internal void OnNotTeamPossession()
    {
        if (CurrentState == null)
            return;

        if (PlayerInput.GetButtonDown("gkrush") && manager.players[GetTeam()][0] != null &&
            !(manager.players[GetTeam()][0].CurrentState is GamePlayerState_Chase)
            && manager.players[GetTeam()][0].CurrentState.CanBeSwitchTo())
        {
            var data = new FSMData();
            data.GamePlayerData = manager.Ball.Dribbler;
            data.IntData = playerInput.GetId() + 1;
            data.BoolData = true;
            manager.players[GetTeam()][0].SetState<GamePlayerState_Chase>(data);
        }

        if (PlayerInput.GetButtonDown("tackle"))
        {

            Debug.Log("circle button");
            SetState<GamePlayerState_SlideTackling>();
        }
        else if (PlayerInput.GetButtonDown("push"))
            TryToPushHit();
        else if (PlayerInput.GetButtonDown("steal"))
            SetState<GamePlayerState_Tackle>();
        else
            PlayerRunInput();
    }



    /// <summary>
    /// Adds up four weighted terms. Free marking: 2 minus the number of opponents within
    /// markedSqrDist, floored at 0. Forward progress along courtSide, counted only when the
    /// receiver is unmarked. Area bonuses. Closeness: (iaPassSqrMaxDistance - sqrDist) /
    /// iaPassSqrMaxDistance, floored at 0. With all weights at 1 and a maximum of 1000, an unmarked
    /// receiver 5 units ahead, outside the areas and 10 units away, scores 2 + 5 + 0 + 0.9 = 7.9.
    /// </summary>
    public float GetPlayerScoreToPassBall(float markedSqrDist, GamePlayer passPlayer)
    {
        float score = 0;
        if (passPlayer == this)
            return 0;
        int marked = 0;
        foreach (GamePlayer player in manager.GetPlayers((GetTeam() + 1) % 2))
        {

            // Both sides of the comparison are squared distances, so markedSqrDist must be passed
            // squared.
            if ((player.transform.position - passPlayer.transform.position).sqrMagnitude < markedSqrDist)
            {
                marked += 1;
            }
        }

        float calc = 2 - marked;
        if (calc < 0)
            calc = 0;
        calc = calc * iaMultiplierPassMarkFree;
        score += calc;

        if (marked == 0)
        {
            if (transform.position.x * courtSide < passPlayer.transform.position.x * courtSide)
            {
                float temp = passPlayer.transform.position.x * courtSide - transform.position.x * courtSide;
                temp *= iaMultiplierPassForward;
                score += temp;
            }
        }

        // A receiver in the shooting area earns both area weights. Only when that test fails is
        // the call with the extra true flag tried, and it adds just the center weight.
        if (manager.IsOnArea(passPlayer.transform.position, GetTeam() == 0))
        {
            score += iaMultiplierPassOnShootArea;
            score += iaMultiplierPassOnCenterArea;
        }
        else if (manager.IsOnArea(passPlayer.transform.position, GetTeam() == 0, true))
        {
            score += iaMultiplierPassOnCenterArea;

        }

        float sqrDist = (passPlayer.transform.position - transform.position).sqrMagnitude;
        calc = iaPassSqrMaxDistance - sqrDist;

        if (calc < 0)
            calc = 0;
        float closeMultiplier = (calc / iaPassSqrMaxDistance) * iaMultiplierPassClose;
        score += closeMultiplier;

        return score;
    }

    /// <summary>
    /// True when the sign of (player x - ball x) matches courtSide. For courtSide +1, a player at x
    /// = 5 with the ball at x = 3 gives true. Equal x gives false for +1 and true for -1.
    /// </summary>
    public bool IsBeforeBall()
    {
        return ((transform.position.x - manager.Ball.transform.position.x > 0) == (CourtSide > 0));
    }

    /// <summary>
    /// Rotation is always frozen. With gravity off, Y is also frozen, which keeps the player on the
    /// ground plane.
    /// </summary>
    public void SetGravity(bool b)
    {
        if (b)
        {
            rb.constraints = RigidbodyConstraints.FreezeRotation;
        }
        else
        {
            rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
        }
        Rb.useGravity = b;
    }

    public void LooseBall()
    {
        Debug.Log("GamePlayerState_LooseBall");
    }
    /// <summary>
    /// Searches direct children only.
    /// </summary>
    public void HideTeamColor()
    {
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            Transform child = this.gameObject.transform.GetChild(i);
            if (child.gameObject.name == "team color")
                child.gameObject.SetActive(false);
        }
    }

    public void UpdateBar(float barPercent)
    {
        // The width shrinks as the percent grows: 0 gives 33, 0.25 gives 24.75, 1 gives 0. Height
        // stays at 15 and depth at 1.
        shootingBar.localScale = Vector3.right * (1f - Mathf.Clamp(barPercent, 0, 1)) * 33f + Vector3.up * 15f + Vector3.forward;
    }

    /// <summary>
    /// Hands the ball to this player in the dribbling state, clears locomotion flags and notifies
    /// the manager. Then it either skips straight to dribbling or waits on the "receive" animation,
    /// followed by nextAction or GoDribbling.
    /// </summary>
    internal void RecibeBall(System.Action nextAction = null, bool canCancel = true, bool moving = false)
    {
        manager.Ball.SetState<BallState_Dribbling>(new FSMData((MonoBehaviour)this));

        FSMData data = new FSMData();
        AnimationDemo.Animator.SetBool("Walking", false);
        AnimationDemo.Animator.SetBool("Jogging", false);
        AnimationDemo.Animator.SetBool("Running", false);
        manager.OnPlayerReceiveBall(this);
        // Shortcut for players whose index is not 0: if the squared speed is above 0.5 and the
        // velocity is within about 60° of facing (dot above 0.5), with no follow-up action and
        // canceling allowed, the receive animation is skipped.
        if (iidd != 0)
        {
            if (rb.velocity.sqrMagnitude > 0.5f)
            {
                if (Vector3.Dot(rb.velocity.normalized, FacingDirection.normalized) > 0.5f && nextAction == null && canCancel)
                {
                    GoDribbling();
                    return;
                }
            }
        }
        if (nextAction == null)
        {
            data.ActionData = GoDribbling;
            data.FloatData = receiveCut;
        }
        else
        {
            // A follow-up action keeps the ball attached to the model during the wait.
            manager.Ball.ballPlayerFollow.SetNewPlayer(modelTransform.transform, true);
            manager.Ball.ballPlayerFollow.InitiateBallFollow();
            data.ActionData = nextAction;
            data.FloatData = 0;
        }

        data.StringData = "receive";
        // Whichever branch ran, FloatData ends as a tenth of the current base-layer state length;
        // for example, a 1.2 s clip gives 0.12.
        data.FloatData = AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).length * 0.1f;
        if (!moving)
            rb.velocity = Vector3.zero;

        data.BoolData = false;
        data.BoolData2 = true && canCancel;
        data.BoolData3 = moving;
        SetState<GamePlayerState_WaitAnimation>(data);
    }

    public int Iidd { get { return iidd; } }

    public Vector3 InitialDefPosition { get { return initialDefPosition; } set { initialDefPosition = value; } }

    public Vector3 InitialAtkPosition { get { return initialAtkPosition; } set { initialAtkPosition = value; } }

    private void GoDribbling()
    {
        SetState<GamePlayerState_Dribbling>(null);
    }

    public Transform GetDebugShooting()
    {
        return debugShooting;
    }

    public float GetTimeToMaxJump()
    {
        return timeToMaxJump;
    }

    public Vector3 getGoalPoint()
    {
        return goalPoint;
    }

    public float GetMaxJumpHeight()
    {
        return maxJumpHeight;
    }


    public bool BallTouched { get { return ballTouched; } set { ballTouched = value; } }
    public Animator Animator
    {
        get
        {
            return animator;
        }
    }

    public override void Init(SimpleGameManager manager)
    {
        Init(manager, false);
    }

    public bool IsDummy { get { return isDummy; } }
    /// <summary>
    /// The order matters. The state machine and solver come first. The model's colliders must be
    /// found before base.Init. enableBlockColliders needs blockColliders populated, whether from
    /// the index-0 lookup or from the inspector.
    /// </summary>
    public void Init(SimpleGameManager manager, bool isDummyPlayer = false)
    {
        this.manager = manager;


        rb = GetComponent<Rigidbody>();

        Mover = new GamePlayerMover(this);
        isDummy = isDummyPlayer;

        stateMachine = new FiniteStateMachine<GamePlayerState>(gameObject);
        // Dummy players get their state directly on the machine, because SetState ignores dummies.
        if (isDummy) stateMachine.SetState<GamePlayerNetworkState_Direct>();
        else stateMachine.SetState<GamePlayerState_Iddle>();

        SetPlayerSolver();

        if (TPose != null)
        {

            GameObject model = Instantiate(TPose);
            animator = model.GetComponent<Animator>();
            if (networkInfo != null)
            {
                networkInfo.smoothed = model;
            }

            model.transform.parent = transform;
            
            feetCollider = model.transform.GetComponentInChildren<DisableColliderOnDribbling>();
            FeetCollider.Init();


            modelTransform = model.transform;
            // Keeps the model's x and z and sets its height to manager.modelYOffset.
            modelTransform.position = modelTransform.position.x * Vector3.right +
                modelTransform.position.z * Vector3.forward + Vector3.up * manager.modelYOffset;

            tackleSlideCollider = model.transform.Find("TackleSlideCollider").gameObject;
            tackleSlideCollider.SetActive(false);
            GamePlayerCollider detect = tackleSlideCollider.GetComponent<GamePlayerCollider>();
            detect.player = this;

            tackleCollider = model.transform.Find("TackleCollider").gameObject;
            tackleCollider.SetActive(false);
            detect = tackleCollider.GetComponent<GamePlayerCollider>();
            detect.player = this;

            areaColliders = model.transform.Find("Areas").gameObject;
            damageColliders = model.transform.Find("ReceiveDamage").gameObject;

            detect = damageColliders.GetComponent<GamePlayerCollider>();
            detect.player = this;

            rightHand = GameObjectUtils.FindChild(model, "colliderManoDer").transform;

            if (iidd == 0)
            {
                // Block colliders are gathered only for index 0. The slots are filled out of path
                // order: slot 0 is the right lower leg and slot 5 the left lower leg.
                blockColliders = new GameObject[6];

                blockColliders[1] = model.transform.Find("mixamorig:Hips/mixamorig:LeftUpLeg/BlockLegsLeft").gameObject;
                blockColliders[2] = model.transform.Find("mixamorig:Hips/mixamorig:RightUpLeg/BlockLegsRight").gameObject;
                blockColliders[3] = model.transform.Find("mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:LeftShoulder/mixamorig:LeftArm/mixamorig:LeftForeArm/mixamorig:LeftHand/BlockingArmLeft").gameObject;
                blockColliders[4] = model.transform.Find("mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/BlockingArmRight").gameObject;

                blockColliders[5] = model.transform.Find("mixamorig:Hips/mixamorig:LeftUpLeg/mixamorig:LeftLeg/BlockLegsLeft").gameObject;
                blockColliders[0] = model.transform.Find("mixamorig:Hips/mixamorig:RightUpLeg/mixamorig:RightLeg/BlockLegsRight").gameObject;
            }

            if (isDummyPlayer)
            {
                areaColliders.gameObject.SetActive(false);
            }

        }

        base.Init(manager);


        staminaUpdate = NormalUpdateBar;
        shootingBarBackground.SetActive(false);

        boxCollider = GetComponent<BoxCollider>();

        Rb.velocity = Vector3.zero;
        Rb.angularVelocity = Vector3.zero;

        controlledIndicator = GetComponentInChildren<PlayerControlledIndicator>(true);
       
        // Time to the apex is v0 / g. With strength 5 and gravity -9.81, that gives about 0.51 s,
        // an apex rise of about 1.27 and, with playerHeight 2, a maxJumpHeight of about 3.27.
        timeToMaxJump = -maxJumpStrength / Physics.gravity.y;
        maxJumpHeight = CalculateMaxJumpHeight() + playerHeight;
        enableBlockColliders(false);
        int team = GetTeam();

        debugShooting = GameObject.FindWithTag("shootingreference" + GetTeam().ToString()).transform;
        // Team 0 reads the home roster and any other team the away roster, at index iidd.
        ScriptableCountry.Jugador j = _team == 0 ?
            Singleton<matchData>.Instance.homeTeam.country.jugador[iidd] : Singleton<matchData>.Instance.awayTeam.country.jugador[iidd];

        playerName = j.name;
        shirtnumber = j.numeroCamiseta;

    }

    public bool HasAnimDemo() { return AnimationDemo != null; }

    /// <summary>
    /// Re-runs the physics, jump and name setup from Init without rebuilding the state machine,
    /// mover or model.
    /// </summary>
    public void NewInit()
    {
        shootingBarBackground.SetActive(false);

        boxCollider = GetComponent<BoxCollider>();
        rb = GetComponent<Rigidbody>();

        Rb.velocity = Vector3.zero;
        Rb.angularVelocity = Vector3.zero;

        //calculos para el salto, calcula respecto a los valores del jugador
        timeToMaxJump = -maxJumpStrength / Physics.gravity.y;
        maxJumpHeight = CalculateMaxJumpHeight() + playerHeight;

        enableBlockColliders(false);

        int team = GetTeam();

        ScriptableCountry.Jugador j = _team == 0 ?
            Singleton<matchData>.Instance.homeTeam.country.jugador[iidd] : Singleton<matchData>.Instance.awayTeam.country.jugador[iidd];
        playerName = j.name;
        shirtnumber = j.numeroCamiseta;
    }




    protected override void Awake()
    {
        base.Awake();
    }

    public DisableColliderOnDribbling FeetCollider
    {
        get
        {
            return feetCollider;
        }
    }

    /// <summary>
    /// Flattens y to 0 and records the rotation that Reset restores. If no trail component exists,
    /// it returns early and superTackleFx stays null.
    /// </summary>
    void Start()
    {
        rb = this.transform.GetComponent<Rigidbody>();
        transform.position = transform.position.x * Vector3.right + transform.position.z * Vector3.forward;
        initialRotation = transform.rotation;
        if (GetID() > 0)
        {
            playerTrail = GetComponentInChildren<InstantiateTrail>();
            if (playerTrail == null)
                return;
            playerTrail.InstantiatePlayerTrail(this);
            playerTrail.StopTrail();

            superTackleFx = GetComponentInChildren<InstantiateSuperTackleFx>();
            superTackleFx.InstantiateEffect();


        }
    }

    /// <summary>
    /// Does nothing when Start found no trail, like the stop method.
    /// </summary>
    public void StartPlayerTrail()
    {
        if (GetID() > 0 && playerTrail != null)
        {
            playerTrail.EnableTrail();
        }
    }

    public void StopPlayerTrail()
    {
        if (GetID() > 0 && playerTrail != null)
        {
            playerTrail.StopTrailSmooth();
        }
    }

    public void StartSuperTackleFx()
    {
        if (GetID() > 0 && superTackleFx != null)
        {
            superTackleFx.StartEffect();
        }
    }

    public void StopSuperTackleFx()
    {
        if (GetID() > 0 && superTackleFx != null)
        {
            superTackleFx.StopEffect();
        }
    }

    public void CheckControls()
    {
        var controls = Vector3.right * PlayerInput.GetAxis("Move Horizontal") + Vector3.forward * PlayerInput.GetAxis("Move Vertical");
    }
    /// <summary>
    /// Returns the squared length: a full diagonal tilt of (1, 1) gives 2, not 1.
    /// </summary>
    public float GetControlsMagnitude()
    {
        return (Vector3.right * PlayerInput.GetAxis("Move Horizontal") + Vector3.forward * PlayerInput.GetAxis("Move Vertical")).sqrMagnitude;

    }

    public Vector3 GetControlsVec()
    {

        return (Vector3.right * PlayerInput.GetAxis("Move Horizontal") + Vector3.forward * PlayerInput.GetAxis("Move Vertical"));

    }

    /// <summary>
    /// Returns the machine's stored instance of T, cast to GamePlayerState.
    /// </summary>
    public GamePlayerState GetState<T>() where T : State
    {
        if (stateMachine == null)
            return null;
        return (GamePlayerState)stateMachine.GetState<T>();
    }

    public GamePlayerState CurrentState
    {
        get
        {
            if (stateMachine == null)
                return null;
            return (GamePlayerState)stateMachine.CurrentState;
        }
    }

    public GamePlayerState PreviousState
    {
        get
        {
            if (stateMachine == null)
                return null;
            return (GamePlayerState)stateMachine.PreviousState;
        }
    }

    /// <summary>
    /// The atk and def children produce x = flip * (child local x + t local x + parent local x) +
    /// offset, with the grandparent's world x added to offset when a grandparent exists. z is the
    /// child's world z, and y is gamePlayerY. For flip -1, local x values 2, 3 and 1, and offset 0,
    /// x is -6.
    /// </summary>
    public override void SetInitialPosition(Transform t, int flip = 1, float offset = 0f)
    {
        base.SetInitialPosition(t, flip, offset);
        float parentOffsetOtherSide = 0f;
        if (t.parent != null)
        {
            if (t.parent.parent != null)
            {
                parentOffsetOtherSide += t.parent.localPosition.x;
                offset += t.parent.parent.position.x;
            }
            else
            {
                parentOffsetOtherSide += t.parent.localPosition.x;
            }
        }

        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);

            if (child.name == "atk")
                initialAtkPosition = ((flip * (child.localPosition.x + t.localPosition.x + parentOffsetOtherSide) + offset) * Vector3.right) + child.position.z * Vector3.forward
                    + Vector3.up * manager.gamePlayerY;
            else if (child.name == "def")
                initialDefPosition = ((child.localPosition.x + t.localPosition.x + parentOffsetOtherSide) * flip + offset) * Vector3.right + child.position.z * Vector3.forward
                    + Vector3.up * manager.gamePlayerY;
        }
    }

    /// <summary>
    /// Restores the base InitialPosition and the rotation from Start. Only AI-driven players are
    /// sent back to Auto.
    /// </summary>
    public void Reset()
    {
        transform.position = InitialPosition;
        transform.rotation = initialRotation;
        Rb.velocity = Vector3.zero;
        Rb.angularVelocity = Vector3.zero;
        if (PlayerInput is Input_AI)
        {
            SetState<GamePlayerState_Auto>();
        }
    }

    /// <summary>
    /// Also points the input back at this player, so the input and the player refer to each other.
    /// </summary>
    public void SetPlayerInput(GameInput gi)
    {
        playerInput = gi;
        playerInput.CurrentPlayer = this;
        UpdateControllerIndicator();
    }
    public void HideControlledIndicator()
    {
        controlledIndicator.HideController();
    }
    public void ShowControlledIndicator()
    {
        controlledIndicator.ShowController(playerInput);
    }

    public override void UpdateControllerIndicator()
    {
        controlledIndicator.SetInputController(PlayerInput);
    }

    public override void SetAIInput()
    {
        base.SetAIInput();
        controlledIndicator.SetInputController(PlayerInput);

    }
    public void TurnControlledIndicatorToPenalCamera(int courtside)
    {
        controlledIndicator.TurnToPenalCamera(courtside);
    }

    public void TurnControlledIndicatorToNormalCamera()
    {
        controlledIndicator.ReturnRotation();

    }

    /// <summary>
    /// Bypasses the isDummy check and the network state numbering in SetState.
    /// </summary>
    public void SetDummyState<T>(FSMData data = null)
    {
        stateMachine.SetState<T>(data);
    }

    /// <summary>
    /// Non-dummy only. After the transition, the numeric id of state type T is stored on
    /// networkInfo when a parse table exists.
    /// </summary>
    public void SetState<T>(FSMData data = null)
    {
        if (!isDummy)
        {
            stateMachine.SetState<T>(data);
            if (networkInfo != null && NetworkSync.instance.gamePlayerStatesParse != null)
            {
                if (networkInfo != null)
                {
                    ushort num = NetworkSync.instance.gamePlayerStatesParse.GetNumber(typeof(T));
                    networkInfo.StateNumber = num;
                }

            }
        }
    }

    public void SetPreviusState(FSMData data = null)
    {
        if (stateMachine == null)
        {
            Debug.Log("setting state of dummy player");
            return;
        }
        Debug.Log("prev state");
        stateMachine.SetPreviousState(data);

    }

    /// <summary>
    /// A loose ball only records this player as the last toucher, without giving possession. Each
    /// contact is then forwarded to the component on the touched collider of this player:
    /// GoalieBlockCollider for index 0, CollideDetect for everyone else.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject == manager.Ball.gameObject && manager.Ball.CurrentState is BallState_Loose)
        {
            manager.Ball.SetLastPlayerTouchOnly(this);
        }
        if (iidd == 0)
        {
            foreach (var contact in collision.contacts)
            {
                GoalieBlockCollider detect = contact.thisCollider.GetComponent<GoalieBlockCollider>();
                if (detect != null) detect.OnCollisionEnter(collision);
            }
        }
        else
        {
            foreach (var contact in collision.contacts)
            {
                CollideDetect detect = contact.thisCollider.GetComponent<CollideDetect>();
                if (detect != null) detect.OnCollisionEnter(collision);
            }
        }

    }
    public override void OnPlayerTriggerEnter(Collider other)
    {
        if (CurrentState != null)
            CurrentState.OnPlayerTriggerEnter(other);
    }

    /// <summary>
    /// The local copy reads the field, so timeToMaxJump must be computed before this is called.
    /// </summary>
    private float CalculateMaxJumpHeight()
    {
        float timeToMaxJump = this.timeToMaxJump;
        return maxJumpStrength * timeToMaxJump + 0.5f * Physics.gravity.y * (timeToMaxJump * timeToMaxJump);
    }

    private bool GetInputButton(string str, bool buttonDown)
    {
        if (buttonDown)
            return PlayerInput.GetButtonDown(str);
        else
            return PlayerInput.GetButton(str);
    }

    /// <summary>
    /// Shot: when shooting is allowed and the squared distance to the ball is under
    /// maxLooseKickingDistance (60, about 7.75 units), it strikes; otherwise it tries a push-hit.
    /// Lob and pass need the same conditions and otherwise do nothing. Deep pass fires on button
    /// release, ignores buttonDown and never forces the bar. Run input is read after every branch.
    /// </summary>
    public void OnLooseInput(bool forceShowBar = false, bool buttonDown = false, bool cannotCancel = false)
    {
        if (GetInputButton("shot", buttonDown))
        {
            if (manager.Ball.ShootingAllowed)
            {
                if ((transform.position - manager.Ball.transform.position).sqrMagnitude < maxLooseKickingDistance)
                {
                    FSMData data = new FSMData("shot");
                    data.BoolData = forceShowBar;
                    data.BoolData2 = cannotCancel;
                    SetState<GamePlayerState_LooseBallStrike>(data);
                }
                else
                    TryToPushHit();
            }
            else
                TryToPushHit();

        }
        else if (GetInputButton("lob", buttonDown))
        {
            if (manager.Ball.ShootingAllowed)
            {
                if ((transform.position - manager.Ball.transform.position).sqrMagnitude < maxLooseKickingDistance)
                {
                    FSMData data = new FSMData("lob");
                    data.BoolData = forceShowBar;
                    data.BoolData2 = cannotCancel;
                    SetState<GamePlayerState_LooseLobbing>(data);
                }
            }
        }
        else if (PlayerInput.GetButtonDown("gkrush") && manager.players[GetTeam()][0] != null &&
            !(manager.players[GetTeam()][0].CurrentState is GamePlayerState_Chase)
            && manager.players[GetTeam()][0].CurrentState.CanBeSwitchTo())
        {
            var data = new FSMData();
            data.GamePlayerData = manager.Ball.Dribbler;
            data.IntData = playerInput.GetId() + 1;
            data.BoolData = true;
            manager.players[GetTeam()][0].SetState<GamePlayerState_Chase>(data);
        }
        else if (manager.Ball.ShootingAllowed && GetInputButton("pass", buttonDown))
        {
            FSMData data = new FSMData("pass");
            data.BoolData = forceShowBar;
            data.BoolData2 = cannotCancel;
            if ((transform.position - manager.Ball.transform.position).sqrMagnitude < maxLooseKickingDistance)
                SetState<GamePlayerState_LoosePassing>(data);
        }
        else if (PlayerInput.GetButtonUp("deeppass"))
        {
            FSMData data = new FSMData("deeppass");
            data.BoolData = false;
            data.BoolData2 = cannotCancel;
            if ((transform.position - manager.Ball.transform.position).sqrMagnitude < maxLooseKickingDistance)
                SetState<GamePlayerState_LooseDeepPass>(data);
        }

        PlayerRunInput();
    }

    internal void SetIndex(int i)
    {
        iidd = i;
    }

    public int GetIndex()
    {
        return iidd;
    }

    /// <summary>
    /// Solves h = y0 + v·t + ½·g·t² for v, with y0 at the feet plus playerHeight and g from the
    /// ball's gravity. Only the upper bound is applied. For a target height of 5, y = 0, height 2,
    /// g = -9.81 and t = 0.5, v is (5 - 2 + 1.226) / 0.5 ≈ 8.45, which is capped to 5 by default.
    /// </summary>
    public float GetJumpStrenghToTime(float time, float currentHeight)
    {
        float calc = (currentHeight - (transform.position.y + playerHeight) - manager.Ball.GetCurrentGravity() * 0.5f * time * time) / time;
        if (calc >= maxJumpStrength)
            return maxJumpStrength;
        return calc;
    }

    /// <summary>
    /// GoAuto runs 1.5 s later by name. It does nothing if there is no state yet or the player is
    /// idle at that moment.
    /// </summary>
    internal void GoLateAuto()
    {
        Invoke("GoAuto", 1.5f);
    }

    private void GoAuto()
    {
        if (CurrentState == null)
            return;
        if (!(CurrentState is GamePlayerState_Iddle))
            SetState<GamePlayerState_Auto>();
    }

    /// <summary>
    /// Needs Init first, because it reads the stored state instances. The goalie jump offset is
    /// fetched only for index 0 and set only when the manager reports the team as AI. An unlisted
    /// difficulty leaves every value as it is.
    /// </summary>
    public void LoadDificulty(matchData.Difficulty dificulty)
    {
        var dribblingState = (GamePlayerState_Dribbling)GetState<GamePlayerState_Dribbling>();
        var chaseState = (GamePlayerState_Chase)GetState<GamePlayerState_Chase>();
        var receivePassState = (GamePlayerState_RecivePass)GetState<GamePlayerState_RecivePass>();
        GamePlayerState_Saving goalieState = null;

        if (iidd == 0)
            goalieState = (GamePlayerState_Saving)GetState<GamePlayerState_Saving>();

            switch (dificulty)
        {
            case matchData.Difficulty.easy:
                //IA PARAMETERS PLAYER MODE
                iaOffset = 10f;
                maxShootStr = 0.8f;
                iaChoosePassByRoulette = true;
                iaDirectPass = false;

                receivePassState.IaShootChance = 0.0f;
                dribblingState.ActivateEvasion(false, 1.0f);
                if (iidd == 0 && manager.IsTeamIA(GetTeam()))
                    goalieState.JumpStrengthRandomOffset = 3f;
                break;
            case matchData.Difficulty.medium:
                iaOffset = 7.5f;
                maxShootStr = 0.9f;
                receivePassState.IaShootChance = 0.35f;
                iaChoosePassByRoulette = false;
                iaDirectPass = false;
                if (iidd == 0 && manager.IsTeamIA(GetTeam()))
                    goalieState.JumpStrengthRandomOffset = 1.9f;
                dribblingState.ActivateEvasion(true, 0.45f);
                break;
            case matchData.Difficulty.hard:
                iaOffset = 7f;
                maxShootStr = 1f;
                receivePassState.IaShootChance = 0.65f;
                iaChoosePassByRoulette = false;
                iaDirectPass = true;
                if (iidd == 0 && manager.IsTeamIA(GetTeam()))
                    goalieState.JumpStrengthRandomOffset = 0f;
                dribblingState.ActivateEvasion(true, 1f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Relies on IsDummy, which Init sets just before calling this.
    /// </summary>
    private void SetPlayerSolver()
    {
        if (SimpleGameManager.Instance.isMultiplayer)
        {
            if (IsDummy)
                playerSolver = new Player_MultiplayerNonAuthoritySolver();
            else
                playerSolver = new Player_MultiplayerWithAuthoritySolver();
        }
        else
        {
            playerSolver = new Player_SinglePlayerSolver();
        }
    }
}
