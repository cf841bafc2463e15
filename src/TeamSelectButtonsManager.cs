/*
 * Runs a two-side team selection menu: each side moves from its player button to a continent
 * carousel, then to a country and shirt choice, then to a press-start state that loads the next
 * scene. Update polls Rewired input unless a transition video is playing. With fewer than two
 * joysticks every connected controller steers the side named by actualPlayerSelected; with two or
 * more, Rewired players 0 and 1 steer the home and away sides separately. Per-side state sits in
 * activeSection, the continent, country and shirt indices and the confirmation flags.
 * updateContinent and updateCountry turn that state into objects and text, and choices are written
 * into matchData.
 */
using Rewired;
using UnityEngine;
using DG.Tweening;
using DevToDev;

/// <summary>
/// The serialized references below are used without null checks, so a reference left unassigned in
/// the scene fails the first time its section is drawn or animated.
/// </summary>
public class TeamSelectButtonsManager : MonoBehaviour
{
	#region Animacion
    /// <summary>
    /// Four-step bounce for a previous move: each offset is added to the X recorded in Awake, and
    /// the steps play back to back. Offset 2 has no initializer, so it is 0 unless the inspector
    /// sets it, and inspector values replace all of these defaults. With the defaults, a start X of
    /// 2 goes to 1 in 0.2s, then 2 in 0.15s, then 1.5 in 0.15s, then back to 2 in 0.25s, which is
    /// 0.75s in all.
    /// </summary>
    [Header("Animaciones Next and Previous")]
    [SerializeField]
    private float AnimPrevOffset1 = -1f;
    [SerializeField]
    private float AnimPrevDuration1 = 0.2f;
    [Space]
    [SerializeField]
    private float AnimPrevOffset2;
    [SerializeField]
    private float AnimPrevDuration2 = 0.15f;
    [Space]
    [SerializeField]
    private float AnimPrevOffset3 = -0.5f;
    [SerializeField]
    private float AnimPrevDuration3 = 0.15f;
    [Space]
    [SerializeField]
    private float AnimPrevOffset4 = 0f;
    [SerializeField]
    private float AnimPrevDuration4 = 0.25f;
    /// <summary>
    /// Mirror of the previous-move steps with positive offsets: a start X of 2 goes to 3, 2, 2.5
    /// and back to 2 over the same 0.75s. The last offset is 0, so the item comes to rest where
    /// Awake found it.
    /// </summary>
    [Space]
    [SerializeField]
    private float AnimNextOffset1 = 1f;
    [SerializeField]
    private float AnimNextDuration1 = 0.2f;
    [Space]
    [SerializeField]
    private float AnimNextOffset2;
    [SerializeField]
    private float AnimNextDuration2 = 0.15f;
    [Space]
    [SerializeField]
    private float AnimNextOffset3 = 0.5f;
    [SerializeField]
    private float AnimNextDuration3 = 0.15f;
    [Space]
    [SerializeField]
    private float AnimNextOffset4 = 0f;
    [SerializeField]
    private float AnimNextDuration4 = 0.25f;

    /// <summary>
    /// Items slid by animatePrev and animateNext. Their X at Awake is kept in the InitialPos
    /// fields, so every press tweens around the same base rather than around wherever an unfinished
    /// tween left the item.
    /// </summary>
    [Space]
    [SerializeField]
    private GameObject continentP1ForAnimation;
    [SerializeField]
    private GameObject countryP1ForAnimation;
    [SerializeField]
    private GameObject continentP2ForAnimation;
    [SerializeField]
    private GameObject countryP2ForAnimation;

    /// <summary>
    /// Arrow renderers flashed by animateLeft and animateRight. The material tints to black over
    /// 0.25s and back to white over 0.25s, so an arrow finishes white.
    /// </summary>
    [SerializeField]
    private UnityEngine.Renderer leftButtonP1;
    [SerializeField]
    private UnityEngine.Renderer rightButtonP1;
    [SerializeField]
    private UnityEngine.Renderer leftButtonP2;
    [SerializeField]
    private UnityEngine.Renderer rightButtonP2;

    /// <summary>
    /// Up and down arrows, flashed only when the shirt is changed in the country section.
    /// </summary>
    [SerializeField]
    private UnityEngine.Renderer upButtonP1;
    [SerializeField]
    private UnityEngine.Renderer downButtonP1;
    [SerializeField]
    private UnityEngine.Renderer upButtonP2;
    [SerializeField]
    private UnityEngine.Renderer downButtonP2;
    #endregion


    #region Botones y Texto
    /// <summary>
    /// Side and exit buttons. In shared-controller mode their highlight and active states act as
    /// the cursor: Update checks isHighlighted to decide which side a Select or a left/right press
    /// applies to.
    /// </summary>
    [Header("Botones y Texto")]
    [SerializeField]
    private buttonMenu buttonPlayer1;
    [SerializeField]
    private buttonMenu buttonPlayer2;
    [SerializeField]
    private buttonMenu buttonExit;

    /// <summary>
    /// Home and away label images and texts, visible at the player section. updateContinent hides
    /// them when a side moves on, and the Back handlers restore them with freshly localized text.
    /// </summary>
    [SerializeField]
    private GameObject HomeImage;

    [SerializeField]
    private VTextInterface HomeText;

    [SerializeField]
    private GameObject AwayImage;
    [SerializeField]
    private VTextInterface AwayText;

    /// <summary>
    /// Per-side continent and country captions. The continent caption is cleared when a country is
    /// shown. OnChangeLanguage checks whether it is empty to decide if a side at the player section
    /// needs its caption retranslated.
    /// </summary>
    [SerializeField]
    private VTextInterface continentTextP1;
    [SerializeField]
    private VTextInterface countryTextP1;
    [SerializeField]
    private VTextInterface continentTextP2;
    [SerializeField]
    private VTextInterface countryTextP2;
    #endregion

    #region Continents y países
    /// <summary>
    /// World backgrounds, shown once a country is displayed. updateContinent and updateCountry walk
    /// the location arrays and turn every entry off; this class only ever turns them off.
    /// </summary>
    [Header("Continents y países")]
    [SerializeField]
    private GameObject worldP1;
    [SerializeField]
    private GameObject worldP2;

    [SerializeField]
    private GameObject[] continentsLocationsP1;
    [SerializeField]
    private GameObject[] continentsLocationsP2;

    /// <summary>
    /// One continent display per side and continent. updateContinent turns all five off, then turns
    /// on the one matching the side's selection. updateCountry turns all five off again.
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

    [SerializeField]
    private GameObject AfricaP2;
    [SerializeField]
    private GameObject AmericaP2;
    [SerializeField]
    private GameObject AsiaP2;
    [SerializeField]
    private GameObject EuropaP2;
    [SerializeField]
    private GameObject OceaniaP2;

    /// <summary>
    /// Per-continent country containers. Child i of a container is the display for country index i
    /// of that continent, so each container needs at least as many children as
    /// countriesMan.countriesCount reports. updateCountry hides the first maxCountry children and
    /// shows the selected one.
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

    [SerializeField]
    private GameObject AfricaContainerP2;
    [SerializeField]
    private GameObject AmericaContainerP2;
    [SerializeField]
    private GameObject AsiaContainerP2;
    [SerializeField]
    private GameObject EuropaContainerP2;
    [SerializeField]
    private GameObject OceaniaContainerP2;
    #endregion


    #region Camisetas y banderas
    /// <summary>
    /// Customizable player models, flag renderers and shirt-change containers. updateCountry shows
    /// them and reskins the model; updateContinent and the player-section Back handler hide them.
    /// </summary>
    [Header("Camisetas y banderas")]
    [SerializeField]
    private GameObject player1customizale;
    [SerializeField]
    private GameObject player2customizale;
    [SerializeField]
    private UnityEngine.Renderer banderaP1;
    [SerializeField]
    private UnityEngine.Renderer banderaP2;
    [SerializeField]
    private GameObject changeShirtContainerP1;
    [SerializeField]
    private GameObject changeShirtContainerP2;
	#endregion

    /// <summary>
    /// Resolves a continent plus an index within it to country data (ID, shortName, bandera
    /// texture), and reports how many countries a continent has.
    /// </summary>
    [Header("Countries Manager")]
    [SerializeField]
    private countriesMenuManager countriesMan;

    /// <summary>
    /// Shown once both sides have confirmed a country, and hidden again when a side backs out of
    /// press start.
    /// </summary>
    [Header("Press Start")]
    [SerializeField]
    private GameObject pressStartText;

    /// <summary>
    /// Current menuSection per side, with index 0 for home and 1 for away. Update dispatches on
    /// these entries, so a side's entry has to change together with what the screen shows for that
    /// side.
    /// </summary>
    private menuSection[] activeSection;
    /// <summary>
    /// Selected continent per side. Awake sets America for home and Europa for away, and the
    /// next/previous helpers wrap the value around the enum.
    /// </summary>
    private countriesUtilities.continent continentSelectedP1;
    private countriesUtilities.continent continentSelectedP2;
    /// <summary>
    /// Selected country index within the side's continent, or -1 when no country is chosen.
    /// OnEnable and the player-section Back handler test for -1 to decide whether a side has a
    /// country.
    /// </summary>
    private int countrySelectedP1;
    private int countrySelectedP2;
    /// <summary>
    /// The side that receives input in shared-controller mode: 0 for home, 1 for away. The
    /// left/right handlers at the player section keep it matched to the highlighted button.
    /// </summary>
    private int actualPlayerSelected;
    /// <summary>
    /// Country count for the side's continent. It is -1 until the side enters the country section,
    /// where countriesCount fills it in. nextCountry and previousCountry wrap against it, and
    /// updateCountry hides that many children.
    /// </summary>
    private int maxCountryP1;
    private int maxCountryP2;

	/// <summary>
	/// True once the side has confirmed its country with Select. When a side confirms and the other
	/// side's flag is already set, press start becomes available.
	/// </summary>
	private bool setedCountryP1;
    private bool setedCountryP2;

    /// <summary>
    /// Local X of each animated item as found in Awake. It is passed as the base X for every bounce
    /// step.
    /// </summary>
    private float continentP1ForAnimationInitialPos;
    private float countryP1ForAnimationInitialPos;
    private float continentP2ForAnimationInitialPos;
    private float countryP2ForAnimationInitialPos;

    /// <summary>
    /// Shirt index per side, from 0 to 3, mirrored into matchData. setUpgradeJersey picks the
    /// starting value for a country and changeCamiseta cycles it; both use the same jersey code
    /// from lockerData.
    /// </summary>
    private int camisetaSelectedP1 = 0;
    private int camisetaSelectedP2 = 0;

	/// <summary>
	/// Its connectedCount sets how many controllers the shared-mode loop polls. It also decides
	/// whether button1Action and button2Action return the other button to its active state.
	/// </summary>
	[SerializeField]
	private controllersManager controllersMan;

    /// <summary>
    /// Most recent bounce sequences. Each animate call overwrites the field with a new sequence and
    /// leaves any sequence that is still playing untouched.
    /// </summary>
    private Sequence prevSequence;
    private Sequence nextSequence;

    /// <summary>
    /// Plays the confirmation animation on a side's GamePlayer when its country is selected.
    /// </summary>
    [SerializeField]
    private AnimationsInMenu AnimManager;

    private bool enabledInput;
    /// <summary>
    /// Gives the jersey code for a country ID. Its SetSnicker and SetAccessory are called right
    /// before matchData.Snickers and Accessory are read for the home model.
    /// </summary>
    [SerializeField]
    private LockerDataContainer lockerData;

    /// <summary>
    /// Number of Rewired players with at least one joystick. It is recounted in Start and on every
    /// Update, so plugging or unplugging a pad switches between the shared and two-pad input modes
    /// mid-menu.
    /// </summary>
    private int joysticks;

    /// <summary>
    /// Sections a side passes through: player, continent, country, pressStart. Exit is reached by
    /// pressing up from the player section, and Back steps toward player.
    /// </summary>
    private enum menuSection
    {
        exit,
        player,
        continent,
        country,
        pressStart,
    }

    /// <summary>
    /// Sets up state before the first OnEnable and Start. initializeCountries runs first, ahead of
    /// any continentToString call made later by updateContinent.
    /// </summary>
    private void Awake()
    {
        enabledInput = true;

        countriesUtilities.initializeCountries();
        setedCountryP1 = false;
        setedCountryP2 = false;
        // -1 marks that no country is chosen. Awake runs before the first OnEnable, so that
        // OnEnable sees -1 and writes nothing into matchData.
        countrySelectedP1 = -1;
        countrySelectedP2 = -1;

        countryTextP1.RenderText = " ";
        countryTextP2.RenderText = " ";

        // Both sides start at the player buttons.
        activeSection = new menuSection[2];
        activeSection[0] = menuSection.player;
        activeSection[1] = menuSection.player;
        
        //Init de lo que se elige por defecto
        continentSelectedP1 = countriesUtilities.continent.America;
        continentSelectedP2 = countriesUtilities.continent.Europa;

        // -1 until a continent is confirmed; countriesCount replaces it then.
        maxCountryP1 = -1;
        maxCountryP2 = -1;

        // Captured before any tween moves the items, so each bounce returns to this resting X.
        continentP1ForAnimationInitialPos = continentP1ForAnimation.transform.localPosition.x;
        countryP1ForAnimationInitialPos = countryP1ForAnimation.transform.localPosition.x;
        continentP2ForAnimationInitialPos = continentP2ForAnimation.transform.localPosition.x;
        countryP2ForAnimationInitialPos = countryP2ForAnimation.transform.localPosition.x;

        //textos
        HomeText.gameObject.SetActive(true);
        HomeText.RenderText = SmartLocalization.LanguageManager.Instance.GetTextValue("Home");

        AwayText.gameObject.SetActive(true);
        AwayText.RenderText = SmartLocalization.LanguageManager.Instance.GetTextValue("Away");

        // Retranslates continent captions when the language changes. OnDestroy removes this
        // handler.
        SmartLocalization.LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
    }

    void OnDestroy()
    {
        // Unsubscribes only when a LanguageManager instance exists, so scene teardown does not go
        // through Instance otherwise.
        if (SmartLocalization.LanguageManager.HasInstance)
            SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
    }

    /// <summary>
    /// Chooses the initial cursor style from the joystick count. With two or more pads both buttons
    /// are highlighted, because each side has its own cursor. Otherwise only the home button is
    /// highlighted and the away button is set active, matching actualPlayerSelected = 0. Update
    /// recounts pads every frame, but these highlights are set only here.
    /// </summary>
    void Start()
    {
        joysticks = 0;
        for (int i = 0; i < ReInput.players.playerCount; i++)
        {
            if (ReInput.players.GetPlayer(i).controllers.joystickCount > 0)
            {
                joysticks++;
            }
        }

        if (joysticks > 1)
        {
            buttonPlayer2.highlight();
            buttonPlayer1.highlight();
        }
        else
        {
            buttonPlayer1.highlight();
            buttonPlayer2.active();
        }
        
        actualPlayerSelected = 0;
    }

    /// <summary>
    /// Rewrites the continent caption for each side whose caption is on screen: a side in the
    /// continent section, or a side back at the player section whose caption is not empty. It goes
    /// through updateContinent, which also resets that side's visibility to the continent view.
    /// </summary>
    void OnChangeLanguage(SmartLocalization.LanguageManager thisLanguageManager)
    {
        if (activeSection[0] == menuSection.continent || (activeSection[0] == menuSection.player && continentTextP1.RenderText != string.Empty))
        {
            updateContinent(0);
        }

        if (activeSection[1] == menuSection.continent || (activeSection[1] == menuSection.player && continentTextP2.RenderText != string.Empty))
        {
            updateContinent(1);
        }
    }

    /// <summary>
    /// On re-enable, pushes each side's held selection back into matchData so it matches what this
    /// menu shows. A side whose index is -1 is skipped. The goalkeeper shirt gets the same index as
    /// the outfield shirt.
    /// </summary>
    private void OnEnable()
    {
        if (countrySelectedP1 != -1)
        {
            Singleton<matchData>.Instance.homeTeam.country = countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1);
            Singleton<matchData>.Instance.homeTeam.camiseta = camisetaSelectedP1;
            Singleton<matchData>.Instance.homeTeam.camisetaArquero = camisetaSelectedP1;
        }

        if (countrySelectedP2 != -1)
        {
            Singleton<matchData>.Instance.awayTeam.country = countriesMan.selectByContinentAndCountry(continentSelectedP2, countrySelectedP2);
            Singleton<matchData>.Instance.awayTeam.camiseta = camisetaSelectedP2;
            Singleton<matchData>.Instance.awayTeam.camisetaArquero = camisetaSelectedP2;
        }
    }

    Component CopyComponent(Component original, GameObject destination)
    {

        System.Type type = original.GetType();

        Component copy = destination.AddComponent(type);

        // Copied fields can be restricted with BindingFlags

        System.Reflection.FieldInfo[] fields = type.GetFields();

        foreach (System.Reflection.FieldInfo field in fields)

        {

            field.SetValue(copy, field.GetValue(original));

        }

        return copy; 
    }

    /// <summary>
    /// Builds a sequence of four DOMoveX tweens, each to InitialPos plus one AnimPrevOffset, played
    /// in order; the false argument turns off snapping. With InitialPos 3 and the defaults, the
    /// item visits 2, 3, 2.5 and 3.
    /// </summary>
    public void animatePrev(Transform objeto, int player, float InitialPos)
    {
		prevSequence = DOTween.Sequence ();
        prevSequence.Append(objeto.DOMoveX(InitialPos + AnimPrevOffset1, AnimPrevDuration1, false));
        prevSequence.Append(objeto.DOMoveX(InitialPos + AnimPrevOffset2, AnimPrevDuration2, false));
        prevSequence.Append(objeto.DOMoveX(InitialPos + AnimPrevOffset3, AnimPrevDuration3, false));
        prevSequence.Append(objeto.DOMoveX(InitialPos + AnimPrevOffset4, AnimPrevDuration4, false));
    }

    /// <summary>
    /// Same four-step tween using the AnimNext values. With InitialPos 3 and the defaults, the item
    /// visits 4, 3, 3.5 and 3.
    /// </summary>
    public void animateNext(Transform objeto, int player, float InitialPos)
    {
        nextSequence = DOTween.Sequence ();
        nextSequence.Append(objeto.DOMoveX(InitialPos + AnimNextOffset1, AnimNextDuration1, false));
        nextSequence.Append(objeto.DOMoveX(InitialPos + AnimNextOffset2, AnimNextDuration2, false));
        nextSequence.Append(objeto.DOMoveX(InitialPos + AnimNextOffset3, AnimNextDuration3, false));
        nextSequence.Append(objeto.DOMoveX(InitialPos + AnimNextOffset4, AnimNextDuration4, false));
    }

	/// <summary>
	/// Picks the left arrow of side 0, or of side 1 for any other value. It flashes the arrow
	/// black, then white, over 0.5s in total. The other three arrow helpers use the same side rule.
	/// </summary>
	private void animateLeft(int playerSelected)
	{
        UnityEngine.Renderer btn;

        if (playerSelected == 0)
		{
            btn = leftButtonP1;
		}
		else
		{
            btn = leftButtonP2;
		}

        Sequence btnSequence = DOTween.Sequence();
        btnSequence.Append(btn.material.DOColor(Color.black, 0.25f));
        btnSequence.Append(btn.material.DOColor(Color.white, 0.25f));

    }

    /// <summary>
    /// Right-arrow counterpart, flashed after a continent or country moves forward.
    /// </summary>
    private void animateRight(int playerSelected)
	{
        UnityEngine.Renderer btn;

        if (playerSelected == 0)
        {
            btn = rightButtonP1;
        }
        else
        {
            btn = rightButtonP2;
        }

        Sequence btnSequence = DOTween.Sequence();
        btnSequence.Append(btn.material.DOColor(Color.black, 0.25f));
        btnSequence.Append(btn.material.DOColor(Color.white, 0.25f));

	}

    /// <summary>
    /// Up-arrow flash, used after the shirt cycles backward.
    /// </summary>
    private void animateUp(int playerSelected)
    {
        UnityEngine.Renderer btn;

        if (playerSelected == 0)
        {
            btn = upButtonP1;
        }
        else
        {
            btn = upButtonP2;
        }

        Sequence btnSequence = DOTween.Sequence();
        btnSequence.Append(btn.material.DOColor(Color.black, 0.25f));
        btnSequence.Append(btn.material.DOColor(Color.white, 0.25f));

    }

    /// <summary>
    /// Down-arrow flash, used after the shirt cycles forward.
    /// </summary>
    private void animateDown(int playerSelected)
    {
        UnityEngine.Renderer btn;

        if (playerSelected == 0)
        {
            btn = downButtonP1;
        }
        else
        {
            btn = downButtonP2;
        }

        Sequence btnSequence = DOTween.Sequence();
        btnSequence.Append(btn.material.DOColor(Color.black, 0.25f));
        btnSequence.Append(btn.material.DOColor(Color.white, 0.25f));

    }

    /// <summary>
    /// Advances the side's continent by one enum step, and wraps anything past Oceania back to
    /// Africa: from Oceania, the next continent is Africa. Only the selection and the slide
    /// animation change here; the caller runs updateContinent to show the new continent.
    /// </summary>
    private void nextContinent(int playerSelected)
    {
        countriesUtilities.continent continentMod = continentSelectedP1;
        if (playerSelected == 1)
        {
            continentMod = continentSelectedP2;
        }

        continentMod = continentMod + 1;

        if (continentMod > countriesUtilities.continent.Oceania)
        {
            continentMod = countriesUtilities.continent.Africa;
        }

        if (playerSelected == 0)
        {
            continentSelectedP1 = continentMod;
            animateNext(continentP1ForAnimation.transform, 0, continentP1ForAnimationInitialPos);
        } 
        else
        {
            continentSelectedP2 = continentMod;
            animateNext(continentP2ForAnimation.transform, 1, continentP2ForAnimationInitialPos);
        }
    }

    /// <summary>
    /// Steps back one enum value, and wraps a result below 0 to Oceania: from the value 0, the
    /// previous continent is Oceania. Like nextContinent, it leaves redrawing to the caller.
    /// </summary>
    private void previousContinent(int playerSelected)
    {
        countriesUtilities.continent continentMod = continentSelectedP1;
        if (playerSelected == 1)
        {
            continentMod = continentSelectedP2;
        }

        continentMod = continentMod - 1;

        if (continentMod < 0)
        {
            continentMod = countriesUtilities.continent.Oceania;
        }

        if (playerSelected == 0)
        {
            continentSelectedP1 = continentMod;
            animatePrev(continentP1ForAnimation.transform, 0, continentP1ForAnimationInitialPos);
        }
        else
        {
            continentSelectedP2 = continentMod;
            animatePrev(continentP2ForAnimation.transform, 0, continentP2ForAnimationInitialPos);
        }
    }

    /// <summary>
    /// Adds one to the side's country index and wraps to 0 when it reaches maxCountry. With 5
    /// countries, index 4 becomes 5, which is not below 5, so it becomes 0. maxCountry has to hold
    /// the continent's count already; the continent Select handlers set it before a country move is
    /// possible.
    /// </summary>
    private void nextCountry(int playerSelected)
    {
        int countryMod = countrySelectedP1;
        if (playerSelected == 1)
        {
            countryMod = countrySelectedP2;
        }

        countryMod = countryMod + 1;

        if (playerSelected == 0)
        {
            if (countryMod >= maxCountryP1)
            {
                countryMod = 0;
            }
            countrySelectedP1 = countryMod;
            animateNext(countryP1ForAnimation.transform, 0, countryP1ForAnimationInitialPos);
        }
        else
        {
            if (countryMod >= maxCountryP2)
            {
                countryMod = 0;
            }
            countrySelectedP2 = countryMod;
            animateNext(countryP2ForAnimation.transform, 0, countryP2ForAnimationInitialPos);
        }
    }

    /// <summary>
    /// Subtracts one and wraps a negative result to maxCountry - 1. With 5 countries, index 0
    /// becomes -1 and then 4.
    /// </summary>
    private void previousCountry(int playerSelected)
    {
        int countryMod = countrySelectedP1;
        if (playerSelected == 0)
        {
            countryMod = countrySelectedP1;
        }
        else
        {
            countryMod = countrySelectedP2;
        }

        countryMod = countryMod - 1;

        if (playerSelected == 0)
        {
            if (countryMod < 0)
            {
                countryMod = maxCountryP1 - 1;
            }
            countrySelectedP1 = countryMod;
            animatePrev(countryP1ForAnimation.transform, 0, countryP1ForAnimationInitialPos);
        }
        else
        {
            if (countryMod < 0)
            {
                countryMod = maxCountryP2 - 1;
            }
            countrySelectedP2 = countryMod;
            animatePrev(countryP2ForAnimation.transform, 0, countryP2ForAnimationInitialPos);
        }
    }

    /// <summary>
    /// Switches a side to the continent view. It first hides the side's label, shirt container,
    /// flag, model, world, location markers, every continent display and every country container.
    /// It then writes the localized continent name to the caption and turns on the one display
    /// matching the selection. Because it reads continentSelected, call it after nextContinent or
    /// previousContinent. It is also the cleanup used when backing out of the country or
    /// press-start sections.
    /// </summary>
    private void updateContinent(int playerSelected)
    {
        if (playerSelected == 0)
        {
            HomeImage.SetActive(false);
            HomeText.gameObject.SetActive(false);

            changeShirtContainerP1.SetActive(false);
            banderaP1.gameObject.SetActive(false);
            player1customizale.gameObject.SetActive(false);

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
        }
        else
        {
            AwayImage.SetActive(false);
            AwayText.gameObject.SetActive(false);

            changeShirtContainerP2.SetActive(false);
            banderaP2.gameObject.SetActive(false);
            player2customizale.gameObject.SetActive(false);

            continentTextP2.RenderText = countriesUtilities.continentToString(continentSelectedP2);

            worldP2.SetActive(false);
            for (int i = 0; i < continentsLocationsP2.Length; i++)
            {
                continentsLocationsP2[i].SetActive(false);
            }

            AfricaP2.SetActive(false);
            AmericaP2.SetActive(false);
            AsiaP2.SetActive(false);
            EuropaP2.SetActive(false);
            OceaniaP2.SetActive(false);

            AfricaContainerP2.SetActive(false);
            AmericaContainerP2.SetActive(false);
            AsiaContainerP2.SetActive(false);
            EuropaContainerP2.SetActive(false);
            OceaniaContainerP2.SetActive(false);
        }

        countriesUtilities.continent continentUpdate;
        if (playerSelected == 0)
        {
            continentUpdate = continentSelectedP1;
        }
        else
        {
            continentUpdate = continentSelectedP2;
        }

        // A value without a case here leaves every continent display hidden.
        switch (continentUpdate)
        {
            case countriesUtilities.continent.Africa:
                if (playerSelected == 0)
                {
                    AfricaP1.SetActive(true);
                }
                else
                {
                    AfricaP2.SetActive(true);
                }
                break;
            case countriesUtilities.continent.America:
                if (playerSelected == 0)
                {
                    AmericaP1.SetActive(true);
                }
                else
                {
                    AmericaP2.SetActive(true);
                }
                break;
            case countriesUtilities.continent.Asia:
                if (playerSelected == 0)
                {
                    AsiaP1.SetActive(true);
                }
                else
                {
                    AsiaP2.SetActive(true);
                }
                break;
            case countriesUtilities.continent.Oceania:
                if (playerSelected == 0)
                {
                    OceaniaP1.SetActive(true);
                }
                else
                {
                    OceaniaP2.SetActive(true);
                }
                break;
            case countriesUtilities.continent.Europa:
                if (playerSelected == 0)
                {
                    EuropaP1.SetActive(true);
                }
                else
                {
                    EuropaP2.SetActive(true);
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Shows the selected country and reskins the model; it is re-run after every country or shirt
    /// change. For the side's continent it turns on the container, hides its first maxCountry
    /// children and shows child countrySelected. The index therefore has to lie in 0..maxCountry-1,
    /// with that many children present, or GetChild fails. It then stores the country in matchData,
    /// shows shirt, flag and model, hides the continent displays and sets the captions and flag
    /// texture.
    /// </summary>
    private void updateCountry(int playerSelected)
    {
        countriesUtilities.continent continentUpdate;
        if (playerSelected == 0)
        {
            continentUpdate = continentSelectedP1;
        }
        else
        {
            continentUpdate = continentSelectedP2;
        }

        // A continent without a case leaves every container hidden, but the rest of the method
        // still runs.
        switch (continentUpdate)
        {
            case countriesUtilities.continent.Africa:
                if (playerSelected == 0)
                {
                    AfricaContainerP1.SetActive(true);
                    for (int i = 0; i < maxCountryP1; i++)
                    {
                        AfricaContainerP1.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    AfricaContainerP1.transform.GetChild(countrySelectedP1).gameObject.SetActive(true);
                }
                else
                {
                    AfricaContainerP2.SetActive(true);
                    for (int i = 0; i < maxCountryP2; i++)
                    {
                        AfricaContainerP2.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    AfricaContainerP2.transform.GetChild(countrySelectedP2).gameObject.SetActive(true);
                }
                break;
            case countriesUtilities.continent.America:
                if (playerSelected == 0)
                {
                    AmericaContainerP1.SetActive(true);
                    for (int i = 0; i < maxCountryP1; i++)
                    {
                        AmericaContainerP1.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    AmericaContainerP1.transform.GetChild(countrySelectedP1).gameObject.SetActive(true);
                }
                else
                {
                    AmericaContainerP2.SetActive(true);
                    for (int i = 0; i < maxCountryP2; i++)
                    {
                        AmericaContainerP2.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    AmericaContainerP2.transform.GetChild(countrySelectedP2).gameObject.SetActive(true);
                }
                break;
            case countriesUtilities.continent.Asia:
                if (playerSelected == 0)
                {
                    AsiaContainerP1.SetActive(true);
                    for (int i = 0; i < maxCountryP1; i++)
                    {
                        AsiaContainerP1.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    AsiaContainerP1.transform.GetChild(countrySelectedP1).gameObject.SetActive(true);
                }
                else
                {
                    AsiaContainerP2.SetActive(true);
                    for (int i = 0; i < maxCountryP2; i++)
                    {
                        AsiaContainerP2.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    AsiaContainerP2.transform.GetChild(countrySelectedP2).gameObject.SetActive(true);
                }
                break;
            case countriesUtilities.continent.Oceania:
                if (playerSelected == 0)
                {
                    OceaniaContainerP1.SetActive(true);
                    for (int i = 0; i < maxCountryP1; i++)
                    {
                        OceaniaContainerP1.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    OceaniaContainerP1.transform.GetChild(countrySelectedP1).gameObject.SetActive(true);
                }
                else
                {
                    OceaniaContainerP2.SetActive(true);
                    for (int i = 0; i < maxCountryP2; i++)
                    {
                        OceaniaContainerP2.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    OceaniaContainerP2.transform.GetChild(countrySelectedP2).gameObject.SetActive(true);
                }
                break;
            case countriesUtilities.continent.Europa:
                if (playerSelected == 0)
                {
                    EuropaContainerP1.SetActive(true);
                    for (int i = 0; i < maxCountryP1; i++)
                    {
                        EuropaContainerP1.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    EuropaContainerP1.transform.GetChild(countrySelectedP1).gameObject.SetActive(true);
                }
                else
                {
                    EuropaContainerP2.SetActive(true);
                    for (int i = 0; i < maxCountryP2; i++)
                    {
                        EuropaContainerP2.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    EuropaContainerP2.transform.GetChild(countrySelectedP2).gameObject.SetActive(true);
                }
                break;
            default:
                break;
        }

        if (playerSelected == 0)
        {
            // matchData gets the country before the model is skinned. Events raised on later
            // country moves read their shortName from here.
            Singleton<matchData>.Instance.homeTeam.country = countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1);

            changeShirtContainerP1.SetActive(true);
            banderaP1.gameObject.SetActive(true);
            player1customizale.gameObject.SetActive(true);

            // Refreshes the sneaker and accessory choices right before matchData.Snickers and
            // Accessory are read for the home model. The away model is skinned with 0 for both.
            lockerData.SetSnicker();
            lockerData.SetAccessory();

            // Skins the home model with the outfield and goalkeeper shirt indices as matchData
            // holds them. changeCamiseta and setUpgradeJersey update those values before this
            // call.
            player1customizale.GetComponentInChildren<skinner>().InitialTeamSelect(0,
                Singleton<matchData>.Instance.homeTeam.camiseta,
                Singleton<matchData>.Instance.homeTeam.camisetaArquero,
                Singleton<matchData>.Instance.Snickers, Singleton<matchData>.Instance.Accessory);
            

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

            // The caption and the flag texture come from the same continent/index lookup that was
            // stored in matchData above.
            countryTextP1.RenderText = countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).shortName;
            banderaP1.material.mainTexture = countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).bandera;


        }
        else
        {
            Singleton<matchData>.Instance.awayTeam.country = countriesMan.selectByContinentAndCountry(continentSelectedP2, countrySelectedP2);

            changeShirtContainerP2.SetActive(true);
            banderaP2.gameObject.SetActive(true);
            player2customizale.gameObject.SetActive(true);

            player2customizale.GetComponentInChildren<skinner>().InitialTeamSelect(1,
                Singleton<matchData>.Instance.awayTeam.camiseta,
                Singleton<matchData>.Instance.awayTeam.camisetaArquero, 0, 0);
            
            AfricaP2.SetActive(false);
            AmericaP2.SetActive(false);
            AsiaP2.SetActive(false);
            EuropaP2.SetActive(false);
            OceaniaP2.SetActive(false);

            continentTextP2.RenderText = string.Empty;

            worldP2.SetActive(true);
            for (int i = 0; i < continentsLocationsP2.Length; i++)
            {
                continentsLocationsP2[i].SetActive(false);
            }

            countryTextP2.RenderText = countriesMan.selectByContinentAndCountry(continentSelectedP2, countrySelectedP2).shortName;
            banderaP2.material.mainTexture = countriesMan.selectByContinentAndCountry(continentSelectedP2, countrySelectedP2).bandera;


        }

    }
    /// <summary>
    /// Picks the starting shirt for the side's current country from its jersey code. Code 1 gives
    /// shirt 2, code 2 or 3 gives shirt 3, and any other code gives shirt 0. It writes only the
    /// outfield shirt in matchData plus the local index; the goalkeeper shirt keeps its value until
    /// changeCamiseta or OnEnable copies the index over. A team value other than 0 or 1 changes
    /// nothing.
    /// </summary>
    private void setUpgradeJersey(int team)
    {

        if (team == 0)
        {
            
            int jersey = lockerData.CheckJersey(countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).ID);

            if (jersey == 1)
            {
                Singleton<matchData>.Instance.homeTeam.camiseta = 2;
                camisetaSelectedP1 = 2;
            }
            else if (jersey == 2 || jersey == 3)
            {
                Singleton<matchData>.Instance.homeTeam.camiseta = 3;
                camisetaSelectedP1 = 3;
            }
            else
            {
                Singleton<matchData>.Instance.homeTeam.camiseta = 0;
                camisetaSelectedP1 = 0;
            }
        }
        else if (team == 1)
        {
            int jersey = lockerData.CheckJersey(countriesMan.selectByContinentAndCountry(continentSelectedP2, countrySelectedP2).ID);

            if (jersey == 1)
            {
                Singleton<matchData>.Instance.awayTeam.camiseta = 2;
                camisetaSelectedP2 = 2;
            }
            else if (jersey == 2 || jersey == 3)
            {
                Singleton<matchData>.Instance.awayTeam.camiseta = 3;
                camisetaSelectedP2 = 3;
            }
            else
            {
                Singleton<matchData>.Instance.awayTeam.camiseta = 0;
                camisetaSelectedP2 = 0;
            }
        }

    }

    /// <summary>
    /// Steps the side's shirt index through the shirts its jersey code allows: down moves forward
    /// in the cycle and up moves backward. Traced from 0 with down presses: code 0 gives 0→1→0,
    /// code 1 gives 0→1→2→0, code 2 gives 0→1→3→0, and code 3 gives 0→1→2→3→0. Up presses reverse
    /// each cycle; for code 2 they give 0→3→1→0. A code outside 0..3 leaves the index unchanged in
    /// the branches that test the code.
    /// </summary>
    private void changeCamiseta(int playerSelected, bool down)
    {
        if (playerSelected == 0)
        {

            int jersey = lockerData.CheckJersey(countriesMan.selectByContinentAndCountry(continentSelectedP1, countrySelectedP1).ID);

            if (down)
            {
                if (camisetaSelectedP1 == 0)
                {
                    camisetaSelectedP1 = 1;
                }
                else if (camisetaSelectedP1 == 1)
                {

                    if (jersey == 0)
                    {
                        camisetaSelectedP1 = 0;
                    }
                    else if (jersey == 1)
                    {
                        camisetaSelectedP1 = 2;
                    }
                    else if (jersey == 2)
                    {
                        camisetaSelectedP1 = 3;
                    }
                    else if (jersey == 3)
                    {
                        camisetaSelectedP1 = 2;
                    }
                        
                }
                else if (camisetaSelectedP1 == 2)
                {
                    if (jersey == 0 || jersey == 1)
                    {
                        camisetaSelectedP1 = 0;
                    }
                    else if (jersey == 2)
                    {
                        camisetaSelectedP1 = 3;
                    }
                    
                    else if (jersey == 3)
                    {
                        camisetaSelectedP1 = 3;
                    }

                }
                else
                {
                    camisetaSelectedP1 = 0;
                }
            }
            else
            {
                if (camisetaSelectedP1 == 0)
                {
                    if (jersey == 0)
                    {
                        camisetaSelectedP1 = 1;
                    }
                    else if (jersey == 1)
                    {
                        camisetaSelectedP1 = 2;
                    }
                    else if (jersey == 2)
                    {
                        camisetaSelectedP1 = 3;
                    }
                    else if (jersey == 3)
                    {
                        camisetaSelectedP1 = 3;
                    }
                }
                else if (camisetaSelectedP1 == 3)
                {
                    if (jersey == 0)
                    {
                        camisetaSelectedP1 = 1;
                    }
                    else if (jersey == 1)
                    {
                        camisetaSelectedP1 = 2;
                    }
                    else if (jersey == 2)
                    {
                        camisetaSelectedP1 = 1;
                    }
                    else if (jersey == 3)
                    {
                        camisetaSelectedP1 = 2;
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

            // The outfield and goalkeeper shirts share one index.
            Singleton<matchData>.Instance.homeTeam.camiseta = camisetaSelectedP1;
            Singleton<matchData>.Instance.homeTeam.camisetaArquero = camisetaSelectedP1;
        }
        else
        {

            int jersey = lockerData.CheckJersey(countriesMan.selectByContinentAndCountry(continentSelectedP2, countrySelectedP2).ID);

            if (down)
            {
                if (camisetaSelectedP2 == 0)
                {
                    camisetaSelectedP2 = 1;
                }
                else if (camisetaSelectedP2 == 1)
                {

                    if (jersey == 0)
                    {
                        camisetaSelectedP2 = 0;
                    }
                    else if (jersey == 1)
                    {
                        camisetaSelectedP2 = 2;
                    }
                    else if (jersey == 2)
                    {
                        camisetaSelectedP2 = 3;
                    }
                    else if (jersey == 3)
                    {
                        camisetaSelectedP2 = 2;
                    }

                }
                else if (camisetaSelectedP2 == 2)
                {
                    if (jersey == 0 || jersey == 1)
                    {
                        camisetaSelectedP2 = 0;
                    }
                    else if (jersey == 2)
                    {
                        camisetaSelectedP2 = 3;
                    }
                    else if(jersey == 3)
                    {
                        camisetaSelectedP2 = 3;
                    }

                }
                else
                {
                    camisetaSelectedP2 = 0;
                }
            }
            else
            {
                if (camisetaSelectedP2 == 0)
                {
                    if (jersey == 0)
                    {
                        camisetaSelectedP2 = 1;
                    }
                    else if (jersey == 1)
                    {
                        camisetaSelectedP2 = 2;
                    }
                    else if (jersey == 2)
                    {
                        camisetaSelectedP2 = 3;
                    }
                    else if (jersey == 3)
                    {
                        camisetaSelectedP2 = 3;
                    }
                }
                else if (camisetaSelectedP2 == 3)
                {
                    if (jersey == 0)
                    {
                        camisetaSelectedP2 = 1;
                    }
                    else if (jersey == 1)
                    {
                        camisetaSelectedP2 = 2;
                    }
                    else if (jersey == 2)
                    {
                        camisetaSelectedP2 = 1;
                    }
                    else if (jersey == 3)
                    {
                        camisetaSelectedP2 = 2;
                    }
                }
                else if (camisetaSelectedP2 == 2)
                {
                    camisetaSelectedP2 = 1;
                }
                else
                {
                    camisetaSelectedP2 = 0;
                }
            }

            Singleton<matchData>.Instance.awayTeam.camiseta = camisetaSelectedP2;
            Singleton<matchData>.Instance.awayTeam.camisetaArquero = camisetaSelectedP2;
        }
    }

    public void testTransitionAction()
    {
        Debug.Log("Action!");
    }

    /// <summary>
    /// Returns the home side to an unchosen state: it selects the home button, gives input to the
    /// home side and clears its country index, caption and confirmation. With exactly one connected
    /// controller, the away button goes back to its active state.
    /// </summary>
    public void button1Action()
    {
        buttonPlayer1.select();
        if (controllersMan.connectedCount == 1)
        {
            buttonPlayer2.active();
        }
        actualPlayerSelected = 0;
        countrySelectedP1 = -1;
        countryTextP1.RenderText = string.Empty;
        setedCountryP1 = false;
    }

    /// <summary>
    /// Away counterpart of button1Action.
    /// </summary>
    public void button2Action()
    {
        buttonPlayer2.select();
        if (controllersMan.connectedCount == 1)
        {
            buttonPlayer1.active();
        }
        actualPlayerSelected = 1;
        countrySelectedP2 = -1;
        countryTextP2.RenderText = string.Empty;
        setedCountryP2 = false;
    }

    /// <summary>
    /// Recounts joysticks each frame and picks an input mode. With fewer than two joysticks one
    /// shared cursor moves between the sides; otherwise each of the first two Rewired players
    /// controls its own side. No input is read while a transition video plays.
    /// </summary>
    void Update()
    {
        joysticks = 0;
        for (int i = 0; i < ReInput.players.playerCount; i++)
        {
            if (ReInput.players.GetPlayer(i).controllers.joystickCount > 0)
            {
                joysticks++;
            }
        }

        if (joysticks < 2 && !transitionVideoManager.Instance.playing)
        {
            // Every connected controller is polled, and all of its presses apply to the side in
            // actualPlayerSelected. A single pad can therefore set up both teams one after the
            // other.
            for (int i = 0; i < controllersMan.connectedCount; i++)
            {
                Player player = ReInput.players.GetPlayer(i);

                // Exit section: down returns both sides to the player buttons with home
                // highlighted, and Select runs the exit button's action.
                if (activeSection[actualPlayerSelected] == menuSection.exit)
                {
                    if (player.GetButtonDown("UIDown"))
                    {
                        activeSection[0] = menuSection.player;
                        activeSection[1] = menuSection.player;
                        actualPlayerSelected = 0;
                        buttonPlayer1.highlight();
                        buttonExit.active();
                    }
                    if (player.GetButtonDown("Select"))
                    {
                        buttonExit.DoAction();
                    }

                }
                // This is a separate if rather than an else-if, so a side just moved from exit to
                // player above is also handled by the player branch in the same iteration.
                if (activeSection[actualPlayerSelected] == menuSection.player)
                {

                    // Left and right move the shared cursor between the two side buttons and keep
                    // actualPlayerSelected in step. Each press needs the opposite button to be
                    // highlighted.
                    if (player.GetButtonDown("UILeft") && buttonPlayer2.isHighlighted())
                    {

                        buttonPlayer1.highlight();
                        actualPlayerSelected = 0;
                        buttonPlayer2.active();
                        EventManager.TriggerEvent("UIPrevTeam", EventManager.Instance.GetEventData(null, actualPlayerSelected));
                    }
                    if (player.GetButtonDown("UIRight") && buttonPlayer1.isHighlighted())
                    {

                        buttonPlayer2.highlight();
                        buttonPlayer1.active();
                        actualPlayerSelected = 1;
                        EventManager.TriggerEvent("UINextTeam", EventManager.Instance.GetEventData(null, actualPlayerSelected));
                    }
                    // Up goes to the exit button only while that button is active in the hierarchy
                    // and not already highlighted. It moves both sides' sections to exit.
                    if (player.GetButtonDown("UIUp") && buttonExit.gameObject.activeInHierarchy && !buttonExit.isHighlighted())
                    {
                        activeSection[0] = menuSection.exit;
                        activeSection[1] = menuSection.exit;
                        buttonExit.highlight();
                        buttonPlayer1.active();
                        buttonPlayer2.active();

                    }
                    // Select enters the continent section for whichever side button is
                    // highlighted, then draws that side's continent view.
                    if (player.GetButtonDown("Select"))
                    {

                        if (buttonPlayer1.isHighlighted())
                        {
                            buttonPlayer1.DoAction();
                            activeSection[0] = menuSection.continent;
                        }
                        else if (buttonPlayer2.isHighlighted())
                        {
                            buttonPlayer2.DoAction();
                            activeSection[1] = menuSection.continent;
                        }
                        EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData(null, actualPlayerSelected));
                        updateContinent(actualPlayerSelected);
                    }

                    // Back at the player section resets each side that has a country index,
                    // checking the two sides independently. A reset side gets its label back with
                    // fresh localized text, and its country visuals and world are hidden. When
                    // both sides reset in one press the away block runs last, so the away button
                    // ends highlighted.
                    if (player.GetButtonDown("Back"))
                    {

                        if (countrySelectedP1 != -1)
                        {
                            countrySelectedP1 = -1;
                            setedCountryP1 = false;
                            activeSection[0] = menuSection.player;
                            buttonPlayer1.highlight();
                            buttonPlayer2.active();

                            HomeImage.SetActive(true);
                            HomeText.gameObject.SetActive(true);
                            HomeText.RenderText = SmartLocalization.LanguageManager.Instance.GetTextValue("Home");

                            countryTextP1.RenderText = string.Empty;

                            changeShirtContainerP1.SetActive(false);
                            banderaP1.gameObject.SetActive(false);
                            player1customizale.gameObject.SetActive(false);

                            AfricaContainerP1.SetActive(false);
                            AmericaContainerP1.SetActive(false);
                            AsiaContainerP1.SetActive(false);
                            EuropaContainerP1.SetActive(false);
                            OceaniaContainerP1.SetActive(false);

                            worldP1.SetActive(false);
                        }

                        if (countrySelectedP2 != -1)
                        {
                            countrySelectedP2 = -1;
                            setedCountryP2 = false;
                            activeSection[1] = menuSection.player;
                            buttonPlayer2.highlight();
                            buttonPlayer1.active();

                            AwayImage.SetActive(true);
                            AwayText.gameObject.SetActive(true);
                            AwayText.RenderText = SmartLocalization.LanguageManager.Instance.GetTextValue("Away");

                            countryTextP2.RenderText = string.Empty;

                            changeShirtContainerP2.SetActive(false);
                            banderaP2.gameObject.SetActive(false);
                            player2customizale.gameObject.SetActive(false);

                            AfricaContainerP2.SetActive(false);
                            AmericaContainerP2.SetActive(false);
                            AsiaContainerP2.SetActive(false);
                            EuropaContainerP2.SetActive(false);
                            OceaniaContainerP2.SetActive(false);

                            worldP2.SetActive(false);
                        }
                    }

                }
                else if (activeSection[actualPlayerSelected] == menuSection.continent)
                {

                    // Continent section: left and right change the continent, redraw it, flash the
                    // arrow and raise an event that carries the side index.
                    if (player.GetButtonDown("UIRight"))
                    {
                        nextContinent(actualPlayerSelected);
                        updateContinent(actualPlayerSelected);
                        animateRight(actualPlayerSelected);
						EventManager.TriggerEvent ("UINextContinent", EventManager.Instance.GetEventData (null, actualPlayerSelected));
                    }
                    else if (player.GetButtonDown("UILeft"))
                    {
                        previousContinent(actualPlayerSelected);
                        updateContinent(actualPlayerSelected);
                        animateLeft(actualPlayerSelected);
						EventManager.TriggerEvent ("UIPrevContinent", EventManager.Instance.GetEventData (null, actualPlayerSelected));
                    }
                    else if (player.GetButtonDown("Select"))
                    {
                        // Select enters the country section at index 0: the starting shirt is
                        // chosen and the country count is fetched. Here the event carries the
                        // continent's enum value instead of a side index. updateCountry comes last
                        // because it needs both the index and maxCountry.
                        activeSection[actualPlayerSelected] = menuSection.country;
                        if (actualPlayerSelected == 0)
                        {
                            countrySelectedP1 = 0;
                            setUpgradeJersey(0);
                            maxCountryP1 = countriesMan.countriesCount(continentSelectedP1);
							EventManager.TriggerEvent ("UISelectContinent", EventManager.Instance.GetEventData (null, (int)continentSelectedP1));
                        }
                        if (actualPlayerSelected == 1)
                        {
                            countrySelectedP2 = 0;
                            setUpgradeJersey(1);

                            maxCountryP2 = countriesMan.countriesCount(continentSelectedP2);
							EventManager.TriggerEvent ("UISelectContinent", EventManager.Instance.GetEventData (null, (int)continentSelectedP2));
                        }
                        updateCountry(actualPlayerSelected);
                    }
                    else if (player.GetButtonDown("Back"))
                    {
                        activeSection[actualPlayerSelected] = menuSection.player;
                        if (actualPlayerSelected == 0)
                        {
                            buttonPlayer1.highlight();
                            buttonPlayer2.active();

                            HomeImage.SetActive(true);
                            HomeText.gameObject.SetActive(true);
                            HomeText.RenderText = SmartLocalization.LanguageManager.Instance.GetTextValue("Home");
                            continentTextP1.RenderText = string.Empty;
                            AfricaP1.SetActive(false);
                            AmericaP1.SetActive(false);
                            AsiaP1.SetActive(false);
                            EuropaP1.SetActive(false);
                            OceaniaP1.SetActive(false);
                        }
                        else if (actualPlayerSelected == 1)
                        {
                            buttonPlayer2.highlight();
                            buttonPlayer1.active();

                            AwayImage.SetActive(true);
                            AwayText.gameObject.SetActive(true);
                            AwayText.RenderText = SmartLocalization.LanguageManager.Instance.GetTextValue("Away");
                            continentTextP2.RenderText = string.Empty;
                            AfricaP2.SetActive(false);
                            AmericaP2.SetActive(false);
                            AsiaP2.SetActive(false);
                            EuropaP2.SetActive(false);
                            OceaniaP2.SetActive(false);
                        }
						EventManager.TriggerEvent ("UIContinentBack", EventManager.Instance.GetEventData (null, actualPlayerSelected));
                    }
                }
                else if (activeSection[actualPlayerSelected] == menuSection.country)
                {
					
                    // Moving to another country resets the shirt to 0, then lets setUpgradeJersey
                    // choose the new country's starting shirt. The event reads the country from
                    // matchData before updateCountry stores the new one, so it carries the
                    // shortName shown before the move.
                    if (player.GetButtonDown("UIRight"))
                    {
                        nextCountry(actualPlayerSelected);
                        animateRight(actualPlayerSelected);
                        if (actualPlayerSelected == 0)
                        {
                            Singleton<matchData>.Instance.homeTeam.camiseta = 0;
                            camisetaSelectedP1 = 0;
                            setUpgradeJersey(0);
							EventManager.TriggerEvent ("UINextCountry", EventManager.Instance.GetEventData (null, actualPlayerSelected, Vector3.zero, null, Singleton<matchData>.Instance.homeTeam.country.shortName));
                        }
                        else
                        {
                            Singleton<matchData>.Instance.awayTeam.camiseta = 0;
                            camisetaSelectedP2 = 0;
                            setUpgradeJersey(1);
							EventManager.TriggerEvent ("UINextCountry", EventManager.Instance.GetEventData (null, actualPlayerSelected, Vector3.zero, null, Singleton<matchData>.Instance.awayTeam.country.shortName));
                        }

                        updateCountry(actualPlayerSelected);
                    }
                    // Mirror of the right move, with the arrow flashed after the redraw.
                    if (player.GetButtonDown("UILeft"))
                    {
                        previousCountry(actualPlayerSelected);
                        
                        if (actualPlayerSelected == 0)
                        {
                            Singleton<matchData>.Instance.homeTeam.camiseta = 0;
                            camisetaSelectedP1 = 0;
                            setUpgradeJersey(0);
							EventManager.TriggerEvent ("UIPrevCountry", EventManager.Instance.GetEventData (null, actualPlayerSelected, Vector3.zero, null, Singleton<matchData>.Instance.homeTeam.country.shortName));
                        }
                        else
                        {
                            Singleton<matchData>.Instance.awayTeam.camiseta = 0;
                            camisetaSelectedP2 = 0;
                            setUpgradeJersey(1);
							EventManager.TriggerEvent ("UIPrevCountry", EventManager.Instance.GetEventData (null, actualPlayerSelected, Vector3.zero, null, Singleton<matchData>.Instance.awayTeam.country.shortName));
                        }
                        updateCountry(actualPlayerSelected);
                        animateLeft(actualPlayerSelected);
                    }

                    // Up and down cycle the shirt, and updateCountry then reskins the model with
                    // the new index.
                    if (player.GetButtonDown("UIUp"))
                    {
                        changeCamiseta(actualPlayerSelected,false);
                        animateUp(actualPlayerSelected);
                        updateCountry(actualPlayerSelected);
						EventManager.TriggerEvent ("UINext", EventManager.Instance.GetEventData (null, 0));
                    }
                    if (player.GetButtonDown("UIDown"))
                    {
                        changeCamiseta(actualPlayerSelected, true);
                        animateDown(actualPlayerSelected);
                        updateCountry(actualPlayerSelected);
						EventManager.TriggerEvent ("UINext", EventManager.Instance.GetEventData (null, 0));
                    }

                    // Select confirms the country and plays the model animation. If the other side
                    // has already confirmed, this side goes to press start and the prompt appears.
                    // If not, this side drops back to the player section and the other side's
                    // button is highlighted.
                    if (player.GetButtonDown("Select"))
                    {
                        if (actualPlayerSelected == 0)
                        {
                            AnimManager.Animate(player1customizale.GetComponent<GamePlayer>());
                            setedCountryP1 = true;
                            if (setedCountryP2)
                            {
                                activeSection[actualPlayerSelected] = menuSection.pressStart;
                                buttonPlayer1.active();
                                pressStartText.SetActive(true);
                            }
                            else
                            {
                                buttonPlayer2.highlight();
                                buttonPlayer1.active();
                                activeSection[actualPlayerSelected] = menuSection.player;
                            }
                            
                        }
                        else
                        {
                            AnimManager.Animate(player2customizale.GetComponent<GamePlayer>());
                            setedCountryP2 = true;
                            if (setedCountryP1)
                            {
                                activeSection[actualPlayerSelected] = menuSection.pressStart;
                                buttonPlayer2.active();
                                pressStartText.SetActive(true);
                            }
                            else
                            {
                                buttonPlayer1.highlight();
                                buttonPlayer2.active();
                                activeSection[actualPlayerSelected] = menuSection.player;
                            }
                        }
						EventManager.TriggerEvent ("UICountrySelect", EventManager.Instance.GetEventData (null, actualPlayerSelected));
                    }
                    // Back from the country view returns to the continent view: updateContinent
                    // hides the country visuals, then the caption and the index are cleared.
                    if (player.GetButtonDown("Back"))
                    {
                        activeSection[actualPlayerSelected] = menuSection.continent;
                        updateContinent(actualPlayerSelected);

                        if (actualPlayerSelected == 0)
                        {
                            countryTextP1.RenderText = string.Empty;
                            countrySelectedP1 = -1;
                        }
                        else
                        {
                            countryTextP2.RenderText = string.Empty;
                            countrySelectedP2 = -1;
                        }
						EventManager.TriggerEvent ("UICountryBack", EventManager.Instance.GetEventData (null, actualPlayerSelected));
                    }

                }
                else if (activeSection[actualPlayerSelected] == menuSection.pressStart)
                {
                    // Select starts the match. It raises UIStart, logs a custom analytics event
                    // with mode set to quick match, and loads the playerSelect scene. Random.Range
                    // with integer bounds gives a value from 1 to 4.
                    if (player.GetButtonDown("Select"))
                    {
						EventManager.TriggerEvent ("UIStart", EventManager.Instance.GetEventData (null, 0));
                        CustomEventParams modeParams = new CustomEventParams();
                        modeParams.AddParam("mode", "quick match");
                        DevToDev.Analytics.CustomEvent("Game mode", modeParams);
                        transitionVideoManager.Instance.GoToScene("playerSelect", Random.Range(1, 5));
                    }
                    // Back from press start hides the prompt and clears this side's confirmation
                    // and country. It returns the side to the continent view, skipping the country
                    // view.
                    if (player.GetButtonDown("Back"))
                    {
                        activeSection[actualPlayerSelected] = menuSection.continent;
                         pressStartText.SetActive(false);
                        if (actualPlayerSelected == 0)
                        {
                            buttonPlayer1.highlight();
                            buttonPlayer2.active();

                            countrySelectedP1 = -1;
                            setedCountryP1 = false;
                        }
                        else if (actualPlayerSelected == 1)
                        {
                            buttonPlayer2.highlight();
                            buttonPlayer1.active();
                            countrySelectedP2 = -1;
                            setedCountryP2 = false;
                        }

                        updateContinent(actualPlayerSelected);
                        if (actualPlayerSelected == 0)
                        {
                            countryTextP1.RenderText = string.Empty;

                        }
                        else
                        {
                            countryTextP2.RenderText = string.Empty;
                        }
						EventManager.TriggerEvent ("UICancel", EventManager.Instance.GetEventData (null, 0));
                    }
                }
            }
        }
        else if (joysticks >= 2 && !transitionVideoManager.Instance.playing)
        {
            Player player1 = ReInput.players.GetPlayer(0);
            Player player2 = ReInput.players.GetPlayer(1);

            // Home Select advances one section per press: player to continent, continent to
            // country, country to press start. A match starts only when both sides are at press
            // start.
            if (player1.GetButtonDown("Select"))
            {
                if (activeSection[0] == menuSection.exit)
                {
                    buttonExit.DoAction();
                }
                if (activeSection[0] == menuSection.player)
                {
                    buttonPlayer1.DoAction();
                    activeSection[0] = menuSection.continent;
					EventManager.TriggerEvent ("UISelect", EventManager.Instance.GetEventData (null, 0));
                    updateContinent(0);
                }
                else if (activeSection[0] == menuSection.continent)
                {
                    activeSection[0] = menuSection.country;
                    countrySelectedP1 = 0;
                    setUpgradeJersey(0);
                    maxCountryP1 = countriesMan.countriesCount(continentSelectedP1);
					EventManager.TriggerEvent ("UISelectContinent", EventManager.Instance.GetEventData (null, (int)continentSelectedP1));
                    updateCountry(0);
                }
                else if (activeSection[0] == menuSection.country)
                {
                    // Confirming moves the side to press start in both cases; the prompt is shown
                    // only when the other side has confirmed too.
                    AnimManager.Animate(player1customizale.GetComponent<GamePlayer>());
                    setedCountryP1 = true;
                    if (setedCountryP2)
                    {
                        activeSection[0] = menuSection.pressStart;
                        pressStartText.SetActive(true);
                    }
                    else
                    {
                        activeSection[0] = menuSection.pressStart;
                    }

					EventManager.TriggerEvent ("UICountrySelect", EventManager.Instance.GetEventData (null, 0));
                }
                else if (activeSection[0] == menuSection.pressStart && activeSection[1] == menuSection.pressStart)
                {
					EventManager.TriggerEvent ("UIStart", EventManager.Instance.GetEventData (null, 0));
                    transitionVideoManager.Instance.GoToScene("playerSelect",Random.Range(1,5));
                }

            }
            if (player2.GetButtonDown("Select"))
            {
                if (activeSection[1] == menuSection.exit)
                {
                    buttonExit.DoAction();
                }
                if (activeSection[1] == menuSection.player)
                {
                    buttonPlayer2.DoAction();
                    activeSection[1] = menuSection.continent;
					EventManager.TriggerEvent ("UISelect", EventManager.Instance.GetEventData (null, 1));
                    updateContinent(1);
                }
                else if (activeSection[1] == menuSection.continent)
                {
                    activeSection[1] = menuSection.country;
                    countrySelectedP2 = 0;
                    setUpgradeJersey(1);
                    maxCountryP2 = countriesMan.countriesCount(continentSelectedP2);
					EventManager.TriggerEvent ("UISelectContinent", EventManager.Instance.GetEventData (null, (int)continentSelectedP2));

                    updateCountry(1);
                }
                else if (activeSection[1] == menuSection.country)
                {
                    AnimManager.Animate(player2customizale.GetComponent<GamePlayer>());
                    setedCountryP2 = true;
                    if (setedCountryP1)
                    {
                        activeSection[1] = menuSection.pressStart;
                        pressStartText.SetActive(true);
                    }
                    else
                    {
                        activeSection[1] = menuSection.pressStart;
                    }

					EventManager.TriggerEvent ("UICountrySelect", EventManager.Instance.GetEventData (null, 1));
                }
                else if (activeSection[0] == menuSection.pressStart && activeSection[1] == menuSection.pressStart)
                {
					EventManager.TriggerEvent ("UIStart", EventManager.Instance.GetEventData (null, 0));
                    transitionVideoManager.Instance.GoToScene("playerSelect", Random.Range(1, 5));
                }
            }

            // Right in the country view raises its event before nextCountry, so the event carries
            // the shortName of the country being left.
            if (player1.GetButtonDown("UIRight"))
            {
                if (activeSection[0] == menuSection.continent)
                {
                    nextContinent(0);
                    updateContinent(0);
                    animateRight(0);
					EventManager.TriggerEvent ("UINextContinent", EventManager.Instance.GetEventData (null, 0));
                }
                else if (activeSection[0] == menuSection.country)
                {
					EventManager.TriggerEvent ("UINextCountry", EventManager.Instance.GetEventData (null, 0, Vector3.zero, null, Singleton<matchData>.Instance.homeTeam.country.shortName));
                    nextCountry(0);
                    Singleton<matchData>.Instance.homeTeam.camiseta = 0;
                    camisetaSelectedP1 = 0;
                    setUpgradeJersey(0);
                    updateCountry(0);
                    animateRight(0);
                }
            }
            // The away handler raises its event after nextCountry but before updateCountry writes
            // matchData, so it also carries the previous shortName.
            if (player2.GetButtonDown("UIRight"))
            {
                if (activeSection[1] == menuSection.continent)
                {
                    nextContinent(1);
                    updateContinent(1);
                    animateRight(1);
					EventManager.TriggerEvent ("UINextContinent", EventManager.Instance.GetEventData (null, 1));
                }
                else if (activeSection[1] == menuSection.country)
                {
                    nextCountry(1);
                    Singleton<matchData>.Instance.awayTeam.camiseta = 0;
                    camisetaSelectedP2 = 0;
                    setUpgradeJersey(1);
                    EventManager.TriggerEvent ("UINextCountry", EventManager.Instance.GetEventData (null, 1, Vector3.zero, null, Singleton<matchData>.Instance.awayTeam.country.shortName));

                    updateCountry(1);
                    animateRight(1);
                }
            }

            // Left mirrors the right-press handling. The event is raised after previousCountry and
            // before updateCountry, so it carries the shortName from before the move.
            if (player1.GetButtonDown("UILeft"))
            {
                if (activeSection[0] == menuSection.continent)
                {
                    previousContinent(0);
                    updateContinent(0);
                    animateLeft(0);
					EventManager.TriggerEvent ("UIPrevContinent", EventManager.Instance.GetEventData (null, 0));
                }
                else if (activeSection[0] == menuSection.country)
                {
                    previousCountry(0);
                    Singleton<matchData>.Instance.homeTeam.camiseta = 0;
                    camisetaSelectedP1 = 0;
                    setUpgradeJersey(0);
					EventManager.TriggerEvent ("UIPrevCountry", EventManager.Instance.GetEventData (null, 0, Vector3.zero, null, Singleton<matchData>.Instance.homeTeam.country.shortName));
                    updateCountry(0);
                    animateLeft(0);
                }
            }
            if (player2.GetButtonDown("UILeft"))
            {
                if (activeSection[1] == menuSection.continent)
                {
                    previousContinent(1);
                    updateContinent(1);
                    animateLeft(1);
					EventManager.TriggerEvent ("UIPrevContinent", EventManager.Instance.GetEventData (null, 1));
                }
                else if (activeSection[1] == menuSection.country)
                {
                    previousCountry(1);
                    Singleton<matchData>.Instance.awayTeam.camiseta = 0;
                    camisetaSelectedP2 = 0;
                    setUpgradeJersey(1);
					EventManager.TriggerEvent ("UIPrevCountry", EventManager.Instance.GetEventData (null, 1, Vector3.zero, null, Singleton<matchData>.Instance.awayTeam.country.shortName));
                    updateCountry(1);
                    animateLeft(1);
                }
            }

            // Home Back uses separate if checks in the order continent, country, press start, so
            // each press still moves one step: continent to player, country to continent, press
            // start to country. In this mode, leaving press start keeps the country view and only
            // clears the confirmation.
            if (player1.GetButtonDown("Back"))
            {
                if (activeSection[0] == menuSection.continent)
                {
                    
                    activeSection[0] = menuSection.player;
                    buttonPlayer1.highlight();
					EventManager.TriggerEvent ("UIContinentBack", EventManager.Instance.GetEventData (null, 0));

                }
                
                if (activeSection[0] == menuSection.country)
                {
                  activeSection[0] = menuSection.continent;
                    updateContinent(0);
                    countryTextP1.RenderText = string.Empty;
                    countrySelectedP1 = -1;
					EventManager.TriggerEvent ("UICountryBack", EventManager.Instance.GetEventData (null, 0));

                }

                if (activeSection[0] == menuSection.pressStart)
                {
                    activeSection[0] = menuSection.country;
                    pressStartText.SetActive(false);
                    setedCountryP1 = false;
					EventManager.TriggerEvent ("UICancel", EventManager.Instance.GetEventData (null, 0));
                }
            }

            // Away Back takes the same single steps through an else-if chain.
            if (player2.GetButtonDown("Back"))
            {
                if (activeSection[1] == menuSection.continent)
                {
                    activeSection[1] = menuSection.player;
                    buttonPlayer2.highlight();
					EventManager.TriggerEvent ("UIContinentBack", EventManager.Instance.GetEventData (null, 1));
                }
                else if (activeSection[1] == menuSection.country)
                {
                    activeSection[1] = menuSection.continent;
                    updateContinent(1);
                    countryTextP2.RenderText = string.Empty;
                    countrySelectedP2 = -1;
					EventManager.TriggerEvent ("UICountryBack", EventManager.Instance.GetEventData (null, 1));
                }
                else if (activeSection[1] == menuSection.pressStart)
                {
                    activeSection[1] = menuSection.country;
                    pressStartText.SetActive(false);
                    setedCountryP2 = false;
					EventManager.TriggerEvent ("UICancel", EventManager.Instance.GetEventData (null, 0));
                }
            }
            // Up changes the shirt in the country view. From the player section, it moves the home
            // side to the exit button while that button is active in the hierarchy.
            if (player1.GetButtonDown("UIUp"))
            {
                if (activeSection[0] == menuSection.country)
                {
                    changeCamiseta(0, false);
                    animateUp(0);
                    updateCountry(0);
					EventManager.TriggerEvent ("UINext", EventManager.Instance.GetEventData (null, 0));
                }
                else if (buttonExit.gameObject.activeInHierarchy && activeSection[0] == menuSection.player)
                {
                    activeSection[0] = menuSection.exit;
                    buttonExit.highlight();
                    buttonPlayer1.active();
                }
            }
            // Down from exit returns the home side to its button. The exit button goes back to
            // active only when the away side is not also on exit.
            if (player1.GetButtonDown("UIDown"))
            {
                if (activeSection[0] == menuSection.country)
                {
                    changeCamiseta(0, true);
                    animateDown(0);
                    updateCountry(0);
					EventManager.TriggerEvent ("UINext", EventManager.Instance.GetEventData (null, 0));
                }
                else if (activeSection[0] == menuSection.exit && buttonExit.isHighlighted())
                {
                    activeSection[0] = menuSection.player;
                    if (activeSection[1] != menuSection.exit)
                    {
                        buttonExit.active();
                    }
                    buttonPlayer1.highlight();
                }
            }
            // Away counterpart of the up handling.
            if (player2.GetButtonDown("UIUp"))
            {
                if (activeSection[1] == menuSection.country)
                {
                    changeCamiseta(1, false);
                    animateUp(1);
                    updateCountry(1);
					EventManager.TriggerEvent ("UINext", EventManager.Instance.GetEventData (null, 0));
                }
                else if (buttonExit.gameObject.activeInHierarchy && activeSection[1] == menuSection.player)
                {
                    activeSection[1] = menuSection.exit;
                    buttonExit.highlight();
                    buttonPlayer2.active();
                }
            }
            // Away counterpart of down; the exit button stays highlighted while the home side
            // remains on exit.
            if (player2.GetButtonDown("UIDown"))
            {
                if (activeSection[1] == menuSection.country)
                {
                    changeCamiseta(1, true);
                    animateDown(1);
                    updateCountry(1);
					EventManager.TriggerEvent ("UINext", EventManager.Instance.GetEventData (null, 0));
                }
                else if (activeSection[1] == menuSection.exit && buttonExit.isHighlighted())
                {
                    activeSection[1] = menuSection.player;
                    if (activeSection[0] != menuSection.exit)
                    {
                        buttonExit.active();
                    }
                    buttonPlayer2.highlight();
                }
            }
        }
    }
}
