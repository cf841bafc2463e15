using UnityEngine;
using UnityEngine.UI;
using Rewired;
using System.Collections.Generic;

/// <summary>
/// The main class for the tutorial flow.
/// </summary>
[System.Serializable]
public class TutorialManager : MonoBehaviour
{
	#region Other variables

	/// <summary>
	/// The pause script.
	/// </summary>
	public pauseGame pause;

	/// <summary>
	/// The black background for the Intro and DT dialogues.
	/// </summary>
	public GameObject screen;

	/// <summary>
	/// The manager for audio.
	/// </summary>
	private GameSoundManager soundManager;

	/// <summary>
	/// The container with the DT's face and it's dialogue box.
	/// </summary>
	public RectTransform dtContainer;

	/// <summary>
	/// The initial y position for the dtContainer.
	/// </summary>
	private float initialDtYPos;

	/// <summary>
	///	Vertical offset used to hide the dtContainer.
	/// </summary>
	public float minDtHideYPosition = 500f;

	/// <summary>
	/// Animation speed for the y input.
	/// </summary>
	public float moveDtSpeedIn = 400f;

	/// <summary>
	/// Animation speed for the y output.
	/// </summary>
	public float moveDtSpeedOut = 300f;

	/// <summary>
	/// Button hints, one for each controller type.
	/// </summary>
	public GameObject[] buttons;

	/// <summary>
	/// On update implementation.
	/// </summary>
	private System.Action onUpdate = () => { };

	/// <summary>
	/// Movement update for the dtContainer.
	/// </summary>
	private System.Action moveDt = () => { };

	/// <summary>
	/// Helper time for the sign text.
	/// </summary>
	public float doneTime = 2f;

	/// <summary>
	/// Counter of texts in this tutorial.
	/// </summary>
	private int counter;

	/// <summary>
	/// The singleton TutorialManager.
	/// </summary>
	public static TutorialManager instance;

	/// <summary>
	/// Returns the Controller Type Number.
	/// </summary>
	public int ControllerTypeNumber
	{
		// Values 0 to 3, set in updateInputs and used as an index into the buttons array.
		get
		{
			return controllerTypeNumber;
		}
	}

	/// <summary>
	/// All dialogues in this tutorial.
	/// </summary>
	public List<string> text;

	/// <summary>
	/// Base color for all the sign's background.
	/// </summary>
	[Header("Sign")]
	public Image signBackground;

	/// <summary>
	/// Text in the sign.
	/// </summary>
	public TMPro.TextMeshProUGUI signText;

	/// <summary>
	/// Color for the basic sign state.
	/// </summary>
	public Color signNormal;

	/// <summary>
	/// Color for the good/done sign state.
	/// </summary>
	public Color signDone;

	/// <summary>
	/// The controller type.
	/// </summary>
	private int controllerTypeNumber;

	/// <summary>
	/// Fonts swapped onto the sign for languages whose characters the default font may lack.
	/// </summary>
	public TMPro.TMP_FontAsset japaneseFont;
	public TMPro.TMP_FontAsset chineseFont;
	public TMPro.TMP_FontAsset russianFont;
	#endregion

	/// <summary>
	/// Awake implementation.
	/// </summary>
	private void Awake()
	{
		instance = this;
		soundManager = FindObjectOfType<GameSoundManager>();
		SetTutorialSign(string.Empty);
		EventManager.TriggerEvent("backToGame", EventManager.Instance.GetEventData());
		// Falls back to 2 when no "vhs" preference is stored.
		matchData.Filter lastVHSFilter = (matchData.Filter)Singleton<PrefsContainer>.Instance.GetInt("vhs", 2);
		print("VHSFilter: " + lastVHSFilter);
		SetVHSFilterForTutorial(lastVHSFilter);
		SmartLocalization.LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
		// Called once by hand so the language already loaded gets its font before any change event
		// arrives.
		OnChangeLanguage(SmartLocalization.LanguageManager.Instance);
	}

	private void OnChangeLanguage(SmartLocalization.LanguageManager thisLanguageManager)
	{
		// Any other language keeps whatever font the sign already has; it is not reset.
		if (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ja")
		{
			signText.font = japaneseFont;
		}
		else if (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "zh-CHT" || SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "zh-CHS")
		{
			signText.font = chineseFont;
		}
		else if (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ru")
		{
			signText.font = russianFont;
		}
	}

	/// <summary>
	/// Start implementation.
	/// </summary>
	private void Start()
	{
		if (SimpleGameManager.Instance.tutorial)
		{
			initialDtYPos = dtContainer.localPosition.y;
			// The coach panel starts hidden, moved minDtHideYPosition below its resting height.
			SetDtPosition(initialDtYPos - minDtHideYPosition);
			GameObject[] hides = GameObject.FindGameObjectsWithTag("tutorialhide");
			for (int i = 0; i < hides.Length; i++)
			{
				hides[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Start the dialogues.
	/// </summary>
	public void StartTalking()
	{
		soundManager.PlayFx("dtin");
		screen.gameObject.SetActive(true);
		pause.ActivatePause(false);
		// moveDt is run each frame from OnUpdate, so the slide only moves after Init has set
		// onUpdate.
		moveDt = () =>
		{
			SetDtPosition(dtContainer.localPosition.y + moveDtSpeedIn * Time.deltaTime);

			// Snaps to the exact resting height, since a per-frame step can overshoot it.
			if (dtContainer.localPosition.y >= initialDtYPos)
			{
				moveDt = () => { };
				SetDtPosition(initialDtYPos);
			}
		};
	}

	/// <summary>
	/// End the dialogues.
	/// </summary>
	public void StopTalking()
	{
		pause.ActivatePause(true);
		soundManager.PlayFx("dtout");
		moveDt = () =>
		{
			SetDtPosition(dtContainer.localPosition.y - moveDtSpeedOut * Time.deltaTime);

			if (dtContainer.localPosition.y <= (initialDtYPos - minDtHideYPosition))
			{
				moveDt = () => { };
				SetDtPosition(initialDtYPos - minDtHideYPosition);
				// The black background is hidden only when the panel is fully out of view.
				screen.gameObject.SetActive(false);
			}
		};
	}

	/// <summary>
	/// Sets the dtContainer position.
	/// </summary>
	/// <param name="v">The vertical position.</param>
	private void SetDtPosition(float v)
	{
		dtContainer.localPosition = v * Vector3.up;
	}

	/// <summary>
	/// Sets the tutorial sign.
	/// </summary>
	public void SetTutorialSign(string str, bool green = false)
	{
		if (str == string.Empty)
		{
			// An empty string makes the background fully transparent, which hides the sign.
			signBackground.color = Vector4.zero;
			signText.text = str;
		}
		else if (green)
		{
			signBackground.color = signDone;
			// A green sign also plays a sound and calls ActivatePause(false).
			pause.ActivatePause(false);
			soundManager.PlayFx("great");
			signText.text = str;
		}
		else
		{
			signBackground.color = signNormal;
			signText.text = str;
		}
	}

	/// <summary>
	/// Must be called for input tracking and the coach panel movement to run; until then onUpdate
	/// does nothing.
	/// </summary>
	public void Init()
	{
		counter = 0;
		// Handlers are added with no matching removal, so calling Init twice adds them twice.
		ReInput.ControllerConnectedEvent += OnControllerConnected;
		ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
		ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;
		Rewired.Player rewiredPlayer = ReInput.players.GetPlayer(0);
		if (rewiredPlayer.controllers.joystickCount > 0)
		{
			ControllerStatusChangedEventArgs var = new ControllerStatusChangedEventArgs("joystick", 0, ControllerType.Joystick);
			updateInputs(var);
		}
		else
		{
			// The "keyboard" name is what selects keyboard handling; the ControllerType argument
			// is not read.
			ControllerStatusChangedEventArgs var = new ControllerStatusChangedEventArgs("keyboard", 0, ControllerType.Joystick);
			updateInputs(var);
		}
		onUpdate = OnUpdate;
	}

	void OnDestroy()
	{
		ReInput.ControllerConnectedEvent -= OnControllerConnected;
		ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
		if (SmartLocalization.LanguageManager.HasInstance)
			SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}

	private void OnControllerConnected(ControllerStatusChangedEventArgs args)
	{
		Debug.Log("-A controller was connected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
	}
	private void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
	{
		Debug.Log("-A controller was disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
	}
	private void OnControllerPreDisconnect(ControllerStatusChangedEventArgs args)
	{
		Debug.Log("-A controller is being disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
	}

	private void Update()
	{
		onUpdate();
	}

	private void OnUpdate()
	{
		Rewired.Player rewiredPlayer = ReInput.players.GetPlayer(0);
		// A joystick press takes priority over the keyboard in the same frame.
		if (rewiredPlayer.controllers.joystickCount > 0 && rewiredPlayer.controllers.Joysticks[0].GetAnyButton())
		{
			ControllerStatusChangedEventArgs var = new ControllerStatusChangedEventArgs("joystick", 0, ControllerType.Joystick);
			updateInputs(var);
		}
		else if (rewiredPlayer.controllers.Keyboard.GetAnyButton())
		{
			ControllerStatusChangedEventArgs var = new ControllerStatusChangedEventArgs("keyboard", 0, ControllerType.Joystick);
			updateInputs(var);
		}
		moveDt();
	}

	private void updateInputs(ControllerStatusChangedEventArgs obj)
	{
		Rewired.Player rewiredPlayer = ReInput.players.GetPlayer(obj.controllerId);

		if (obj.name == "keyboard")
		{

			// Keyboard is type 3 for the button hints but is reported to states as 2. When a
			// joystick is also present, the joystick branch below overrides this.
			controllerTypeNumber = 3;
			UpdateButtons();
			SimpleGameManager.Instance.CurrentState.SetControllerType(2);
		}

		if (rewiredPlayer.controllers.joystickCount > 0)
		{

			if (rewiredPlayer.controllers.Joysticks[0].name.Contains("XInput"))
			{
				controllerTypeNumber = 1;
				UpdateButtons();
				SimpleGameManager.Instance.CurrentState.SetControllerType(1);
			}
			else if (rewiredPlayer.controllers.Joysticks[0].name.Contains("Sony DualShock"))
			{
				controllerTypeNumber = 0;
				UpdateButtons();
				SimpleGameManager.Instance.CurrentState.SetControllerType(0);
			}
			else
			{
				controllerTypeNumber = 2;
				UpdateButtons();
				SimpleGameManager.Instance.CurrentState.SetControllerType(2);
			}
		}
		else
		{
			controllerTypeNumber = 3;
			UpdateButtons();
			SimpleGameManager.Instance.CurrentState.SetControllerType(2);
		}
	}

	private void UpdateButtons()
	{
		// Assumes buttons holds exactly four hints, indexed by controllerTypeNumber.
		for (int i = 0; i < 4; i++)
		{
			if (i == controllerTypeNumber)
			{
				buttons[i].SetActive(true);
			}
			else
			{
				buttons[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Send the next text for the dialogues and check if it is finished in case that the next text is empty.
	/// </summary>
	public string Advance()
	{
		// Running past the last entry ends the tutorial and loads the main menu with a random
		// transition from 1 to 4.
		if (text.Count <= counter)
		{
			EventManager.TriggerEvent("tutorialFinish", EventManager.Instance.GetEventData());
			Singleton<transitionVideoManager>.Instance.GoToScene("Main Menu", Random.Range(1, 5));
			return string.Empty;
		}

		else
		{
			string aux;
			// Entries starting with "-" are step commands, not text keys. Substring throws on an
			// empty entry.
			if (text[counter].Substring(0, 1) == "-")
			{
				aux = text[counter];
				// The counter moves on before the state change, so the next Advance reads the
				// entry after the command.
				counter++;
				ParseStateString(aux);
				return string.Empty;
			}
			else
			{
				aux = text[counter];
				counter++;
				return SmartLocalization.LanguageManager.Instance.GetTextValue(aux);
			}
		}
	}

	private void ParseStateString(string aux)
	{
		switch (aux)
		{
			case "-walk":
				SimpleGameManager.Instance.SetState<GameManagerState_TutorialWalk>();
				break;

			case "-run":
				SimpleGameManager.Instance.SetState<GameManagerState_TutorialRun>();
				break;

			case "-pass":
				SimpleGameManager.Instance.SetState<GameManagerState_TutorialPass>();
				break;

			case "-slidetackle":
				SimpleGameManager.Instance.SetState<GameManagerState_TutorialSlideTackle>();
				break;

			case "-dodgejump":
				SimpleGameManager.Instance.SetState<GameManagerState_TutorialDodgeSlideTackle>();
				break;

			case "-dodgetwist":
				SimpleGameManager.Instance.SetState<GameManagerState_TutorialDodge>();
				break;

			case "-goal":
				SimpleGameManager.Instance.SetState<GameManagerState_TutorialGoal>();
				break;
			// An unknown command changes no state, and the caller still gets an empty string.
			default: break;
		}
	}

	private void SetVHSFilterForTutorial(matchData.Filter VHSFilter)
	{
		if (VHSFilter == matchData.Filter.arcade)
		{
			// GetComponentInChildren returns null when the filter is absent, which would throw
			// here.
			UnityEngine.Camera.main.GetComponentInChildren<OLDTVFilter3>().enabled = true;
			UnityEngine.Camera.main.GetComponentInChildren<postVHSPro>().enabled = false;
		}
		else if (VHSFilter == matchData.Filter.vhs)
		{
			UnityEngine.Camera.main.GetComponentInChildren<OLDTVFilter3>().enabled = false;
			UnityEngine.Camera.main.GetComponentInChildren<postVHSPro>().enabled = true;
		}
	}
}
