/*
 * Steers the match camera. LateUpdate combines the followed transform (usually the ball) with a
 * two-axis offset to get a desiredPosition inside a rig bounded by bottomLeftPosition and
 * topLeftPosition. FixedUpdate then moves the camera there through its Rigidbody, or directly.
 * Game events subscribed in OnEnable choose the offset preset, the followed transform and close-up
 * mode, while the handleZoom delegate adjusts field of view every frame. Start or
 * StartGameMultiplayer runs an intro that waits for Select, then uses the shared Fade and ZoomOut.
 * Penalty events switch to tagged penalty cameras and later restore this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Rewired;

public class GameCamera1 : MonoBehaviour {
    public bool multiplayerMatchStarted = false;

    /// <summary>
    /// Exposes the cached camera's field of view to the debug attribute; mainCamera is only
    /// assigned in Awake, so use this after Awake.
    /// </summary>
    [DebuggablePropertyFloat("[CAMERA]Field of View", 1, 179, 0.25f)]

    public float FieldOfView {
        get {
            return mainCamera.fieldOfView;
        }
        set {
            mainCamera.fieldOfView = value;
        }
    }

    [DebuggablePropertyBool("[CAMERA]Manual Camera")]
    public bool ManualCamera {
        get {
            return manualCamera;
        }
        set {
            manualCamera = value;
        }
    }
    private Camera mainCamera;
    private Rigidbody Rb;
    private bool manualCamera = false;
    /// <summary>
    /// Transform the camera follows; while it is null, LateUpdate leaves desiredPosition unchanged.
    /// </summary>
    private Transform targetGameObject;
    public float fixedSpeed = 1.0f;
    [DebuggableFloat("[CAMERA]Camera Speed", 0, 30, 0.2f)]
    public float speed = 1.0f;
    [DebuggableFloat("[CAMERA]Camera Rotation Speed", 0, 30, 0.2f)]
    public float rotationSpeed = 1.0f;
    [SerializeField]
    private float smoothSpeed = 0.125f;
    [SerializeField]
    private float playerRuningSpeedPlus = 0.5f;

    [SerializeField]
    private float penaltyFov;
    private bool inPenalties = false;

    /// <summary>
    /// Clearing velocity stops the Rigidbody drifting on its old heading until the next FixedUpdate
    /// recomputes it toward the new target.
    /// </summary>
    public void SetTargetGameObject(Transform t)
    {
        targetGameObject = t;
        if (Rb != null)
        {
            Rb.velocity = Vector3.zero;
        }
    }
    private Transform arco;
    private Transform goleador;
    /// <summary>
    /// Hold timer: while it is above zero, LateUpdate only counts it down and leaves
    /// desiredPosition alone.
    /// </summary>
    private float t;
    /// <summary>
    /// LateUpdate clamps camera x between bottomLeftPosition.x and its negation, so it expects that
    /// x to be negative; y and z are blended between the two points by how deep the target sits in
    /// the court.
    /// </summary>
    public Vector3 bottomLeftPosition;
    public Vector3 topLeftPosition;
    /// <summary>
    /// x shifts the camera along the pitch and y shifts the depth used for the height/depth blend.
    /// NormalZoomUpdate compares it with the preset fields by exact equality, so it only switches
    /// presets while it holds one exactly.
    /// </summary>
    public Vector2 offset;
    [SerializeField]
    private Vector2 offsetDefending=new Vector2(8f,0f);
    [SerializeField]
    private Vector2 offsetAttacking = new Vector2(8f,0f);

    /// <summary>
    /// The Vector3 converts implicitly to a Vector2, keeping only x and y, so this default is (0,
    /// 0).
    /// </summary>
    [SerializeField]
    private Vector2 offsetStartGame = new Vector3(0,0,25);
    [SerializeField]
    private Vector2 offsetCenter = new Vector2(0f,-50f);
    [SerializeField]
    private Vector2 offsetLateral = new Vector2(10f, 0f);
    [SerializeField]
    private Vector2 offsetCatch = new Vector2(0f,0f);
    [SerializeField]
    private Vector2 offsetGoal = new Vector2(0f,0f);
    [SerializeField]
    private Vector2 offsetCorner = new Vector2(0f, 0f);

    [Header("penalties")]
    [SerializeField]
    private Vector2 offsetPenalty = new Vector2(0f,3000f);

     /// <summary>
     /// Keep this list and the one in OnDisable in step, so that every handler added here is
     /// removed when the object is disabled.
     /// </summary>
     public void OnEnable()
    {
        EventManager.StartListening("kickOff",OnKickOff);
        EventManager.StartListening("goal",onGoal);
        EventManager.StartListening("pass", onPass);
        EventManager.StartListening("ball recover", onBallRecover);
        EventManager.StartListening("corner",onCorner);
        EventManager.StartListening("lateral",onLateral);
        EventManager.StartListening("catch",onCatch);
        EventManager.StartListening("welcome",onWelcome);
        EventManager.StartListening("center",onCenter);
        EventManager.StartListening("foul", onFoul);
        EventManager.StartListening("changeteamside",onChangeTeamSide);
        EventManager.StartListening("startPenalty", OnStartPenalty);
        EventManager.StartListening("kickPenalty", OnKickPenalty);
        EventManager.StartListening("endPenalties", OnEndPenalties);
    }

    public void OnDisable()
    {
        EventManager.StopListening("kickOff",OnKickOff);
        EventManager.StopListening("goal",onGoal);
        EventManager.StopListening("pass", onPass);
        EventManager.StopListening("ball recover", onBallRecover);
        EventManager.StopListening("corner",onCorner);
        EventManager.StopListening("lateral",onLateral);
        EventManager.StopListening("catch",onCatch);
        EventManager.StopListening("welcome",onWelcome);
        EventManager.StopListening("center",onCenter);
        EventManager.StopListening("foul",onFoul);
        EventManager.StopListening("changeteamside",onChangeTeamSide);
        EventManager.StopListening("startPenalty", OnStartPenalty);
        EventManager.StopListening("kickPenalty", OnKickPenalty);
        EventManager.StopListening("endPenalties", OnEndPenalties);
    }

    /// <summary>
    /// Only the horizontal part is cleared; the depth part of offset stays as it was.
    /// </summary>
    void OnKickOff(EventData arg0)
    {
        offset.x = 0;
    }

    /// <summary>
    /// Needs objects tagged for both penalty cameras, the shot bar, its background and the penalty
    /// indicator with at least one child; a missing tag makes FindGameObjectWithTag return null and
    /// the following GetComponent call fail.
    /// </summary>
    void OnEndPenalties(EventData arg0)
    {
        Camera cameraPenaltyR = GameObject.FindGameObjectWithTag("cameraPenalRight").GetComponent<Camera>();
        cameraPenaltyR.enabled = false;
        Camera cameraPenaltyL = GameObject.FindGameObjectWithTag("cameraPenalLeft").GetComponent<Camera>();
        cameraPenaltyL.enabled = false;
        Camera cameraContinuar = GetComponent<Camera>();
        cameraContinuar.enabled = true;
        UnityEngine.UI.Image pshb = GameObject.FindGameObjectWithTag("penaltyShotBar").GetComponent<UnityEngine.UI.Image>();
        pshb.enabled = false;
        UnityEngine.UI.RawImage psbb = GameObject.FindGameObjectWithTag("penaltyShotBarBackground").GetComponent<UnityEngine.UI.RawImage>();
        psbb.enabled = false;
        GameObject.FindGameObjectWithTag("penaltyIndicator").transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits three unscaled seconds, so a zero time scale does not hold it up. It then restores the
    /// main camera and hides the penalty UI, but only when comingFromPenalties is 0; any other
    /// value leaves the penalty view in place.
    /// </summary>
    public IEnumerator changeToPenalCamera(int comingFromPenalties, GamePlayer player)
    {
        yield return new WaitForSecondsRealtime(3);
        
        if(comingFromPenalties==0)
        {
            Camera cameraPenaltyR = GameObject.FindGameObjectWithTag("cameraPenalRight").GetComponent<Camera>();
            cameraPenaltyR.enabled = false;
            Camera cameraPenaltyL = GameObject.FindGameObjectWithTag("cameraPenalLeft").GetComponent<Camera>();
            cameraPenaltyL.enabled = false;
            Camera cameraContinuar = GetComponent<Camera>();
            cameraContinuar.enabled = true;
            UnityEngine.UI.Image pshb = GameObject.FindGameObjectWithTag("penaltyShotBar").GetComponent<UnityEngine.UI.Image>();
            pshb.enabled = false;
            UnityEngine.UI.RawImage psbb = GameObject.FindGameObjectWithTag("penaltyShotBarBackground").GetComponent<UnityEngine.UI.RawImage>();
            psbb.enabled = false;
            GameObject.FindGameObjectWithTag("penaltyIndicator").transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    void OnKickPenalty(EventData arg0)
    {
        // intData decides whether changeToPenalCamera switches back after its delay.
        StartCoroutine(changeToPenalCamera(arg0.intData,arg0.gamePlayer));
        
    }

    /// <summary>
    /// The fade starts opaque because useDelay is false, so its empty callback runs on the next
    /// frame and the screen clears after Fade's hold time. intData 1 picks the left penalty camera;
    /// any other value keeps the right one.
    /// </summary>
    void OnStartPenalty(EventData arg0)
    {
        Fade.Instance.Activate(() => { }, false);
        Camera cameraPenalty = GameObject.FindGameObjectWithTag("cameraPenalRight").GetComponent<Camera>();
        if (arg0.intData == 1)
        {
            cameraPenalty = GameObject.FindGameObjectWithTag("cameraPenalLeft").GetComponent<Camera>();
        }
         cameraPenalty.enabled=true;
         Camera cameraContinuar=GetComponent<Camera>();
        cameraContinuar.enabled = false;
        GameObject.FindGameObjectWithTag("penaltyIndicator").transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// Cached here rather than in Start, so the FieldOfView property and the coroutines started in
    /// Start find it set.
    /// </summary>
    void Awake()
    {
        mainCamera = GetComponent<Camera>();
    }
    public float zoomOffset;
    /// <summary>
    /// Called on every LateUpdate outside manual mode; Start assigns NormalZoomUpdate before the
    /// first LateUpdate.
    /// </summary>
    System.Action handleZoom;
    public void SetNormalZoomUpdate()
    {
        handleZoom = NormalZoomUpdate;
    }

    /// <summary>
    /// Turns off automatic zoom and centres the offset, so the camera tracks the target directly
    /// until a handler sets another offset.
    /// </summary>
    public void SetNullZoomUpdate()
    {
        handleZoom = () => { };
        offset=Vector2.zero;
    }
    
    /// <summary>
    /// Flips offset between the attacking and defending presets (negated for team 1) as the ball
    /// crosses its start x. Both half branches apply the same four transitions and differ only in
    /// test order; a switch made by one test is seen by the next test in the same call. It then
    /// zooms. With the ball above BallYPositionForZoomOut, fov eases toward 35, e.g. 30 + 5*0.02 =
    /// 30.1 on a 0.02 s frame, and offset.y becomes -20. That stops exact preset matches until the
    /// low-ball branch, which runs while fov is above default, resets y to 0.
    /// </summary>
    void NormalZoomUpdate()
    {
        
        if(!manager.IsSecondTime()){
            if(offset==offsetDefending&&team==0){
                if(manager.Ball.transform.position.x>manager.Ball.InitialPosition.x){
                    offset=offsetAttacking;
                }
            }

            if(offset==offsetAttacking&&team==0){
                if(manager.Ball.transform.position.x<manager.Ball.InitialPosition.x){
                    offset=offsetDefending;
                }
            }
             if(offset==-offsetAttacking&&team==1){
                if(manager.Ball.transform.position.x>manager.Ball.InitialPosition.x){
                    offset=-offsetDefending;
                }
            }

             if(offset==-offsetDefending&&team==1){
                if(manager.Ball.transform.position.x<manager.Ball.InitialPosition.x){
                    offset=-offsetAttacking;
                }
            }
        }else{
        if(offset==-offsetDefending&&team==1){
                if(manager.Ball.transform.position.x<manager.Ball.InitialPosition.x){
                    offset=-offsetAttacking;
                }
            }

            if(offset==-offsetAttacking&&team==1){
                if(manager.Ball.transform.position.x>manager.Ball.InitialPosition.x){
                    offset=-offsetDefending;
                }
            }
             if(offset==offsetAttacking&&team==0){
                if(manager.Ball.transform.position.x<manager.Ball.InitialPosition.x){
                    offset=offsetDefending;
                }
            }

             if(offset==offsetDefending&&team==0){
                if(manager.Ball.transform.position.x>manager.Ball.InitialPosition.x){
                    offset=offsetAttacking;
                }
            }
        }

        if (manager.Ball.transform.position.y > BallYPositionForZoomOut)
        {
            mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, 35, Time.deltaTime  *speedFactor);
            offset.y = -20f;
        }
        else if (mainCamera.fieldOfView > defaultFieldOfView)
        {
            mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, defaultFieldOfView, Time.deltaTime * speedFactor);
            offset.y = 0;
        }
    }
    public float introCameraSpeed = 0.25f;
    public float defaultFieldOfView = 30f;
    public float zoomMultiplier = 0.5f;
    public float maxZoomOut = 50f;
    public float zoomOffsetMultiplier = 0.5f;
    public float middlePointZoom = 0.5f;
    /// <summary>
    /// Rate for NormalZoomUpdate's fov easing; outOfBoundsSpeedFactor is the slower rate used by
    /// UpdateZoomOnOutOfCamera.
    /// </summary>
    private float speedFactor = 1f;
    private float outOfBoundsSpeedFactor = 0.3f;
    public float onGoalFocusArcoTime=1f;
    public float onGoalFocusGoalerTime=1f;
    public float BallYPositionForZoomOut=3;
    public float BallVelocityForMoreCamVelocity=10f;
    [SerializeField]
    private float ballVelocityMultiplier=0.01f;
    /// <summary>
    /// Treats the larger of the two spreads, scaled by zoomMultiplier, as a wanted fov, with a dead
    /// band of 1.5 either side of the current fov. Example: dx 80 and dz 60 give 40; at fov 30, 40
    /// &gt; 31.5, so fov eases toward maxZoomOut. At fov 35, a value of 20 is below 33.5, so fov
    /// eases back toward default. Values inside the band change nothing. It also sets offset.y from
    /// the target's z, so targetGameObject must be set.
    /// </summary>
    public void UpdateZoomOnOutOfCamera(float dx,float dz)
    {
        if (dz > dx)
            dx = dz;
        dx *= zoomMultiplier;

        float offsetbaset=1.5f;
        offset.y = zoomOffsetMultiplier * targetGameObject.position.z + zoomOffset;
        if (dx > mainCamera.fieldOfView+offsetbaset)
        {
            mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, maxZoomOut, Time.deltaTime * outOfBoundsSpeedFactor);
        }
        else if (mainCamera.fieldOfView > defaultFieldOfView && dx < mainCamera.fieldOfView-offsetbaset)
        {
            mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, defaultFieldOfView, Time.deltaTime * outOfBoundsSpeedFactor);
        }
    }

    public float initialDelay = 4;

    /// <summary>
    /// Written by LateUpdate and PenaltiesPost and read by FixedUpdate; until the first write it is
    /// the origin, so the camera heads there.
    /// </summary>
    Vector3 desiredPosition = Vector3.zero;
    /// <summary>
    /// Offset from the target used in close-up mode in place of the rig blend.
    /// </summary>
    public Vector3 targetOffset = new Vector3(0f, 10f, -20f);
    [Space]
    public float shakeDuration = 1f;
    public float shakeStrength = 1;
    public controllersManager controllersMan;
    public SimpleGameManager manager;
    public Quaternion initialRotationShotingBar;
    /// <summary>
    /// In a tutorial the intro is skipped and ZoomOut runs at once; in multiplayer nothing starts
    /// until StartGameMultiplayer is called. previousSmoothSpeed is stored here before ZoomOut
    /// reads it, because ZoomOut waits 1.5 s first; previousFadeSpeed lets ZoomOut restore Fade's
    /// speed.
    /// </summary>
    void Start()
    {
        Rb = GetComponent<Rigidbody>();
        SetNormalZoomUpdate();
        offsetChanged = false;
        if (!manager.tutorial)
        {
            if (!SimpleGameManager.Instance.isMultiplayer)
            {
                StartCoroutine(IntroCoroutine());
            }
        }
        else
        {

            previousFadeSpeed = Fade.Instance.Speed;
            introSuperated = true;
            previousFadeSpeed = Fade.Instance.Speed;
            StartCoroutine(ZoomOut());

            targetGameObject = manager.Ball.transform;
            previousSmoothSpeed = smoothSpeed;
            smoothSpeed = 20;
        }
    }

    public void StartGameMultiplayer()
    {
        StartCoroutine(IntroCoroutine());
    }

    public void SetIntroMode()
    {
    }
    public void SetGameMode()
    {
    }

  

    /// <summary>
    /// Calls out the home team, a "vs" clip and the away team. It waits each clip's length in
    /// unscaled time even when the intro was skipped and nothing plays, so the timing stays the
    /// same. Integer Random.Range excludes its maximum, so the vs clip is vs1 to vs3, and each
    /// country needs at least one audio clip or the index fails.
    /// </summary>
    public IEnumerator NameCountries()
    {
        yield return new WaitForSecondsRealtime(1);
        int soundIdx = Random.Range(0, Singleton<matchData>.Instance.homeTeam.country.audios.Length);
        if (!introSuperated)
        {
            GameSoundManager.Instance.PlayVoiceClip(Singleton<matchData>.Instance.homeTeam.country.audios[soundIdx]);

        }
        yield return new WaitForSecondsRealtime(Singleton<matchData>.Instance.homeTeam.country.audios[soundIdx].length);

        if (!introSuperated)
        {
            GameSoundManager.Instance.PlayVoiceFx("vs" + Random.Range(1, 4), -1, false);
        }
        yield return new WaitForSecondsRealtime(1);
        soundIdx = Random.Range(0, Singleton<matchData>.Instance.awayTeam.country.audios.Length);
        if (!introSuperated)
        {
            GameSoundManager.Instance.PlayVoiceClip(Singleton<matchData>.Instance.awayTeam.country.audios[soundIdx]);

        }
        yield return new WaitForSecondsRealtime(Singleton<matchData>.Instance.awayTeam.country.audios[soundIdx].length);

    }

    /// <summary>
    /// Set once Select is pressed, or straight away in tutorials; NameCountries checks it so it
    /// stays silent.
    /// </summary>
    public bool introSuperated = false;

    /// <summary>
    /// Frames the ball in close-up at fov 20 and waits for the transition video. It then polls
    /// Select on each connected player in turn every 0.01 s. timerInput must also reach
    /// timeToEnableInput, so with 0.2 at least 20 polls pass before a press counts. Afterwards a
    /// delayed-start fade at speed 1 with no hold covers the cut. ZoomOut begins 0.8 s later, and
    /// ball tracking with smoothSpeed 20 after another 0.8 s; ZoomOut restores smoothSpeed 0.7 s
    /// after that.
    /// </summary>
    IEnumerator IntroCoroutine()
    {

        StartCoroutine(NameCountries());
        introSuperated = false;


        mainCamera.fieldOfView = 20;
        yield return new WaitForSeconds(0.1f);
        targetGameObject = manager.Ball.transform;
        closeUp = true;
        Vector3 previousTargetOffset = targetOffset;
        bool goingRight = true;

        yield return new WaitForSeconds(0);

        int i = 0;
        Player rewiredPlayer = ReInput.players.GetPlayer(0);
        while (Singleton<transitionVideoManager>.Instance.playing)
        {
            yield return null;
        }
        while (!rewiredPlayer.GetButton("Select") || timerInput < timeToEnableInput)
        {
            yield return new WaitForSecondsRealtime(0.01f);
            i++;
            // Wraps i so only indices below connectedCount are polled; with one or zero
            // controllers it stays on player 0.
            if (i >= controllersMan.connectedCount)
                i = 0;
            rewiredPlayer = ReInput.players.GetPlayer(i);
            timerInput += 0.01f;
        }

        introSuperated = true;
        closeUp = false;
        targetOffset = previousTargetOffset;

        previousFadeSpeed = Fade.Instance.Speed;
        Fade.Instance.Speed = 1;
        Fade.Instance.StayCounter = 0f;
        Fade.Instance.Activate(null, true);

        yield return new WaitForSeconds(0.8f);
        StartCoroutine(ZoomOut());

        yield return new WaitForSeconds(0.8f);

        targetGameObject = manager.Ball.transform;
        previousSmoothSpeed = smoothSpeed;
        smoothSpeed = 20;

    }

    public float timeToEnableInput = 0.2f;

    /// <summary>
    /// Restarts at fov 20, waits 1.5 s and restores the smooth speed the caller saved. It then
    /// eases toward 30 every 0.005 s: from 20 on a 0.016 s frame, the first step gives 20 +
    /// 10*0.032 = 20.32. Once within 0.01 of defaultFieldOfView, it snaps to that value and puts
    /// back Fade's saved speed.
    /// </summary>
    IEnumerator ZoomOut()
    {
        mainCamera.fieldOfView = 20;
        yield return new WaitForSeconds(1.5f);

        smoothSpeed = previousSmoothSpeed;
        while (mainCamera.fieldOfView < defaultFieldOfView - 0.01f)
        {
            yield return new WaitForSeconds(0.005f);

            mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, 30, Time.deltaTime * 2);
        }
        mainCamera.fieldOfView = defaultFieldOfView;
        Fade.Instance.Speed = previousFadeSpeed;
    }

    /// <summary>
    /// While true, LateUpdate places the camera at the target plus targetOffset.
    /// </summary>
    public bool closeUp = false;

    float previousFadeSpeed;
    float previousSmoothSpeed;
    public int team;

    public float cornerOffsetX = 5;
    public float cornerOffsetZ = 3;

    /// <summary>
    /// Accumulates 0.01 per poll in IntroCoroutine's Select loop.
    /// </summary>
    float timerInput = 0;
    /// <summary>
    /// Manual mode reads the main human input. R1 rotates (horizontal yaws, vertical pitches) and
    /// L1 pans in local right and up. With neither held, an orthographic camera pans sideways and
    /// zooms through orthographicSize; any other camera moves in local right and forward. Outside
    /// manual mode zoom runs first, so offset.y changes made there feed this frame's position.
    /// </summary>
    void LateUpdate()
    {
        

        if (manualCamera)
        {
            if (manager.MainHumanInput.GetButton("R1"))
            {
                Vector3 erot = Vector3.up * manager.MainHumanInput.GetAxis("Camera Horizontal") - Vector3.right * manager.MainHumanInput.GetAxis("Camera Vertical");
                transform.Rotate(erot * rotationSpeed * Time.deltaTime, Space.Self);
            }
            else if (manager.MainHumanInput.GetButton("L1"))
            {
                Vector3 erot = Vector3.right * manager.MainHumanInput.GetAxis("Camera Horizontal") + Vector3.up * manager.MainHumanInput.GetAxis("Camera Vertical");
                transform.Translate(erot * speed * Time.deltaTime, Space.Self);
            }
            else if (mainCamera.orthographic)
            {
                Vector3 erot = Vector3.right * manager.MainHumanInput.GetAxis("Camera Horizontal");
                transform.Translate(erot * speed * Time.deltaTime, Space.Self);
                mainCamera.orthographicSize -= manager.MainHumanInput.GetAxis("Camera Vertical") * speed * Time.deltaTime;
            }
            else
            {
                Vector3 erot = Vector3.right * manager.MainHumanInput.GetAxis("Camera Horizontal") + Vector3.forward * manager.MainHumanInput.GetAxis("Camera Vertical");
                transform.Translate(erot * speed * Time.deltaTime, Space.Self);
            }
        }
        else
        {
            handleZoom();
            if (targetGameObject != null)
            {

                if (t <= 0)
                {
                    // During penalties desiredPosition keeps the value PenaltiesPost set.
                    if (inPenalties)
                    {
                    }
                    else if (!closeUp)
                    {
                        float desiredPositionX = Mathf.Clamp((targetGameObject.position.x + offset.x), bottomLeftPosition.x, -bottomLeftPosition.x);
                        // Example: a court z from -40 to 40 gives a depth of 80, and a target at z
                        // 0 with offset.y 0 gives camZ 40 and a blend of 0.5, halfway between the
                        // two rig points. Mathf.Lerp clamps the blend to 0..1, so targets past
                        // either end stop at the rig ends.
                        float camZ = (targetGameObject.position.z + offset.y) - manager.courtBoundsBottomLeft.position.z;
                        float courtDX = manager.courtBoundsTopRight.position.z - manager.courtBoundsBottomLeft.position.z;
                        float lerpDesiredPosition = camZ / courtDX;
                        float cy = Mathf.Lerp(bottomLeftPosition.y, topLeftPosition.y, lerpDesiredPosition);
                        float cz = Mathf.Lerp(bottomLeftPosition.z, topLeftPosition.z, lerpDesiredPosition);

                        desiredPosition = Vector3.right * desiredPositionX + Vector3.up * cy + Vector3.forward * cz;
                    }
                    else
                    {
                        desiredPosition = targetGameObject.position + targetOffset;
                    }

                }
                else
                {
                    t -= Time.deltaTime;
                }

            }

        }
    }

    public void ResetCloseUp()
    {
        closeUp = false;
    }

    /// <summary>
    /// intData names the team whose first player's goalPointTransform is framed. The sequence only
    /// runs when a scorer is given: the goal point for onGoalFocusArcoTime, then the scorer through
    /// unfocusArco, then focusBall after onGoalFocusGoalerTime. Invoke finds these methods by name,
    /// so renaming either one breaks the chain.
    /// </summary>
    public void onGoal(EventData eventData)
    {
        team = eventData.intData;
        arco = manager.GetPlayers(eventData.intData)[0].goalPointTransform;
        if (eventData.gamePlayer != null)
        {
            goleador = eventData.gamePlayer.transform;
            targetGameObject = arco;
            if (team == 0)
            {
                offset = offsetGoal;
            }
            else
            {
                offset = -offsetGoal;
            }

            Invoke("unfocusArco", onGoalFocusArcoTime);


            closeUp = true;
        }
    }

    public void unfocusArco()
    {
        targetGameObject = goleador;
        Invoke("focusBall", onGoalFocusGoalerTime);
    }

    public void focusBall()
    {
        targetGameObject = manager.Ball.transform;
        closeUp = false;
    }

    /// <summary>
    /// Keeps the previous team when no player is attached. It picks the preset by which side of its
    /// start x the ball is on. Left gives offsetDefending for team 0 and -offsetAttacking for team
    /// 1; right gives offsetAttacking or -offsetDefending. Both halves give the same result. With
    /// the defaults, ball on the right and team 1 gives (-8, 0). Setting offsetChanged stops any
    /// running changeOffset.
    /// </summary>
    public void onPass(EventData eventData)
    {
        offsetChanged = true;
        if (eventData.gamePlayer)
        {
            team = eventData.gamePlayer.GetTeam();
        }

        if(manager.Ball.transform.position.x<manager.Ball.InitialPosition.x){
            if(!manager.IsSecondTime()){
                if(team==0){
                    offset=offsetDefending;
                }else{
                    offset=-offsetAttacking;               
                }
            }else{
               if(team==1){
                    offset=-offsetAttacking;
                }else{
                    offset=offsetDefending;               
                } 
            }
           
        }else{
            if(!manager.IsSecondTime()){
                if(team==0){
                    offset=offsetAttacking;
                }else{
                    offset=-offsetDefending;               
                }
            }else{
                if(team==1){
                    offset=-offsetDefending;
                }else{
                    offset=offsetAttacking;               
                }

            }
        }

    }

    /// <summary>
    /// Sets inPenalties so LateUpdate stops recomputing desiredPosition, then places the camera 0.7
    /// s later.
    /// </summary>
    public void PenaltiesOffset()
    {
        inPenalties = true;
        Invoke("PenaltiesPost", 0.7f);
    }

    /// <summary>
    /// Puts the camera straight at the target's x plus offset.x, height 20 and depth -40, and sets
    /// the penalty fov; targetGameObject must be set. Writing desiredPosition as well keeps
    /// FixedUpdate from pulling the camera away.
    /// </summary>
    public void PenaltiesPost()
    {
        offset = offsetPenalty;
        desiredPosition = Vector3.right * (targetGameObject.position.x + offset.x) + 20 * Vector3.up + -40 * Vector3.forward;
        transform.position = desiredPosition;
        mainCamera.fieldOfView = penaltyFov;
    }

    /// <summary>
    /// Velocity is the gap divided by the physics step, scaled by fixedSpeed. A 2-unit gap at 0.02
    /// s gives 100 units/s, which closes it in one step at fixedSpeed 1, or covers 10% of it at
    /// 0.1. Without a Rigidbody the camera snaps into place.
    /// </summary>
    void FixedUpdate()
    {
        if (Rb != null)
        {
            float dx = desiredPosition.x - transform.position.x;
            Rb.velocity = ((desiredPosition - transform.position) / Time.fixedDeltaTime) * fixedSpeed;
        }
        else
        {
            transform.position = desiredPosition;
        }
    }

    /// <summary>
    /// Same preset choice as onPass, but the event must carry a player, since its team is read
    /// directly.
    /// </summary>
    public void onBallRecover(EventData eventData)
    {
        offsetChanged = true;
        team = eventData.gamePlayer.GetTeam();

        Debug.Log("ball recover (game camera1)");

         if(manager.Ball.transform.position.x<manager.Ball.InitialPosition.x){
            if(!manager.IsSecondTime()){
                if(team==0){
                    offset=offsetDefending;
                }else{
                    offset=-offsetAttacking;               
                }
            }else{
                if(team==1){
                    offset=-offsetAttacking;
                }else{
                    offset=offsetDefending;               
                }
            }
           
        }else{

            if(!manager.IsSecondTime()){
                if(team==0){
                    offset=offsetAttacking;
                }else{
                    offset=-offsetDefending;               
                }
            }else{
                if(team==1){
                    offset=-offsetDefending;
                }else{
                    offset=offsetAttacking;              
                }

            }
        }
    }

    /// <summary>
    /// Each corner widens fov by 5 on top of its current value. It also pushes the rig's
    /// bottom-left x toward the corner side by cornerOffsetX and moves z back by cornerOffsetZ;
    /// ReturnFromCorner undoes the shift. A team other than 0 or 1 moves only z.
    /// </summary>
    public void onCorner(EventData eventData)
    {
        offsetChanged = true;
        team = eventData.intData;
        if (team == 0)
        {
            offset = offsetCorner;
        }
        else
        {
            offset = -offsetCorner;
        }

        mainCamera.fieldOfView += 5f;
        if (team == 1)
        {
            bottomLeftPosition.x -= cornerOffsetX;
        }
        else if (team == 0)
        {
            bottomLeftPosition.x += cornerOffsetX;
        }
        bottomLeftPosition.z -= cornerOffsetZ;

        StartCoroutine(ReturnFromCorner());
    }

   

    /// <summary>
    /// After 2 s, raises x and z by about one unit per second until they reach -50 and -77, then
    /// snaps both there. Example with defaults for team 1: x -55 and z -80 recover in roughly 5 s
    /// and 3 s. For team 0, x at -45 is already above -50, so it drops straight back when the loop
    /// ends. bottomLeftPosition ends at x -50 and z -77 after every corner, whatever it held
    /// before.
    /// </summary>
    IEnumerator ReturnFromCorner()
    {
        yield return new WaitForSeconds(2);
        while (bottomLeftPosition.x < -50f || bottomLeftPosition.z < -77f)
        {
            yield return new WaitForSeconds(Time.deltaTime);
            if (bottomLeftPosition.x < -50f)
            {
                bottomLeftPosition.x += Time.deltaTime;
            }
            if (bottomLeftPosition.z < -77f)
            {
                bottomLeftPosition.z += Time.deltaTime;
            }
        }
        bottomLeftPosition.x = -50f;
        bottomLeftPosition.z = -77f;
    }
    /// <summary>
    /// Any intData other than 0 takes the negated throw-in preset.
    /// </summary>
    public void onLateral(EventData eventData)
    {
        offsetChanged = true;
        team = eventData.intData;
        if (team == 0)
        {
            offset = offsetLateral;
        }
        else
        {
            offset = -offsetLateral;
        }
    }

    /// <summary>
    /// The event must carry a player; any team other than 0 takes the negated preset.
    /// </summary>
    public void onCatch(EventData eventData)
    {
        offsetChanged = true;
        team = eventData.gamePlayer.GetTeam();
        if (team == 0)
        {
            offset = offsetCatch;
        }
        else
        {
            offset = -offsetCatch;
        }
    }

    /// <summary>
    /// Follows the ball with the kick-off preset and leaves close-up mode.
    /// </summary>
    public void onWelcome(EventData eventData)
    {
        offsetChanged = true;
        offset = offsetStartGame;
        targetGameObject = manager.Ball.transform;
        closeUp = false;
    }

    /// <summary>
    /// Zeroes offset now and again 0.15 s later through camToZero, so an offset set by an event in
    /// between is cleared as well.
    /// </summary>
    public void InitCam()
    {
        offsetChanged = true;
        offset = Vector2.zero;
        targetGameObject = manager.Ball.transform;
        closeUp = false;
        Invoke("camToZero", 0.15f);
    }

    void camToZero()
    {
        offsetChanged = true;
        offset = Vector2.zero;
    }
    /// <summary>
    /// In a tutorial the offset is left alone, but the ball is still followed; the event must carry
    /// a player.
    /// </summary>
    public void onCenter(EventData eventData)
    {
        team = eventData.gamePlayer.GetTeam();
        if (!SimpleGameManager.Instance.tutorial)
        {
            offsetChanged = true;
            if (team == 0)
            {
                offset = offsetCenter;
            }
            else
            {
                offset = -offsetCenter;
            }
        }
        targetGameObject = manager.Ball.transform;
        closeUp = false;
    }

    public void onFoul(EventData eventData)
    {
    }
    /// <summary>
    /// True ends changeOffset's easing loop; the event handlers set it and onChangeTeamSide clears
    /// it.
    /// </summary>
    bool offsetChanged = false;

    /// <summary>
    /// Moves offset a deltaTime fraction of the way to offsetToChange per step until offsetChanged
    /// becomes true; reaching the target does not end the loop.
    /// </summary>
    IEnumerator changeOffset(Vector2 offsetToChange)
    {
        while (!offsetChanged)
        {
            offset = Vector2.Lerp(offset, offsetToChange, Time.deltaTime);
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    /// <summary>
    /// Takes the team from intData rather than from a player; the preset choice matches onPass, and
    /// offsetChanged is cleared.
    /// </summary>
    void onChangeTeamSide(EventData eventData)
    {
        team = eventData.intData;
        Debug.Log("change team (game camera1)");
        if(manager.Ball.transform.position.x<manager.Ball.InitialPosition.x){
            offsetChanged = false;
            if(!manager.IsSecondTime()){
                if(team==0){
                    offset=offsetDefending;
                }else{
                    offset=-offsetAttacking;               
                }
            }else{
               if(team==1){
                    offset=-offsetAttacking;
                }else{
                    offset=offsetDefending;               
                } 
            }
        }else{
            offsetChanged = false;
            if(!manager.IsSecondTime()){
                if(team==0){
                    offset=offsetAttacking;
                }else{
                    offset=-offsetDefending;               
                }
            }else{
                if(team==1){
                    offset=-offsetDefending;
                }else{
                    offset=offsetAttacking;               
                }

            }
        }
    }




}
