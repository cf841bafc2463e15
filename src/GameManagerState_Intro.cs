/*
 * Runs the pre-match intro. Enter freezes the ball and every player, hides the game canvas, sends
 * a match-started analytics event and starts cycling intro cameras. Once
 * game.GameCamera.introSuperated is true, Update starts Ready a single time; Ready informs
 * connected clients, restores the main camera and UI, and either kicks off with commentary or
 * jumps to the penalty state. Leave unfreezes the ball and players. Passing BoolData true sets
 * introSuperated at once, so the camera loop never switches and Ready starts on the first Update.
 */
using System;
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class GameManagerState_Intro : GameManagerState
{
    System.Action OnReady;

    public GameObject IntroUI;
    public GameObject CanvasUI;
    public float canvasFadeInTime = 3;

    /// <summary>
    /// Set inside Ready so the coroutine is started only once.
    /// </summary>
    public bool readyEjecuted = false;
    Rewired.Player rewiredPlayer;


    public GameSoundManager SoundManager;

    /// <summary>
    /// Cycled in order by changeCamera; an empty array fails on index 0.
    /// </summary>
    public string[] introCameras = new string[1] { "GameCamera3" };
    public float changeCameraDuration = 5f;
    public CameraManager cameraManager;

    public pauseGame pauseManager;

    public override void Enter(FSMData data = null)
    {
        base.Enter (data);
        // Pausing is blocked for the whole intro and enabled again in Ready.
        pauseManager.ActivatePause(false);
        rewiredPlayer = Rewired.ReInput.players.GetPlayer(0);

        IntroUI.SetActive(true);
        CanvasUI.SetActive(false);
        // Fading to zero keeps the canvas invisible until Ready switches it back on and fades it
        // in over canvasFadeInTime.
        CanvasUI.GetComponent<CanvasGroup>().DOFade(0f, 0.1f);

        readyEjecuted = false;


        // Kinematic bodies are not moved by physics during the intro; Leave turns this back off.
        game.Ball.Rb.isKinematic = true;

        matchData.Instance.CommingFromFormationsWorldCup = false;



        // Null checks here and in Leave guard against empty slots.
        for (int i = 0; i < 2; i++)
        {
            foreach (GamePlayer p in game.players[i])
            {
                if (p != null && p.Rb != null)
                {
                    p.Rb.isKinematic = true;
                }
            }


        }

        #region Analytics

        // Each of the four player slots adds one team parameter and one controller parameter; a
        // value outside the listed enum members adds nothing for that slot.
        DevToDev.CustomEventParams analyticsMatchStarted = new DevToDev.CustomEventParams();
        if (matchData.Instance.playersTeam[0] == matchData.playerTeam.home) analyticsMatchStarted.AddParam("player1 team", "home");
        else if (matchData.Instance.playersTeam[0] == matchData.playerTeam.away) analyticsMatchStarted.AddParam("player1 team", "away");
        else if (matchData.Instance.playersTeam[0] == matchData.playerTeam.none) analyticsMatchStarted.AddParam("player1 team", "none");
        if (matchData.Instance.playersTeam[1] == matchData.playerTeam.home) analyticsMatchStarted.AddParam("player2 team", "home");
        else if (matchData.Instance.playersTeam[1] == matchData.playerTeam.away) analyticsMatchStarted.AddParam("player2 team", "away");
        else if (matchData.Instance.playersTeam[1] == matchData.playerTeam.none) analyticsMatchStarted.AddParam("player2 team", "none");
        if (matchData.Instance.playersTeam[2] == matchData.playerTeam.home) analyticsMatchStarted.AddParam("player3 team", "home");
        else if (matchData.Instance.playersTeam[2] == matchData.playerTeam.away) analyticsMatchStarted.AddParam("player3 team", "away");
        else if (matchData.Instance.playersTeam[2] == matchData.playerTeam.none) analyticsMatchStarted.AddParam("player3 team", "none");
        if (matchData.Instance.playersTeam[3] == matchData.playerTeam.home) analyticsMatchStarted.AddParam("player4 team", "home");
        else if (matchData.Instance.playersTeam[3] == matchData.playerTeam.away) analyticsMatchStarted.AddParam("player4 team", "away");
        else if (matchData.Instance.playersTeam[3] == matchData.playerTeam.none) analyticsMatchStarted.AddParam("player4 team", "none");
        if (matchData.Instance.controllerTypes[0] == matchData.controllerType.keyboard) analyticsMatchStarted.AddParam("player1 controller", "keyboard");
        else if (matchData.Instance.controllerTypes[0] == matchData.controllerType.none) analyticsMatchStarted.AddParam("player1 controller", "none");
        else if (matchData.Instance.controllerTypes[0] == matchData.controllerType.other) analyticsMatchStarted.AddParam("player1 controller", "other");
        else if (matchData.Instance.controllerTypes[0] == matchData.controllerType.psx) analyticsMatchStarted.AddParam("player1 controller", "psx");
        else if (matchData.Instance.controllerTypes[0] == matchData.controllerType.xbox) analyticsMatchStarted.AddParam("player1 controller", "xbox");
        if (matchData.Instance.controllerTypes[1] == matchData.controllerType.keyboard) analyticsMatchStarted.AddParam("player2 controller", "keyboard");
        else if (matchData.Instance.controllerTypes[1] == matchData.controllerType.none) analyticsMatchStarted.AddParam("player2 controller", "none");
        else if (matchData.Instance.controllerTypes[1] == matchData.controllerType.other) analyticsMatchStarted.AddParam("player2 controller", "other");
        else if (matchData.Instance.controllerTypes[1] == matchData.controllerType.psx) analyticsMatchStarted.AddParam("player2 controller", "psx");
        else if (matchData.Instance.controllerTypes[1] == matchData.controllerType.xbox) analyticsMatchStarted.AddParam("player2 controller", "xbox");
        if (matchData.Instance.controllerTypes[2] == matchData.controllerType.keyboard) analyticsMatchStarted.AddParam("player3 controller", "keyboard");
        else if (matchData.Instance.controllerTypes[2] == matchData.controllerType.none) analyticsMatchStarted.AddParam("player3 controller", "none");
        else if (matchData.Instance.controllerTypes[2] == matchData.controllerType.other) analyticsMatchStarted.AddParam("player3 controller", "other");
        else if (matchData.Instance.controllerTypes[2] == matchData.controllerType.psx) analyticsMatchStarted.AddParam("player3 controller", "psx");
        else if (matchData.Instance.controllerTypes[2] == matchData.controllerType.xbox) analyticsMatchStarted.AddParam("player3 controller", "xbox");
        if (matchData.Instance.controllerTypes[3] == matchData.controllerType.keyboard) analyticsMatchStarted.AddParam("player4 controller", "keyboard");
        else if (matchData.Instance.controllerTypes[3] == matchData.controllerType.none) analyticsMatchStarted.AddParam("player4 controller", "none");
        else if (matchData.Instance.controllerTypes[3] == matchData.controllerType.other) analyticsMatchStarted.AddParam("player4 controller", "other");
        else if (matchData.Instance.controllerTypes[3] == matchData.controllerType.psx) analyticsMatchStarted.AddParam("player4 controller", "psx");
        else if (matchData.Instance.controllerTypes[3] == matchData.controllerType.xbox) analyticsMatchStarted.AddParam("player4 controller", "xbox");
        // A difficulty other than easy, medium or hard adds no parameter.
        if (matchData.Instance.difficulty.Equals(matchData.Difficulty.easy)) analyticsMatchStarted.AddParam("difficulty selected", "easy");
        else if (matchData.Instance.difficulty.Equals(matchData.Difficulty.medium)) analyticsMatchStarted.AddParam("difficulty selected", "medium");
        else if (matchData.Instance.difficulty.Equals(matchData.Difficulty.hard)) analyticsMatchStarted.AddParam("difficulty selected", "hard");
        // Both teams are identified by their country short name.
        analyticsMatchStarted.AddParam("home country", matchData.Instance.homeTeam.country.shortName);
        analyticsMatchStarted.AddParam("away country", matchData.Instance.awayTeam.country.shortName);

        DevToDev.Analytics.CustomEvent("Match Started", analyticsMatchStarted);

        #endregion

        // With null data or BoolData false, the intro keeps playing until introSuperated is set
        // elsewhere.
        if (data != null && data.BoolData)
        {
            Debug.Log("DATA WAS TRUE");
            game.GameCamera.multiplayerMatchStarted = true;
            game.GameCamera.introSuperated = true;
        }

        StartCoroutine(changeCamera());
    }

    public IEnumerator changeCamera()
    {
        //wait for cameras array being set
        yield return cameraManager.Cameras;

        // Yielding a plain object resumes on the next frame. cameraToChange then indexes
        // introCameras and wraps to 0 past the end: with three entries it goes 0, 1, 2, 0, each
        // held for changeCameraDuration seconds.
        int cameraToChange = 0;

        // The condition is checked only after each wait, so the intro camera can stay up to
        // changeCameraDuration after introSuperated turns true.
        while (!game.GameCamera.introSuperated)
        {

            cameraManager.changeToCam(introCameras[cameraToChange]);

            // Realtime waits keep the cycle running at the same pace whatever the time scale.
            yield return new WaitForSecondsRealtime(changeCameraDuration);

            cameraToChange++;

            if (cameraToChange > introCameras.Length - 1)
            {
                cameraToChange = 0;
            }
        }
    }

    protected override void Update()
    {
        if (!readyEjecuted)
        {
            // Casting to object makes this a plain reference check that ignores any overloaded
            // equality on the type.
            if ((object)rewiredPlayer != null)
            {
                if (game.GameCamera.introSuperated)
                {
                    // Ready sets readyEjecuted before its first yield, which runs inside
                    // StartCoroutine, so the next frame already sees it set.
                    StartCoroutine(Ready());
                }
            }

        }
    }

    public override void Leave()
    {
        base.Leave();

        game.Ball.Rb.isKinematic = false;

        for (int i = 0; i < 2; i++)
        {
            foreach (GamePlayer p in game.players[i])
            {
                // Same null guard as in Enter.
                if (p != null && p.Rb != null)
                {
                    p.Rb.isKinematic = false;
                }
            }
        }
    }


    IEnumerator Ready()
    {
        readyEjecuted = true;

        // Uses scaled time, unlike the realtime camera cycle.
        yield return new WaitForSeconds(0.8f);

        //multiplayer send messages
        MultiplayerApplication multiplayerApp = game.GameCamera.manager.GetComponentInParent<MultiplayerApplication>();

        // Without a MultiplayerApplication above the camera's manager the broadcast is skipped;
        // with one, only client index 0 sends MATCH_START.
        if (multiplayerApp)
        {
            if (multiplayerApp.GetClientIndex() == 0)
            {
                multiplayerApp.BroadCastMessageToConnectedClients(SystemEventCodes.IN_GAME_EVENT, NetworkGameFSM.MATCH_START);
            }
        }

        EventManager.TriggerEvent("match start", EventManager.Instance.GetEventData());

        // Applies the in-game filter setting now that the intro cameras are done.
        cameraManager.SetFilters(game.useVHSIngame);

        IntroUI.SetActive(false);
        CanvasUI.SetActive(true);

        cameraManager.ReturnToMainCamera();

        pauseManager.ActivatePause(true);
        CanvasUI.GetComponent<CanvasGroup>().DOFade(1f, canvasFadeInTime);

        // GoToPenalties skips the kick-off and commentary, starting the second half and going
        // straight to GameManagerState_PenalTopDown.
        if (!game.GoToPenalties)
        {
            /* --pone la pelota a salir*/
            game.OnKickOff(0);
            game.HabilitarKickOff(0);

            EventManager.TriggerEvent("kickOff", EventManager.Instance.GetEventData());
            game.GetVideoInstance.PlayVideo(0);

            yield return new WaitForSeconds(1.5f);

            matchData.LightType _light = matchData.Instance.light;
            matchData.Weather _weather = matchData.Instance.weather;

            // Half the time a weather line for the current stadium is triggered; otherwise the
            // relatorMatch event fires.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                // Only these five stadium names have a weather event; any other name triggers
                // nothing in this branch.
                if (SimpleGameManager.Instance.stadium.name == "EstadioMediodia")
                {
                    EventManager.TriggerEvent("weatherSunny", EventManager.Instance.GetEventData());
                }
                else if (SimpleGameManager.Instance.stadium.name == "EstadioTarde")
                {
                    EventManager.TriggerEvent("weatherAfternoon", EventManager.Instance.GetEventData());
                }
                else if (SimpleGameManager.Instance.stadium.name == "EstadioNoche")
                {
                    EventManager.TriggerEvent("weatherNight", EventManager.Instance.GetEventData());
                }
                else if (SimpleGameManager.Instance.stadium.name == "EstadioNocheLlueve")
                {
                    EventManager.TriggerEvent("weatherRain", EventManager.Instance.GetEventData());
                }
                else if (SimpleGameManager.Instance.stadium.name == "EstadioNieve")
                {
                    EventManager.TriggerEvent("weatherSnow", EventManager.Instance.GetEventData());
                }
            }

            else
            {
                EventManager.TriggerEvent("relatorMatch", EventManager.Instance.GetEventData());
            }
        }
        else
        {
            game.StartSecondTime();
            game.SetState<GameManagerState_PenalTopDown>();
        }
    }



    void SetFilterForCanvasIntro()
    {
        // Reads the "vhs" preference, default 2, as a Filter value and stores it on matchData.
        Singleton<matchData>.Instance.VHSFilter = (matchData.Filter)Singleton<PrefsContainer>.Instance.GetInt("vhs", 2);
        GameObject tvFilter = Camera.main.GetComponentInChildren<OLDTVFilter3>().gameObject;
        // Index 1 is used in both branches, so the filter object needs at least two postVHSPro
        // components beneath it.
        postVHSPro[] postVHSarray = tvFilter.GetComponentsInChildren<postVHSPro>();

        // arcade turns on the OLDTVFilter3 as well as the second postVHSPro, vhs turns on only the
        // latter, and any other value changes nothing.
        if (Singleton<matchData>.Instance.VHSFilter == matchData.Filter.arcade)
        {
            OLDTVFilter3 tv = tvFilter.GetComponentInChildren<OLDTVFilter3>();
            tv.enabled = true;
            postVHSarray[1].enabled = true;

        }
        else if (Singleton<matchData>.Instance.VHSFilter == matchData.Filter.vhs)
        {
            postVHSarray[1].enabled = true;
        }
    }

}
