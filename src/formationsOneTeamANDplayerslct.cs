using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the move from side selection to formation choice and back, swapping panels, camera
/// position and which script reads input.
/// </summary>
public class formationsOneTeamANDplayerslct : MonoBehaviour
{
    /// <summary>
    /// Referencia al script de selección de jugadores
    /// </summary>
    public OneTeamPlayerSelect playerSelectMan;

    /// <summary>
    /// Referencia al script de formación que controla la formación del equipo local
    /// </summary>
    public formacionesMenu formacionesP1;
    /// <summary>
    /// Referencia Control animaciones de aparición de formación
    /// </summary>
    public CanvasGroup canvasFormacionesP1;
    /// <summary>
    ///  Referencia al sheet de formaciones Home
    /// </summary>
    public GameObject formacionesP1Container;
    /// <summary>
    /// Posiciones iniciales de las formaciones cuando se activan
    /// </summary>
    public GameObject formacionesP1Position;

    //Posiciones cámara
    /// <summary>
    /// Posición de la cámara en la selección de jugadores
    /// </summary>
    public GameObject playerSelectCamPosition;

    /// <summary>
    /// Referencia al Manager de control de controllers
    /// </summary>
    public controllersManager controllersMan;
    public Camera MainCamera;

    public bool choosingFormation = false;
    public bool comingFromPause = false;

    /// <summary>
    /// Counts seconds since Start; input is ignored until it passes timeToEnableInput.
    /// </summary>
    private float timerInput = 0f;

    public float cameraMoveSeconds = 3f;

    public float timeToEnableInput = 0.5f;
    public float formacionAlphaDuration = 2f;

    //Canvas Group
    public CanvasGroup canvasPlayerSelect;

    void Start()
    {
        EventManager.TriggerEvent("sideSelect", EventManager.Instance.GetEventData());

        choosingFormation = false;
        playerSelectMan.enabled = true;
        formacionesP1.enabled = false;
        canvasFormacionesP1.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs when the camera tween ends, handing input back to the controllers after DisableInput.
    /// </summary>
    void OnComplete()
    {
        controllersMan.EnableInput();
        return;
    }

    void Update()
    {
        // The loop only runs while no transition video is playing and after the start delay, so
        // early presses are dropped.
        for (int i = 0; i < controllersMan.connectedCount && (!Singleton<transitionVideoManager>.Instance.playing && this.timerInput > timeToEnableInput); i++)
        {
            Player player = ReInput.players.GetPlayer(i);

            //Controles para indicar que se ha escogido un equipo
            if (player.GetButtonDown("Select") && !choosingFormation && Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.home)
            {
                choosingFormation = true;
                controllersMan.inGame = true;

                canvasPlayerSelect.DOFade(0f, 0.1f).OnComplete(
                    () => canvasPlayerSelect.gameObject.SetActive(false));

                // Fires "formations" and "toFormations" in turn, giving the menu sound and the
                // transition their cues.
                EventManager.TriggerEvent("formations", EventManager.Instance.GetEventData());
                EventManager.TriggerEvent("toFormations", EventManager.Instance.GetEventData());

                playerSelectMan.enabled = false;
                formacionesP1.enabled = true;
                formacionesP1.Initialize();
                canvasFormacionesP1.gameObject.SetActive(true);
                canvasFormacionesP1.DOFade(1f, formacionAlphaDuration).SetEase(Ease.InCubic);

                // Input stays off for the camera move; OnComplete turns it back on after
                // cameraMoveSeconds.
                controllersMan.DisableInput(); //desactivamos los inputs temporalment para que no se se pueda subir niveles tan rápido
                MainCamera.transform.DOLocalMoveX(formacionesP1Position.transform.position.x, cameraMoveSeconds)
                    .OnComplete(OnComplete);

            }
            //Control salida si hay jugadores sin confirmar
            if (player.GetButtonDown("Back") && comingFromPause)
            {
                comingFromPause = false;
            }
            else if (player.GetButtonDown("Back") && choosingFormation && !comingFromPause)
            {
                EventManager.TriggerEvent("sideSelect", EventManager.Instance.GetEventData());

                canvasPlayerSelect.gameObject.SetActive(true);
                // The fade is delayed by 0.3 seconds, so the side panel starts showing after the
                // camera begins to move back.
                canvasPlayerSelect.DOFade(1f, 0.7f).SetDelay(0.3f);

                controllersMan.inGame = false;
                choosingFormation = false;
                controllersMan.DisableInput(); //desactivamos los inputs temporalment para que no se se pueda subir niveles tan rápido
                MainCamera.transform.DOLocalMoveX(playerSelectCamPosition.transform.position.x, cameraMoveSeconds)
                    .OnComplete(OnComplete);

                // Formations are hidden and disabled before player selection takes input again, so
                // only one script reads the pads.
                canvasFormacionesP1.gameObject.SetActive(false);
                formacionesP1.enabled = false;
                playerSelectMan.enabled = true;

            }
        }
        this.timerInput += Time.deltaTime;
    }
    #region FORMATION FUNCTIONS

    /// <summary>
    /// Revisión del estado de los equipos
    /// -1: Hay jugadores sin asignar
    /// 0: Equipo vacío
    /// 1: Equipo correcto
    /// </summary>
    /// <returns></returns>
    int CheckTeams()
    {
        bool cpu = false;
        bool player = false;
        for (int i = 0; i < Singleton<matchData>.Instance.playersTeam.Length; i++)
        {
            if (Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.home)
                cpu = true;
            if (Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.away)
                player = true;
        }
        if (player && cpu)
            return 1;
        else if (!player && cpu)
            return 0;
        else
            return -1;
    }

    #endregion
}
