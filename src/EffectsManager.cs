/*
 * Plays pooled visual effects in response to named gameplay events. Start makes a fixed number of
 * inactive copies of each prefab under this object. Each event handler picks a spawn position,
 * either the acting player or the ball, and passes its pool to enableAndDisable. That method
 * activates the first idle copy and chains two coroutines: one stops its particles after the set
 * duration, and the other deactivates it four seconds later, which returns it to the pool. A
 * tackle also drops three ground marks over about a second. Running dust works differently:
 * "smoke" events only register a player, and Update then emits dust behind each registered player
 * on a timer while they keep running fast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectsManager : MonoBehaviour
{
    /// <summary>
    /// Each prefab is paired with the seconds its copies play before their particles are stopped. A
    /// copy stays out of its pool for that time plus four more seconds.
    /// </summary>
    [Space]
    [SerializeField] private GameObject effectPassPrefab;
    [SerializeField] private float effectPassDuration = 0.5f;
    [SerializeField] private GameObject effectFallPrefab;
    [SerializeField] private float effectFallDuration = 0.5f;
    [SerializeField] private GameObject effectTacklePrefab;
    [SerializeField] private float effectTackleDuration = 0.5f;
    [SerializeField] private GameObject effectShootPrefab;
    [SerializeField] private float effectShootDuration = 0.5f;
    [SerializeField] private GameObject effectRunPrefab;
    [SerializeField] private float effectRunDuration;
    [SerializeField] private GameObject effectTackleOnGroundPrefab;
    /// <summary>
    /// Ground marks default to 30 seconds, so each tackle mark stays visible, and cannot be reused,
    /// for about 34 seconds.
    /// </summary>
    [SerializeField] private float effectTackleOnGroundDuration = 30;
    [SerializeField] private GameObject effectHitPrefab;
    [SerializeField] private float effectHitDuration = 0.5f;
    [SerializeField] private GameObject effectHitByBallPrefab;
    [SerializeField] private float effectHitByBallDuration = 0.5f;
    [SerializeField] private GameObject effectGKCatchPrefab;
    [SerializeField] private float effectGKCatchDuration = 0.5f;

    /// <summary>
    /// Pools are built in Start, one per prefab. An entry counts as free while it is inactive in
    /// the hierarchy, so no separate free list is kept.
    /// </summary>
    private List<GameObject> effectsPass;
    private List<GameObject> effectsFall;
    private List<GameObject> effectsTackle;
    private List<GameObject> effectsShoot;
    private List<GameObject> effectsRun;
    private List<GameObject> effectsTackleOnGround;
    private List<GameObject> effectsHit;
    private List<GameObject> effectsHitByBall;
    private List<GameObject> effectsGKCatch;

    [Space]
    [SerializeField] private int effectsPassCuantity = 3;
    [SerializeField] private int effectsFallCuantity = 3;
    [SerializeField] private int effectsTackleCuantity = 3;
    [SerializeField] private int effectsShootCuantity = 3;
    [SerializeField] private int effectsRunCuantity = 15;
    /// <summary>
    /// Each tackle claims up to three ground marks, so the default 10 covers three tackles plus one
    /// mark of a fourth inside the roughly 34 s window.
    /// </summary>
    [SerializeField] private int effectTackleOnGroundCuantity = 10;
    [SerializeField] private int effectHitCuantity = 3;
    [SerializeField] private int effectHitByBallCuantity = 3;
    [SerializeField] private int effectGKCatchCuantity = 3;

    /// <summary>
    /// RunningPlayers and RunningCounter are parallel lists: index j of the counter holds the
    /// seconds since player j last emitted dust. Every add or remove must touch both lists at the
    /// same index.
    /// </summary>
    public List<Human> RunningPlayers;
    public float RunningShowInterval;
    List<float> RunningCounter;
    /// <summary>
    /// Distance behind the player, against the direction of travel, at which running dust is
    /// placed.
    /// </summary>
    public float RunningOffset;

    private void OnEnable()
    {
        // The "shoot" event reuses onPass and the pass pool, while the shot effect at the ball
        // comes from the separate "shooteffect" event.
        EventManager.StartListening("pass", onPass);
        EventManager.StartListening("shoot", onPass);
        EventManager.StartListening("tackle", onTackle);
        EventManager.StartListening("shooteffect", onShoot);
        EventManager.StartListening("land", onFall);
        EventManager.StartListening("smoke", onRun);
        // foul, pushhit, goalpost and goalkeeperclear all draw from the one hit pool, so they
        // share its copies between them.
        EventManager.StartListening("foul", onFoul);
        EventManager.StartListening("pushhit", onPushhit);
        EventManager.StartListening("goalpost", onGoalpost);
        EventManager.StartListening("goalkeeperclear", onGoalkeeperclear);
        EventManager.StartListening("hitByBall", OnHitByBall);
        EventManager.StartListening("catch", OnGKCatch);
    }
    private void OnDisable()
    {
        // Removes exactly the handler pairs added in OnEnable, so a disabled manager stops
        // reacting to these events.
        EventManager.StopListening("pass", onPass);
        EventManager.StopListening("shoot", onPass);
        EventManager.StopListening("tackle", onTackle);
        EventManager.StopListening("shooteffect", onShoot);
        EventManager.StopListening("land", onFall);
        EventManager.StopListening("smoke", onRun);
        EventManager.StopListening("foul", onFoul);
        EventManager.StopListening("pushhit", onPushhit);
        EventManager.StopListening("goalpost", onGoalpost);
        EventManager.StopListening("goalkeeperclear", onGoalkeeperclear);
        EventManager.StopListening("hitByBall", OnHitByBall);
        EventManager.StopListening("catch", OnGKCatch);
    }

    // Use this for initialization
    void Start()
    {
        // The running lists are created here rather than at declaration, so they exist only once
        // Start has run.
        RunningPlayers = new List<Human>();
        RunningCounter = new List<float>();
        //efecto pases
        effectsPass = new List<GameObject>();
        for (int i = 0; i < effectsPassCuantity; i++)
        {
            // Copies are parented to this object. Setting the position after Instantiate moves
            // each one to the world origin, which is also where finished copies are sent back.
            GameObject effect = Instantiate(effectPassPrefab, transform);
            effect.transform.position = Vector3.zero;
            // Starting inactive is what marks each copy as free for enableAndDisable and the
            // tackle coroutine.
            effect.SetActive(false);
            effect.name = "Pass" + i.ToString();
            effectsPass.Add(effect);
        }
        //efecto falta
        effectsFall = new List<GameObject>();
        for (int i = 0; i < effectsFallCuantity; i++)
        {
            GameObject effect = Instantiate(effectFallPrefab, transform);
            effect.transform.position = Vector3.zero;
            effect.SetActive(false);
            effect.name = "Fall" + i.ToString();
            effectsFall.Add(effect);
        }
        //efecto entradas
        effectsTackle = new List<GameObject>();
        for (int i = 0; i < effectsTackleCuantity; i++)
        {
            GameObject effect = Instantiate(effectTacklePrefab, transform);
            effect.transform.position = Vector3.zero;
            effect.SetActive(false);
            effect.name = "Tackle" + i.ToString();
            effectsTackle.Add(effect);
        }
        //efecto Disparos
        effectsShoot = new List<GameObject>();
        for (int i = 0; i < effectsShootCuantity; i++)
        {
            GameObject effect = Instantiate(effectShootPrefab, transform);
            effect.transform.position = Vector3.zero;
            effect.SetActive(false);
            effect.name = "Shoot" + i.ToString();
            effectsShoot.Add(effect);
        }
        //efecto Correr
        effectsRun = new List<GameObject>();
        for (int i = 0; i < effectsRunCuantity; i++)
        {
            GameObject effect = Instantiate(effectRunPrefab, transform);
            effect.transform.position = Vector3.zero;
            effect.SetActive(false);
            effect.name = "Run" + i.ToString();
            effectsRun.Add(effect);
        }

        //efecto Suelo Tacakle
        effectsTackleOnGround = new List<GameObject>();
        for (int i = 0; i < effectTackleOnGroundCuantity; i++)
        {
            GameObject effect = Instantiate(effectTackleOnGroundPrefab, transform);
            effect.transform.position = Vector3.zero;
            effect.SetActive(false);
            effect.name = "Tackle On Ground" + i.ToString();
            effectsTackleOnGround.Add(effect);
        }

        effectsHit = new List<GameObject>();
        for (int i = 0; i < effectHitCuantity; i++)
        {
            GameObject effect = Instantiate(effectHitPrefab, transform);
            effect.transform.position = Vector3.zero;
            effect.SetActive(false);
            effect.name = "Hit" + i.ToString();
            effectsHit.Add(effect);
        }

        effectsHitByBall = new List<GameObject>();
        for (int i = 0; i < effectHitByBallCuantity; i++)
        {
            GameObject effect = Instantiate(effectHitByBallPrefab, transform);
            effect.transform.position = Vector3.zero;
            effect.SetActive(false);
            effect.name = "HitByBall" + i.ToString();
            effectsHitByBall.Add(effect);
        }

        effectsGKCatch = new List<GameObject>();
        for (int i = 0; i < effectGKCatchCuantity; i++)
        {
            GameObject effect = Instantiate(effectGKCatchPrefab, transform);
            effect.transform.position = Vector3.zero;
            effect.SetActive(false);
            effect.name = "GKCatch" + i.ToString();
            effectsGKCatch.Add(effect);
        }
    }
    /// <summary>
    /// Scans linearly for the first copy that is not active in the hierarchy. That copy is moved to
    /// position, activated, has its ParticleSystem restarted if it has one, and is scheduled for
    /// release. The method then returns, so only one copy is used per call. If the pool is empty or
    /// every copy is busy, nothing happens. Example: with Pass0 still playing and Pass1 idle, Pass1
    /// is chosen.
    /// </summary>
    public void enableAndDisable(List<GameObject> objectsPool, float duration, Vector3 position)
    {
        for (int i = 0; i < objectsPool.Count; i++)
        {
            if (!objectsPool[i].activeInHierarchy)
            {
                objectsPool[i].transform.position = position;
                objectsPool[i].SetActive(true);
                if (objectsPool[i].GetComponent<ParticleSystem>() != null) { objectsPool[i].GetComponent<ParticleSystem>().Play(); }
                StartCoroutine(waitAndStopAndDisable(objectsPool[i], duration));
                return;
            }
        }
    }
    /// <summary>
    /// Starts the staged ground-mark coroutine and returns at once. The marks appear later, each at
    /// the player's position at its own stage rather than at the time of this call.
    /// </summary>
    public void enableAndDisableTackle(List<GameObject> objectsPool, float duration, GamePlayer gameplayer, float rotationY)
    {
        StartCoroutine(enableAndDisableTackleWithDelay(objectsPool, duration, gameplayer, rotationY));
    }
    #region Multiple Tackle Effects to Feet
    /// <summary>
    /// Sends multiple time the tackle effect to make different shots of the in animation to make Slow Motion
    /// </summary>
    IEnumerator enableAndDisableTackleWithDelay(List<GameObject> objectsPool, float duration, GamePlayer gameplayer, float rotationY)
    {
        //first animation slowmo calc
        yield return new WaitForSeconds(.35f);
        // Three identical stages spawn a mark at 0.35 s, 0.65 s and 1.15 s after the tackle. Each
        // mark is placed at the player's current position, with only its Y rotation replaced by
        // rotationY; X and Z keep the pooled copy's values. Unlike enableAndDisable, these copies
        // are not told to Play. A stage with no free copy is skipped, and later stages still run.
        for (int i = 0; i < objectsPool.Count; i++)
        {
            if (!objectsPool[i].activeInHierarchy)
            {
                objectsPool[i].transform.position = gameplayer.transform.position;
                Vector3 rotation = objectsPool[i].transform.rotation.eulerAngles;
                rotation.y = rotationY;
                objectsPool[i].transform.rotation = Quaternion.Euler(rotation);
                objectsPool[i].SetActive(true);
                StartCoroutine(waitAndStopAndDisable(objectsPool[i], duration));
                break;
            }
        }

        yield return new WaitForSeconds(.30f);
        for (int i = 0; i < objectsPool.Count; i++)
        {
            if (!objectsPool[i].activeInHierarchy)
            {
                objectsPool[i].transform.position = gameplayer.transform.position;
                Vector3 rotation = objectsPool[i].transform.rotation.eulerAngles;
                rotation.y = rotationY;
                objectsPool[i].transform.rotation = Quaternion.Euler(rotation);
                objectsPool[i].SetActive(true);
                StartCoroutine(waitAndStopAndDisable(objectsPool[i], duration));
                break;
            }
        }

        yield return new WaitForSeconds(.5f);
        for (int i = 0; i < objectsPool.Count; i++)
        {
            if (!objectsPool[i].activeInHierarchy)
            {
                objectsPool[i].transform.position = gameplayer.transform.position;
                Vector3 rotation = objectsPool[i].transform.rotation.eulerAngles;
                rotation.y = rotationY;
                objectsPool[i].transform.rotation = Quaternion.Euler(rotation);
                objectsPool[i].SetActive(true);
                StartCoroutine(waitAndStopAndDisable(objectsPool[i], duration));
                break;
            }
        }
    }

    /// <summary>
    /// First half of the release chain. After duration seconds it stops the particle system, then
    /// leaves the object active for four more seconds before waitAndDisable deactivates it.
    /// Example: a 0.5 s hit effect stops emitting at 0.5 s and becomes free again at 4.5 s.
    /// </summary>
    IEnumerator waitAndStopAndDisable(GameObject gameObj, float duration)
    {
        yield return new WaitForSeconds(duration);
        if (gameObj != null && gameObj.GetComponent<ParticleSystem>() != null)
        {
            gameObj.GetComponent<ParticleSystem>().Stop();
        }
        StartCoroutine(waitAndDisable(gameObj, 4));
    }
    IEnumerator waitAndDisable(GameObject gameObj, float duration)
    {
        yield return new WaitForSeconds(duration);
        // Deactivating returns the copy to its pool, and moving it to the origin matches the state
        // Start gives new copies.
        gameObj.SetActive(false);
        gameObj.transform.position = Vector3.zero;
    }
    #endregion
    #region Actions Related
    public void OnGKCatch(EventData eventData)
    {
        // Placed at the ball's current position, read from the SimpleGameManager singleton;
        // eventData is not read.
        enableAndDisable(effectsGKCatch, effectGKCatchDuration, SimpleGameManager.Instance.Ball.transform.position);
    }
    public void OnHitByBall(EventData eventData)
    {
        enableAndDisable(effectsHitByBall, effectHitByBallDuration, SimpleGameManager.Instance.Ball.transform.position);
    }
    #endregion
    #region Gameplay Related
    public void onFall(EventData eventData)
    {
        enableAndDisable(effectsFall, effectFallDuration, eventData.gamePlayer.transform.position);
    }
    /// <summary>
    /// Plays the tackle burst at once and queues the ground marks. The marks are turned 90 degrees
    /// from the player's model Y rotation, so a model facing 0 degrees yields marks at 90.
    /// </summary>
    public void onTackle(EventData eventData)
    {
        enableAndDisable(effectsTackle, effectTackleDuration, eventData.gamePlayer.transform.position);
        //Here we add the Layer of tackle/presence effect
        //Los efectos de tackle en el suelo necesitan aparecer y desarecer asi que le enviamos una duracion grande
        //la funcion enableAndDisableTackle executa todo lo relacionado con los efectos de tackle
        enableAndDisableTackle(effectsTackleOnGround, effectTackleOnGroundDuration, eventData.gamePlayer, eventData.gamePlayer.modelTransform.rotation.eulerAngles.y + 90);
    }
    public void onShoot(EventData eventData)
    {
        // Uses the ball reached through the event player's manager, not the singleton used by the
        // other ball-placed effects.
        enableAndDisable(effectsShoot, effectShootDuration, eventData.gamePlayer.manager.Ball.transform.position);
    }
    public void onPass(EventData eventData)
    {
        enableAndDisable(effectsPass, effectPassDuration, eventData.gamePlayer.transform.position);
    }

    /// <summary>
    /// Only registers the event's human for running dust; nothing is spawned here. A human already
    /// in RunningPlayers is ignored, so repeated smoke events keep one entry and do not reset its
    /// counter. A new entry starts its counter at 0.
    /// </summary>
    public void onRun(EventData eventData)
    {
        //particulas bajo los pies de los personajes
        bool yaRegistrado = false;
        for (int i = 0; i < RunningPlayers.Count; i++)
        {
            if (RunningPlayers[i] == eventData.human)
            {
                yaRegistrado = true;
            }
        }
        if (!yaRegistrado)
        {
            RunningPlayers.Add(eventData.human);
            RunningCounter.Add(0);
        }
    }
    public void onFoul(EventData eventData)
    {
        enableAndDisable(effectsHit, effectHitDuration, eventData.gamePlayer.transform.position);
    }
    public void onPushhit(EventData eventData)
    {
        // Skips push hits that carry no gamePlayer, since the spawn position comes from it.
        if (eventData.gamePlayer != null)
        {
            enableAndDisable(effectsHit, effectHitDuration, eventData.gamePlayer.transform.position);
        }
    }
    public void onGoalpost(EventData eventData)
    {
        enableAndDisable(effectsHit, effectHitDuration, SimpleGameManager.Instance.Ball.transform.position);
    }
    public void onGoalkeeperclear(EventData eventData)
    {
        enableAndDisable(effectsHit, effectHitDuration, SimpleGameManager.Instance.Ball.transform.position);
    }
    #endregion
    /// <summary>
    /// Drops entries whose player is null or no longer running, removing from both lists together,
    /// then advances each remaining counter by the frame time.
    /// </summary>
    public void Update()
    {
        for (int j = 0; j < RunningPlayers.Count; j++)
        {
            if (RunningPlayers[j] == null || !RunningPlayers[j].Mover.IsRunning)
            {
                RunningPlayers.RemoveAt(j);
                RunningCounter.RemoveAt(j);
                continue;
            }
            RunningCounter[j] += Time.deltaTime;
            // The counter must exceed RunningShowInterval before dust is considered. Example: an
            // interval of 0.2 s at 0.016 s per frame passes on the 13th frame (0.208 s).
            if (RunningCounter[j] > RunningShowInterval)
            {
                // A squared speed above 40 means a speed above about 6.32 units per second. Slower
                // players emit nothing, but their counter is still reset below, so the next check
                // waits a full interval.
                if (RunningPlayers[j].Rb.velocity.sqrMagnitude > 40)
                {
                    // Dust goes RunningOffset units behind the player. For example, a velocity of
                    // (8,0,0) with an offset of 1 places it one unit toward -x from the player.
                    enableAndDisable(effectsRun, effectRunDuration, RunningPlayers[j].transform.position - RunningPlayers[j].Rb.velocity.normalized * RunningOffset);
                }
                RunningCounter[j] = 0;
            }
        }
    }
}
