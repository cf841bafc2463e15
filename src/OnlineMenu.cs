/*
 * Drives an online home menu in which controller input moves focus between a country button and
 * the ranked-match and invite-friend buttons, and picks the home team's continent and then its
 * country. Update polls every connected player and routes left, right, select and back through a
 * small state machine in active_section (none, then continent, then country, then none again).
 * Each left or right step changes an index, starts a DOTween slide and an arrow flash, and then
 * updateContinent or updateCountry switches scene objects on or off. updateCountry writes the
 * chosen country into the shared matchData singleton. A ranked match can start only after a
 * country has been confirmed.
 */
using System;
using Rewired;
using UnityEngine;
using SmartLocalization;
using DG.Tweening;

public class OnlineMenu : MonoBehaviour
{
    //------------------//HOME MENU//--------------------------------------
    public enum section { none, continent, country };
    /// <summary>
    /// Current step of the picker. none means left and right move focus between buttons; continent
    /// and country mean left and right cycle that list instead.
    /// </summary>
    public section active_section;
    public buttonMenu countryButton;
    public buttonMenu rankedMatchButton;
    public buttonMenu inviteFriendButton;
    public controllersManager controllersMan;
    public countriesUtilities.continent continentSelected;
    /// <summary>
    /// Index into the selected continent's country list, or -1 while no country is chosen; OnEnable
    /// and the ranked-match start both test for -1.
    /// </summary>
    public int countrySelected = -1;
    [SerializeField] private Renderer banderaP1;
    [SerializeField]private GameObject playersContainer;
    public VTextInterface continentText;
    public VTextInterface countryText;
    public GameObject world;
    /// <summary>
    /// Every entry is switched off by both updateContinent and updateCountry; neither method ever
    /// switches one on.
    /// </summary>
    public GameObject[] continentsLocations;
    /// <summary>
    /// One object per continent; updateContinent shows only the selected one, and updateCountry
    /// hides all five.
    /// </summary>
    public GameObject Africa;
    public GameObject America;
    public GameObject Asia;
    public GameObject Europa;
    public GameObject Oceania;

    /// <summary>
    /// Each container has one child per country. updateCountry shows child i for country index i,
    /// so the child order must match the order countriesMan uses, or the shown country differs from
    /// the one written to matchData.
    /// </summary>
    public GameObject AfricaContainer;
    public GameObject AmericaContainer;
    public GameObject AsiaContainer;
    public GameObject EuropaContainer;
    public GameObject OceaniaContainer;

    public countriesMenuManager countriesMan;

    /// <summary>
    /// Resting X positions captured in Start; every tween targets positions relative to these, so
    /// repeated presses always settle back at the same spot.
    /// </summary>
    private float continentP1ForAnimationInitialPos;
    private float countryP1ForAnimationInitialPos;
    public GameObject continentP1ForAnimation;
    public GameObject countryP1ForAnimation;

    //-------------------//ASPECT HOME MENU//----------------------//
    public int camisetaSelected;

    [Space]
    [SerializeField] private float AnimPrevOffset1 = -1f;
    [SerializeField] private float AnimPrevDuration1 = 0.2f;
    [SerializeField] private float AnimPrevDuration2 = 0.15f;
    [Space]
    [SerializeField] private float AnimPrevOffset2 = 0f;
    [Space]
    [SerializeField] private float AnimPrevOffset3 = -0.5f;
    [SerializeField] private float AnimPrevDuration3 = 0.15f;
    [SerializeField] private float AnimPrevDuration4 = 0.25f;
    [Space]
    [SerializeField] private float AnimPrevOffset4 = 0f;
    /// <summary>
    /// Holds only the most recently started prev sequence.
    /// </summary>
    private Sequence prevSequence;

    [Space]
    [SerializeField] private float AnimNextOffset1 = 1f;
    [SerializeField] private float AnimNextDuration1 = 0.2f;
    [SerializeField] private float AnimNextDuration2 = 0.15f;
    [Space]
    [SerializeField] private float AnimNextOffset2 = 0f;
    [Space]
    [SerializeField] private float AnimNextOffset3 = 0.5f;
    [SerializeField] private float AnimNextDuration3 = 0.15f;
    [SerializeField] private float AnimNextDuration4 = 0.25f;
    [Space]
    [SerializeField] private float AnimNextOffset4 = 0f;
    private Sequence nextSequence;

    [Space]
    [SerializeField] private Renderer leftButton;
    [SerializeField] private Renderer rightButton;
    //------------------------//	WIN WITH //--------------------------//
    public TextMesh win;
    public TextMesh lose;
    public TextMesh draw;
    public TextMesh userName;
    [SerializeField]private AnimationsInMenu animMan;
    [SerializeField]private LockerDataContainer lockerData;
    //--------------------------//CONTINENT AND COUNTRY//---------------------------
    void Start()
    {
        // The menu opens with focus on the country button, America preselected and no country
        // chosen.
        countryButton.highlight();
        active_section = section.none;
        continentSelected = countriesUtilities.continent.America;

        // Read before any tween runs, so the stored values are the true resting positions.
        continentP1ForAnimationInitialPos = continentP1ForAnimation.transform.position.x;
        countryP1ForAnimationInitialPos = countryP1ForAnimation.transform.position.x;

        countrySelected = -1;
        LanguageManager tLM = LanguageManager.Instance;
        // Subscribed here and removed in OnDestroy.
        tLM.OnChangeLanguage += OnChangeLanguage;
    }

    void OnDestroy()
    {
        // The HasInstance check means Instance is only read if the language manager still exists
        // during teardown.
        if (LanguageManager.HasInstance)
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
    }

    void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        // Only the continent view shows localized text (continentToString), so only it is redrawn
        // when the language changes; the country view shows shortName.
        if(active_section == section.continent)
        {
            updateContinent();
        }
    }
    void OnEnable()
    {
        // When the menu is re-enabled with a country already chosen, the selection is written back
        // into matchData so the home team matches what this menu shows.
        if (countrySelected != -1)
            Singleton<matchData>.Instance.homeTeam.country = countriesMan.selectByContinentAndCountry(continentSelected, countrySelected);
    }
    private void animateLeft()
    {
        //https://forum.unity.com/threads/is-it-possible-to-animate-flash-the-image-color-red-or-something.331957/
        Sequence sequence = DOTween.Sequence();
        // Flashes the arrow black, then back to white, 0.25s each. Renderer.material gives this
        // renderer its own material instance.
        sequence.Append(leftButton.material.DOColor(Color.black, 0.25f));
        sequence.Append(leftButton.material.DOColor(Color.white, 0.25f));
    }
    private void animateRight()
    {
        //https://forum.unity.com/threads/is-it-possible-to-animate-flash-the-image-color-red-or-something.331957/
        Sequence sequence = DOTween.Sequence();
        sequence.Append(rightButton.material.DOColor(Color.black, 0.25f));
        sequence.Append(rightButton.material.DOColor(Color.white, 0.25f));
    }
    public void animatePrev(Transform objeto, int player, float InitialPos)
    {
        // The player argument is not read; only the transform and the resting X are used.
        prevSequence = DOTween.Sequence();
        prevSequence.Append(objeto.DOMoveX(InitialPos + AnimPrevOffset1, AnimPrevDuration1));
        prevSequence.Append(objeto.DOMoveX(InitialPos + AnimPrevOffset2, AnimPrevDuration2));
        prevSequence.Append(objeto.DOMoveX(InitialPos + AnimPrevOffset3, AnimPrevDuration3));
        prevSequence.Append(objeto.DOMoveX(InitialPos + AnimPrevOffset4, AnimPrevDuration4));
    }
    public void animateNext(Transform objeto, int player, float InitialPos)
    {
        nextSequence = DOTween.Sequence();
        nextSequence.Append(objeto.DOMoveX(InitialPos + AnimNextOffset1, AnimNextDuration1));
        nextSequence.Append(objeto.DOMoveX(InitialPos + AnimNextOffset2, AnimNextDuration2));
        nextSequence.Append(objeto.DOMoveX(InitialPos + AnimNextOffset3, AnimNextDuration3));
        nextSequence.Append(objeto.DOMoveX(InitialPos + AnimNextOffset4, AnimNextDuration4));
    }

    //-------------------------------- Continents ------------------------//

    void nextContinent()
    {
        // Enum arithmetic with wraparound: stepping past Oceania lands on Africa. This relies on
        // Africa and Oceania being the lowest and highest continent values.
        continentSelected++;
        if (continentSelected > countriesUtilities.continent.Oceania)
            continentSelected = countriesUtilities.continent.Africa;

        animateNext(continentP1ForAnimation.transform, 0, continentP1ForAnimationInitialPos);
        animateRight();
    }
    void previousContinent()
    {
        // Stepping below Africa wraps to Oceania.
        continentSelected--;
        if (continentSelected < countriesUtilities.continent.Africa)
            continentSelected = countriesUtilities.continent.Oceania;

        animatePrev(continentP1ForAnimation.transform, 0, continentP1ForAnimationInitialPos);
        animateLeft();
    }
    void updateContinent()
    {
        // The continent view hides the flag, the player model, the world, every location marker,
        // every continent object and every country container, then shows the selected continent.
        banderaP1.gameObject.SetActive(false);
        playersContainer.gameObject.SetActive(false);

        countryText.RenderText = string.Empty;
        continentText.RenderText = countriesUtilities.continentToString(continentSelected);

        world.SetActive(false);
        for (int i = 0; i < continentsLocations.Length; i++)
        {
            continentsLocations[i].SetActive(false);
        }

        Africa.SetActive(false);
        America.SetActive(false);
        Asia.SetActive(false);
        Europa.SetActive(false);
        Oceania.SetActive(false);

        AfricaContainer.SetActive(false);
        AmericaContainer.SetActive(false);
        AsiaContainer.SetActive(false);
        EuropaContainer.SetActive(false);
        OceaniaContainer.SetActive(false);

        // Any continent value without a case leaves all five continent objects hidden.
        switch (continentSelected)
        {
            case countriesUtilities.continent.Africa:
                Africa.SetActive(true);
                break;
            case countriesUtilities.continent.America:
                America.SetActive(true);
                break;
            case countriesUtilities.continent.Asia:
                Asia.SetActive(true);
                break;
            case countriesUtilities.continent.Oceania:
                Oceania.SetActive(true);
                break;
            case countriesUtilities.continent.Europa:
                Europa.SetActive(true);
                break;
            default:
                break;
        }
    }
    void nextCountry()
    {
        // Keeps countrySelected within 0..count-1. For example, with 5 countries, index 4 becomes
        // 5 and wraps to 0.
        int temp = countriesMan.countriesCount(continentSelected);
        countrySelected++;
        if (countrySelected >= temp)
            countrySelected = 0;

        animateNext(countryP1ForAnimation.transform, 0, countryP1ForAnimationInitialPos);
        animateRight();
    }
    void previousCountry()
    {
        int temp = countriesMan.countriesCount(continentSelected);
        // Stepping back from 0 gives -1, which wraps to the last index, count-1.
        countrySelected--;
        if (countrySelected < 0)
            countrySelected = temp - 1;

        animatePrev(countryP1ForAnimation.transform, 0, countryP1ForAnimationInitialPos);
        animateLeft();
    }
    void updateCountry()
    {
        countriesUtilities.continent continentSelected_ = continentSelected;
        int countriesCount = countriesMan.countriesCount(continentSelected_);
        switch (continentSelected_)
        {
            case countriesUtilities.continent.Africa:
                AfricaContainer.SetActive(true);
                // Hides the first countriesCount children and then shows the selected one. The
                // container needs at least that many children, and countrySelected must be a valid
                // index.
                for (int i = 0; i < countriesCount; i++)
                {
                    AfricaContainer.transform.GetChild(i).gameObject.SetActive(false);
                }
                AfricaContainer.transform.GetChild(countrySelected).gameObject.SetActive(true);
                break;
            case countriesUtilities.continent.America:
                AmericaContainer.SetActive(true);
                for (int i = 0; i < countriesCount; i++)
                {
                    AmericaContainer.transform.GetChild(i).gameObject.SetActive(false);
                }
                AmericaContainer.transform.GetChild(countrySelected).gameObject.SetActive(true);
                break;
            case countriesUtilities.continent.Asia:
                AsiaContainer.SetActive(true);
                for (int i = 0; i < countriesCount; i++)
                {
                    AsiaContainer.transform.GetChild(i).gameObject.SetActive(false);
                }
                AsiaContainer.transform.GetChild(countrySelected).gameObject.SetActive(true);
                break;
            case countriesUtilities.continent.Oceania:
                OceaniaContainer.SetActive(true);
                for (int i = 0; i < countriesCount; i++)
                {
                    OceaniaContainer.transform.GetChild(i).gameObject.SetActive(false);
                }
                OceaniaContainer.transform.GetChild(countrySelected).gameObject.SetActive(true);
                break;
            case countriesUtilities.continent.Europa:
                EuropaContainer.SetActive(true);
                for (int i = 0; i < countriesCount; i++)
                {
                    EuropaContainer.transform.GetChild(i).gameObject.SetActive(false);
                }
                EuropaContainer.transform.GetChild(countrySelected).gameObject.SetActive(true);
                break;
            default:
                break;
        }
        // Written before the skinner setup below, which reads the home team's kits from matchData.
        Singleton<matchData>.Instance.homeTeam.country = countriesMan.selectByContinentAndCountry(continentSelected, countrySelected);

        banderaP1.gameObject.SetActive(true);
        playersContainer.gameObject.SetActive(true);
        // Called before InitialTeamSelect, which receives player index 0, the home team's outfield
        // and goalkeeper shirts, and matchData's Snickers and Accessory.
        lockerData.SetSnicker();
        lockerData.SetAccessory();
        playersContainer.GetComponentInChildren<skinner>().InitialTeamSelect(0, Singleton<matchData>.Instance.homeTeam.camiseta,Singleton<matchData>.Instance.homeTeam.camisetaArquero, Singleton<matchData>.Instance.Snickers, Singleton<matchData>.Instance.Accessory);

        // The country view reverses the continent view: continent objects and text are hidden, and
        // the world is shown.
        Africa.SetActive(false);
        America.SetActive(false);
        Asia.SetActive(false);
        Europa.SetActive(false);
        Oceania.SetActive(false);

        continentText.RenderText = string.Empty;

        world.SetActive(true);
        for (int i = 0; i < continentsLocations.Length; i++)
        {
            continentsLocations[i].SetActive(false);
        }
        // The label and the flag texture both come from the same continent and country lookup that
        // was stored in matchData above.
        countryText.RenderText = countriesMan.selectByContinentAndCountry(continentSelected, countrySelected).shortName;
        banderaP1.material.mainTexture = countriesMan.selectByContinentAndCountry(continentSelected, countrySelected).bandera;

    }





    //------------------------------------//main menu update//---------------------------------------
    void Update()
    {
        // Polls each connected controller index in turn, so any player can drive the menu. The
        // loop stops at once while a transition video is playing.
        for (int i = 0; i < controllersMan.connectedCount && !Singleton<transitionVideoManager>.Instance.playing; i++)
        {
            Player player = ReInput.players.GetPlayer(i);
            //--------------------------------------------------MOVIMIENTO
            if (player.GetButtonDown("UILeft"))
            {
                // Left from either right-hand button returns focus to the country button.
                if (rankedMatchButton.isHighlighted() || inviteFriendButton.isHighlighted())
                {
                    rankedMatchButton.active();
                    inviteFriendButton.active();
                    countryButton.highlight();
                    EventManager.TriggerEvent("UIPrevTeam", EventManager.Instance.GetEventData());
                }
                if (countryButton.isSelected())
                {
                    // While the country button is in picking mode, left steps back through
                    // countries or continents, depending on the section.
                    if (active_section == section.country)
                    {
                        previousCountry();
                        updateCountry();
                        // The event carries the new country's shortName, read from matchData after
                        // updateCountry has stored it.
                        EventManager.TriggerEvent("UIPrevCountry", EventManager.Instance.GetEventData(stringData: Singleton<matchData>.Instance.homeTeam.country.shortName));
                    }
                    else if (active_section == section.continent)
                    {
                        previousContinent();
                        updateContinent();
                        EventManager.TriggerEvent("UIPrevContinent", EventManager.Instance.GetEventData());
                    }
                }
            }
            else if (player.GetButtonDown("UIRight"))
            {
                // Right from the highlighted country button moves focus to the ranked-match
                // button.
                if (countryButton.isHighlighted())
                {
                    countryButton.active();
                    rankedMatchButton.highlight();
                    EventManager.TriggerEvent("UINextTeam", EventManager.Instance.GetEventData());
                }
                if (countryButton.isSelected())
                {
                    if (active_section == section.country)
                    {
                        nextCountry();
                        updateCountry();
                        EventManager.TriggerEvent("UINextCountry", EventManager.Instance.GetEventData(stringData: Singleton<matchData>.Instance.homeTeam.country.shortName));
                    }
                    else if (active_section == section.continent)
                    {
                        nextContinent();
                        updateContinent();
                        EventManager.TriggerEvent("UINextContinent", EventManager.Instance.GetEventData());
                    }

                }

            }
            else if (player.GetButtonDown("UIUp"))
            {
                // Up and down move focus only between the invite-friend and ranked-match buttons.
                if (inviteFriendButton.isHighlighted())
                {
                    inviteFriendButton.active();
                    rankedMatchButton.highlight();
                    EventManager.TriggerEvent("UIPrevTeam", EventManager.Instance.GetEventData());
                }
            }
            else if (player.GetButtonDown("UIDown"))
            {
                if (rankedMatchButton.isHighlighted())
                {
                    rankedMatchButton.active();
                    inviteFriendButton.highlight();
                    EventManager.TriggerEvent("UINextTeam", EventManager.Instance.GetEventData());
                }
            }
            //--------------------------------------------------SELECCION
            else if (player.GetButtonDown("Select"))
            {
                // First select enters continent picking; the second confirms the continent and
                // opens its first country.
                if (countryButton.isHighlighted())
                {
                    countryButton.select();
                    active_section = section.continent;
                    updateContinent();
                    EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
                }
                else if (countryButton.isSelected())
                {
                    if (active_section == section.continent)
                    {
                        active_section = section.country;
                        // Every continent starts at its first country, because indices from the
                        // previous continent may be out of range.
                        countrySelected = 0;
                        updateCountry();
                        EventManager.TriggerEvent("UISelectContinent", EventManager.Instance.GetEventData(intData: (int)continentSelected));
                    }
                    else if (active_section == section.country)
                    {
                        // Third select confirms the country. countrySelected keeps its value,
                        // which unlocks the ranked-match start below.
                        active_section = section.none;
                        rankedMatchButton.highlight();
                        countryButton.active();
                        animMan.Animate(playersContainer.GetComponent<GamePlayer>());
                        EventManager.TriggerEvent("UICountrySelect", EventManager.Instance.GetEventData());
                    }
                }
                else if (rankedMatchButton.isHighlighted() && countrySelected != -1)
                {
                    DevToDev.CustomEventParams eventParams = new DevToDev.CustomEventParams();
                    eventParams.AddParam("mode", "online");
                    DevToDev.Analytics.CustomEvent("Game mode", eventParams);
                    Singleton<matchData>.Instance.gameMode = matchData.GameMode.Online;
                    Singleton<transitionVideoManager>.Instance.GoToScene("Formaciones", UnityEngine.Random.Range(1, 5));
                }
            }

            else if (player.GetButtonDown("Back"))
            {
                if (countryButton.isSelected())
                {
                    // Back from country picking returns to the continent view and keeps the
                    // current continent.
                    if (active_section == section.country)
                    {
                        active_section = section.continent;
                        updateContinent();
                        EventManager.TriggerEvent("UICountryBack", EventManager.Instance.GetEventData());
                    }
                    else if (active_section == section.continent)
                    {
                        countryButton.highlight();
                        active_section = section.none;
                        // Backing out of continent picking clears the country, so a ranked match
                        // is blocked again until a new country is confirmed.
                        countrySelected = -1;
                        EventManager.TriggerEvent("UICancel", EventManager.Instance.GetEventData());
                    }
                }
            }
        }

    }
}
