using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;
using Spine.Unity;
using DG.Tweening;
using DevToDev;


/// <summary>
/// Clase que gestiona el menú de pausa, así como los botones que lo componen.
/// </summary>
/// <remarks>
/// La clase comprueba el input de los jugadores y si tienen un mando activo o no
/// y también controla la "detección" de las pausas por eventos desde plataformas 
/// como steam
/// </remarks>
public class pauseGame : MonoBehaviour
{
    /// <summary>
    /// Controla los mandos activos en el juego
    /// </summary>
    [SerializeField]
    private controllersManager controllersMan;

    /// <summary>
    /// Game Object vacío para activar/desactivar las
    /// opciones del menú de pausa
    /// </summary>
    [SerializeField]
    private GameObject pauseMenu;

    /// <summary>
    /// Game Object vacío para activar/desactivar el 
    /// menú de opciones
    /// </summary>
    [SerializeField]
    private GameObject optionsMenu;

    /// <summary>
    /// Game Object vacío para activar/desactivar el 
    /// menú del juego en sí (marcador, jugadores, etc)
    /// </summary>
    [SerializeField]
    private GameObject gameCanvas;

    /// <summary>
    /// Game Object vacío para activar/desactivar las 
    /// formaciones para equipos de dos jugadores
    /// </summary>
    [SerializeField]
    private GameObject formacionesTwoMenu;

    /// <summary>
    /// Game Object vacío para activar/desactivar las 
    /// formaciones para equipos de un jugador
    /// </summary>
    [SerializeField]
    private GameObject formacionesOneMenu;

    /// <summary>
    /// Array con las diferentes opciones que se pueden
    /// seleccionar en el menú de pausa
    /// </summary>
    [SerializeField]
    private buttonMenu[] opciones;

    /// <summary>
    /// Boolean que indica si el juego está pausado o no
    /// </summary>
    private bool pausedGame;

    /// <summary>
    /// Boolean que indica si se está en el menú de pausa
    /// o no
    /// </summary>
    private bool inPauseMenu;

    /// <summary>
    /// Boolean que indica si estamos dentro de algún otro
    /// menú que no sea el de pausa
    /// </summary>
    public bool inOtherMenu;

    /// <summary>
    /// Variable que almacena la opción actual en la que
    /// el jugador se encuentra en el menú
    /// </summary>
    private int selectedOption;

    /// <summary>
    /// Variable con la animación de la salida del menú de pausa
    /// </summary>
    [SerializeField]
    private DOTweenAnimation appearAnim;

    /// <summary>
    /// RectTransform en el que se van a instanciar las
    /// Digitales Tridimensionales en la pausa
    /// </summary>
    [SerializeField]
    private RectTransform DTParent;

    /// <summary>
    /// Transform que indica la escala y posición de la
    /// Digital del equipo 1
    /// </summary>
    [SerializeField]
    private Transform DTPositionAndScaleP1;

    /// <summary>
    /// Transform que indica la escala y posición de la
    /// Digital del equipo 2
    /// </summary>
    [SerializeField]
    private Transform DTPositionAndScaleP2;

    /// <summary>
    /// Texto con el nombre del equipo de "Fuera"
    /// en el juego
    /// </summary>
    [SerializeField]
    private Text DTAwayName;

    /// <summary>
    /// Texto con el nombre del equipo de "Casa"
    /// en el juego
    /// </summary>
    [SerializeField]
    private Text DTHomeName;

    /// <summary>
    /// Texto con el nombre del equipo de "Casa"
    /// en el marcador
    /// </summary>
    [SerializeField]
    private Text nameHome;

    /// <summary>
    /// Texto con el nombre del equipo de "Fuera"
    /// en el marcador
    /// </summary>
    [SerializeField]
    private Text nameAway;

    /// <summary>
    /// Texto con la puntuación del equipo de "Casa"
    /// </summary>
    [SerializeField]
    private Text pointsHome;

    /// <summary>
    /// Texto con la puntuación del equipo de "Fuera"
    /// </summary>
    [SerializeField]
    private Text pointsAway;

    /// <summary>
    /// Texture2D que va a almacenar la bandera del
    /// equipo de "Casa"
    /// </summary>
    [SerializeField]
    private RawImage flagHome;

    /// <summary>
    /// Texture2D que va a almacenar la bandera del
    /// equipo de "Fuera"
    /// </summary>
    [SerializeField]
    private RawImage flagAway;

    // Variable que almacena la acción actualizable de la pausa
    private Action onUpdate;

    /// <summary>
    /// Duración del "fundido" o "fade" de entrada al menú de pausa
    /// </summary>
    [SerializeField]
    private float canvasFadeInTime = 0.3f;

    /// <summary>
    /// Duración del fundido o "fade" de salida del menú de pausa
    /// </summary>
    [SerializeField]
    private float canvasFadeOutTime = 0.3f;

    /// <summary>
    ///  Función inicial del Awake en el que la acción de "update" de la
    ///  pausa se iguala a la función que comprueba que el jugador quiere entrar
    ///  y si es asi habilitar el menú de pausa
    /// </summary>
    private void Awake()
    {
        // Assigning the delegate in Awake means Update always has something to call, even before
        // Start or any ActivatePause call.
        onUpdate = EnablePause;
    }

    /// <summary>
    /// Función al inicio del juego que inicializa algunas variables
    /// y desactiva algunos botones durante la pausa
    /// </summary>
    /// <returns>
    /// Devuelve un IEnumerator con 0s 
    /// </returns>
    /// <remarks>
    /// Está función además de inicializar algunas variables inicia
    /// los valores de las digitales tridimensionales en caso de no estar
    /// en el tutorial
    /// </remarks>
    IEnumerator Start()
    {
        // Seleccionar el primer espacio como seleccionado
        selectedOption = 0;

        // Desactivar el menú de pausa
        pauseMenu.SetActive(false);

        // Inicializar todos los booleanos a false
        pausedGame = false;
        // The menu starts fully unpaused, so the first Escape or Options press goes to pausar.
        inPauseMenu = false;
        inOtherMenu = false;

        // Actualizar opciones
        updateOptions();

        // Ficticio, todo parece estar bien esperando 0 segundos
        yield return new WaitForSeconds(0);

        // Coger las digitales dependiendo de los valores iniciales del juego
        ScriptableDT homeDT = Singleton<matchData>.Instance.homeTeam.country.DT;
        ScriptableDT awayDT = Singleton<matchData>.Instance.awayTeam.country.DT;

        // Si no estamos en el tutorial
        if (!SimpleGameManager.Instance.tutorial)
        {
            // Introducir los nombres de las digitales en string
            DTAwayName.text = awayDT.DTName;
            DTHomeName.text = homeDT.DTName;

            // Se crean y almacenan las digitales de cada equipo
            SkeletonGraphic tempDTHome = SkeletonGraphic.NewSkeletonGraphicGameObject(homeDT.DTSkeleton, DTParent);

            // Permitir que el parpadeo ocurra durante la pausa y no pause el tiempo de la digital
            tempDTHome.unscaledTime = true;
            // Random.Range with ints excludes the upper bound, so any animation in the list can be
            // picked. An empty Animations array makes this index fail.
            tempDTHome.AnimationState.SetAnimation(0, homeDT.Animations[UnityEngine.Random.Range(0, homeDT.Animations.Length)], true);
         
            // Actualizar skin de la digital
            tempDTHome.Skeleton.SetSkin(homeDT.Skin);
            // Slots are reset after the skin change so the new skin's attachments show instead of
            // the setup ones.
            tempDTHome.Skeleton.SetSlotsToSetupPose();

            // Actualizar la posición y escala de la digital dependiendo de los prespecificados
            tempDTHome.transform.localPosition = DTPositionAndScaleP1.localPosition;
            tempDTHome.transform.localScale = DTPositionAndScaleP1.localScale;
            tempDTHome.transform.SetSiblingIndex(1);

            // Repetir proceso para el equipo de fuera
            SkeletonGraphic tempDTAway = SkeletonGraphic.NewSkeletonGraphicGameObject(awayDT.DTSkeleton, DTParent);
            tempDTAway.unscaledTime = true;
            tempDTAway.AnimationState.SetAnimation(0, awayDT.Animations[UnityEngine.Random.Range(0, awayDT.Animations.Length)], true);
            tempDTAway.Skeleton.SetSkin(awayDT.Skin);
            tempDTAway.Skeleton.SetSlotsToSetupPose();
            tempDTAway.transform.localPosition = DTPositionAndScaleP2.localPosition;
            tempDTAway.transform.localScale = DTPositionAndScaleP2.localScale;
            // Both mascots are inserted at sibling index 1, so the home one is pushed to index 2
            // and draws over the away one.
            tempDTAway.transform.SetSiblingIndex(1);
        }
    }

    /// <summary>
    /// Mostrar el menú de opciones
    /// </summary>
    /// <remarks>
    /// Entrar en el menú opciones cambia los estados de booleanos de menú,
    /// activa al GameObject de optionMenu y la acción del menú
    /// del EventManager de las opciones
    /// </remarks>
    public void ShowOptions()
    {
        // The guard keeps a second call from re-firing the options event while the options menu is
        // already open.
        if (!optionsMenu.activeInHierarchy)
        {
            // inOtherMenu stops EnablePause from reading navigation or pause input while options
            // are shown.
            inOtherMenu = true;
            pauseMenu.SetActive(false);
            optionsMenu.SetActive(true);
            EventManager.TriggerEvent("options", EventManager.Instance.GetEventData());
        }
    }

    /// <summary>
    /// Actualizar la opción elegida a la derecha
    /// </summary>
    /// <remarks>
    /// Cambiar la variable de opción seleccionada y mira si
    /// se encuentra en algún límite para desactivarlo 
    /// o desactivar los veneficios que conlleva
    /// </remarks>
    private void nextOption()
    {
        // Incrementa la cantidad de las posibles opciones
        selectedOption++;

        // Sea la máxima, poner la opción para volver al juego de nuevo
        if (selectedOption > opciones.Length - 1)
        {
            // Moving past the last option wraps to the first.
            selectedOption = 0;
        }

        // Si la opción elegida está inactiva, se quita la opción siguiente
        if (opciones[selectedOption].isInactive())
        {
            // Only one inactive option is skipped, so two inactive options in a row are not both
            // passed over.
            selectedOption = (selectedOption + 1) % opciones.Length;
        }
    }


    /// <summary>
    /// Actualizar la opción elegida a la izquierda
    /// </summary>
    /// <remarks>
    /// Cambiar la variable de opción seleccionada y mira si
    /// se encuentra en algún límite para desactivarlo 
    /// o desactivar los veneficios que conlleva
    /// </remarks>
    private void previousOption()
    {
        // Reduce la cantidad de las posibles opciones
        selectedOption--;

        // Sea la mínima, poner la última opción en el menú de pausa
        if (selectedOption < 0)
        {
            // Moving before the first option wraps to the last.
            selectedOption = opciones.Length - 1;
        }

        // Si la opción elegida está inactiva, se quita la opción siguiente
        if (opciones[selectedOption].isInactive())
        {
            selectedOption--;
        }
    }

    /// <summary>
    /// Actualizar la opción elegida en general
    /// </summary>
    /// <remarks>
    /// Recore el array de opciones para activar o no sus posibilidades
    /// y llama a la función highlight de las opciones para activarlos
    /// o desactivarlos en medio de la pausa
    /// </remarks>
    private void updateOptions()
    {
        // Recore todas las opciones para activar o desactivar dependiendo 
        for (int i = 0; i < opciones.Length; i++)
        {
            // Inactive entries are left untouched, so an option disabled in pausar stays disabled.
            if (!opciones[i].isInactive())
            {
                opciones[i].active();
            }
        }

        // Como ultimo paso actualizar la opción seleccionada para pintarla o quitarle su
        // indicador (flecha) que muestre su elección
        opciones[selectedOption].highlight();
    }

    /// <summary>
    /// Comportammiento durante la pausa
    /// </summary>
    /// <remarks>
    /// Función que se deja declarada pero que no presenta función puesto
    /// que no existen los replays que la utilizarían
    /// </remarks>
    public void onRewind()
    {      
        // Desactivar menú de pausa hasta que se lance el replay
        pauseMenu.SetActive(false);
    }

    /// <summary>
    /// Comportammiento al pulsar volver al juego durante la pausa
    /// </summary>
    /// <remarks>
    /// Función que vuelve a activar que el juego siga su curso real 
    /// al pulsar la opción de volver al juego. Desactiva el menú de 
    /// pausa con un fundido o <i>fade</i> y cambia los botones al estado
    /// predeterminado en el que se encontraban antes de pulsar pausa por
    /// primera vez.
    /// </remarks>
    public void volverAlJuego()
    {
        // Es necesario volver a activar el canvas para que el fade del juego vuelva aparecer
        gameCanvas.GetComponent<CanvasGroup>().DOFade(1, canvasFadeInTime).SetUpdate(true);

        // Activar la entrada del menú de pausa
        if (appearAnim != null)
        {
            // Playing the appear tween backwards is what hides the menu. Without the tween the
            // menu is switched off directly.
            appearAnim.DOPlayBackwards();
        }
        else
        {
            pauseMenu.SetActive(false);
        }

        // Recuperar el momento del juego
        Time.timeScale = SimpleGameManager.Instance.initialTimeScale;

        // Toggle de booleans a falso
        pausedGame = false;
        inPauseMenu = false;

        // Activar bola
        SimpleGameManager.Instance.Ball.CurrentState.enabled = true;

        // Recorrer los estados y activarlos nuevamente
        for (int i = 0; i < 2; i++)
        {
            // Teams are indexed 0 and 1. Empty player slots are skipped.
            for (int j = 0; j < SimpleGameManager.Instance.GetPlayers(i).Length; j++)
            {
                
                if (SimpleGameManager.Instance.GetPlayers(i)[j] != null)
                    SimpleGameManager.Instance.GetPlayers(i)[j].CurrentState.enabled = true;
            }
        }

        // Activar estado del juego en general
        SimpleGameManager.Instance.CurrentState.enabled = true;

        // Lanzar evento de juego reanudado en la parte del EventManager
        EventManager.TriggerEvent("backToGame", EventManager.Instance.GetEventData());
    }

    /// <summary>
    /// Función que mira los equipos de todos los jugadores que juegan
    /// en el partido
    /// </summary>
    /// <returns>
    /// Devuelve el número de los equipos que hay, entre 0 y 1
    /// </returns>
    private int checkTeams()
    {
        // Almacenar booleanos por equipo
        bool haveHome = false;
        bool haveAway = false;

        for (int i = 0; i < Singleton<matchData>.Instance.playersTeam.Length; i++)
        {
            // Si la casilla de jugandores tiene cierto equipo, actualizar su booleano
            if (Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.home)
            {
                haveHome = true;
            }
            else if (Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.away)
            {
                haveAway = true;
            }
        }

        // Si se han encontrado ambos equipos, devolver 1, si no, devolver 0
        if (haveAway && haveHome)
        {
            // 1 means human players are on both sides, which is the only case that gets the
            // two-team formations menu.
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Función que activa las formaciones en el menú de pausa 
    /// </summary>
    public void Formaciones()
    {
        // Lanzar voz de anuncio de formaciones
        GameSoundManager.Instance.PlayVoiceFx("voiceFormations");

        // Estar en otro menú que no sea el de pausa, activar menú de formaciones
        // y desactivar el menú de pausa actual
        inOtherMenu = true;
        // The pause menu is hidden before the formations menu opens, and VolverAMenuPausa brings
        // it back.
        pauseMenu.SetActive(false);
        if (checkTeams() == 1)
        {
            formacionesTwoMenu.SetActive(true);
        }
        else
        {
            formacionesOneMenu.SetActive(true);
        }
    }

    /// <summary>
    /// Función que relaciona la opción de salir del juego con sus acciones en el MatchResultsManager
    /// </summary>
    public void Salir()
    {   
        GameSoundManager.Instance.PlayVoiceFx("voiceExit");

        // Volver a la velocidad normal y lanzar la escena final de la partida (resultados de partido) 
        Time.timeScale = SimpleGameManager.Instance.initialTimeScale;
        CustomEventParams parameters = new CustomEventParams();
        // This is the fraction of the match played, for example 30 of 120 seconds gives 0.25.
        parameters.AddParam("normalized time", (double)(SimpleGameManager.Instance.GameTime / SimpleGameManager.Instance.totalTime));
        DevToDev.Analytics.CustomEvent("Interrupted Match");
        // The int overload of Random.Range gives a value from 1 to 4.
        Singleton<transitionVideoManager>.Instance.GoToScene("Main Menu", UnityEngine.Random.Range(1,5));

    }

    /// <summary>
    /// Función que vuelve al menú de pausa anterior
    /// </summary>
    /// <remarks>
    /// Desactiva el menú de formaciones correspondiente y
    /// activa el menú de pausa, volviendo a poder ver el 
    /// marcador del juego
    /// </remarks>
    public void VolverAMenuPausa()
    {
        // Desactivar el menú de formaciones correspondientea 2x2 u otros,
        // y activar el menú de pausa con las opciones disponibles
        inOtherMenu = false;
        pauseMenu.SetActive(true);
        // Both formation menus are turned off, since either one may be open.
        formacionesTwoMenu.SetActive(false);
        formacionesOneMenu.SetActive(false);
    }

    /// <summary>
    /// Función que comprueba que hay jugadores de 
    /// casa (<code>playersTeam.home</code>)
    /// </summary>
    /// <returns>
    /// Booleano que indica que se ha encontrado el equipo casa
    /// </returns>
    public bool HaveHome()
    {
        bool homeBool = false;

        // Any single human slot on the home side is enough to return true.
        for (int i = 0; i < Singleton<matchData>.Instance.playersTeam.Length; i++)
        {
            // Comprobar si alguien se encuentra jugando en el equipo que pone casa
            if (Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.home)
            {
                homeBool = true;
            }
        }

        // Devolver que se ha encontrado el equipo casa
        return homeBool;

    }

    /// <summary>
    /// Función que comprueba que hay jugadores de 
    /// fuera (<code>playersTeam.away</code>)
    /// </summary>
    /// <returns>
    /// Booleano que indica que se ha encontrado el equipo fuera
    /// </returns>
    public bool HaveAway()
    {
        bool awayBool = false;

        // Any single human slot on the away side is enough to return true.
        for (int i = 0; i < Singleton<matchData>.Instance.playersTeam.Length; i++)
        {
            // Comprobar si alguien se encuentra jugando en el equipo que pone fuera
            if (Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.away)
            {
                awayBool = true;
            }

        }

        // Devolver que se ha encontrado el equipo fuera
        return awayBool;
    }

    /// <summary>
    /// Función que pausa el juego
    /// </summary>
    /// <remarks>
    /// Lanza el evento de pausa en el EventManager, desactiva booleano 
    /// de menú, muestra el menú de pausa, comprueba en caso de no estar
    /// en el tutorial si existen equipos jugando y desactiva el estado
    /// de jugador correspondiente iterando a través de todos. Actualiza 
    /// las opciones del menú.
    /// </remarks>
    private void pausar()
    {
        // Trigger del evento de pausa en el EventManager
        EventManager.TriggerEvent("onPauseMenu", EventManager.Instance.GetEventData());

        inOtherMenu = false;
        // The game HUD fades out on unscaled time so the fade still finishes after timeScale drops
        // to 0.
        gameCanvas.GetComponent<CanvasGroup>().DOFade(0, canvasFadeOutTime).SetUpdate(true);

        pauseMenu.SetActive(true);

        // Activar animación de entrada si existe
        if (appearAnim != null)
        {
            appearAnim.DOPlay();
        }

        // Toggle de boolean a verdadero
        inPauseMenu = true;

        // Si no estamos en el tutorial...
        if (!SimpleGameManager.Instance.tutorial)
        {
            // Si en los jugadores no se encuentra un equipo local o visitante...
            if (!HaveHome() && !HaveAway())
            {
                // Desactivar botón de continuar porque no esta permitido al estar los árbitros
                // con sus propias animaciones entre los partidos
                opciones[1].inActive();
            }
            // Si no, activar esa opción
            else
            {
                opciones[1].active();
            }
        }
            
        // Continuar de manera normal paara estar pausado el juego
        // y seleccionar el primer botón del menú como opción prededeterminada
        pausedGame = true;
        // Every pause opens with the first option selected, whatever was selected last time.
        selectedOption = 0;

        // Actualizar opciones del menú
        updateOptions();

        // Desactivar ball state correspondiente
        SimpleGameManager.Instance.Ball.CurrentState.enabled = false;

        // Recorrer los estados y desactivarlos uno a uno
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < SimpleGameManager.Instance.GetPlayers(i).Length; j++)
            {
                if (SimpleGameManager.Instance.GetPlayers(i)[j] != null)
                    SimpleGameManager.Instance.GetPlayers(i)[j].CurrentState.enabled = false;
            }
        }

        // Estado del juego en general
        SimpleGameManager.Instance.CurrentState.enabled = false;

        // Names, scores and flags are refreshed on each pause, so the board shows the current
        // score.
        updateTeamsAndScore();

        // Función de tiempo de Unity para activar una función de pausa con un escalado de 0 
        // es importante ver que el tiempo pasa cuado se instancian cosas en una escena previamente
        // en pausa.
        Time.timeScale = 0;
    }

    /// <summary>
    /// Función que comprueba que no estamos en el menú de pausa
    /// pero un mando de xbox se ha desconectado 
    /// y detiene el juego
    /// </summary>
    /// <remarks>
    /// Desactiva ambos equipos de jugadores y las bolas de estados
    /// previamente, detiene el tiempo.
    /// </remarks>
    public void UnconnectedJoystick()
    {
        // A disconnect during the pause menu changes nothing, because the game is already frozen
        // and the menu keeps control.
        if (inPauseMenu == false)
        {
            // inOtherMenu blocks the pause input while play waits for a controller.
            inOtherMenu = true;

            pausedGame = true;

            // Desactivar bola de estado
            SimpleGameManager.Instance.Ball.CurrentState.enabled = false;

            // Desactivar estado de ambos jugadores
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < SimpleGameManager.Instance.GetPlayers(i).Length; j++)
                {
                    if (SimpleGameManager.Instance.GetPlayers(i)[j] != null)
                        SimpleGameManager.Instance.GetPlayers(i)[j].CurrentState.enabled = false;
                }
            }

            SimpleGameManager.Instance.CurrentState.enabled = false;

            // Congelar tiempo y no pasa por encontrarnos en el menú de pausa
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// Función que comprueba que no estamos en el menú de pausa
    /// pero un mando de xbox se ha conectado en la partida
    /// y reanuda el juego
    /// </summary>
    /// <remarks>
    /// Activa ambos equipos de jugadores y las bolas de estados
    /// previamente, reanuda el tiempo a su flujo natural.
    /// </remarks>
    public void ConnectedJoystick()
    {
        // A reconnect while the pause menu is open does not resume play. The player must leave the
        // menu.
        if (inPauseMenu == false)
        {
            // Reanudar tiempo y no pausar
            Time.timeScale = SimpleGameManager.Instance.initialTimeScale;
            pausedGame = false;

            // Pause input is allowed again once the controller is back.
            inOtherMenu = false;

            // Activar bola de estado
            SimpleGameManager.Instance.Ball.CurrentState.enabled = true;

            // Activar los estados de ambos equipos de jugadores
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < SimpleGameManager.Instance.GetPlayers(i).Length; j++)
                {
                    if (SimpleGameManager.Instance.GetPlayers(i)[j] != null)
                        SimpleGameManager.Instance.GetPlayers(i)[j].CurrentState.enabled = true;
                }
            }

            SimpleGameManager.Instance.CurrentState.enabled = true;
        }
    }

    /// <summary>
    /// Función que comprueba que el overlay de steam se ha activado 
    /// y ahora el juego se encuentra congelado
    /// </summary>
    /// <remarks>
    /// Desactiva ambos equipos de jugadores y las bolas de estados
    /// previamente, detiene el tiempo.
    /// </remarks>
    public void overlaySteamActivado()
    {
        // Coger información de comprobaciónd e pausa
        if (inPauseMenu == false)
        {
            inOtherMenu = true;
            pausedGame = true;

            // Desactivar estado bola
            SimpleGameManager.Instance.Ball.CurrentState.enabled = false;

            // Desactivar estado de los jugadores de ambos equipos
            for (int i = 0; i < SimpleGameManager.Instance.GetPlayers(0).Length; i++)
            {
                // Like the other loops, these two skip empty player slots.
                if (SimpleGameManager.Instance.GetPlayers(0)[i] != null)
                    SimpleGameManager.Instance.GetPlayers(0)[i].CurrentState.enabled = false;
            }

            for (int j = 0; j < SimpleGameManager.Instance.GetPlayers(1).Length; j++)
            {
                if (SimpleGameManager.Instance.GetPlayers(1)[j] != null)
                    SimpleGameManager.Instance.GetPlayers(1)[j].CurrentState.enabled = false;
            }

            // Estado de juego en general
            SimpleGameManager.Instance.CurrentState.enabled = false;

            // Congelar el tiempo porque se encontraba Steam en la parte superior no porque se esté en el juego
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// Función que comprueba que el overlay de steam se ha desactivado 
    /// y ahora el juego se encuentra descongelado, sigue su curso
    /// </summary>
    /// <remarks>
    /// Activa ambos equipos de jugadores y las bolas de estados
    /// previamente, reanuda el tiempo a su flujo natural.
    /// </remarks>
    public void overlaySteamDesactivado()
    {
        // Coger información de comprobaciónd e pausa
        if (inPauseMenu == false)
        {
            // Reanudar tiempo y no pausar
            Time.timeScale = SimpleGameManager.Instance.initialTimeScale;
            pausedGame = false;

            // Activar estado bola
            SimpleGameManager.Instance.Ball.CurrentState.enabled = true;

            inOtherMenu = false;

            // Activar los estados de ambos equipos de jugadores

            for (int i = 0; i < SimpleGameManager.Instance.GetPlayers(0).Length; i++)
            {
                if (SimpleGameManager.Instance.GetPlayers(0)[i] != null)
                    SimpleGameManager.Instance.GetPlayers(0)[i].CurrentState.enabled = true;
            }

            for (int j = 0; j < SimpleGameManager.Instance.GetPlayers(1).Length; j++)
            {
                if (SimpleGameManager.Instance.GetPlayers(1)[j] != null)
                    SimpleGameManager.Instance.GetPlayers(1)[j].CurrentState.enabled = true;
            }

            // Estado de juego en general
            SimpleGameManager.Instance.CurrentState.enabled = true;
        }
    }


    /// <summary>
    /// Función que actualiza los datos de los equipos y los puntos
    /// de tal modo que no preexistan cuando en la unica escena en la
    /// que por primera vez estamos en el menú de pausa
    /// </summary>
    private void updateTeamsAndScore()
    {
        // In the tutorial the scoreboard is left as it is.
        if(!SimpleGameManager.Instance.tutorial)
        {
            // Actualizar nombre de Casa
            nameHome.text = Singleton<matchData>.Instance.homeTeam.country.shortName;

            // Actualizar puntuación de Casa
            pointsHome.text = SimpleGameManager.Instance.Score[1].ToString();

            // Actualizar nombre de Fuera
            nameAway.text = Singleton<matchData>.Instance.awayTeam.country.shortName;

            // Actualizar puntuación de Fuera
            pointsAway.text = SimpleGameManager.Instance.Score[0].ToString();

            // Obtener información de las banderas
            flagHome.texture = Singleton<matchData>.Instance.homeTeam.country.bandera;
            flagAway.texture = Singleton<matchData>.Instance.awayTeam.country.bandera;
        }
    }

    /// <summary>
    /// Función que controla el evento para demostrar que el jugador
    /// quiere entrar en la pausa y pausar así el juego
    /// </summary>
    /// <remarks>
    /// Función que en caso de pulsar el botón de la XBox para
    /// entrar en el menú al mando (puerto) que cada uno tiene asignado
    /// lance la acción de pausar en caso de que no haya nadie en el menú 
    /// de pausa y se haya pausado el juego previamente, o que al estar
    /// en el menú de pausa, permita al jugador volver al juego pausado
    /// desde el menú de opciones al mando (puerto) que cada uno tiene asignado.
    /// </remarks>
    private void EnablePause()
    {
        // Comprobar si se ha pulsado Escape
        if (Input.GetKeyDown(KeyCode.Escape) &&  inOtherMenu == false)
        {
            // Escape toggles the pause, and the return keeps controller input from acting on the
            // same frame.
            if (pausedGame == false)
            {
                pausar();
            }
            else
            {
                volverAlJuego();
            }
            return;
        }

        // Comprobar si hay algún jugador pulsando la pausa del PS4
        for (int i = 0; i < controllersMan.connectedCount && !Singleton<transitionVideoManager>.Instance.playing; i++)
        {
            Player player = ReInput.players.GetPlayer(i);

            if (player.GetButtonDown("Options") && inOtherMenu == false)
            {
                if (pausedGame == false)
                {
                    pausar();
                }
                else if (optionsMenu == null || !optionsMenu.activeInHierarchy)
                {
                    volverAlJuego();
                }
            }
            else
            {
                if (player.GetButtonDown("Back") && inOtherMenu == false && pausedGame == true)
                {
                    if (optionsMenu == null || !optionsMenu.activeInHierarchy)
                    {
                        volverAlJuego();
                        // continue stops this player's navigation from also running on the frame
                        // it resumed play.
                        continue;
                    }
                }

                // Si se pulsa alguno de los botones arriba o abajo, ir recorriendo las
                // opciones del menú de pausa
                if (player.GetButtonDown("UIDown") && pausedGame == true && inOtherMenu == false && !SimpleGameManager.Instance.tutorial)
                {
                    // Lanzar evento de cambiar de opción
                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());

                    nextOption();
                    updateOptions();
                }
                else if (player.GetButtonDown("UIUp") && pausedGame == true && inOtherMenu == false && !SimpleGameManager.Instance.tutorial)
                {
                    EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
                    previousOption();
                    updateOptions();
                }
                // Si se pulsa el botón de seleccionar...
                else if (player.GetButtonDown("Select") && pausedGame == true && inOtherMenu == false && !opciones[selectedOption].isInactive())
                {
                    // Actualizar acciones de las opciones del menú
                    EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
                    opciones[selectedOption].ButtonAction.Invoke();
                }
            }
        }
    }

    // Actualizable de Unity
    void Update()
    {
        onUpdate();
    }

    /// <summary>
    /// Función que activa el "listening" de las pausas o lo 
    /// desactiva. Simplemente actualiza la función de <code>EnablePause()</code>
    /// para aceptar solo aquellas que lo puedan llamar.
    /// </summary>
    /// <param name="b"></param>
    /// 
    public void ActivatePause(bool b)
    {
        if (b == true)
        {
            onUpdate = EnablePause;
        }
        else
        {
            // A no-op lambda is used instead of null so Update can always call onUpdate without a
            // check.
            Action dummy = () => { return; };
            onUpdate = dummy;
        }
    }
}
