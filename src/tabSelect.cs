/*
 * Drives the main-menu tab bar: players step left or right with the Previous and Next buttons.
 * Each change shows one container, glides the camera to that tab's point, marks the selected tab,
 * sets matchData.gameMode for the first four tabs, fires the tab's event and picks the jerseys.
 * Start chooses the first tab from matchData and fires its event after a short wait. selectedTab
 * indexes containers, cameraPositions and tabs in parallel, so the arrays must line up, while
 * exitButtonInMenus records which tabs left the exit button highlighted.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Rewired;
using System.Collections.Generic;

public class tabSelect : MonoBehaviour {

    #region Variables

    [SerializeField]
    GameObject[] containers;

    [SerializeField]
    Transform[] cameraPositions;

    [SerializeField]
    Transform[] tabsPosition;

    [SerializeField]
    buttonMenu[] tabs;

    [SerializeField]
    buttonMenu exitButton;

    // El indice de la pestaña seleccionada
    public int selectedTab;

    // Las pestañas en las que el boton de exit está hightlighted 
    [SerializeField]
    List<int> exitButtonInMenus;

    // El ControllersManager
    [SerializeField]
    controllersManager controllersMan;

    // Main Camera
    [SerializeField]
    Camera cam;

    // Menu Color Changer
    [SerializeField]
    menuColor backgroundColorChanger;

    // Si se puede mover de tab
    bool canMove;

    // Scroll que muestra las puntuaciones en el WRankings
    [SerializeField]
    CanvasGroup RankingsScroll;

    [SerializeField]
    LockerDataContainer lockerData;

    [SerializeField]
    WRankingMenu rankingMenu;

    [Space(20)]
    [Header("Tab change animation settings")]
    [SerializeField]
    Ease tabChangeAnimationEase = Ease.OutQuad;

    [SerializeField]
    float tabChangeAnimationDuration = 1f;

    [SerializeField]
    float tabChangeAnimationInitialDelay = 1.7f;
    #endregion

    IEnumerator Start()
    {

		// Returning from a game opens the locker tab (index 3) and jumps the camera there, unless
		// the mode is wRanking; otherwise the tab index is the numeric gameMode, so GameMode
		// values must follow tab order.
		if(Singleton<matchData>.Instance.CommingFromGame && Singleton<matchData>.Instance.gameMode != matchData.GameMode.wRanking) {
            selectedTab = 3;
			Singleton<matchData>.Instance.gameMode = matchData.GameMode.locker;
            cam.transform.position = cameraPositions[selectedTab].position;
        }
        else {
            selectedTab = (int)Singleton<matchData>.Instance.gameMode;
        }
        
		Singleton<matchData>.Instance.CommingFromGame = false;
        Singleton<matchData>.Instance.ComingFromMainMenu = true;
        EnableContainer(selectedTab);


        // Every tab is reset to the active look before the chosen one is selected, so only one
        // shows as selected.
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i].active();
        }

        tabs[selectedTab].select();
        cam.transform.position = cameraPositions[selectedTab].position;

        // Pausing the path keeps the camera at the position just set, and canMove is switched on
        // right here.
        cam.GetComponent<DOTweenPath>().DOPause();
        CompletedInitialAnim();

		backgroundColorChanger.UpgradeColorDirectly();

        Singleton<UISoundManager>.Instance.Initialize();

		EventManager.TriggerEvent("OnMenu", EventManager.Instance.GetEventData());

        // Rankings fade in only when opening on the ranking tab with rankings allowed; with the
        // defaults the delay is 1.7 + 1 - 0.6 = 2.1 s.
        if(Singleton<matchData>.Instance.gameMode == matchData.GameMode.wRanking && rankingMenu.canShowRankings && selectedTab == 2)
        {
            RankingsScroll.gameObject.SetActive(true);
            RankingsScroll.DOFade(1f, tabChangeAnimationDuration).SetDelay(tabChangeAnimationInitialDelay + tabChangeAnimationDuration - .6f);
        }

        yield return new WaitForSeconds(0.25f);
        TriggerSelectedTab();

        lockerData.SetBall();
    }

    // Activa el evento asociado a la tab seleccionada
    public void TriggerSelectedTab()
	{
		// Indices 0 to 5 map to event names; any other index fires nothing.
		switch (selectedTab)
		{
			case 0:
				EventManager.TriggerEvent("TabQuickMatch", EventManager.Instance.GetEventData());
				break;
			case 1:
				EventManager.TriggerEvent("TabIntCup", EventManager.Instance.GetEventData());
				break;
			case 2:
				EventManager.TriggerEvent("TabWRanking", EventManager.Instance.GetEventData());
				break;
			case 3:
				EventManager.TriggerEvent("TabLocker", EventManager.Instance.GetEventData());
				break;
			case 4:
				EventManager.TriggerEvent("TabChallenge", EventManager.Instance.GetEventData());
				break;
			case 5:
				EventManager.TriggerEvent("TabPractice", EventManager.Instance.GetEventData());
				break;
			default:
				break;
		}
	}

    public void CompletedInitialAnim()
    {
        canMove = true;
    }

    // Activa el presentador de la tab correspondiente
    void EnableContainer(int container)
    {
        for (int i = 0; i < containers.Length; i++)
        {
            containers[i].SetActive(false);
        }

        containers[container].SetActive(true);
    }

    // Actualiza la pestaña 
    void UpdateTab()
    {
        // If the newly selected tab is listed in exitButtonInMenus, the exit button is highlighted
        // again; otherwise it is reset to active.
        bool hasAlreadyBeenChecked = false;

        // Si el item seleccionado ya ha sido cambiado
        for (int i = 0; i < exitButtonInMenus.Count; i++)
        {
            if (selectedTab == exitButtonInMenus[i])
            {
                hasAlreadyBeenChecked = true;
                exitButton.highlight();
            }
        }

        // Si no hay que resetearlo -> activo
        if (!hasAlreadyBeenChecked)
        {
            exitButton.active();
        }

        EnableContainer(selectedTab);
        cam.transform.DOMove(cameraPositions[selectedTab].position, tabChangeAnimationDuration)
            .SetEase(tabChangeAnimationEase);
        
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i].active();
        }

        tabs[selectedTab].select();

        // Only tabs 0 to 3 set gameMode; tabs 4 and 5 leave the previous mode in place.
        if (selectedTab == 0) // Partido rapido
            Singleton<matchData>.Instance.gameMode = matchData.GameMode.quickMatch;
        else if (selectedTab == 1) // Inter cup
            Singleton<matchData>.Instance.gameMode = matchData.GameMode.intCup;
        else if (selectedTab == 2) // W Ranking o rank
            Singleton<matchData>.Instance.gameMode = matchData.GameMode.wRanking;
        else if (selectedTab == 3) // Vestuario
            Singleton<matchData>.Instance.gameMode = matchData.GameMode.locker;

        // Cancelar las puntuaciones y reactivarlas en el caso de que se pulse la tab del WRank
        if (selectedTab == 2)
        {
            // With the defaults the fade-in starts 0.4 s after the change and lasts 1 s; on
            // completion CheckRankingScroll fades it out again if the player has meanwhile moved
            // off the tab.
            RankingsScroll.DOFade(1f, tabChangeAnimationDuration).SetDelay(tabChangeAnimationDuration - .6f)
                .OnComplete(CheckRankingScroll);

            if (rankingMenu.canShowRankings)
                RankingsScroll.gameObject.SetActive(true);
        }
        else
        {
            // Leaving the ranking tab hides the scroll at once and tweens its alpha toward 0 over
            // half the duration.
            RankingsScroll.gameObject.SetActive(false);
            RankingsScroll.DOFade(0f, tabChangeAnimationDuration / 2f);
        }

        backgroundColorChanger.UpgradeColorSmoothly();
		TriggerSelectedTab();

        // The jersey index is reset to 0 and then set from CheckJersey: result 1 gives 2, results
        // 2 and 3 give 3, and anything else keeps 0; the away team uses the same mapping.
        Singleton<matchData>.Instance.homeTeam.camiseta = 0;
        int teamId = lockerData.CheckJersey(Singleton<matchData>.Instance.homeTeam.country.ID);
        if (teamId ==1) {
			Singleton<matchData>.Instance.homeTeam.camiseta = 2;
        } else if (teamId == 2) 
        {
            Singleton<matchData>.Instance.homeTeam.camiseta = 3;
			
        } else if (teamId == 3) {
			Singleton<matchData>.Instance.homeTeam.camiseta = 3;
		}

        Singleton<matchData>.Instance.awayTeam.camiseta = 0;
        teamId = lockerData.CheckJersey(Singleton<matchData>.Instance.awayTeam.country.ID);
        if (teamId == 1) {
			Singleton<matchData>.Instance.awayTeam.camiseta = 2;
			
        } else if (teamId == 2) {
			Singleton<matchData>.Instance.awayTeam.camiseta = 3;
			
        }
		else if (teamId == 3) {
			Singleton<matchData>.Instance.awayTeam.camiseta = 3;
			
		}
    }

    // En caso de despulsar el boton del wRanking, ocultar las puntuaciones
    void CheckRankingScroll()
    {
        if (selectedTab != 2)
            RankingsScroll.DOFade(0f, tabChangeAnimationDuration / 2f);
    }

    void Update()
    {
        // Each connected player, by index, is polled; while a transition video plays, input is
        // ignored for everyone.
        for (int i = 0; i < controllersMan.connectedCount; i++)
        {
            if (Singleton<transitionVideoManager>.Instance.playing)
                break;

            Player player = ReInput.players.GetPlayer(i);
            // Before moving, the exit button's state on the old tab is stored: a highlighted
            // button is reset and the tab added once to exitButtonInMenus, otherwise the tab is
            // removed.
            if (player.GetButtonDown("Previous") && canMove)
            {
                if (exitButton.isHighlighted())
                {
                    exitButton.active();
                    if (!exitButtonInMenus.Contains(selectedTab))
                    {
                        exitButtonInMenus.Add(selectedTab);
                    }
                }
                else
                {
                    exitButtonInMenus.Remove(selectedTab);
                }

                // At tab 0 the press still updates the exit state, but the tab does not change.
                if (selectedTab > 0)
                {
                    selectedTab--;
                    UpdateTab();
                }

            }
            else if (player.GetButtonDown("Next") && canMove)
            {

                if (exitButton.isHighlighted())
                {
                    exitButton.active();
                    if (!exitButtonInMenus.Contains(selectedTab))
                    {
                        exitButtonInMenus.Add(selectedTab);
                    }
                }
                else
                {
                    exitButtonInMenus.Remove(selectedTab);
                }

                // The upper limit comes from cameraPositions.Length, so with six points Next stops
                // at index 5.
                if (selectedTab < (cameraPositions.Length - 1))
                {
                    selectedTab++;
                    UpdateTab();
                }            
            }
        }
    }
}
