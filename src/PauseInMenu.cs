/*
 * Drives the options panel that opens over the main menu, the World Cup menu, player select and
 * formations, or inside a match from the general pause screen. Start reads stored preferences into
 * the shared matchData singleton and copies them into the local selected_* fields. Each update*
 * method then pushes a selection to matchData, the UI text, the audio or camera effects and
 * PrefsContainer. Update polls every connected Rewired player each frame: Options and Back open
 * and close the panel, Up, Down and Left move a highlight between buttonMenu rows, Select enters a
 * row, and Left and Right then cycle that row's value. The panel can also show credits or load the
 * tutorial scene. The InGame, InWorldCup and InPlayerSelect flags pick which screens are hidden
 * while the panel is open and restored when it closes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SmartLocalization;
using DG.Tweening;
using Rewired;

/// <summary>
/// This class is used for the options section in the pause menu (not the real pause menu).
/// </summary>
public class PauseInMenu : MonoBehaviour {
    /// <summary>
    /// Which part of the panel has input focus. While general, Up, Down and Left move the highlight
    /// between rows. Any other value means that row was entered with Select, so Left and Right
    /// change its value and Back returns to general.
    /// </summary>
    public enum Section {
        general,
        controllers,
        duration,
        language,
        difficulty,
        vhs,
        powerups,
        music,
        sfx,
        credits,
        tutorial
    }

    /// <summary>
    /// Local mirror of matchData.Controller. Start and updateController compare members by name, so
    /// the two enums do not have to share numeric values.
    /// </summary>
    public enum Controller {
        type1,
        type2
    }

    /// <summary>
    /// Match length choices, shown as 3, 8, 16 and 30 plus the localized "Minutes Short" text.
    /// Right and Left cycle through them in declaration order and wrap at both ends.
    /// </summary>
    public enum Duration {
        three,
        eight,
        sixteen,
        thirty
    }

    /// <summary>
    /// Declaration order here sets the order Right and Left cycle through, starting from Spanish at
    /// index 0. The integer updateLanguage writes to the "language" preference uses a separate
    /// numbering (English 0, Spanish 1, Portuguese 2, Polish 3, French 4 and so on), so reordering
    /// this enum does not change the stored values.
    /// </summary>
    public enum Language {
        Spanish,
        English,
        French,
        German,
        Portuguese,
        Polish,
        Japanese,
        Chinese_simplified,
        Chinese_traditional,
        Russian
    }

    /// <summary>
    /// Cycled by Right and Left like Duration. Each change is also sent on to gameManager when one
    /// is assigned.
    /// </summary>
    public enum Difficulty {
        easy,
        medium,
        hard
    }

    /// <summary>
    /// Two-state filter choice. updateVHS maps vhs to matchData.Filter.vhs and off to
    /// matchData.Filter.off.
    /// </summary>
    public enum VHS {
        vhs,
        off
    }

    //Variables for options section
    public Section active_section;

    /// <summary>
    /// Each selected_* field is the value currently shown in the panel, and the Text beside it
    /// displays it. The matching update* method has to run after the field changes, because only
    /// that method writes the value to matchData and PrefsContainer.
    /// </summary>
    public Controller selected_controller;
    public Text controller_text;

    public Duration selected_duration;
    public Text duration_text;

    public Language selected_language;
    public Text language_text;

    public Difficulty selected_difficulty;
    public Text difficulty_text;

    public VHS selected_vhs;
    public Text vhs_text;

    /// <summary>
    /// Power-ups, music and sound effects are plain on/off values. Left and Right both just flip
    /// them.
    /// </summary>
    public bool selected_powerups;
    public Text powerup_text;

    public bool selected_music;
    public Text music_text;

    public bool selected_sfx;
    public Text sfx_text;

    /// <summary>
    /// Hint objects for the two control layouts. updateController shows one group and hides the
    /// other, so exactly one set is visible after each change.
    /// </summary>
    public GameObject[] type1Texts;
    public GameObject[] type2Texts;

    //Variable for credits
    bool inCredits = false;

    //PauseMenu variables
    public GameObject PauseMenu;

    /// <summary>
    /// Provides connectedCount, which bounds the player loop in Update. If it is null, Update
    /// handles no input at all.
    /// </summary>
    public controllersManager controlllers;
    //Sections for highlights
    public buttonMenu section_controllers;
    /// <summary>
    /// Rows of the panel. Each is switched between active, highlight, select and inActive states,
    /// and navigation reads isHighlighted and isInactive to find the current row. The row order is
    /// duration, language, difficulty, vhs, powerups, music, sfx, credits, tutorial. Controllers
    /// sits beside them and is reached with Left.
    /// </summary>
    public buttonMenu section_duration;
    public buttonMenu section_language;
    public buttonMenu section_difficulty;
    public buttonMenu section_vhs;
    public buttonMenu section_powerups;
    public buttonMenu section_music;
    public buttonMenu section_sfx;
    /// <summary>
    /// Credits and tutorial are optional. Every use checks them for null, so a scene may leave
    /// either unassigned.
    /// </summary>
    public buttonMenu section_credits;
    public buttonMenu section_tutorial;

    //Indicate that we are on the options section
    public bool InPause;
    //Indicate if this script is in the pause in game
    public bool InGame;
    //Indicate if this script is in the worldcup menu
    public bool InWorldCup;

    public bool InPlayerSelect;

    public bool InOnlyFormations;

    [SerializeField]
    Texture unavailableTexture;

    /// <summary>
    /// Input-device icons. updateJoysticks turns all of them off first and then turns on at most
    /// one.
    /// </summary>
    [SerializeField]
    GameObject joyXbox;
    [SerializeField]
    GameObject joyPs4;
    [SerializeField]
    GameObject joySwitch;
    [SerializeField]
    GameObject keyboard;

    /// <summary>
    /// When assigned, closing from the general section plays this tween backwards instead of
    /// deactivating PauseMenu directly.
    /// </summary>
    [SerializeField]
    DOTweenAnimation appearAnimation;

   	/// <summary>
   	/// Outside a match, updateVHS fills OldFilter and vhsFilters from the tagged camera if they are
   	/// not assigned. It then indexes vhsFilters[0] and vhsFilters[1], so at least two postVHSPro
   	/// components are expected there.
   	/// </summary>
   	public OLDTVFilter3 OldFilter;
    public postVHSPro[] vhsFilters;

    [Header("For Menu")]
	public GameObject[] Menus;
	/// <summary>
	/// Index into Menus of the menu that was active when the panel opened. The Back handler
	/// reactivates exactly this entry when the panel closes from the main menu.
	/// </summary>
	public int selectedMenu;
	public GameObject TabSelect;
	public GameObject Credits;
	public DOTweenAnimation CreditsAnimation;
    [Header("For Game")]
    public CameraManager cameraMan;
    public GameObject generalPause;
    /// <summary>
    /// In a match, closing the panel re-shows generalPause and clears this script's inOtherMenu
    /// flag.
    /// </summary>
    public pauseGame generalPauseScript;
    public SimpleGameManager gameManager;
    [Header("For Worldcup")]
    public GameObject WorldCupMan;
    [Header("For Player Select and Formations")]
    public GameObject[] PlayerSelectManagers;
    public GameObject[] FormationsManagers;
    /// <summary>
    /// Only one of the two managers is told that input is coming from the pause panel. MainManager
    /// takes priority if both are set.
    /// </summary>
    public formationsANDplayerslct MainManager;
    public formationsOneTeamANDplayerslct MainManagerOneTeam;

    /// <summary>
    /// Gates opening the panel with Options. Awake sets it to true, and CanPause sets it again from
    /// outside.
    /// </summary>
    public bool canPause = false;

    /// <summary>
    /// Passed as the third argument of every PrefsContainer.SetInt call. Start clears it while
    /// restoring the loaded values through the update* methods and sets it again at the end, so
    /// later changes from the player pass true.
    /// </summary>
    bool saveChangesToFS = true;

    /// <summary>
    /// Copies stored integers straight into matchData by casting them to its enums. Defaults when a
    /// key is absent: controller 0, duration 0, difficulty 0, vhs 2, and 1 for powerups, music and
    /// sfx. For the three booleans, any stored value other than 1 reads as false. Language is not
    /// read here, so Start takes it from whatever matchData already holds.
    /// </summary>
    void PlayerPrefsLoader() {
        Singleton<matchData>.Instance.controller = (matchData.Controller) Singleton<PrefsContainer>.Instance.GetInt("controller",0);
        Singleton<matchData>.Instance.duration = (matchData.Duration)Singleton<PrefsContainer>.Instance.GetInt("duration", 0);
        Singleton<matchData>.Instance.difficulty = (matchData.Difficulty)Singleton<PrefsContainer>.Instance.GetInt("difficulty", 0);
        Singleton<matchData>.Instance.VHSFilter = (matchData.Filter)Singleton<PrefsContainer>.Instance.GetInt("vhs", 2);

        Singleton<matchData>.Instance.powerups = Singleton<PrefsContainer>.Instance.GetInt("powerups", 1) == 1 ? true : false;
        Singleton<matchData>.Instance.music = Singleton<PrefsContainer>.Instance.GetInt("music", 1) == 1 ? true : false;
        Singleton<matchData>.Instance.sfx = Singleton<PrefsContainer>.Instance.GetInt("sfx", 1) == 1 ? true : false;
    }

    void OnEnable() {
    }

    /// <summary>
    /// Hides the options panel outright, without the appear tween.
    /// </summary>
    public void onRewind(){
        PauseMenu.SetActive(false);
    }

    //Initialization
    void Awake() {
        // Set in Awake so Options can open the panel from the first frame, before Start runs.
        canPause = true;
    }
    void Start () {
        // Turned off before any update* call so the restore below runs with SetInt's save flag
        // false. It is turned back on at the very end of Start.
        saveChangesToFS = false;

        inCredits = false;
        //If it is not in pause do not initialize some variables
        if(!InGame && !InWorldCup && !InPlayerSelect) {
            InPause = false;
        } else if(InGame && !InWorldCup && !InPlayerSelect) {
            InPause = true;
            PauseMenu.SetActive(true);

            //Set section options
            active_section = Section.general;
            section_controllers.active();
            section_difficulty.active();
            section_language.highlight();
            section_vhs.active();
            section_duration.inActive();
            section_powerups.active();
            section_music.active();
            section_sfx.active();
        } else if(InWorldCup && !InGame && !InPlayerSelect) {
            InPause = false;
        } else if(InPlayerSelect && !InGame && !InWorldCup) {
            InPause = false;
        }

        //Load Option values
        PlayerPrefsLoader();
        

        // Each block below copies one matchData value into its selected_* field and then calls the
        // matching update* method. That call refreshes the label and re-applies side effects such
        // as input maps, filters and ambient music. If no branch matches, the field keeps its
        // serialized value, and the update call writes that value back into matchData.
        if(Singleton<matchData>.Instance.controller == matchData.Controller.type1) {
            selected_controller = Controller.type1;
        }else if(Singleton<matchData>.Instance.controller == matchData.Controller.type2) {
            selected_controller = Controller.type2;
        }
        updateController();

		if(Singleton<matchData>.Instance.duration == matchData.Duration.three) {
            selected_duration = Duration.three;
        }else if(Singleton<matchData>.Instance.duration == matchData.Duration.eight) {
            selected_duration = Duration.eight;
        }else if(Singleton<matchData>.Instance.duration == matchData.Duration.sixteen) {
            selected_duration = Duration.sixteen;
        }else if(Singleton<matchData>.Instance.duration == matchData.Duration.thirty) {
            selected_duration = Duration.thirty;
        }
        updateDuration();

        if(Singleton<matchData>.Instance.difficulty == matchData.Difficulty.easy) {
            selected_difficulty = Difficulty.easy;
        }else if(Singleton<matchData>.Instance.difficulty == matchData.Difficulty.medium) {
            selected_difficulty = Difficulty.medium;
        }else if(Singleton<matchData>.Instance.difficulty == matchData.Difficulty.hard) {
            selected_difficulty = Difficulty.hard;
        }
        updateDifficulty();

        if(Singleton<matchData>.Instance.VHSFilter == matchData.Filter.vhs) {
            selected_vhs = VHS.vhs;
        }else if(Singleton<matchData>.Instance.VHSFilter == matchData.Filter.off) {
            selected_vhs = VHS.off;
        }
        updateVHS();

        if(Singleton<matchData>.Instance.powerups) {
            selected_powerups = true;
        }else {
            selected_powerups = false;
        }
        updatePowerUps();

        if(Singleton<matchData>.Instance.music) {
            selected_music = true;
        }else {
            selected_music = false;
        }
        updateMusic();

        if(Singleton<matchData>.Instance.sfx) {
            selected_sfx = true;
        } else {
            selected_sfx = false;
        }
        updateSFX();

        // Language is translated from matchData's codes to the local enum. updateLanguage, which
        // follows, calls every other update* method again, so the labels set above are re-fetched
        // in the restored language.
        if(Singleton<matchData>.Instance.language == matchData.Language.en) {
            selected_language = Language.English;
        } else if(Singleton<matchData>.Instance.language == matchData.Language.es) {
            selected_language = Language.Spanish;
        } else if(Singleton<matchData>.Instance.language == matchData.Language.de) {
            selected_language = Language.German;
        } else if(Singleton<matchData>.Instance.language == matchData.Language.fr) {
            selected_language = Language.French;
        } else if(Singleton<matchData>.Instance.language == matchData.Language.pl) {
            selected_language = Language.Polish;
        } else if(Singleton<matchData>.Instance.language == matchData.Language.pt) {
            selected_language = Language.Portuguese;
        } else if(Singleton<matchData>.Instance.language == matchData.Language.ja) {
            selected_language = Language.Japanese;
        } else if(Singleton<matchData>.Instance.language == matchData.Language.zh_CHS) {
            selected_language = Language.Chinese_simplified;
        } else if(Singleton<matchData>.Instance.language == matchData.Language.zh_CHT) {
            selected_language = Language.Chinese_traditional;
        } else if(Singleton<matchData>.Instance.language == matchData.Language.ru) {
            selected_language = Language.Russian;
        }
        updateLanguage();

        //Update Controller count for icons
        Rewired.ReInput.ControllerConnectedEvent += updateJoysticks;
        Rewired.ReInput.ControllerDisconnectedEvent += updateJoysticks;
        // Synthetic event for player 0 so the icon is correct before any device changes. Its name
        // is not "keyboard", so updateJoysticks checks player 0's joysticks and shows the keyboard
        // icon only if that player has none.
        ControllerStatusChangedEventArgs args = new ControllerStatusChangedEventArgs("name", 0, ControllerType.Joystick);
        updateJoysticks(args);

        saveChangesToFS = true;
    }

    void OnDestroy()
    {
        // Unsubscribes so the static Rewired events never call into a destroyed component.
        Rewired.ReInput.ControllerConnectedEvent -= updateJoysticks;
        Rewired.ReInput.ControllerDisconnectedEvent -= updateJoysticks;
    }

    /// <summary>
    /// Chooses the single device icon to show. An event named "keyboard" always shows the keyboard
    /// icon. Otherwise the first joystick of the player with that controllerId decides: a name
    /// containing "XInput" shows the Xbox icon, "Sony DualShock" shows the PS4 icon, and any other
    /// name also falls back to the Xbox icon. With no player or no joystick, the keyboard icon is
    /// shown. For example, args ("joystick", 1) with player 1 holding a DualShock ends with only
    /// joyPs4 active.
    /// </summary>
    void updateJoysticks(ControllerStatusChangedEventArgs args) {
        joyXbox.SetActive(false);
        joyPs4.SetActive(false);
        keyboard.SetActive(false);
        joySwitch.SetActive(false);

        Player player = ReInput.players.GetPlayer(args.controllerId);
        if(args.name == "keyboard") {
            keyboard.SetActive(true);
            return;
        }

        if(player != null && player.controllers.joystickCount > 0) {
            if(player.controllers.Joysticks[0].name.Contains("XInput")) {
                joyXbox.SetActive(true);
            } else if(player.controllers.Joysticks[0].name.Contains("Sony DualShock")) {
                joyPs4.SetActive(true);
            } else {
                joyXbox.SetActive(true);
            }
        } else {
            keyboard.SetActive(true);
        }
    }
    /// <summary>
    /// Applies the control layout to Rewired player 0 only, whichever player changed it. Type 1
    /// enables the "Default" map in the "Game" category and disables "Type2"; type 2 does the
    /// reverse. The hint groups are swapped to match, and the result is stored under "controller"
    /// as matchData's integer value.
    /// </summary>
    void updateController() {
        if(selected_controller == Controller.type1) {
            Singleton<matchData>.Instance.controller = matchData.Controller.type1;
            controller_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Type 1");
            
            Player player = ReInput.players.GetPlayer(0);
            
            player.controllers.maps.SetMapsEnabled(true, "Game", "Default");
            player.controllers.maps.SetMapsEnabled(false, "Game", "Type2");

            for(int i=0; i < type1Texts.Length; i++) {
                type1Texts[i].SetActive(true);
            }
            for(int i=0; i < type2Texts.Length; i++) {
                type2Texts[i].SetActive(false);
            }
        } else if(selected_controller == Controller.type2) {
            Singleton<matchData>.Instance.controller = matchData.Controller.type2;
            controller_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Type 2");

            Player player = ReInput.players.GetPlayer(0);

            player.controllers.maps.SetMapsEnabled(false, "Game", "Default");
            player.controllers.maps.SetMapsEnabled(true, "Game", "Type2");

            for(int i=0; i < type1Texts.Length; i++) {
                type1Texts[i].SetActive(false);
            }
            for(int i=0; i < type2Texts.Length; i++) {
                type2Texts[i].SetActive(true);
            }
        }
        Singleton<PrefsContainer>.Instance.SetInt("controller",(int)Singleton<matchData>.Instance.controller, saveChangesToFS);
    }
    /// <summary>
    /// Sets the label by prefixing the minute count to the localized suffix, mirrors the choice
    /// into matchData, and stores matchData's integer value under "duration".
    /// </summary>
    void updateDuration() {
        if(selected_duration == Duration.three) {
            duration_text.text = "3 " + SmartLocalization.LanguageManager.Instance.GetTextValue("Minutes Short");
            Singleton<matchData>.Instance.duration = matchData.Duration.three;
        }else if(selected_duration == Duration.eight) {
            Singleton<matchData>.Instance.duration = matchData.Duration.eight;
            duration_text.text = "8 " + SmartLocalization.LanguageManager.Instance.GetTextValue("Minutes Short");
        }else if(selected_duration == Duration.sixteen) {
            Singleton<matchData>.Instance.duration = matchData.Duration.sixteen;
            duration_text.text = "16 " + SmartLocalization.LanguageManager.Instance.GetTextValue("Minutes Short");
        }else if(selected_duration == Duration.thirty) {
            Singleton<matchData>.Instance.duration = matchData.Duration.thirty;
            duration_text.text = "30 " + SmartLocalization.LanguageManager.Instance.GetTextValue("Minutes Short");
        }
        Singleton<PrefsContainer>.Instance.SetInt("duration",(int)Singleton<matchData>.Instance.duration, saveChangesToFS);
    }
    /// <summary>
    /// Switches SmartLocalization to the chosen culture code, mirrors it into matchData and stores
    /// the fixed per-language integer. The calls after the chain re-run every other update* method,
    /// because their labels come from GetTextValue and would otherwise stay in the previous
    /// language. Those calls also re-apply input maps, filters and ambient music and rewrite each
    /// preference.
    /// </summary>
    void updateLanguage() {
        if(selected_language == Language.English) {
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("en");
            Singleton<matchData>.Instance.language = matchData.Language.en;
            language_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("English");
            Singleton<PrefsContainer>.Instance.SetInt("language", 0, saveChangesToFS);
        }else if(selected_language == Language.Spanish) {
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("es");
            Singleton<matchData>.Instance.language = matchData.Language.es;
            language_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Spanish");
            Singleton<PrefsContainer>.Instance.SetInt("language", 1, saveChangesToFS);
        }else if(selected_language == Language.French) {
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("fr");
            Singleton<matchData>.Instance.language = matchData.Language.fr;
            language_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("France");
            Singleton<PrefsContainer>.Instance.SetInt("language", 4, saveChangesToFS);
        } else if(selected_language == Language.German) {
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("de");
            Singleton<matchData>.Instance.language = matchData.Language.de;
            language_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("German");
            Singleton<PrefsContainer>.Instance.SetInt("language", 5, saveChangesToFS);
        } else if(selected_language == Language.Polish) {
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("pl");
            Singleton<matchData>.Instance.language = matchData.Language.pl;
            language_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Polish");
            Singleton<PrefsContainer>.Instance.SetInt("language", 3, saveChangesToFS);
        } else if(selected_language == Language.Portuguese) {
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("pt");
            Singleton<matchData>.Instance.language = matchData.Language.pt;
            language_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Portugues");
            Singleton<PrefsContainer>.Instance.SetInt("language", 2, saveChangesToFS);
        } else if(selected_language == Language.Japanese) {
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("ja");
            Singleton<matchData>.Instance.language = matchData.Language.ja;
            language_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Japanese");
            Singleton<PrefsContainer>.Instance.SetInt("language", 6, saveChangesToFS);
        } else if(selected_language == Language.Chinese_simplified) {
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("zh-CHS");
            Singleton<matchData>.Instance.language = matchData.Language.zh_CHS;
            language_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Chinese simplified");
            Singleton<PrefsContainer>.Instance.SetInt("language", 7, saveChangesToFS);
        }else if(selected_language == Language.Chinese_traditional) {
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("zh-CHT");
            Singleton<matchData>.Instance.language = matchData.Language.zh_CHT;
            language_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Chinese traditional");
            Singleton<PrefsContainer>.Instance.SetInt("language", 8, saveChangesToFS);
        }
        else if (selected_language == Language.Russian)
        {
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("ru");
            Singleton<matchData>.Instance.language = matchData.Language.ru;
            language_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Russian");
            Singleton<PrefsContainer>.Instance.SetInt("language", 9, saveChangesToFS);
        }

        updateController();
        updateDifficulty();
        updateDuration();
        updateVHS();
        updatePowerUps();
        updateMusic();
        updateSFX();
    }
    /// <summary>
    /// Besides the label and matchData, notifies gameManager through UpdateDificulty when one is
    /// assigned, so a change made during a match reaches the running game manager.
    /// </summary>
    void updateDifficulty() {
        if(selected_difficulty == Difficulty.easy) {
            difficulty_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Easy");
            Singleton<matchData>.Instance.difficulty = matchData.Difficulty.easy;
        }else if(selected_difficulty == Difficulty.medium) {
            difficulty_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Medium");
            Singleton<matchData>.Instance.difficulty = matchData.Difficulty.medium;
        }else if(selected_difficulty == Difficulty.hard) {
            difficulty_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Hard");
            Singleton<matchData>.Instance.difficulty = matchData.Difficulty.hard;
        }
        if(gameManager != null) {
                    gameManager.UpdateDificulty();
        }
        Singleton<PrefsContainer>.Instance.SetInt("difficulty",(int)Singleton<matchData>.Instance.difficulty, saveChangesToFS);
    }
    /// <summary>
    /// Outside a match, missing filter references are fetched from the camera tagged "MainCamera",
    /// or "UICamera" when InOnlyFormations is set. Then the choice is applied. For vhs, only
    /// vhsFilters[0] is enabled; for off, both filters are disabled; OldFilter is disabled in both
    /// cases. Inside a match, the local filters are left alone and cameraMan.SetFilters receives
    /// matchData's value instead. gameManager, if present, is told the choice either way.
    /// </summary>
    void updateVHS() {

        // Lookup runs only when one of the references is missing. Each assignment below fills just
        // the part that was empty, so inspector-assigned references are kept.
        if(!InGame && !InOnlyFormations) {
        	if(OldFilter == null || vhsFilters.Length <= 0) {
        		GameObject aux = GameObject.FindGameObjectWithTag("MainCamera");
	        	if(OldFilter == null) OldFilter = aux.GetComponent<OLDTVFilter3>();
	        	if(vhsFilters.Length <= 0) vhsFilters = aux.GetComponents<postVHSPro>();
        	}
        }else if(!InGame && InOnlyFormations) {
        	if(OldFilter == null || vhsFilters.Length <= 0) {
        		GameObject aux = GameObject.FindGameObjectWithTag("UICamera");
	        	if(OldFilter == null) OldFilter = aux.GetComponent<OLDTVFilter3>();
	        	if(vhsFilters.Length <= 0) vhsFilters = aux.GetComponents<postVHSPro>();
        	}
        }

        if(selected_vhs == VHS.vhs) {
            Singleton<matchData>.Instance.VHSFilter = matchData.Filter.vhs;
            vhs_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("VHS");
			if(!InGame) {
        		OldFilter.enabled = false;
                vhsFilters[1].enabled = false;
		        vhsFilters[0].enabled = true;
        	}
            if(gameManager != null) {
                gameManager.useVHSIngame = matchData.Filter.vhs;
            }
        } else if(selected_vhs == VHS.off) {
            Singleton<matchData>.Instance.VHSFilter = matchData.Filter.off;
            vhs_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("OFF");
			if(!InGame) {
        		OldFilter.enabled = false;
                vhsFilters[0].enabled = false;
                vhsFilters[1].enabled = false;
        	}
            if(gameManager != null) {
                gameManager.useVHSIngame = matchData.Filter.off;
            }
        }

        // cameraMan is used without a null check, so it must be assigned whenever InGame is true.
        if(InGame) {
            cameraMan.SetFilters(Singleton<matchData>.Instance.VHSFilter);
        } 

        Singleton<PrefsContainer>.Instance.SetInt("vhs",(int)Singleton<matchData>.Instance.VHSFilter, saveChangesToFS);
    }
    /// <summary>
    /// Mirrors the power-up choice into matchData and stores it as 1 or 0 under "powerups".
    /// </summary>
    void updatePowerUps() {
        if(selected_powerups) {
            powerup_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("ON");
            Singleton<matchData>.Instance.powerups = true;
        }else {
            powerup_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("OFF");
            Singleton<matchData>.Instance.powerups = false;
        }
        Singleton<PrefsContainer>.Instance.SetInt("powerups",Singleton<matchData>.Instance.powerups ? 1 : 0, saveChangesToFS);
    }
    /// <summary>
    /// Besides storing the flag, starts or stops UISoundManager's ambient track at once, so
    /// toggling music is heard immediately.
    /// </summary>
    void updateMusic() {
        if(selected_music) {
            music_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("ON");
            Singleton<matchData>.Instance.music = true;
            Singleton<UISoundManager>.Instance.StartAmbient();
        }else {
            music_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("OFF");
            Singleton<matchData>.Instance.music = false;
            Singleton<UISoundManager>.Instance.StopAmbient();
        }
        Singleton<PrefsContainer>.Instance.SetInt("music",Singleton<matchData>.Instance.music ? 1 : 0, saveChangesToFS);
    }
    /// <summary>
    /// Mirrors the sound-effects choice into matchData and stores it as 1 or 0 under "sfx". No
    /// sound source is touched here.
    /// </summary>
    void updateSFX() {
        if(selected_sfx) {
            sfx_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("ON");
            Singleton<matchData>.Instance.sfx = true;
        }else {
            sfx_text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("OFF");
            Singleton<matchData>.Instance.sfx = false;
        }
        Singleton<PrefsContainer>.Instance.SetInt("sfx",Singleton<matchData>.Instance.sfx ? 1 : 0, saveChangesToFS);
    }



    /// <summary>
    /// Rewinds the credits tween before playing it so it always starts from the beginning, and
    /// fires the "credits" event. Setting inCredits blocks every handler in Update except Back,
    /// which calls HideCredits.
    /// </summary>
    void ShowCredits()
    {
        Credits.SetActive(true);
        CreditsAnimation.DORewind();
        CreditsAnimation.DOPlay();
        EventManager.TriggerEvent("credits", EventManager.Instance.GetEventData());
        section_credits.select();
        active_section = Section.credits;
        inCredits = true;
    }
    /// <summary>
    /// Reverses ShowCredits: resets the tween, returns focus to general with the credits row
    /// highlighted, and hides the credits object.
    /// </summary>
    public void HideCredits()
    {
        CreditsAnimation.DORewind();
        active_section = Section.general;
        section_credits.highlight();
        Credits.SetActive(false);
        inCredits = false;
    }
    /// <summary>
    /// Re-enables opening the panel with Options by setting canPause.
    /// </summary>
    public void CanPause() {
        canPause = true;
    }
	
	/// <summary>
	/// Handles input for each connected player index in turn, so several players can act in the
	/// same frame. Nothing is processed while a transition video is playing. Each player's presses
	/// go through these handlers in order: device icon, back or close, open, right, left, up, down
	/// and select.
	/// </summary>
	void Update () {
        for(int i=0; controlllers != null && i<controlllers.connectedCount && !Singleton<transitionVideoManager>.Instance.playing; i++) {
            Player player = ReInput.players.GetPlayer(i);
            
		    // A joystick button is checked before the keyboard, so if both are pressed in one
		    // frame the joystick icon wins.
		    if(player.controllers.joystickCount > 0 && player.controllers.Joysticks[0].GetAnyButton()) { // Any Xbox button pressed
                ControllerStatusChangedEventArgs args = new ControllerStatusChangedEventArgs("joystick", i, ControllerType.Joystick);

                updateJoysticks(args);
            }
            else if(player.controllers.Keyboard.GetAnyButton()) { // Any Keyboard button pressed
                ControllerStatusChangedEventArgs args = new ControllerStatusChangedEventArgs("keyboard", i, ControllerType.Keyboard);

                updateJoysticks(args);
            }

            // Records whether the panel was open before this player's Back handling. If Options
            // closes the panel below, the open check further down still sees menuWasOpen and does
            // not reopen it in the same iteration.
            bool menuWasOpen = PauseMenu.activeInHierarchy;
            //If press the back button (B xbox botton) go to the previous section or cancel (close) this menu
            if(player.GetButtonDown("Back") || (!InGame && PauseMenu.activeInHierarchy && player.GetButtonDown("Options") && !inCredits)) {
                if(InPause && !inCredits) {
                    // From general, the panel closes and the host screen that was hidden on
                    // opening is restored. The branch chosen depends on the InGame, InWorldCup and
                    // InPlayerSelect combination. In a match, InPause is not cleared here.
                    if(active_section == Section.general) {  //general
                        EventManager.TriggerEvent("UICancel", EventManager.Instance.GetEventData());
                        if(appearAnimation != null) {
                            appearAnimation.DOPlayBackwards();
                        } else {
                            PauseMenu.SetActive(false);
                        }

                        if(!InGame && !InWorldCup && !InPlayerSelect) {
							// Restores the menu remembered in selectedMenu when the panel was
							// opened.
							Menus[selectedMenu].SetActive(true);
			                TabSelect.SetActive(true);
                            InPause = false;
                        } else if(InGame && !InWorldCup && !InPlayerSelect) {
                            generalPause.SetActive(true);
                            generalPauseScript.inOtherMenu = false;
                        } else if(!InGame && InWorldCup && !InPlayerSelect) {
                            WorldCupMan.SetActive(true);
                            InPause = false;
                        } else if(!InGame && !InWorldCup && InPlayerSelect) {
                            if(MainManager != null) {
                                MainManager.comingFromPause = true;
                            } else if(MainManagerOneTeam != null) {
                                MainManagerOneTeam.comingFromPause = true;
                            }
                            for(int j=0; j < PlayerSelectManagers.Length; j++) {
                                PlayerSelectManagers[j].SetActive(true);
                            }
                            for(int j=0; j < FormationsManagers.Length; j++) {
                                FormationsManagers[j].SetActive(true);
                            }
                            InPause = false;                            
                        }
                        
                    } else {  //any other section
                        EventManager.TriggerEvent("UICancel", EventManager.Instance.GetEventData());
                        section_controllers.active();

                        if(!section_duration.isInactive()) {
                            section_duration.active();
                        }
                        section_difficulty.active();

                        section_language.active();
                        section_vhs.active();
                        section_powerups.active();
                        section_music.active();
                        section_sfx.active();
                        if(active_section == Section.controllers) {
                            section_controllers.highlight();
                        }
                        if(active_section == Section.difficulty) {
                            section_difficulty.highlight();
                        }
                        if(active_section == Section.duration) {
                            section_duration.highlight();
                        }
                        if(active_section == Section.language) {
                            section_language.highlight();
                        }
                        if(active_section == Section.vhs) {
                            section_vhs.highlight();
                        }
                        if(active_section == Section.powerups) {
                            section_powerups.highlight();
                        }
                        if(active_section == Section.music) {
                            section_music.highlight();
                        }
                        if(active_section == Section.sfx) {
                            section_sfx.highlight();
                        }

                        active_section = Section.general;

                    }
                } else if(InPause && inCredits) {
                    HideCredits();
                }
            }

            //If press the rigth button (A xbox button) open the options menu if there is one
            if(player.GetButtonDown("Options") && !inCredits && canPause && !InGame && !menuWasOpen && !PauseMenu.activeInHierarchy) {
                EventManager.TriggerEvent("options", EventManager.Instance.GetEventData());
                InPause = true;
                PauseMenu.SetActive(true);

                active_section = Section.general;
                section_controllers.active();
                section_duration.highlight();
                section_difficulty.active();
                section_language.active();
                section_vhs.active();
                section_powerups.active();
                section_music.active();
                section_sfx.active();
                if(section_credits != null) {
                    section_credits.active();
                }
                if(section_tutorial != null) {
                    section_tutorial.active();
                }

                // Hides whatever the host screen shows. For the main menu, the index of the last
                // active entry in Menus is saved in selectedMenu before everything is hidden, so
                // Back can restore it. For example, with Menus[2] active, selectedMenu becomes 2.
                if(!InWorldCup && !InPlayerSelect) {
					for(int j=0; j < Menus.Length; ++j) {
						if(Menus[j].activeInHierarchy) selectedMenu = j;
						Menus[j].SetActive(false);
					}
	                TabSelect.SetActive(false);
                } else if(InWorldCup) {
                    WorldCupMan.SetActive(false);
                } else if(InPlayerSelect) {
                    for(int j=0; j < PlayerSelectManagers.Length; j++) {
                        PlayerSelectManagers[j].SetActive(false);
                    }
                    for(int j=0; j < FormationsManagers.Length; j++) {
                        FormationsManagers[j].SetActive(false);
                    }
                }
            }

            //If press right cruzeta move the highlight to the right if it is in general menu, or change the value of the setting if it is in an other section
            if(player.GetButtonDown("UIRight") && InPause && !inCredits) {
                if(active_section == Section.general) {
                    if(section_controllers.isHighlighted()) {
                        EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
                        if(!section_duration.isInactive()) {
                            section_duration.highlight();
                        } else {
                            section_language.highlight();
                        }
                        section_controllers.active();
                    }
                } else if(active_section == Section.controllers) {
                    if((int)selected_controller < System.Enum.GetNames(typeof(Controller)).Length -1 ) {
                        selected_controller++;
                    }else {
                        selected_controller = Controller.type1;
                    }
                    EventManager.TriggerEvent("UINextCountry", EventManager.Instance.GetEventData());
                    updateController();
                }else if(active_section == Section.difficulty) {
                    if((int)selected_difficulty < System.Enum.GetNames(typeof(Difficulty)).Length -1 ) {
                        selected_difficulty++;
                    }else {
                        selected_difficulty = Difficulty.easy;
                    }
                    EventManager.TriggerEvent("UINextCountry", EventManager.Instance.GetEventData());
                    updateDifficulty();
                }else if(active_section == Section.duration) {
                    if((int)selected_duration < System.Enum.GetNames(typeof(Duration)).Length -1 ) {
                        selected_duration++;
                    }else {
                        selected_duration = Duration.three;
                    }
                    EventManager.TriggerEvent("UINextCountry", EventManager.Instance.GetEventData());
                    updateDuration();
                }else if(active_section == Section.language) {
                    // Russian at index 9 wraps to Spanish at index 0.
                    if((int)selected_language < System.Enum.GetNames(typeof(Language)).Length -1 ) {
                        selected_language++;
                    }else {
                        selected_language = Language.Spanish;
                    } 
                    EventManager.TriggerEvent("UINextCountry", EventManager.Instance.GetEventData());
                    updateLanguage();
                }else if(active_section == Section.vhs) {
                    if((int)selected_vhs < System.Enum.GetNames(typeof(VHS)).Length -1 ) {
                        selected_vhs++;
                    }else {
                        selected_vhs = VHS.vhs;
                    }
                    EventManager.TriggerEvent("UINextCountry", EventManager.Instance.GetEventData());
                    updateVHS();
                }else if(active_section == Section.powerups) {
                    if(selected_powerups) {
                        selected_powerups = false ;
                    }else{
                        selected_powerups = true;
                    }
                    EventManager.TriggerEvent("UINextCountry", EventManager.Instance.GetEventData());
                    updatePowerUps();
                }else if(active_section == Section.music) {
                    if(selected_music) {
                        selected_music = false ;
                    }else{
                        selected_music = true;
                    }
                    EventManager.TriggerEvent("UINextCountry", EventManager.Instance.GetEventData());
                    updateMusic();
                }else if(active_section == Section.sfx) {
                    if(selected_sfx) {
                        selected_sfx = false ;
                    }else{
                        selected_sfx = true;
                    }
                    EventManager.TriggerEvent("UINextCountry", EventManager.Instance.GetEventData());
                    updateSFX();
                }
            }

            //If press left cruzeta move the highlight to the left if it is in general menu, or change the value of the setting if it is in an other section
            if(player.GetButtonDown("UILeft") && InPause && !inCredits) {
                if(active_section == Section.general) {
                    if(!section_controllers.isHighlighted()) {
                        section_controllers.highlight();
                        if(!section_duration.isInactive()) {
                            section_duration.active();
                        }
                        section_language.active();
                        section_difficulty.active();
                        section_vhs.active();
                        section_powerups.active();
                        section_music.active();
                        section_sfx.active();
                        if(section_tutorial != null && !section_tutorial.isInactive()) {
                            section_tutorial.active();
                        }
                        if(section_credits != null && !section_credits.isInactive()) {
                            section_credits.active();
                        }

                        EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
                    }
                } else if(active_section == Section.controllers) {
                    if((int)selected_controller > 0 ) {
                        selected_controller--;
                    }else {
                        // The cast applies to Length first and then 1 is subtracted from the enum
                        // value. For example, Controller has 2 names, so this gives (Controller)1,
                        // which is type2.
                        selected_controller = (Controller)System.Enum.GetNames(typeof(Controller)).Length -1;
                    }
                    EventManager.TriggerEvent("UIPrevCountry", EventManager.Instance.GetEventData());
                    updateController();
                }else if(active_section == Section.difficulty) {
                   if((int)selected_difficulty > 0 ) {
                        selected_difficulty--;
                    }else {
                        selected_difficulty = (Difficulty)System.Enum.GetNames(typeof(Difficulty)).Length -1;
                    }
                    EventManager.TriggerEvent("UIPrevCountry", EventManager.Instance.GetEventData());
                    updateDifficulty(); 
                }else if(active_section == Section.duration) {
                    if((int)selected_duration > 0 ) {
                        selected_duration--;
                    }else {
                        // Duration has 4 names, so stepping back from three gives (Duration)3,
                        // which is thirty.
                        selected_duration = (Duration)System.Enum.GetNames(typeof(Duration)).Length -1;
                    }
                    EventManager.TriggerEvent("UIPrevCountry", EventManager.Instance.GetEventData());
                    updateDuration();
                }else if(active_section == Section.language) {
                    if((int)selected_language > 0 ) {
                        selected_language--;
                    }else {
                        selected_language = (Language)System.Enum.GetNames(typeof(Language)).Length -1;
                    }
                    EventManager.TriggerEvent("UIPrevCountry", EventManager.Instance.GetEventData());
                    updateLanguage();
                }else if(active_section == Section.vhs) {
                    if((int)selected_vhs > 0 ) {
                        selected_vhs--;
                    }else {
                        selected_vhs = (VHS)System.Enum.GetNames(typeof(VHS)).Length -1;
                    }
                    EventManager.TriggerEvent("UIPrevCountry", EventManager.Instance.GetEventData());
                    updateVHS();
                }else if(active_section == Section.powerups) {
                    if(selected_powerups) {
                        selected_powerups = false ;
                    }else{
                        selected_powerups = true;
                    }
                    EventManager.TriggerEvent("UIPrevCountry", EventManager.Instance.GetEventData());
                    updatePowerUps();
                }else if(active_section == Section.music) {
                    if(selected_music) {
                        selected_music = false ;
                    }else{
                        selected_music = true;
                    }
                    EventManager.TriggerEvent("UIPrevCountry", EventManager.Instance.GetEventData());
                    updateMusic();
                }else if(active_section == Section.sfx) {
                    if(selected_sfx) {
                        selected_sfx = false ;
                    }else{
                        selected_sfx = true;
                    }
                    EventManager.TriggerEvent("UIPrevCountry", EventManager.Instance.GetEventData());
                    updateSFX();
                }
            }
            
            //If press cruzeta up move the highlight up on the options
            if(player.GetButtonDown("UIUp") && InPause && !inCredits) {
                if(section_language.isHighlighted() && !section_duration.isInactive()) {
                    section_language.active();
                    section_duration.highlight();
                    EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
                } else if(section_difficulty.isHighlighted()) {
                    section_difficulty.active();
                    section_language.highlight();
                    EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
                } else if(section_vhs.isHighlighted()) {
                	section_vhs.active();
                	section_difficulty.highlight();
                    EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
                } else if(section_powerups.isHighlighted()) {
                	section_powerups.active();
                	section_vhs.highlight();
                    EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
                } else if(section_music.isHighlighted()) {
                	section_music.active();
                	section_powerups.highlight();
                    EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
                } else if(section_sfx.isHighlighted()) {
                	section_sfx.active();
                	section_music.highlight();
                    EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
                } else if(section_credits != null && section_credits.isHighlighted()) {
                    section_credits.active();
                    section_sfx.highlight();
                    EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
                } else if(section_tutorial != null && section_tutorial.isHighlighted()) {
                    EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
                    section_tutorial.active();
                    if(section_credits != null) {
                        section_credits.highlight();
                    } else {
                        section_sfx.highlight();
                    }
                }
            }

            //If press cruzeta down move the highlight down on the options
            if(player.GetButtonDown("UIDown") && InPause && !inCredits) {
                if(section_duration.isHighlighted()) {
                    section_duration.active();
                    section_language.highlight();
                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
                } else if(section_language.isHighlighted()) {
                    section_language.active();
                    section_difficulty.highlight();
                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
                } else if(section_difficulty.isHighlighted()) {
                    section_difficulty.active();
                    section_vhs.highlight();
                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
                } else if(section_vhs.isHighlighted()) {
                	section_vhs.active();
                	section_powerups.highlight();
                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
                } else if(section_powerups.isHighlighted()) {
                	section_powerups.active();
                	section_music.highlight();
                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
                } else if(section_music.isHighlighted()) {
                	section_music.active();
                	section_sfx.highlight();
                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
                } else if(section_credits != null && !section_credits.isInactive() && section_sfx.isHighlighted()) {
                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
                    section_sfx.active();
                    section_credits.highlight();
                } else if(section_tutorial != null && !section_tutorial.isInactive()) {
                    if((section_credits != null && section_credits.isHighlighted()) || (section_credits == null && section_sfx.isHighlighted())) {
                        EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
                        section_sfx.active();
                        if(section_credits != null) {
                            section_credits.active();
                        }
                        section_tutorial.highlight();
                    }
                }
            }

            //If press A xbox button select the option and go to some section (for controller, language, duration, difficulty, music, sfx), just go to some section (credits) (only for general section options), and do nothing (for gameplay section)
            if(player.GetButtonDown("Select") && InPause && !inCredits) {
                if(section_controllers.isHighlighted()) {
                    section_controllers.select();
                    active_section = Section.controllers;
                    EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
                }
                if(section_duration.isHighlighted() && !InGame) {
                    section_duration.select();
                    active_section = Section.duration;
                    EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
                }
                if(section_difficulty.isHighlighted()) {
                    section_difficulty.select();
                    active_section = Section.difficulty;
                    EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
                } 
                if(section_language.isHighlighted()) {
                    section_language.select();
                    active_section = Section.language;
                    EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
                }
                if(section_vhs.isHighlighted()) {
                	section_vhs.select();
                    active_section = Section.vhs;
                    EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
                }
                if(section_powerups.isHighlighted()) {
                	section_powerups.select();
                    active_section = Section.powerups;
                    EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
                }
                if(section_music.isHighlighted()) {
                	section_music.select();
           			active_section = Section.music;
                    EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
                }
                if(section_sfx.isHighlighted()) {
                	section_sfx.select();
                    active_section = Section.sfx;
                    EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
                }
                // Credits does not become an editable section. ShowCredits sets active_section to
                // credits and inCredits to true, so only Back responds until HideCredits runs.
                if(section_credits != null && section_credits.isHighlighted()) {
                    ShowCredits();
                }
                if(section_tutorial != null && section_tutorial.isHighlighted()) {
                    Singleton<transitionVideoManager>.Instance.GoToScene("Soccer Tutorial");
                }
            }
        }
		
	}
}
