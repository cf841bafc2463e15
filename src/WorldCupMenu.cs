/*
 * Runs a team-selection menu for a world cup mode. It is a state machine on activeSection, polled
 * in Update for every connected Rewired controller, that moves from the button row to continent
 * choice, then country and jersey choice, then a press-start confirmation that loads a scene
 * through transitionVideoManager. Each change is written straight into
 * matchData.Instance.homeTeam. updateContinent and updateCountry then rebuild what is shown:
 * continent models, country containers, flag, player skins and roster text. Start must run before
 * any input, because it caches the initial x positions that every DOTween label animation is
 * offset from, and it sets the section and continent the menu opens on.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.Video;
using UnityEngine.UI;
using SmartLocalization;
using Rewired;
using DG.Tweening;



public class WorldCupMenu : MonoBehaviour {

	/// <summary>
	/// Update dispatches on these states. select is the top button row, exit is reached with UIUp,
	/// continent is the state Start opens in, and pressStart follows a confirmed country.
	/// </summary>
	private enum menuSection { exit, select, continent, country, pressStart };

    /// <summary>
    /// Offsets are added to the initial x cached in Start, not to the current x, and the four steps
    /// play in order. With an initial x of 3 and the defaults, a previous move goes to 2 in 0.2s,
    /// then 3, then 2.5, then back to 3, for 0.75s in total. This is because Offset2 and Offset4
    /// default to 0.
    /// </summary>
    [Header("Animaciones Next and Previous")]
    [SerializeField]
    private float AnimPrevOffset1 = -1.0f;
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
    
    /// <summary>
    /// These two objects are shaken by animatePrev and animateNext; leftButton and rightButton are
    /// flashed by animateLeft and animateRight.
    /// </summary>
    [Space]
    [SerializeField]
    private GameObject continentP1ForAnimation;
    [SerializeField]
    private GameObject countryP1ForAnimation;
    [SerializeField]
    private Renderer leftButton, rightButton;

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
    [SerializeField]
    private TextMesh playersText;

	[Header("Continents y países")]
    [SerializeField]
    private GameObject worldP1;
    /// <summary>
    /// Every entry is deactivated by both updateContinent and updateCountry, so none of these stays
    /// visible after either refresh.
    /// </summary>
    [SerializeField]
    private GameObject[] continentsLocationsP1;

    /// <summary>
    /// Exactly one of these five models is re-enabled by updateContinent for the selected
    /// continent, and updateCountry hides all five again.
    /// </summary>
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
    /// Child i of each container is shown for country index i, so the child order must match the
    /// indices used by countriesMan.selectByContinentAndCountry.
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
	private GameObject playersContainer;
	[SerializeField]
	private Renderer banderaP1;

	[Header("Countries Manager")]
	[SerializeField]
	private countriesMenuManager countriesMan;

	[Header("Press Start")]
	[SerializeField]
	private GameObject pressStartText;

    private menuSection activeSection;
    /// <summary>
    /// Changed only by nextContinent and previousContinent, which keep it within the range 0 to 4.
    /// </summary>
    private countriesUtilities.continent continentSelectedP1;
    /// <summary>
    /// -1 means no country is chosen; OnEnable and the Back handlers depend on this value.
    /// </summary>
    private int countrySelectedP1 = -1;
    /// <summary>
    /// Set from countriesMan.countriesCount when entering the country section; it stays -1 until
    /// then, and it bounds both the wrap-around and the child-hiding loop.
    /// </summary>
    private int maxCountry;
    /// <summary>
    /// False after the cups button is chosen; Update then handles only Back.
    /// </summary>
    private bool countrySelectSection;
    /// <summary>
    /// Cached x positions that every slide animation starts from and returns to.
    /// </summary>
    private float continentP1ForAnimationInitialPos;
    private float countryP1ForAnimationInitialPos;

    [SerializeField]
    private controllersManager controllersMan;

    /// <summary>
    /// Each call to animatePrev or animateNext replaces the stored sequence with a new one.
    /// </summary>
    private Sequence prevSequence;
    private Sequence nextSequence;
    /// <summary>
    /// Jersey index from 0 to 3. setUpgradeJersey picks the starting value and changeCamiseta
    /// cycles it.
    /// </summary>
    private int camisetaSelectedP1;

    [SerializeField] private AnimationsInMenu AnimManager;


    [SerializeField] LockerDataContainer lockerData;



    void Start () {

		// Country data must be initialized before continentToString and countriesMan lookups are
		// used below.
		countriesUtilities.initializeCountries();

		countrySelectedP1 = -1;

		countryTextP1.RenderText = " ";

		//Reset de los Buttons
		buttonPlayer1.highlight();
		buttonCups.active();

		// The menu opens on the continent selector with America chosen, skipping the button row.
		activeSection = menuSection.continent;
		continentSelectedP1 = countriesUtilities.continent.America;
		continentTextP1.RenderText = countriesUtilities.continentToString(continentSelectedP1);

		buttonPlayer1.select();
        
		maxCountry = -1;

        // Must be read before any animation moves these objects, since all tweens are relative to
        // these values.
        continentP1ForAnimationInitialPos = continentP1ForAnimation.transform.position.x;
        countryP1ForAnimationInitialPos = countryP1ForAnimation.transform.position.x;

        countrySelectSection = true;
	}

	void Awake()
	{
		// Subscribing in Awake means a language change is picked up even while the object is
		// disabled; OnDestroy removes the handler.
		LanguageManager languageManager = LanguageManager.Instance;
		languageManager.OnChangeLanguage += OnChangeLanguage;
	}

	void OnDestroy()
	{
		// Checked first so that teardown does not touch Instance when no language manager exists.
		if (LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}

	private void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		// Only the continent label is localized text here; in the country and press-start sections
		// the label shows a country short name, so it is left alone.
		if(activeSection == menuSection.continent || activeSection == menuSection.select)
        {
            updateContinent();
        }
	}

	void OnEnable()
	{
		// On the first enable the field still holds its initializer of -1, so this runs only when
		// the menu is re-enabled after a country was picked, and it puts that country back into
		// homeTeam.
		if(countrySelectedP1 != -1)
		{
			matchData.Instance.homeTeam.country = countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1);
		}
        
		worldCupData.Instance.Lose = true;
	}

    /// <summary>
    /// Builds a four-tween DOTween sequence from InitialPos, so repeated presses always settle at
    /// the same x.
    /// </summary>
    public void animatePrev(Transform objeto, int player, float InitialPos)
    {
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

    /// <summary>
    /// Steps the continent forward, wrapping from 4 back to Africa; for example Oceania (4) plus 1
    /// gives 5, which becomes Africa. Visuals are left to the caller's updateContinent.
    /// </summary>
    private void nextContinent()
    {
        countriesUtilities.continent continenteActual = continentSelectedP1;
        continenteActual++;

        if ((int)continenteActual > 4)
        {
            continenteActual = countriesUtilities.continent.Africa;
        }

        continentSelectedP1 = continenteActual;

        animateNext(continentP1ForAnimation.transform, 0, continentP1ForAnimationInitialPos);
    }

    private void previousContinent()
    {
        countriesUtilities.continent continenteActual = continentSelectedP1;
        continenteActual--;

        // Going below 0 wraps to Oceania, the counterpart of the wrap in nextContinent.
        if ((int)continenteActual < 0)
        {
            continenteActual = countriesUtilities.continent.Oceania;
        }

        continentSelectedP1 = continenteActual;

        animatePrev(continentP1ForAnimation.transform, 0, continentP1ForAnimationInitialPos);
    }

    /// <summary>
    /// Steps forward with wrap-around; with maxCountry 6, index 5 becomes 6, which is not below 6,
    /// so it resets to 0.
    /// </summary>
    private void nextCountry()
    {
        int countryActual = countrySelectedP1;
        countryActual++;

        if (countryActual >= maxCountry)
        {
            countryActual = 0;
        }

        countrySelectedP1 = countryActual;

        animateNext(countryP1ForAnimation.transform, 0, countryP1ForAnimationInitialPos);
    }

    private void previousCountry()
    {
        int countryActual = countrySelectedP1;
        countryActual--;

        // Going below 0 wraps to the last index; with maxCountry 6, index 0 becomes 5.
        if (countryActual < 0)
        {
            countryActual = maxCountry - 1;
        }

        countrySelectedP1 = countryActual;

        animatePrev(countryP1ForAnimation.transform, 0, countryP1ForAnimationInitialPos);
    }

    /// <summary>
    /// Resets the view to continent mode by hiding flag, players, world, location markers, every
    /// continent model and every country container, then re-enabling only the model for
    /// continentSelectedP1.
    /// </summary>
    private void updateContinent()
	{
        banderaP1.gameObject.SetActive(false);
        playersContainer.gameObject.SetActive(false);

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

        // The roster text is cleared so that no squad list shows while a continent is being
        // chosen.
        playersText.text = string.Empty;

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

	/// <summary>
	/// Shows the chosen country: it enables the continent's container and hides its first
	/// maxCountry children before showing child countrySelectedP1. The container therefore needs at
	/// least maxCountry children, or Unity's GetChild throws. It then stores the country in
	/// homeTeam, re-skins the players and rebuilds the label, flag and roster.
	/// </summary>
	private void updateCountry()
	{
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

        // homeTeam.country has to be set here, before the skin loop and the roster code below,
        // which read it.
        matchData.Instance.homeTeam.country = countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1);

		banderaP1.gameObject.SetActive(true);
		playersContainer.gameObject.SetActive(true);

        // Locker sneaker and accessory choices are applied first, so the matchData values passed
        // to InitialTeamSelect are current.
        lockerData.SetSnicker();
        lockerData.SetAccessory();

        for (int i = 0; i < playersContainer.transform.childCount; i++)
        {
            // Each child of playersContainer needs a skinner in its hierarchy; every child gets
            // the same jersey, goalkeeper jersey, sneakers and accessory.
            playersContainer.transform.GetChild(i).GetComponentInChildren<skinner>().InitialTeamSelect(0, matchData.Instance.homeTeam.camiseta, matchData.Instance.homeTeam.camisetaArquero, matchData.Instance.Snickers, matchData.Instance.Accessory);
        }

        // The continent models are hidden and the world globe shown, because country mode replaces
        // the continent view.
        AfricaP1.SetActive(false);
        AmericaP1.SetActive(false);
        AsiaP1.SetActive(false);
        EuropaP1.SetActive(false);
        OceaniaP1.SetActive(false);

		continentTextP1.RenderText = string.Empty;
		worldP1.SetActive(true);

        for (int i = 0; i < continentsLocationsP1.Length; i++)
        {
            continentsLocationsP1[i].SetActive(false);
        }

        // The label and flag come from the same lookup that was stored in homeTeam above.
        countryTextP1.RenderText = countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).shortName;
		banderaP1.material.mainTexture = countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).bandera;

        // plantel
        ScriptableCountry.Jugador[] unsortedJugadores = matchData.Instance.homeTeam.country.jugador;
        List<ScriptableCountry.Jugador> sortedJugadores = new List<ScriptableCountry.Jugador> ();
        for (int num = 0; num < 99; num++) {
            for (int j = 0; j < unsortedJugadores.Length; j++) {
                if (unsortedJugadores[j].numeroCamiseta == num) {
                    sortedJugadores.Add(unsortedJugadores[j]);
                }
            }
        }
        playersText.text = string.Empty;
        for (int num = 0; num < sortedJugadores.Count; num++) {
            // Each roster line reads shirt number, a dash, then the player name.
            playersText.text += sortedJugadores[num].numeroCamiseta + "-" + sortedJugadores[num].name + "\n";
        }
	}

    /// <summary>
    /// Picks the starting jersey for the current country from lockerData.CheckJersey. A result of 1
    /// gives jersey 2, a result of 2 or 3 gives jersey 3, and anything else gives 0. The goalkeeper
    /// jersey is not changed here.
    /// </summary>
    private void setUpgradeJersey()
    {
        int checkJersey = lockerData.CheckJersey(countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).ID);

        if (checkJersey == 1)
        {
            matchData.Instance.homeTeam.camiseta = 2;
            camisetaSelectedP1 = 2;
        }else if (checkJersey == 2 || checkJersey == 3)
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

    /// <summary>
    /// Cycles the jersey among 0, 1 and whichever of 2 and 3 CheckJersey allows; down moves forward
    /// and up moves back. With a result of 3, down goes 0, 1, 2, 3, 0 and up goes 0, 3, 2, 1, 0.
    /// With 1, down goes 0, 1, 2, 0. With 2, down goes 0, 1, 3, 0.
    /// </summary>
    private void changeCamiseta(bool down)
    {
        int checkJersey = lockerData.CheckJersey(countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).ID);

        //down
        if (down)
        {
            if (camisetaSelectedP1 == 0)
            {
                camisetaSelectedP1 = 1;
            }
            else if (camisetaSelectedP1 == 1)
            {
                if (checkJersey == 0)
                {
                    camisetaSelectedP1 = 0;
                }else if (checkJersey == 1 || checkJersey == 3)
                {
                    camisetaSelectedP1 = 2;
                }else if (checkJersey == 2)
                {
                    camisetaSelectedP1 = 3;
                }
            }
            else if (camisetaSelectedP1 == 2)
            {
                if (checkJersey == 0 || checkJersey == 1)
                {
                    camisetaSelectedP1 = 0;
                }else if (checkJersey == 2 || checkJersey == 3)
                {
                    camisetaSelectedP1 = 3;
                }
            }
            else
            {
                camisetaSelectedP1 = 0;
            }
        }
        //up
        else
        {
            if (camisetaSelectedP1 == 0)
            {
                if (checkJersey == 0)
                {
                    camisetaSelectedP1 = 1;
                }
                else if (checkJersey == 1)
                {
                    camisetaSelectedP1 = 2;
                }
                else if (checkJersey == 2 || checkJersey == 3)
                {
                    camisetaSelectedP1 = 3;
                }
            }
            else if (camisetaSelectedP1 == 3)
            {
                if (checkJersey == 0)
                {
                    camisetaSelectedP1 = 1;
                }else if (checkJersey == 1 || checkJersey == 3)
                {
                    camisetaSelectedP1 = 2;
                }else if (checkJersey == 2)
                {
                    camisetaSelectedP1 = 1;
                }
            }
            else if (camisetaSelectedP1 == 2)
            {
                camisetaSelectedP1 = 1;
            }
            else
            {
                camisetaSelectedP1 = 0;
            }
        }

        // Outfield and goalkeeper jerseys are both set to the same index.
        matchData.Instance.homeTeam.camiseta = camisetaSelectedP1;
        matchData.Instance.homeTeam.camisetaArquero = camisetaSelectedP1;
    }

	/// <summary>
	/// Picks the one-player path: the country choice is cleared to -1 and country selection is
	/// turned back on.
	/// </summary>
	public void button1Action()
	{
		buttonPlayer1.select();
		buttonCups.active();

		countrySelectedP1 = -1;
		countryTextP1.RenderText = string.Empty;

		countrySelectSection = true;
	}

	/// <summary>
	/// Picks the cups path; with countrySelectSection false, Update only responds to Back.
	/// </summary>
	public void button2Action()
	{
		buttonCups.select();
		buttonPlayer1.active();

		countrySelectSection = false;
	}

	/// <summary>
	/// Locks in the country, shows the press-start prompt and animates each player; each child of
	/// playersContainer needs a GamePlayer component.
	/// </summary>
	public void selectedCountry()
	{
		activeSection = menuSection.pressStart;
		pressStartText.SetActive(true);

        for (int i = 0; i < playersContainer.transform.childCount; i++)
        {
            AnimManager.Animate(playersContainer.transform.GetChild(i).GetComponent<GamePlayer>());
        }
    }

	/// <summary>
	/// Flashes the left arrow black and then white, 0.5s in total.
	/// </summary>
	private void animateLeft()
	{
        Sequence s = DOTween.Sequence();
        s.Append(leftButton.material.DOColor(Color.black, 0.25f));
        s.Append(leftButton.material.DOColor(Color.white, 0.25f));
    }

	private void animateRight()
	{
        Sequence s = DOTween.Sequence();
        s.Append(rightButton.material.DOColor(Color.black, 0.25f));
        s.Append(rightButton.material.DOColor(Color.white, 0.25f));
    }

	void Update()
	{
        // Input is ignored while a transition video plays. Every connected controller can drive
        // this one menu, and a later controller in the same pass sees any section change made by
        // an earlier one.
        for (int numPlayer = 0; numPlayer < controllersMan.connectedCount && !transitionVideoManager.Instance.playing; numPlayer++)
        {
            //Creación del player
            Rewired.Player controlsUIP = ReInput.players.GetPlayer(numPlayer);

            //Tocó exit
            if (activeSection == menuSection.exit)
            {
                // The exit check is a separate if, so a UIDown that leaves exit also reaches the
                // continent branch in the same pass, where that UIDown calls
                // buttonPlayer1.select().
                if (controlsUIP.GetButtonDown("UIDown"))
                {
                    activeSection = menuSection.continent;
                    buttonPlayer1.highlight();
                    buttonExit.active();
                }

                if (controlsUIP.GetButtonDown("Select"))
                {
                    buttonExit.DoAction();
                }
            }

            //Tocó los selectores
            if (activeSection == menuSection.select)
            {
                // Select here works only while the player button is highlighted; it goes back to
                // continent choice and redraws it.
                if (controlsUIP.GetButtonDown("Select") && buttonPlayer1.isHighlighted())
                {
                    buttonPlayer1.DoAction();
                    activeSection = menuSection.continent;

                    updateContinent();

                    EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
                }

                // Exit is reachable only when the exit button is active in the hierarchy.
                if (buttonExit.gameObject.activeInHierarchy)
                {
                    if (controlsUIP.GetButtonDown("UIUp"))
                    {
                        activeSection = menuSection.exit;
                        buttonExit.highlight();
                        buttonPlayer1.active();
                    }
                }
            }
            //Jugador 1 eligió el 1 player
            else if (activeSection == menuSection.continent && countrySelectSection)
            {
                // Left and right are ignored while the exit button is highlighted.
                if (controlsUIP.GetButtonDown("UIRight") && !buttonExit.isHighlighted())
                {
                    nextContinent();
                    updateContinent();

                    animateRight();

                    EventManager.TriggerEvent("UINextContinent", EventManager.Instance.GetEventData(null, (int)continentSelectedP1));
                }
                else if (controlsUIP.GetButtonDown("UILeft") && !buttonExit.isHighlighted())
                {
                    previousContinent();
                    updateContinent();

                    animateLeft();

                    EventManager.TriggerEvent("UIPrevContinent", EventManager.Instance.GetEventData(null, (int)continentSelectedP1));
                }
                else if (controlsUIP.GetButtonDown("Select"))
                {
                    // The order matters: maxCountry must be set before updateCountry loops over
                    // it, and setUpgradeJersey must run before updateCountry so the skins use the
                    // new jersey.
                    if (buttonPlayer1.isSelected())
                    {
                        activeSection = menuSection.country;
                        countrySelectedP1 = 0;

                        maxCountry = countriesMan.countriesCount(continentSelectedP1);

                        setUpgradeJersey();
                        updateCountry();

                        EventManager.TriggerEvent("UISelectContinent", EventManager.Instance.GetEventData(null, (int)continentSelectedP1));
                    }
                }
                else if (controlsUIP.GetButtonDown("Back") && !buttonExit.isHighlighted())
                {
                    activeSection = menuSection.select;
                    buttonPlayer1.highlight();
                    buttonCups.active();

                    EventManager.TriggerEvent("UIContinentBack", EventManager.Instance.GetEventData());
                }
                else if (controlsUIP.GetButtonDown("UIUp"))
                {
                    if (buttonExit.gameObject.activeInHierarchy)
                    {
                        activeSection = menuSection.exit;
                        buttonExit.highlight();
                        buttonPlayer1.active();
                    }
                }
                else if (controlsUIP.GetButtonDown("UIDown"))
                {
                    buttonPlayer1.select();
                    buttonExit.active();
                }
            }
            //Jugador 1 va a elegir el país
            else if (activeSection == menuSection.country && countrySelectSection)
            {
                if (controlsUIP.GetButtonDown("UIRight"))
                {
                    nextCountry();

                    // setUpgradeJersey then picks the default jersey for the newly chosen country
                    // by its ID.
                    matchData.Instance.homeTeam.camiseta = 0;
                    camisetaSelectedP1 = 0;
                    setUpgradeJersey();

                    updateCountry();

                    animateRight();

                    EventManager.TriggerEvent("UINextCountry", EventManager.Instance.GetEventData(stringData : matchData.Instance.homeTeam.country.shortName));
                }

                if (controlsUIP.GetButtonDown("UILeft"))
                {
                    previousCountry();

                    matchData.Instance.homeTeam.camiseta = 0;
                    camisetaSelectedP1 = 0;
                    setUpgradeJersey();

                    updateCountry();

                    animateLeft();

                    EventManager.TriggerEvent("UIPrevCountry", EventManager.Instance.GetEventData(stringData : matchData.Instance.homeTeam.country.shortName));
                }

                // Unlike the continent branch, these checks are separate ifs, so several buttons
                // pressed in one frame each take effect.
                if (controlsUIP.GetButtonDown("UIUp"))
                {
                    changeCamiseta(false);
                    updateCountry();

                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
                }

                if (controlsUIP.GetButtonDown("UIDown"))
                {
                    changeCamiseta(true);
                    updateCountry();

                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
                }

                if (controlsUIP.GetButtonDown("Select"))
                {
                    selectedCountry();
                    
                    EventManager.TriggerEvent("UICountrySelect", EventManager.Instance.GetEventData());
                }

                // updateContinent hides the flag, players and containers; the country is reset to
                // -1 so OnEnable will not reapply it.
                if (controlsUIP.GetButtonDown("Back"))
                {
                    activeSection = menuSection.continent;

                    updateContinent();

                    countryTextP1.RenderText = string.Empty;
                    countrySelectedP1 = -1;

                    EventManager.TriggerEvent("UICountryBack", EventManager.Instance.GetEventData());
                }
            }
            //Aprieta PLAYER SELECT
            else if (activeSection == menuSection.pressStart && countrySelectSection)
            {
                if (controlsUIP.GetButtonDown("Select"))
                {
                    // The scene transition gets a random int from 1 to 4, because
                    // UnityEngine.Random.Range excludes its integer upper bound.
                    EventManager.TriggerEvent("UIStart", EventManager.Instance.GetEventData());

                    DevToDev.CustomEventParams parameters = new DevToDev.CustomEventParams();
                    parameters.AddParam("mode", "international cup");

                    DevToDev.Analytics.CustomEvent("Game mode", parameters);

                    transitionVideoManager.Instance.GoToScene("WorldCup Menu", Random.Range(1, 5));
                }

                if (controlsUIP.GetButtonDown("Back"))
                {
                    // Goes back to the country view; updateCountry redraws it from the stored
                    // selection.
                    activeSection = menuSection.country;
                    pressStartText.SetActive(false);
                    updateCountry();

                    EventManager.TriggerEvent("UICancel", EventManager.Instance.GetEventData());
                }
            }
            //Cuando tocó CUP SELECT
            else if (!countrySelectSection && controlsUIP.GetButtonDown("Back"))
            {
                activeSection = menuSection.select;
                buttonPlayer1.active();
                buttonCups.highlight();

                EventManager.TriggerEvent("UICancel", EventManager.Instance.GetEventData());
            }
        }
    }
}
