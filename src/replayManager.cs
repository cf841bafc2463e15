/*
 * Records a rolling history of player and ball snapshots and replays it on demand. Record and Play
 * take turns in the onUpdate delegate that FixedUpdate calls, so only one of them runs at a time,
 * and both use ticCounter as their interval timer. Start (also rerun on the "welcome" event)
 * waits, then StartStates allocates the ring buffers and switches recording on. StartReplay
 * freezes gameplay, picks a starting slot and hands control to Play, which steps through the slots
 * until it reaches lastRecord and then calls StopReplay to restore gameplay and resume Record.
 */
using System;
using System.Collections;
using UnityEngine;

public class replayManager : MonoBehaviour {
    /// <summary>
    /// Seconds of fixed-step time between snapshots; Play steps at the same pace, so with 1 second
    /// and 20 slots about 20 seconds of play are kept.
    /// </summary>
    public float recordInterval = 1f;
    public float initialDelay = 1f;
    public PlayerStates [] playerRecords;
    public System.Collections.Generic.List<GamePlayer> gamePlayers;
    public BallRecord[] ballRecords;
    /// <summary>
    /// Highest slot index; every buffer holds MaxRecords+1 slots, so the default 19 gives slots 0
    /// to 19.
    /// </summary>
    public int MaxRecords = 19;
    /// <summary>
    /// Slot the next snapshot is written to; during playback it also marks where the replay ends.
    /// </summary>
    int lastRecord;
    int recordIndex;

     public GameObject replayIndicator;
    /// <summary>
    /// Set once lastRecord first wraps to 0, meaning every slot holds a snapshot and the oldest
    /// data lies after lastRecord.
    /// </summary>
    private bool dadaUnaVuelta = false;
    private float recordingTime;
    private float playingTime;
    private Action AfterReplayAction;
    private bool transitionInEnd;
    /// <summary>
    /// While true Record writes nothing; set by StopRecord and cleared by StopReplay.
    /// </summary>
    private bool noRecord = false;
    public controllersManager controllersMan;
    public SimpleGameManager gameManager;

    public CameraManager cameraManager;

    /// <summary>
    /// Tags passed to cameraManager.changeToCam; one is picked at random for each replay.
    /// </summary>
    public string [] cameraTag;
    private float ticCounter;
    private Action onUpdate;
    private static replayManager instance;
    public static replayManager Instance
    {
        get {
            return instance;
        }
    }
    /// <summary>
    /// Set by a set-piece event so the next replay starts near that moment instead of at the oldest
    /// slot.
    /// </summary>
    public bool interrupted;
    public int interruptedIdx;

    private void OnEnable() {
        EventManager.StartListening("welcome",OnWelcome);
        EventManager.StartListening("corner",OnInterrupt);
        EventManager.StartListening("lateral",OnInterrupt);
        EventManager.StartListening("penaltyKick",OnInterrupt);
        EventManager.StartListening("goalkick",OnInterrupt);
        EventManager.StartListening("kickOff",OnInterrupt);
    }

    void OnInterrupt(EventData arg0)
    {
        // The slot written just before the event, clamped to 0 when lastRecord is 0.
        interruptedIdx = lastRecord - 1;
        if (interruptedIdx < 0) {
            interruptedIdx = 0;
        }
        interrupted = true;
    }

    private void OnWelcome(EventData arg0)
    {
        // Reruns the whole initialization, which rebuilds the buffers and discards any recorded
        // history.
        StartCoroutine(Start());
    }

    void OnDisable() {
        EventManager.StopListening("welcome",OnWelcome);
        EventManager.StopListening("corner",OnInterrupt);
        EventManager.StopListening("lateral",OnInterrupt);
        EventManager.StopListening("penaltyKick",OnInterrupt);
        EventManager.StopListening("goalkick",OnInterrupt);
        EventManager.StopListening("kickOff",OnInterrupt);
    }

	private IEnumerator Start () {

        // Instance is only assigned after this wait, so it returns null during the first half
        // second.
        yield return new WaitForSeconds(0.5f);

        ticCounter = 0;
        instance = this;
        dadaUnaVuelta = false;
        noRecord = false;
        replayIndicator.SetActive(false);
        StartCoroutine(StartStates());
        interrupted = false;
    }
    private IEnumerator StartStates () {

        yield return new WaitForSeconds(initialDelay);

        // Team 0 players come first, then team 1; index i in gamePlayers matches index i in
        // playerRecords in every later loop.
        gamePlayers = new System.Collections.Generic.List<GamePlayer>();
        for (int j = 0; j < gameManager.GetPlayers(0).Length; j++)
            gamePlayers.Add(gameManager.GetPlayers(0)[j]);
        for (int j = 0; j < gameManager.GetPlayers(1).Length; j++)
            gamePlayers.Add(gameManager.GetPlayers(1)[j]);

        playerRecords = new PlayerStates[gamePlayers.Count];
        for (int i = 0; i < gamePlayers.Count; i++)
        {
            playerRecords[i] = new PlayerStates();
            // Slots are filled with objects up front so Record only overwrites their fields.
            playerRecords[i].playerStates = new positionAndState[MaxRecords+1];
            for (int j = 0; j < playerRecords[i].playerStates.Length; j++)
            {
                positionAndState st = new positionAndState();
                playerRecords[i].playerStates[j] = st;
            }
        }

        ballRecords = new BallRecord[MaxRecords+1];
        for (int i = 0; i < ballRecords.Length; i++)
        {
            ballRecords[i] = new BallRecord();
        }

        lastRecord = 0;
        recordingTime = Time.time;
        // Recording starts only here; until then onUpdate is null and FixedUpdate does nothing.
        onUpdate = Record;
    }
    
    /// <summary>
    /// AfterReplay is invoked by StopReplay; transitionInEndParam routes the end of playback
    /// through a fast transition video before StopReplay runs.
    /// </summary>
    public void StartReplay(Action AfterReplay,bool transitionInEndParam)
    {
        for (int k = 0; k < 2; k++)
        {
            foreach(GamePlayer player in gameManager.players[k])
            {
                player.enableAreaColliders(false);
                player.enableBlockColliders(false);
            }
        }

        // With gravity off the ball follows the recorded positions instead of falling between
        // snapshots.
        gameManager.Ball.SetGravity(false);

        cameraManager.changeToCam(cameraTag[UnityEngine.Random.Range(0,cameraTag.Length)]);

        EventManager.TriggerEvent("startReplay",EventManager.Instance.GetEventData());

        transitionInEnd = transitionInEndParam;
        AfterReplayAction = AfterReplay;

        // Once wrapped, playback begins at the slot after lastRecord and wraps round; otherwise at
        // slot 0. An interrupt starts two slots after interruptedIdx instead: unwrapped with
        // lastRecord 7 and interruptedIdx 6 this gives 8, which is at or past lastRecord, so it is
        // clamped to 6.
        if (dadaUnaVuelta == true) {
            recordIndex = lastRecord + 1;
            if (recordIndex > MaxRecords) {
                recordIndex = 0;
            }
            if (interrupted == true) {
                interrupted = false;
                recordIndex = interruptedIdx + 2;
                if (recordIndex > MaxRecords) {
                    recordIndex = 0;
                }
            }
        } else {
            recordIndex = 0;
            if (interrupted == true) {
                recordIndex = interruptedIdx + 2;
                // The start must stay before lastRecord, because Play ends as soon as recordIndex
                // equals lastRecord.
                if (recordIndex >= lastRecord) {
                    recordIndex = Mathf.Max(lastRecord - 1, 0);
                }
                interrupted = false;
            }
        }

        for (int i = 0; i < playerRecords.Length; i++)
        {
            if (gamePlayers[i].CurrentState != null)
                gamePlayers[i].CurrentState.enabled = false;
            gamePlayers[i].HideControlledIndicator();
        }
        // Disabled so the gameplay states do not fight the positions Play writes; StopReplay
        // re-enables them.
        gameManager.Ball.CurrentState.enabled = false;
        gameManager.CurrentState.enabled = false;
        playingTime = recordingTime;
        replayIndicator.SetActive(true);
        Time.timeScale = SimpleGameManager.Instance.initialTimeScale;

        // Starting the timer full makes Play apply the first snapshot on its very first tick.
        ticCounter = recordInterval;
        onUpdate = Play;

        gameManager.Ball.NetOut();
        gameManager.Ball.StopBall();

        // Snaps everything to the starting slot at once so the replay camera's first frame already
        // matches the recording.
        for (int i = 0; i < playerRecords.Length; i++)
        {
            gamePlayers[i].transform.position = playerRecords[i].playerStates[recordIndex].position;
            gamePlayers[i].Rb.velocity = Vector3.zero;
        }
        gameManager.Ball.SetPosition(ballRecords[recordIndex].position);
        gameManager.Ball.SetVelocity(Vector3.zero);

    }


    public void StopRecord()
    {
        noRecord = true;
    }

    void Play()
    {
        // Playback runs until recordIndex catches up with lastRecord.
        if (recordIndex != lastRecord) {
            ticCounter += Time.fixedDeltaTime;
            if (ticCounter >= recordInterval) {
                ticCounter -= recordInterval;
                int nextRecord = recordIndex + 1;
                if (nextRecord > MaxRecords) {
                    nextRecord = 0;
                }
                for (int i = 0; i < playerRecords.Length; i++) {
                    gamePlayers[i].transform.position = playerRecords[i].playerStates[recordIndex].position;
                    gamePlayers[i].modelTransform.rotation = playerRecords[i].playerStates[recordIndex].rotation;
                    // A zero-length CrossFade on layer 0 jumps the animator to the recorded state
                    // at the recorded normalized time.
                    gamePlayers[i].AnimationDemo.Animator.CrossFade(playerRecords[i].playerStates[recordIndex].stateHashname,0,0,playerRecords[i].playerStates[recordIndex].animTime);
                    // Velocity is set to the raw displacement toward the next snapshot so bodies
                    // move toward it between ticks; at the final snapshot they are stopped
                    // instead.
                    if (lastRecord != nextRecord) {
                        gamePlayers[i].Rb.velocity = playerRecords[i].playerStates[nextRecord].position - gamePlayers[i].transform.position;
                    }
                    else {
                        gamePlayers[i].Rb.velocity = Vector3.zero; 
                    }
                    
                }
                gameManager.Ball.SetPosition(ballRecords[recordIndex].position);
                gameManager.Ball.transform.GetChild(0).rotation = ballRecords[recordIndex].rotation;
                if (lastRecord != nextRecord) {
                    gameManager.Ball.SetVelocity(ballRecords[nextRecord].position - gameManager.Ball.transform.position);
                }
                else {
                    gameManager.Ball.SetVelocity(Vector3.zero);
                }

                recordIndex++;
                if (recordIndex > MaxRecords)
                    recordIndex = 0;
            }
        } else if (transitionInEnd) {
                // With transitionInEnd the transition video calls StopReplay when it finishes;
                // otherwise playback stops at once.
                Singleton<transitionVideoManager>.Instance.PlayFastTransition(null,StopReplay,null);
        } else {
            StopReplay();
        }
        
    }

    /// <summary>
    /// Restores time scale and camera, re-enables the state components, runs the callback, then
    /// resumes recording.
    /// </summary>
    public void StopReplay ()
    {
        Time.timeScale = SimpleGameManager.Instance.initialTimeScale;
        cameraManager.ReturnToMainCamera();
        replayIndicator.SetActive(false);
        for (int i = 0; i < gamePlayers.Count; i++)
        {
            if (gamePlayers[i].CurrentState != null)
                gamePlayers[i].CurrentState.enabled = true;

            gamePlayers[i].UpdateControllerIndicator();
        }
        gameManager.Ball.CurrentState.enabled = true;
        gameManager.CurrentState.enabled = true;
        noRecord = false;
        if (AfterReplayAction != null)
            AfterReplayAction();
        // Recording resumes at lastRecord, so new snapshots overwrite the oldest slots.
        onUpdate = Record;
        for (int i = 0; i < playerRecords.Length; i++)
        {
            gamePlayers[i].Rb.velocity = Vector3.zero;
        }
        gameManager.Ball.SetVelocity(Vector3.zero);
    }

    /// <summary>
    /// Each time ticCounter passes recordInterval, writes one snapshot per player plus the ball
    /// into slot lastRecord, then advances and wraps the slot.
    /// </summary>
    public void Record ()
    {
        if (noRecord) return;
        ticCounter += Time.fixedDeltaTime;
        if (ticCounter >= recordInterval)
        {
            for (int i = 0; i < gamePlayers.Count; i++)
            {
                // A null player keeps whatever this slot held before.
                if (gamePlayers[i] != null)
                {
                    playerRecords[i].playerStates[lastRecord].position = gamePlayers[i].transform.position;
                    playerRecords[i].playerStates[lastRecord].rotation = gamePlayers[i].modelTransform.rotation;
                    // The layer 0 state hash and normalized time let Play CrossFade back to the
                    // same pose.
                    playerRecords[i].playerStates[lastRecord].stateHashname = gamePlayers[i].AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
                    playerRecords[i].playerStates[lastRecord].animTime = gamePlayers[i].AnimationDemo.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    playerRecords[i].playerStates[lastRecord].time = recordingTime;
                }

            }
            ballRecords[lastRecord].position = gameManager.Ball.transform.position;
            ballRecords[lastRecord].rotation = gameManager.Ball.transform.GetChild(0).transform.rotation;
            ballRecords[lastRecord].time = recordingTime;
            // Overwriting the slot the interrupt pointed at means that moment is gone, so the
            // interrupt start is dropped.
            if (lastRecord == interruptedIdx) {
                interrupted = false;
            }
            lastRecord++;

            // Past the last slot, wrap to 0 and mark the buffer as full.
            if (lastRecord > MaxRecords)
            {
                lastRecord = 0;
                dadaUnaVuelta = true;
            }

            // recordingTime advances by the full accumulated time: ticCounter 1.02 with interval 1
            // adds 1.02 and carries 0.02 into the next interval.
            recordingTime += ticCounter;
            ticCounter -= recordInterval;
        }
        
    }

    /// <summary>
    /// Record and Play both count Time.fixedDeltaTime, so they run here on the physics step.
    /// </summary>
    public void FixedUpdate ()
    {
        if (onUpdate != null)
            onUpdate();
    }

    public void Update()
    {
        // Debug shortcut: T starts a replay with the fast transition and no callback, unless a
        // replay is already playing.
        if (gameManager.debugMode && Input.GetKeyDown(KeyCode.T) && onUpdate != Play)
        {
            StartReplay(null,true);
        }
        if (onUpdate == Play)
        {
            for (int i = 0; i < controllersMan.connectedCount; i++)
            {
                Rewired.Player player = Rewired.ReInput.players.GetPlayer(i);
                if (player.GetButtonDown("Select"))
                {
                    // Setting recordIndex one before lastRecord (wrapping to MaxRecords below 0)
                    // lets Play show the last snapshot once and then end.
                    recordIndex = lastRecord - 1;
                    if (recordIndex < 0) {
                        recordIndex = MaxRecords;
                    }
                }
            }
        }
    }

    /// <summary>
    /// One player's ring of MaxRecords+1 snapshots.
    /// </summary>
    [Serializable]
    public class PlayerStates{
        public positionAndState [] playerStates; 
    }

    [Serializable]
    public class positionAndState{
        public Vector3 position;
        public Quaternion rotation;
        public float time;
        public int stateHashname;
        public float animTime;
    }

    /// <summary>
    /// The rotation is that of the ball's first child.
    /// </summary>
    [Serializable]
    public class BallRecord{
        public Vector3 position;
        public Quaternion rotation;
        public float time;
    }

}
