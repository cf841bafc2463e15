/*
 * Switches the scene between side selection and the formation panels. Start leaves only
 * playerSelectMan running. The first Select assigns teams and, based on CheckTeams, loads the
 * match directly, opens the one-team panel formacionesP1, or opens both side panels with
 * formacionesBothPlayersMain. Each switch tweens the camera on X while controllersMan input is
 * disabled, and OnComplete re-enables it when the tween ends. Back reverses the switch while
 * choosingFormation is set, unless comingFromPause is set, in which case that press only clears
 * the flag.
 */
using Rewired;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class formationsANDplayerslct : MonoBehaviour
{
    public playerSelectMenu playerSelectMan;

    public formacionesMenu formacionesP1;
    public CanvasGroup canvasFormacionesP1; // el canvas de formaciones que corresponde al formacionesMenu del equipo que empieza
    public GameObject formacionesP1Container; // el gameobject de formaciones que corresponde al formacionesMenu del equipo que empieza
    public GameObject formacionesP1Position;

    public formacionesMenu formacionesBothPlayersP1;
    public formacionesMenu formacionesBothPlayersP2;
    public formacionesPlayerSelect formacionesBothPlayersMain;
    public CanvasGroup canvasFormacionesBoth;
    public GameObject formacionesBothContainer;
    public GameObject formacionesBothPosition;

    public GameObject playerSelectCamPosition; // formaciones select player camera gameobject

    public controllersManager controllersMan;

    public Camera MainCamera;

    /// <summary>
    /// True while a formation step is open. It stops a second Select from assigning teams again and
    /// lets Back return to side selection.
    /// </summary>
    public bool choosingFormation;
    /// <summary>
    /// Public and never set to true in this class; when true, the next Back press only clears it.
    /// </summary>
    public bool comingFromPause;

    void Start()
    {
        // Begins with only side selection active: both formation canvases are hidden, and every
        // formacionesMenu and the formacionesPlayerSelect are disabled, so their Update methods do
        // not run.
        EventManager.TriggerEvent("sideSelect", EventManager.Instance.GetEventData(null, 0));

        choosingFormation = false;
        playerSelectMan.enabled = true; // si tiene true el componente se ejecuta el script

        formacionesP1.enabled = false;
        canvasFormacionesP1.gameObject.SetActive(false);

        formacionesBothPlayersP1.enabled = false;
        formacionesBothPlayersP2.enabled = false;
        formacionesBothPlayersMain.enabled = false;
        canvasFormacionesBoth.gameObject.SetActive(false);
    }

    /// <summary>
    /// Camera tween length in seconds; controller input stays disabled for this long on each
    /// switch.
    /// </summary>
    public float cameraMoveSeconds = 3;
    public float timeToEnableInput = 0.5f;
    float timerInput;
    /// <summary>
    /// Seconds for a formation canvas to fade to full alpha.
    /// </summary>
    public float formacionAlphaDuration = 2;

    /// <summary>
    /// DOTween completion callback for the camera tweens. It pairs with the DisableInput call made
    /// before each tween starts.
    /// </summary>
    void OnComplete()
    {
        // Here when a transition will end 
        controllersMan.EnableInput();
    }

    void Update()
    {
        for (var i = 0; i < controllersMan.connectedCount; i++)
        {
            if (Singleton<transitionVideoManager>.Instance.playing == false && timerInput > timeToEnableInput)
            {
                var players = ReInput.players.GetPlayer(i);
                // AssignTeams runs before CheckTeams, which reads playersTeam to choose the next
                // screen.
                if (players.GetButtonDown("Select") && !choosingFormation)
                {
                    choosingFormation = true;

                    // Assignar equips per cada jugador en el cas de partits de dos
                    playerSelectMan.AssignTeams();
                    controllersMan.inGame = true;

                    // -1 means no entry is home or away, so the match scene loads with no
                    // formation step.
                    if (CheckTeams() == -1)
                    {
                        Singleton<transitionVideoManager>.Instance.GoToScene("Soccer Ingame");
                    }
                    else if (CheckTeams() == 0)
                    {
                        // Only one team has controllers: the single panel is enabled and
                        // initialized before its canvas fades in, and the camera moves to
                        // formacionesP1Position.
                        EventManager.TriggerEvent("formations", EventManager.Instance.GetEventData(null, 0));
                        EventManager.TriggerEvent("toFormations", EventManager.Instance.GetEventData(null, 0));

                        playerSelectMan.enabled = false;

                        formacionesP1.enabled = true;
                        formacionesP1.Initialize();
                        canvasFormacionesP1.gameObject.SetActive(true);
                        canvasFormacionesP1.DOFade(1, formacionAlphaDuration).SetEase(Ease.InCubic);

                        controllersMan.DisableInput();
                        MainCamera.transform.DOLocalMoveX(formacionesP1Position.transform.position.x, cameraMoveSeconds).OnComplete(OnComplete);
                    }
                    else
                    {
                        // Both teams have controllers: both side panels are initialized, and
                        // formacionesBothPlayersMain is enabled to start the match once both are
                        // in pressStart.
                        EventManager.TriggerEvent("formations", EventManager.Instance.GetEventData(null, 0));
                        EventManager.TriggerEvent("toFormations", EventManager.Instance.GetEventData(null, 0));

                        playerSelectMan.enabled = false;

                        formacionesBothPlayersP1.enabled = true;
                        formacionesBothPlayersP2.enabled = true;

                        formacionesBothPlayersP1.Initialize();
                        formacionesBothPlayersP2.Initialize();

                        formacionesBothPlayersMain.enabled = true;
                        canvasFormacionesBoth.gameObject.SetActive(true);
                        canvasFormacionesBoth.DOFade(1, formacionAlphaDuration).SetEase(Ease.InCubic);

                        controllersMan.DisableInput();
                        MainCamera.transform.DOLocalMoveX(formacionesBothPosition.transform.position.x, cameraMoveSeconds).OnComplete(OnComplete);
                    }
                }

                if (players.GetButtonDown("Back"))
                {
                    // A Back press with comingFromPause set is used up here and does not close the
                    // formation step.
                    if (comingFromPause)
                    {
                        comingFromPause = false;
                    }
                    else if (choosingFormation && !comingFromPause)
                    {
                        // Returns to side selection: the camera tweens back with input disabled,
                        // both canvases hide, and every panel component is disabled before
                        // playerSelectMan is re-enabled.
                        EventManager.TriggerEvent("sideSelect", EventManager.Instance.GetEventData(null, 0));
                        controllersMan.inGame = false;
                        choosingFormation = false;
                        controllersMan.DisableInput();
                        MainCamera.transform.DOLocalMoveX(playerSelectCamPosition.transform.position.x, cameraMoveSeconds).OnComplete(OnComplete);
                        canvasFormacionesP1.gameObject.SetActive(false);
                        canvasFormacionesBoth.gameObject.SetActive(false);
                        formacionesBothPlayersP1.enabled = false;
                        formacionesBothPlayersP2.enabled = false;
                        formacionesBothPlayersMain.enabled = false;
                        formacionesP1.enabled = false;
                        playerSelectMan.enabled = true;
                    }
                }
            }
        }
        // Never reset, so the input delay applies only when the scene starts.
        timerInput += Time.deltaTime;
    }

    /// <summary>
    /// Classifies playersTeam: 1 if both home and away appear, 0 if only one of them does, and -1
    /// if neither does. Example: {home, away} gives 1, {away, away} gives 0, and an array with no
    /// home or away entry gives -1.
    /// </summary>
    int CheckTeams()
    {
        var home = false;
        var away = false;
        for (var i = 0; i < matchData.Instance.playersTeam.Length; i++)
        {
            if (matchData.Instance.playersTeam[i] == matchData.playerTeam.home)
            {
                home = true;
            }

            if (matchData.Instance.playersTeam[i] == matchData.playerTeam.away)
            {
                away = true;
            }
        }

        if (away && home)
        {
            return 1; // completo
        }
        else if (away || home)
        {
            return 0; // un jugador
        }
        else
        {
            return -1; // extranyo
        }
    }
}
