/*
 * Drives a world-ranking menu in which one player picks a country, which is saved through
 * WorldRankingSingleton, then views the league table and starts that country's next fixture.
 * Update reads Rewired input for each connected controller and dispatches on activeSection, moving
 * through select, continent, country and pressStart, with ranking used only to scroll the table.
 * The next/previous helpers change an index and start a DOTween bounce; updateContinent or
 * updateCountry then rebuilds what is visible and writes the home team into matchData. Start
 * restores a saved season country and resumes its next match while numRonda is below 19; once
 * numRonda reaches 19, showWinner shows the final result and resets the saved season.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;
using DG.Tweening;
using SmartLocalization;

/// <summary>
/// Most fields are scene references assigned in the inspector; the numeric defaults under the
/// animation header can also be overridden there.
/// </summary>
public class WRankingMenu : MonoBehaviour
{
    //Estructuras tipo Enum
    private enum menuSection { select, ranking, continent, country, pressStart};

    //Animaciones

    [Header("Animaciones Next and Previous")]
    [SerializeField]
    private float AnimPrevOffset1 = -1f;
    /// <summary>
    /// With the other Prev fields, these give four successive x targets relative to the element's
    /// start x. With the defaults the element moves to -1, back to 0 (AnimPrevOffset2 defaults to
    /// 0), to -0.5 and back to 0, taking 0.2 + 0.15 + 0.15 + 0.25 = 0.75 s in total.
    /// </summary>
    [SerializeField]
    private float AnimPrevDuration1 = 0.2f;
    [SerializeField]
    private float AnimPrevDuration2 = 0.15f;

    [Space]
    [SerializeField]
    private float AnimPrevOffset2;

    [Space]
    [SerializeField]
    private float AnimPrevOffset3 = -0.5f;
    [SerializeField]
    private float AnimPrevDuration3 = 0.15f;
    [SerializeField]
    private float AnimPrevDuration4 = 0.25f;

    [Space]
    [SerializeField]
    private float AnimPrevOffset4;

    [Space]
    [SerializeField]
    private float AnimNextOffset1 = 1f;
    /// <summary>
    /// Mirror of the Prev settings towards the right: by default +1, 0, +0.5, 0 over the same 0.75
    /// s.
    /// </summary>
    [SerializeField]
    private float AnimNextDuration1 = 0.2f;
    [SerializeField]
    private float AnimNextDuration2 = 0.15f;

    [Space]
    [SerializeField]
    private float AnimNextOffset2;

    [Space]
    [SerializeField]
    private float AnimNextOffset3 = 0.5f;
    [SerializeField]
    private float AnimNextDuration3 = 0.15f;
    [SerializeField]
    private float AnimNextDuration4 = 0.25f;

    [Space]
    [SerializeField]
    private float AnimNextOffset4;

    [Space]
    [SerializeField]
    private GameObject TittleNoScroll;

    /// <summary>
    /// These two objects are the ones bounced by animatePrev and animateNext; Start records their x
    /// positions as the base for every bounce.
    /// </summary>
    [SerializeField]
    private GameObject continentP1ForAnimation;
    [SerializeField]
    private GameObject countryP1ForAnimation;

    /// <summary>
    /// Only their material colour is tweened, flashing black and then white in animateLeft and
    /// animateRight.
    /// </summary>
    [SerializeField]
    private Renderer leftButton;
    [SerializeField]
    private Renderer rightButton;

    //Secciones importantes en el prefab

    [Header("Botones y Texto")]
    [SerializeField]
    private buttonMenu buttonPlayer1;
    [SerializeField]
    private buttonMenu buttonCups;
    [SerializeField]
    private buttonMenu buttonExit;
    [SerializeField]
    private VTextInterface continentTextP1;
    [SerializeField]
    private VTextInterface countryTextP1;

    [Header("Continents y países")]
    [SerializeField]
    private GameObject worldP1;
    /// <summary>
    /// Every entry is switched off by both updateContinent and updateCountry.
    /// </summary>
    [SerializeField]
    private GameObject[] continentsLocationsP1;
    [SerializeField]
    private GameObject AfricaP1;
    [SerializeField]
    private GameObject AmericaP1;
    [SerializeField]
    private GameObject AsiaP1;
    [SerializeField]
    private GameObject EuropaP1;
    [SerializeField]
    private GameObject OceaniaP1;
    /// <summary>
    /// Each container's children are the per-country objects of that continent, selected by child
    /// index in updateCountry.
    /// </summary>
    [SerializeField]
    private GameObject AfricaContainerP1;
    [SerializeField]
    private GameObject AmericaContainerP1;
    [SerializeField]
    private GameObject AsiaContainerP1;
    [SerializeField]
    private GameObject EuropaContainerP1;
    [SerializeField]
    private GameObject OceaniaContainerP1;

    [Header("Camisetas y banderas")]
    [SerializeField]
    private GameObject playerModel;
    [SerializeField]
    private Renderer banderaP1;

    [Header("Countries Manager")]
    [SerializeField]
    private countriesMenuManager countriesMan;

    [Header("Press Start")]
    [SerializeField]
    private GameObject pressStartText;


    // NEXT MATCH


    [SerializeField]
    private GameObject NextMatch;
    [SerializeField]
    private VTextInterface NextMatchCountry1;
    [SerializeField]
    private VTextInterface NextMatchCountry2;

    [SerializeField]
    private Renderer NextMatchBandera1;
    [SerializeField]
    private Renderer NextMatchBandera2;

    [SerializeField]
    private GameObject player2model;

    //Variables de predeterminación de menú
    menuSection activeSection;

    //variables de selección de paises / continentes
    countriesUtilities.continent continentSelectedP1;
    /// <summary>
    /// countrySelectedP1 is an index within the current continent and is -1 while none is chosen.
    /// maxCountry holds the number of countries in that continent; it is set on entering the
    /// country section and used as the wrap bound by nextCountry and previousCountry.
    /// </summary>
    int countrySelectedP1 = -1, maxCountry;

    //indices para la animación
    private float continentP1ForAnimationInitialPos;
    /// <summary>
    /// Bounce targets are computed from these stored values rather than from the current x, so
    /// every bounce aims at the same absolute positions.
    /// </summary>
    private float countryP1ForAnimationInitialPos;

    //Componente que guarda la lista de controllers conectados
    [SerializeField]
    private controllersManager controllersMan;

    //Animaciones
    private Sequence prevSequence;
    private Sequence nextSequence;
    /// <summary>
    /// Jersey index 0 to 3, copied into both the outfield and goalkeeper jersey of the home team by
    /// changeCamiseta.
    /// </summary>
    private int camisetaSelectedP1;

    //RANKINGS

    public ScrollRect RankingScrollView;
    /// <summary>
    /// Looked up in Start as the "Content" child of the scroll view's viewport; ranking rows are
    /// instantiated under it.
    /// </summary>
    VerticalLayoutGroup ScrollViewContent;
    public GameObject RankingListObjPrefab;

    /// <summary>
    /// Evaluated at a row index (0 for the first place) to give the normalized vertical scroll
    /// position that shows that row.
    /// </summary>
    public AnimationCurve focusScrollBarFactor;

    /// <summary>
    /// Kept in the same order as WorldRankingSingleton.sortedCountries, so index i in one list
    /// matches index i in the other.
    /// </summary>
    List<rankingListObject> rankingObjects;

    [SerializeField]
    private AnimationsInMenu animManager;

    [SerializeField]
    private Text LastWinnerLooseText;
    [SerializeField]
    private RawImage LastWinnerLooseFirst;
    [SerializeField]
    private RawImage LastWinnerLooseSecond;
    [SerializeField]
    private RawImage LastWinnerLooseThird;

    [SerializeField]
    private Text LastWinnerWinText;
    [SerializeField]
    private RawImage LastWinnerWinFirst;
    [SerializeField]
    private RawImage LastWinnerWinSecond;
    [SerializeField]
    private RawImage LastWinnerWinThird;

    [SerializeField]
    private GameObject NoScrollObjects;

    //Confirmación de reseteo de rankings

    [SerializeField]
    private GameObject ConfirmReset;

    [SerializeField]
    private Text ConfirmCountry;

    [SerializeField]
    private RawImage ConfirmFlag;
    [SerializeField]
    private tabSelect TabSelect;

    [SerializeField]
    private LockerDataContainer lockerData;

    //CANT BE PAUSED

    public bool canShowRankings;

    /// <summary>
    /// True once a season country is chosen or restored from saved data; while it is true, the
    /// continent and country sections ignore input and Select jumps straight to selectCountry.
    /// </summary>
    private bool selectedWeekCountry;

    /// <summary>
    /// Local copy of the saved selectedCountryID; -1 means no season country.
    /// </summary>
    private int selectedCountryID;
    /// <summary>
    /// Set at the end of getSelectedCountry; until then Select in the select section is ignored.
    /// </summary>
    private bool weekCountryObtained;

    [SerializeField]
    private PauseInMenu pauseManager;


    /// <summary>
    /// Subscribes to language changes here, and OnDestroy removes the handler, so the subscription
    /// lasts exactly as long as this object.
    /// </summary>
    void Awake()
    {
        LanguageManager languageManager = LanguageManager.Instance;
        languageManager.OnChangeLanguage += OnChangeLanguage;
        canShowRankings = true;
        weekCountryObtained = false;
    }

    void OnDestroy()
    {
        // Checked first so that Instance is not touched when no LanguageManager exists during
        // teardown.
        if (LanguageManager.HasInstance)
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
    }


    // Use this for initialization
    void Start()
    {
        // RANKINGS

        ScrollViewContent = RankingScrollView.viewport.transform.Find("Content").GetComponent<VerticalLayoutGroup>();
        // Saved ranking data must be loaded before getSelectedCountry and showWinner read data
        // below.
        WorldRankingSingleton.Instance.Load();

        // Country tables are built before any countriesUtilities lookup in this method.
        countriesUtilities.initializeCountries();

        //rankings

        TittleNoScroll.gameObject.SetActive(false);
        // Starts in the no-selection state: the ranking table is hidden and the placeholder
        // objects are shown.
        NoScrollObjects.gameObject.SetActive(true);

        RankingScrollView.gameObject.SetActive(false);

        canShowRankings = false;

        //player 1
        countrySelectedP1 = -1;
        countryTextP1.RenderText = " ";

        buttonPlayer1.highlight();

        buttonCups.active();

        //Variables de control
        activeSection = menuSection.select;

        // Browsing starts on America; updateContinent shows its map and label.
        continentSelectedP1 = countriesUtilities.continent.America;
        maxCountry = -1;
        continentTextP1.RenderText = countriesUtilities.continentToString(continentSelectedP1);
        updateContinent();

        //Para la animación

        continentP1ForAnimationInitialPos = continentP1ForAnimation.transform.position.x;
        // Captured after the initial layout so bounces return to the prefab positions.
        countryP1ForAnimationInitialPos = countryP1ForAnimation.transform.position.x;

        selectedWeekCountry = false;

        // May switch the view to the ranking table and fill it when a saved country exists.
        getSelectedCountry();

        // A saved country with numRonda below 19 means a season is in progress, so the next
        // fixture panel is filled in straight away.
        if (selectedCountryID != -1 && WorldRankingSingleton.Instance.data.numRonda < 19)
        {
            // selectAwayTeam reads the saved selectedCountryID from the ranking data, not from
            // matchData, so the home team is set separately here.
            matchData.Instance.homeTeam.country = countriesMan.selectByID(selectedCountryID);
            selectAwayTeam();

            canShowRankings = true;
            TittleNoScroll.SetActive(true);
            NoScrollObjects.gameObject.SetActive(false);
            RankingScrollView.gameObject.SetActive(true);

            countryTextP1.RenderText = "";
            banderaP1.gameObject.SetActive(false);

            NextMatch.SetActive(true);
            
            NextMatchCountry1.RenderText = matchData.Instance.homeTeam.country.shortName;
            NextMatchCountry2.RenderText = matchData.Instance.awayTeam.country.shortName;
            NextMatchBandera1.material.mainTexture = matchData.Instance.homeTeam.country.bandera;
            NextMatchBandera2.material.mainTexture = matchData.Instance.awayTeam.country.bandera;

            // The second model is dressed as team index 1 with all jersey and extra values at 0.
            player2model.GetComponentInChildren<skinner>().InitialTeamSelect(1, 0, 0, 0, 0);
        }

        // Runs after the resume branch; it acts only when numRonda is 19 or more, which the branch
        // above excludes.
        showWinner();
    }

    void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        // The continent label is only visible while browsing without a season country, so only
        // that case is redrawn on a language change.
        if (!selectedWeekCountry)
        {
            if (activeSection == menuSection.continent || activeSection == menuSection.select)
            {
                updateContinent();
            }
        }
    }

    void FocusCountry(ScriptableCountry country)
    {
        // Returns early when ranking data has not been sorted yet, for example before any season
        // exists.
        if (WorldRankingSingleton.Instance == null || WorldRankingSingleton.Instance.sortedCountries == null)
        {
            return;
        }

        // Clears every highlight and re-highlights only the row whose ID matches, so at most one
        // row stays highlighted if IDs are unique.
        for (int i = 0; i < WorldRankingSingleton.Instance.sortedCountries.Count; i++ )
        {
            rankingObjects[i].highlight.SetActive(false);
            if (WorldRankingSingleton.Instance.sortedCountries[i] == country.ID)
            {
                // The row index is mapped through focusScrollBarFactor and tweened over 0.36 s.
                RankingScrollView.DOVerticalNormalizedPos(focusScrollBarFactor.Evaluate(i), 0.36f);
                rankingObjects[i].highlight.SetActive(true);
            }
        }
    }

    void getSelectedCountry()
    {
        // Reads the saved choice; -1 leaves the menu in browse mode.
        selectedCountryID = WorldRankingSingleton.Instance.data.selectedCountryID;

        if (selectedCountryID == -1)
        {
            selectedWeekCountry = false;
        }
        else
        {
            selectedWeekCountry = true;

            // The table is built first so that updateCountry, which ends in FocusCountry, finds
            // rankingObjects filled.
            initializeRankings();

            // The continent and the in-continent index are both derived from the saved ID, so
            // updateCountry shows the right child object.
            continentSelectedP1 = (countriesUtilities.continent)countriesUtilities.getContinentByID(selectedCountryID);
            updateContinent();

            // maxCountry is still -1 on this path, so the hiding loop in updateCountry does
            // nothing and only the saved country's child is switched on.
            countrySelectedP1 = countriesUtilities.getCountryByContinent(selectedCountryID);
            updateCountry();

            canShowRankings = true;
            TittleNoScroll.SetActive(true);
            NoScrollObjects.gameObject.SetActive(false);
            RankingScrollView.gameObject.SetActive(true);
        }
        // Set on both branches, so Select becomes usable after the first call regardless of saved
        // data.
        weekCountryObtained = true;
    }

    public void ResetRankings()
    {
        // Returns to continent browsing and clears the saved round and country, then saves, so a
        // restart also begins with no season.
        activeSection = menuSection.continent;

        selectedWeekCountry = false;

        selectedCountryID = -1;

        WorldRankingSingleton.Instance.data.numRonda = 0;
        WorldRankingSingleton.Instance.data.selectedCountryID = -1;

        TittleNoScroll.SetActive(false);
        NoScrollObjects.gameObject.SetActive(true);

        RankingScrollView.gameObject.SetActive(false);

        canShowRankings = false;

        updateContinent();

        countryTextP1.RenderText = "";

        WorldRankingSingleton.Instance.Save();

        // The next-match panel belongs to the cleared season, so it is hidden.
        NextMatch.SetActive(false);
    }

    void showWinner()
    {
        // A numRonda of 19 or more marks a finished season; without a saved country only the pause
        // flag and the reset below apply.
        if (WorldRankingSingleton.Instance.data.numRonda >= 19)
        {
            if (selectedCountryID != -1)
            {
                // Sorting first makes sortedCountries[0] the leader; the top three IDs then supply
                // the three podium flags.
                WorldRankingSingleton.Instance.Sort();

                // The win panel is used when the player's country leads, otherwise the panel
                // naming the last winner.
                if (WorldRankingSingleton.Instance.sortedCountries[0] == selectedCountryID)
                {
                    LastWinnerWinText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("You win with") + " " + 
                        SmartLocalization.LanguageManager.Instance.GetTextValue("Countries/" + countriesMan.countries[WorldRankingSingleton.Instance.sortedCountries[0]].longName);
                    // The text's grandparent is the panel root, so the whole panel is switched on.
                    LastWinnerWinText.gameObject.transform.parent.parent.gameObject.SetActive(true);

                    LastWinnerWinFirst.texture = countriesMan.countries[WorldRankingSingleton.Instance.sortedCountries[0]].bandera;
                    LastWinnerWinSecond.texture = countriesMan.countries[WorldRankingSingleton.Instance.sortedCountries[1]].bandera;
                    LastWinnerWinThird.texture = countriesMan.countries[WorldRankingSingleton.Instance.sortedCountries[2]].bandera;
                }
                else
                {
                    LastWinnerLooseText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Last Winner") + " " + 
                        SmartLocalization.LanguageManager.Instance.GetTextValue("Countries/" + countriesMan.countries[WorldRankingSingleton.Instance.sortedCountries[0]].longName);
                    LastWinnerLooseText.gameObject.transform.parent.parent.gameObject.SetActive(true);

                    LastWinnerLooseFirst.texture = countriesMan.countries[WorldRankingSingleton.Instance.sortedCountries[0]].bandera;
                    LastWinnerLooseSecond.texture = countriesMan.countries[WorldRankingSingleton.Instance.sortedCountries[1]].bandera;
                    LastWinnerLooseThird.texture = countriesMan.countries[WorldRankingSingleton.Instance.sortedCountries[2]].bandera;
                }
            }

            // Pausing is disabled while the result is shown, and the season is then reset for a
            // new pick.
            pauseManager.canPause = false;

            ResetRankings();
        }
    }

    void initializeRankings()
    {
        TittleNoScroll.SetActive(true);
        NoScrollObjects.gameObject.SetActive(false);
        RankingScrollView.gameObject.SetActive(true);

        // Old rows are destroyed before new ones are built, so repeated calls do not stack
        // duplicate rows.
        for (int i = 0; i < ScrollViewContent.transform.childCount; i++)
        {
            Destroy(ScrollViewContent.transform.GetChild(i).gameObject);
        }
        rankingObjects = new List<rankingListObject>();
        
        // Rows are created in sorted order, so place i + 1 matches the row position.
        WorldRankingSingleton.Instance.Sort();

        for (int i = 0; i < WorldRankingSingleton.Instance.sortedCountries.Count; i++)
        {
            rankingListObject obj = Instantiate(RankingListObjPrefab, ScrollViewContent.transform).GetComponent<rankingListObject>();

            obj.CountryID = WorldRankingSingleton.Instance.sortedCountries[i];

            obj.place.text = (i + 1).ToString();
            obj.CountryName.text = countriesMan.countries[obj.CountryID].shortName.ToUpper();
            obj.CountryFlag.texture = countriesMan.countries[obj.CountryID].bandera;
            // Every row shows the same games count, the number of rounds played so far.
            obj.Games.text = WorldRankingSingleton.Instance.data.numRonda.ToString();
            obj.Win.text = WorldRankingSingleton.Instance.GetByID(obj.CountryID).Win.ToString();
            obj.Draw.text = WorldRankingSingleton.Instance.GetByID(obj.CountryID).Draw.ToString();
            obj.Lose.text = WorldRankingSingleton.Instance.GetByID(obj.CountryID).Lose.ToString();
            // Points are three per win plus one per draw; for example 4 wins and 2 draws give 4 *
            // 3 + 2 = 14.
            obj.CountryPoints.text = (WorldRankingSingleton.Instance.GetByID(obj.CountryID).Win * 3 + WorldRankingSingleton.Instance.GetByID(obj.CountryID).Draw).ToString();

            rankingObjects.Add(obj);
        }
    }

    public void animatePrev(Transform objeto, int player, float InitialPos)
    {
        // Each call builds a new sequence of four X moves played one after another from InitialPos
        // plus each offset.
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

    void nextContinent()
    {
        countriesUtilities.continent nextContinent = continentSelectedP1;

        nextContinent++;
        // Wraps past the last enum value (4) back to Africa.
        if ((int)nextContinent > 4)
        {
            nextContinent = countriesUtilities.continent.Africa;
        }
        continentSelectedP1 = nextContinent;

        animateNext(continentP1ForAnimation.transform, 0, continentP1ForAnimationInitialPos);
    }

    void previousContinent()
    {
        countriesUtilities.continent nextContinent = continentSelectedP1;

        nextContinent--;
        // Wraps below 0 to Oceania, the opposite end of nextContinent's wrap.
        if ((int)nextContinent < 0)
        {
            nextContinent = countriesUtilities.continent.Oceania;
        }
        continentSelectedP1 = nextContinent;

        animatePrev(continentP1ForAnimation.transform, 0, continentP1ForAnimationInitialPos);
    }

    void nextCountry()
    {
        int nextCountry = countrySelectedP1;
        nextCountry++;
        // Wraps to 0 at maxCountry; with maxCountry 5, index 4 goes to 5, which is not below 5, so
        // it becomes 0.
        if (nextCountry >= maxCountry)
        {
            nextCountry = 0;
        }
        countrySelectedP1 = nextCountry;

        animateNext(countryP1ForAnimation.transform, 0, countryP1ForAnimationInitialPos);
    }

    void previousCountry()
    {
        int nextCountry = countrySelectedP1;
        nextCountry--;
        // Wraps to the last index; with maxCountry 5, index 0 goes to -1 and becomes 4.
        if (nextCountry < 0)
        {
            nextCountry = maxCountry - 1;
        }
        countrySelectedP1 = nextCountry;
        animatePrev(countryP1ForAnimation.transform, 0, countryP1ForAnimationInitialPos);
    }

    void updateContinent()
    {
        // Hides the flag, model, world map, location markers, every continent map and every
        // country container, then shows only the selected continent's map; the default case leaves
        // all maps hidden.
        banderaP1.gameObject.SetActive(false);
        playerModel.gameObject.SetActive(false);
        continentTextP1.RenderText = countriesUtilities.continentToString(continentSelectedP1);
        worldP1.SetActive(false);
        for (int i = 0; i < continentsLocationsP1.Length; i++)
        {
            continentsLocationsP1[i].SetActive(false);
        }
        AfricaP1.SetActive(false);
        AmericaP1.SetActive(false);
        AsiaP1.SetActive(false);
        EuropaP1.SetActive(false);
        OceaniaP1.SetActive(false);
        AfricaContainerP1.SetActive(false);
        AmericaContainerP1.SetActive(false);
        AsiaContainerP1.SetActive(false);
        EuropaContainerP1.SetActive(false);
        OceaniaContainerP1.SetActive(false);

        switch (continentSelectedP1)
        {
            case countriesUtilities.continent.Africa:
                AfricaP1.SetActive(true);
                break;
            case countriesUtilities.continent.America:
                AmericaP1.SetActive(true);
                break;
            case countriesUtilities.continent.Asia:
                AsiaP1.SetActive(true);
                break;
            case countriesUtilities.continent.Oceania:
                OceaniaP1.SetActive(true);
                break;
            case countriesUtilities.continent.Europa:
                EuropaP1.SetActive(true);
                break;
            default:
                break;
        }
    }

    void updateCountry()
    {
        // Shows the continent's container, hides its first maxCountry children and then switches
        // on the child at countrySelectedP1.
        switch (continentSelectedP1)
        {
            case countriesUtilities.continent.Africa:
                AfricaContainerP1.SetActive(true);
                for (int i = 0; i < maxCountry; i++)
                {
                    AfricaContainerP1.transform.GetChild(i).gameObject.SetActive(false);
                }
                AfricaContainerP1.transform.GetChild(countrySelectedP1).gameObject.SetActive(true);
                break;
            case countriesUtilities.continent.America:
                AmericaContainerP1.SetActive(true);
                for (int i = 0; i < maxCountry; i++)
                {
                    AmericaContainerP1.transform.GetChild(i).gameObject.SetActive(false);
                }
                AmericaContainerP1.transform.GetChild(countrySelectedP1).gameObject.SetActive(true);
                break;
            case countriesUtilities.continent.Asia:
                AsiaContainerP1.SetActive(true);
                for (int i = 0; i < maxCountry; i++)
                {
                    AsiaContainerP1.transform.GetChild(i).gameObject.SetActive(false);
                }
                AsiaContainerP1.transform.GetChild(countrySelectedP1).gameObject.SetActive(true);
                break;
            case countriesUtilities.continent.Oceania:
                OceaniaContainerP1.SetActive(true);
                for (int i = 0; i < maxCountry; i++)
                {
                    OceaniaContainerP1.transform.GetChild(i).gameObject.SetActive(false);
                }
                OceaniaContainerP1.transform.GetChild(countrySelectedP1).gameObject.SetActive(true);
                break;
            case countriesUtilities.continent.Europa:
                EuropaContainerP1.SetActive(true);
                for (int i = 0; i < maxCountry; i++)
                {
                    EuropaContainerP1.transform.GetChild(i).gameObject.SetActive(false);
                }
                EuropaContainerP1.transform.GetChild(countrySelectedP1).gameObject.SetActive(true);
                break;
            default:
                break;
        }

        // With a saved season country the home team always comes from the saved ID; otherwise it
        // comes from the browsed continent and index.
        if (WorldRankingSingleton.Instance.data.selectedCountryID == -1)
        {
            matchData.Instance.homeTeam.country = (countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1));
        }
        else
        {
            matchData.Instance.homeTeam.country = countriesMan.selectByID(WorldRankingSingleton.Instance.data.selectedCountryID);
        }

        banderaP1.gameObject.SetActive(true);
        playerModel.gameObject.SetActive(true);

        // Locker settings are applied to matchData first, so the model below is dressed with the
        // current shoes and accessory.
        lockerData.SetSnicker();
        lockerData.SetAccessory();

        // Team index 0 uses the home jersey, goalkeeper jersey, shoes and accessory currently held
        // in matchData.
        playerModel.GetComponentInChildren<skinner>().InitialTeamSelect(0, matchData.Instance.homeTeam.camiseta, matchData.Instance.homeTeam.camisetaArquero, matchData.Instance.Snickers, matchData.Instance.Accessory);

        // Swaps the continent map for the world view while a country is shown.
        AfricaP1.SetActive(false);
        AmericaP1.SetActive(false);
        AsiaP1.SetActive(false);
        EuropaP1.SetActive(false);
        OceaniaP1.SetActive(false);
        continentTextP1.RenderText = "";
        worldP1.SetActive(true);
        for (int i = 0; i < continentsLocationsP1.Length; i++)
        {
            continentsLocationsP1[i].SetActive(false);
        }

        // Label and flag use the same source rule as the home team above, the saved ID when
        // present.
        if (WorldRankingSingleton.Instance.data.selectedCountryID == -1)
        {
            countryTextP1.RenderText = countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).shortName;
        }
        else
        {
            countryTextP1.RenderText = countriesMan.selectByID(WorldRankingSingleton.Instance.data.selectedCountryID).shortName;
        }

        if (WorldRankingSingleton.Instance.data.selectedCountryID == -1)
        {
            banderaP1.material.mainTexture = countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).bandera;
        }
        else
        {
            banderaP1.material.mainTexture = countriesMan.selectByID(WorldRankingSingleton.Instance.data.selectedCountryID).bandera;
        }

        // Scrolls the table to the current home country and highlights its row.
        FocusCountry(matchData.Instance.homeTeam.country);
    }

    void setUpgradeJersey()
    {
        // The jersey default follows CheckJersey's count: 1 gives jersey 2, 2 or 3 give jersey 3,
        // any other value gives jersey 0.
        int lockedCount = lockerData.CheckJersey(countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).ID);
        if (lockedCount == 1)
        {
            matchData.Instance.homeTeam.camiseta = 2;
            camisetaSelectedP1 = 2;
        }
        else if (lockedCount == 2 || lockedCount == 3)
        {
            matchData.Instance.homeTeam.camiseta = 3;
            camisetaSelectedP1 = 3;
        }
        else
        {
            matchData.Instance.homeTeam.camiseta = 0;
            camisetaSelectedP1 = 0;
        }
    }

    void changeCamiseta(bool down)
    {
        // The unlock count is taken from the saved season country, or from the country being
        // browsed while no season country is saved yet.
        int lockedCount = lockerData.CheckJersey(WorldRankingSingleton.Instance.data.selectedCountryID == -1 ? countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).ID : WorldRankingSingleton.Instance.data.selectedCountryID);

        // Down moves through the jerseys allowed by lockedCount: 0 gives 0,1; 1 gives 0,1,2; 2
        // gives 0,1,3; 3 gives 0,1,2,3, wrapping back to 0.
        if (down)
        {
            if (camisetaSelectedP1 == 0)
                camisetaSelectedP1 = 1;
            else if (camisetaSelectedP1 == 1)
            {
                if (lockedCount == 0)
                    camisetaSelectedP1 = 0;
                else if (lockedCount == 1)
                    camisetaSelectedP1 = 2;
                else if (lockedCount == 2)
                    camisetaSelectedP1 = 3;
                else if (lockedCount == 3)
                    camisetaSelectedP1 = 2;
            }
            else if (camisetaSelectedP1 == 2)
            {
                if (lockedCount == 0 || lockedCount == 1)
                    camisetaSelectedP1 = 0;
                else if (lockedCount == 2)
                    camisetaSelectedP1 = 3;
                else if (lockedCount == 3)
                    camisetaSelectedP1 = 3;
            }
            else
                camisetaSelectedP1 = 0;
        }
        else
        {
            // Up runs the same cycles in reverse; for example with lockedCount 2 it goes 0 to 3 to
            // 1 to 0.
            if (camisetaSelectedP1 == 0)
            {
                if (lockedCount == 0)
                    camisetaSelectedP1 = 1;
                else if (lockedCount == 1)
                    camisetaSelectedP1 = 2;
                else if (lockedCount == 2)
                    camisetaSelectedP1 = 3;
                else if (lockedCount == 3)
                    camisetaSelectedP1 = 3;
            }
            else if (camisetaSelectedP1 == 3)
            {
                if (lockedCount == 0)
                    camisetaSelectedP1 = 1;
                else if (lockedCount == 1)
                    camisetaSelectedP1 = 2;
                else if (lockedCount == 2)
                    camisetaSelectedP1 = 1;
                else if (lockedCount == 3)
                    camisetaSelectedP1 = 2;
            }
            else if (camisetaSelectedP1 == 2)
                camisetaSelectedP1 = 1;
            else
                camisetaSelectedP1 = 0;
        }

        // The outfield and goalkeeper jerseys always receive the same index.
        matchData.Instance.homeTeam.camiseta = camisetaSelectedP1;
        matchData.Instance.homeTeam.camisetaArquero = camisetaSelectedP1;
    }

    //this will set the awayTeam of the week
    public void selectAwayTeam()
    {

        // Stays -1 when no pairing in this round contains the saved country.
        int selectedAway = -1;

        // Each pairing in the current round holds two indices into rankingCountries; when one
        // side's ID is the saved country, the other side's ID becomes the opponent, and a later
        // match overwrites an earlier one.
        for (int i = 0; i < WorldRankingSingleton.Instance.data.rondas[WorldRankingSingleton.Instance.data.numRonda].partido.Length; i++)
        {
            if (WorldRankingSingleton.Instance.data.rankingCountries[WorldRankingSingleton.Instance.data.rondas[WorldRankingSingleton.Instance.data.numRonda].partido[i].x].ID == WorldRankingSingleton.Instance.data.selectedCountryID)
            {
                selectedAway = WorldRankingSingleton.Instance.data.rankingCountries[WorldRankingSingleton.Instance.data.rondas[WorldRankingSingleton.Instance.data.numRonda].partido[i].y].ID;
            }
            if (WorldRankingSingleton.Instance.data.rankingCountries[WorldRankingSingleton.Instance.data.rondas[WorldRankingSingleton.Instance.data.numRonda].partido[i].y].ID == WorldRankingSingleton.Instance.data.selectedCountryID)
            {
                selectedAway = WorldRankingSingleton.Instance.data.rankingCountries[WorldRankingSingleton.Instance.data.rondas[WorldRankingSingleton.Instance.data.numRonda].partido[i].x].ID;
            }
        }

        // Stored in matchData for the match and in the ranking data as awayID.
        matchData.Instance.awayTeam.country = countriesMan.selectByID(selectedAway);

        WorldRankingSingleton.Instance.data.awayID = selectedAway;
    }

    public void button1Action()
    {
        // Leaves the country index unset and clears the label.
        buttonPlayer1.select();
        buttonCups.active();
        countrySelectedP1 = -1;
        countryTextP1.RenderText = "";
    }

    public void button2Action()
    {
        // Switches Update into ranking mode, where the directions scroll the table and Back
        // returns to select.
        activeSection = menuSection.ranking;
        buttonCups.select();
        buttonPlayer1.active();
    }

    void AskSelectCountry()
    {
        // Fills the confirmation panel with the browsed country's name and flag, then shows the
        // panel root, two parents up from the text.
        ConfirmCountry.text = countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).shortName;

        ConfirmFlag.texture = countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).bandera;


        ConfirmCountry.transform.parent.parent.gameObject.SetActive(true);
    }

    public void selectCountry()
    {
        // Enters pressStart and shows the ranking table; the saved country is written only if none
        // exists yet, so an existing season country is kept.
        gameObject.SetActive(true);
        TabSelect.gameObject.SetActive(true);
        activeSection = menuSection.pressStart;
        pressStartText.SetActive(true);
        TittleNoScroll.SetActive(true);
        NoScrollObjects.gameObject.SetActive(false);
        RankingScrollView.gameObject.SetActive(true);

        canShowRankings = true;

        if (WorldRankingSingleton.Instance.data.selectedCountryID == -1)
        {
            WorldRankingSingleton.Instance.data.selectedCountryID = countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).ID;
        }

        selectedCountryID = WorldRankingSingleton.Instance.data.selectedCountryID;

        // A new season is created, the table built and the data saved only the first time; when
        // resuming, the existing fixture is kept.
        if(!selectedWeekCountry)
        {
            WorldRankingSingleton.Instance.Init(countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).ID);
            WorldRankingSingleton.Instance.CreateFixture();
            initializeRankings();

            WorldRankingSingleton.Instance.Save();
        }
        // From here on, the continent and country sections ignore input until ResetRankings clears
        // this flag.
        selectedWeekCountry = true;

        animManager.Animate(playerModel.GetComponent<GamePlayer>());

        // Needs the saved selectedCountryID written above, since the fixture lookup reads it from
        // the ranking data.
        selectAwayTeam();

        if (WorldRankingSingleton.Instance.data.selectedCountryID != -1)
        {
            matchData.Instance.homeTeam.country = countriesMan.selectByID(selectedCountryID);
        }

        countryTextP1.RenderText = "";
        banderaP1.gameObject.SetActive(false);

        NextMatch.SetActive(true);
        NextMatchCountry1.RenderText = matchData.Instance.homeTeam.country.shortName;
        NextMatchCountry2.RenderText = matchData.Instance.awayTeam.country.shortName;
        NextMatchBandera1.material.mainTexture = matchData.Instance.homeTeam.country.bandera;
        NextMatchBandera2.material.mainTexture = matchData.Instance.awayTeam.country.bandera;

        player2model.GetComponentInChildren<skinner>().InitialTeamSelect(1, 0, 0, 0, 0);

        // Brings the chosen country's row into view and highlights it.
        FocusCountry(countriesMan.selectByID(selectedCountryID));
    }

    void animateLeft()
    {
        // Each call creates a fresh one-shot sequence: black over 0.25 s, then white over 0.25 s.
        Sequence leftSequence = DOTween.Sequence();
        leftSequence.Append(leftButton.material.DOColor(Color.black, .25f));
        leftSequence.Append(leftButton.material.DOColor(Color.white, .25f));
    }
    void animateRight()
    {
        Sequence rightSequence = DOTween.Sequence();
        rightSequence.Append(rightButton.material.DOColor(Color.black, .25f));
        rightSequence.Append(rightButton.material.DOColor(Color.white, .25f));
    }

    void Update()
    {
        // Each connected controller is checked in turn, so two controllers can both act in one
        // frame; the loop stops as soon as a transition video is playing.
        for (int i = 0; i < controllersMan.connectedCount && !(transitionVideoManager.Instance.playing); i++)
        {
            Player player = ReInput.players.GetPlayer(i);           //get the rewired player


            // In select, Up moves to Exit only when Exit is active in the hierarchy; Down returns
            // to the Player 1 button; Left and Right switch between Player 1 and Cups.
            if (activeSection == menuSection.select)                    //if I'm selecting the participants
            {
                if (player.GetButtonDown("UIUp"))                      //change the selection
                {
                    if (buttonExit.gameObject.activeInHierarchy && !buttonExit.isHighlighted())
                    {
                        buttonExit.highlight();
                        buttonPlayer1.active();
                        buttonCups.active();
                    }
                }
                if (player.GetButtonDown("UIDown"))                    //change the selection
                {
                    if (buttonExit.isHighlighted())
                    {
                        buttonPlayer1.highlight();
                        buttonExit.active();
                    }
                }
                if (player.GetButtonDown("UILeft"))                    //change the selection
                {
                    if (buttonCups.isHighlighted())
                    {
                        buttonPlayer1.highlight();
                        buttonCups.active();
                        EventManager.TriggerEvent("UIPrevTeam", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, "", 0f, null));
                    }
                }
                if (player.GetButtonDown("UIRight"))                   //change the selection
                {
                    if (buttonPlayer1.isHighlighted())
                    {
                        buttonCups.highlight();
                        buttonPlayer1.active();
                        EventManager.TriggerEvent("UINextTeam", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, "", 0f, null));
                    }
                }
                // Select is ignored until getSelectedCountry has run.
                if (player.GetButtonDown("Select") && weekCountryObtained)                  //go into a country selection menu
                {
                    if (buttonPlayer1.isHighlighted())
                    {
                        // Without a season country, Player 1 opens continent browsing; with one,
                        // it goes straight to the pressStart state.
                        if (!selectedWeekCountry)
                        {
                            buttonPlayer1.DoAction();
                            activeSection = menuSection.continent;
                            updateContinent();
                        }
                        else
                        {
                            selectCountry();
                        }
                    }
                    else if (buttonCups.isHighlighted())
                    {
                        buttonCups.DoAction();
                    }
                    else if (buttonExit.isHighlighted())
                    {
                        buttonExit.DoAction();
                    }

                    EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, "", 0f, null));
                }

                // Back asks to confirm resetting the season, and only when a season country
                // exists.
                if (player.GetButtonDown("Back") && selectedWeekCountry)
                {
                    ConfirmReset.SetActive(true);
                }
            }
            else if (activeSection == menuSection.ranking)
            {
                // In ranking mode Back returns focus to the Cups button.
                if (player.GetButtonDown("Back"))
                {

                    buttonCups.highlight();
                    buttonPlayer1.active();

                    activeSection = menuSection.select;
                }
                else if (player.GetButton("UIDown") && RankingScrollView.verticalNormalizedPosition > 0)
                {
                    // GetButton is true on every held frame, so holding Down starts a new 0.35 s
                    // tween each frame, each 0.0385 below the current normalized position.
                    RankingScrollView.DOVerticalNormalizedPos(RankingScrollView.verticalNormalizedPosition - 0.0385f, 0.35f);
                }
                else if (player.GetButton("UIUp") && RankingScrollView.verticalNormalizedPosition < 1)
                {
                    RankingScrollView.DOVerticalNormalizedPos(RankingScrollView.verticalNormalizedPosition + 0.0385f, 0.35f);
                }
            }
            else if (activeSection == menuSection.continent && !selectedWeekCountry)                               //if I'm selecting the continent for player 1
            {
                //view the next continent 
                if (player.GetButtonDown("UIRight"))
                {
                    // Changes the index and starts the bounce, then redraws the map and flashes
                    // the arrow.
                    nextContinent();
                    updateContinent();
                    animateRight();

                    EventManager.TriggerEvent("UINextContinent", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, "", 0f, null));
                }
                else if (player.GetButtonDown("UILeft"))
                {
                    previousContinent();
                    updateContinent();
                    animateLeft();

                    EventManager.TriggerEvent("UIPrevContinent", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, "", 0f, null));
                }
                else if (player.GetButtonDown("Select"))
                {
                    // The country index is reset to 0; maxCountry must be set before
                    // updateCountry, whose hiding loop and wrap logic depend on it.
                    activeSection = menuSection.country;
                    countrySelectedP1 = 0;
                    setUpgradeJersey();
                    maxCountry = countriesMan.countriesCount(continentSelectedP1);
                    updateCountry();
                    // The event carries the chosen continent as an int.
                    EventManager.TriggerEvent("UISelectContinent", EventManager.Instance.GetEventData(null, (int)continentSelectedP1, Vector3.zero, null, "", 0f, null));
                }
                else if (player.GetButtonDown("Back"))
                {
                    // Back returns to select with Player 1 highlighted.
                    activeSection = menuSection.select;
                    buttonPlayer1.highlight();
                    buttonCups.active();
                    EventManager.TriggerEvent("UIContinentBack", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, "", 0f, null));
                }
            }
            else if (activeSection == menuSection.country && !selectedWeekCountry)                           //if I'm selecting the teams player 1
            {
                // These checks are separate ifs rather than else-ifs, so several buttons pressed
                // in the same frame are all handled in order.
                if (player.GetButtonDown("UIRight"))
                {

                    nextCountry();
                    // The jersey is reset to 0 and then replaced by the default for the new
                    // country from setUpgradeJersey.
                    matchData.Instance.homeTeam.camiseta = 0;
                    camisetaSelectedP1 = 0;
                    setUpgradeJersey();
                    updateCountry();
                    animateRight();

                    EventManager.TriggerEvent("UINextCountry", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, matchData.Instance.homeTeam.country.shortName, 0f, null));
                }
                if (player.GetButtonDown("UILeft"))
                {
                    previousCountry();
                    matchData.Instance.homeTeam.camiseta = 0;
                    camisetaSelectedP1 = 0;
                    setUpgradeJersey();
                    updateCountry();
                    animateLeft();

                    EventManager.TriggerEvent("UIPrevCountry", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, matchData.Instance.homeTeam.country.shortName, 0f, null));
                }
                // Up and Down cycle jerseys through changeCamiseta, then redraw the model.
                if (player.GetButtonDown("UIUp"))
                {
                    changeCamiseta(false);
                    updateCountry();

                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, "", 0f, null));
                }
                if (player.GetButtonDown("UIDown"))
                {
                    changeCamiseta(true);
                    updateCountry();

                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, "", 0f, null));
                }

                //select this team as player 1's team
                if (player.GetButtonDown("Select"))
                {
                    // Only opens the confirmation panel; the section stays country here.
                    AskSelectCountry();
                }

                //return to continent selection menu
                if (player.GetButtonDown("Back"))
                {
                    // Back returns to continent browsing and clears the country index back to -1.
                    activeSection = menuSection.continent;
                    updateContinent();
                    countryTextP1.RenderText = "";
                    countrySelectedP1 = -1;

                    EventManager.TriggerEvent("UICountryBack", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, "", 0f, null));
                }
            }
            else if (activeSection == menuSection.pressStart)
            {
                // updateCountry turns the country label and flag back on, so they are hidden again
                // here after the jersey change.
                if (player.GetButtonDown("UIUp"))
                {
                    // cambiar camiseta
                    changeCamiseta(false);
                    updateCountry();
                    countryTextP1.RenderText = "";
                    banderaP1.gameObject.SetActive(false);

                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, "", 0f, null));
                }

                if (player.GetButtonDown("UIDown"))
                {
                    //cambiar camiseta
                    changeCamiseta(true);
                    updateCountry();
                    countryTextP1.RenderText = "";
                    banderaP1.gameObject.SetActive(false);

                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, "", 0f, null));
                }

                if (player.GetButtonDown("Select"))
                {

                    EventManager.TriggerEvent("UIStart", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, "", 0f, null));

                    // The opponent and home country are set again from the saved data just before
                    // leaving the menu.
                    selectAwayTeam();

                    matchData.Instance.homeTeam.country = countriesMan.selectByID(selectedCountryID);

                    DevToDev.CustomEventParams tparams = new DevToDev.CustomEventParams();
                    tparams.AddParam("mode", "world ranking");
                    DevToDev.Analytics.CustomEvent("Game mode", tparams);

                    // Slot 0 is the home side and slots 1 to 3 are cleared.
                    matchData.Instance.playersTeam[0] = matchData.playerTeam.home;
                    for (int j = 1; j < 4; j++)
                    {
                        matchData.Instance.playersTeam[j] = matchData.playerTeam.none;
                    }

                    // With more than one controller the next scene is player assignment, otherwise
                    // formations; Random.Range with int bounds gives a transition value from 1 to
                    // 4.
                    if (controllersMan.connectedCount > 1)
                        transitionVideoManager.Instance.GoToScene("playerSelectOneTeam", UnityEngine.Random.Range(1, 5));
                    else
                        transitionVideoManager.Instance.GoToScene("Formaciones", UnityEngine.Random.Range(1, 5));
                }
                if (player.GetButtonDown("Back"))
                {
                    // Back leaves pressStart for select; the saved season country is kept, so
                    // Select leads back to selectCountry.
                    activeSection = menuSection.select;
                    buttonPlayer1.highlight();
                    pressStartText.SetActive(false);
                    EventManager.TriggerEvent("UICancel", EventManager.Instance.GetEventData(null, 0, Vector3.zero, null, "", 0f, null));
                }
            }
        }
    }
}
