/*
 * Runs a join screen where players claim a home-team slot. Start clears four slots in matchData,
 * paints them, and subscribes to controller connect, disconnect and language events, which
 * OnDestroy removes. Each frame Update reads "Back" per connected player to leave a slot or, if
 * not joined, leave the screen, and refreshes the controller prompts on any button press.
 * LateUpdate then lets "Select" join a player as home, and UpdateVisual repaints all slots after
 * each change.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Rewired;

public class OneTeamPlayerSelect : MonoBehaviour 
{

	/// <summary>
	/// Indexed by the int value of matchData.gameMode, so it needs one entry per game mode, as does
	/// UnSelectedTextColor.
	/// </summary>
	[SerializeField]
	private Color[] UnSelectedColor;
	[SerializeField]
	private Color[] UnSelectedTextColor;

	[SerializeField]
	private Color SelectedColor;

	/// <summary>
	/// Per-slot arrays like this are indexed by player number and need an entry for every index of
	/// playersTeam.
	/// </summary>
	[SerializeField]
	private Image[] playerBackground;

	[SerializeField]
	private Text[] joinText;
	[SerializeField]
	private Text[] startText;

	[SerializeField]
	private GameObject[] controlImage;
	
	[SerializeField]
	private controllersManager controllersMan;
	
	[SerializeField]
	private Text[] playerText;
	[SerializeField]
	private GameObject[] buttonImage;

	/// <summary>
	/// Device prompt arrays are indexed by Rewired player number, and each Controls array is read
	/// with the index of its matching Buttons array.
	/// </summary>
	[SerializeField]
	private GameObject[] xboxButtons;
	[SerializeField]
	private GameObject[] xboxControls;

	[SerializeField]
	private GameObject[] psxButtons;
	[SerializeField]
	private GameObject[] psxControls;

	[SerializeField]
	private GameObject[] keyboardButtons;
	[SerializeField]
	private GameObject[] keyboardControls;

	void Start ()
	{
		// Slots 0 to 3 are written, so playersTeam needs at least four entries.
		Singleton<matchData>.Instance.playersTeam[0] = matchData.playerTeam.none;
		Singleton<matchData>.Instance.playersTeam[1] = matchData.playerTeam.none;
		Singleton<matchData>.Instance.playersTeam[2] = matchData.playerTeam.none;
		Singleton<matchData>.Instance.playersTeam[3] = matchData.playerTeam.none;

		UpdateVisual ();

		Rewired.ReInput.ControllerConnectedEvent += updateInputs;
		Rewired.ReInput.ControllerDisconnectedEvent += updateInputs;
		// Runs the handler once so prompts match controllers already connected; the handler
		// rebuilds from current Rewired state without reading its argument.
		Rewired.ControllerStatusChangedEventArgs obj = new Rewired.ControllerStatusChangedEventArgs("name", 0, Rewired.ControllerType.Joystick);
		updateInputs(obj);

		var lm = SmartLocalization.LanguageManager.Instance;
		lm.OnChangeLanguage += OnChangeLanguage;

		OnChangeLanguage(lm);
	}

	void OnDestroy ()
	{
		Rewired.ReInput.ControllerConnectedEvent -= updateInputs;
		Rewired.ReInput.ControllerDisconnectedEvent -= updateInputs;

		if (SmartLocalization.LanguageManager.HasInstance)
		{
			SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
	}

	private void OnChangeLanguage(SmartLocalization.LanguageManager languageManager)
	{
		for(int i = 0; i < playerText.Length; i++)
		{
			// Slot i shows the localized "player" text followed by i + 1, so index 0 reads as
			// player 1.
			playerText[i].text = SmartLocalization.LanguageManager.Instance.GetTextValue("player") + " " + (i+1);
		}
	}

	/// <summary>
	/// Hides every prompt, then shows one pair per player: XInput or unrecognised first joysticks
	/// get Xbox prompts, DualShock gets PlayStation prompts, and a player with only a keyboard gets
	/// keyboard prompts.
	/// </summary>
	private void updateInputs(ControllerStatusChangedEventArgs obj)
	{
		for(int i = 0; i < xboxButtons.Length; i++)
		{
			xboxButtons[i].SetActive(false);
			xboxControls[i].SetActive(false);
		}

		for(int i = 0; i < psxButtons.Length; i++)
		{
			psxButtons[i].SetActive(false);
			psxControls[i].SetActive(false);
		}

		for(int i = 0; i < keyboardButtons.Length; i++)
		{
			keyboardButtons[i].SetActive(false);
			keyboardControls[i].SetActive(false);
		}

		for(int i = 0; i < ReInput.players.playerCount; i++)
		{
			Player player = ReInput.players.GetPlayer(i);
			if(player.controllers.joystickCount > 0)
			{
				if (player.controllers.Joysticks[0].name.Contains("XInput"))
				{
					xboxButtons[i].SetActive(true);
					xboxControls[i].SetActive(true);

					continue;
				}
				else if (player.controllers.Joysticks[0].name.Contains("Sony DualShock"))
				{
					psxButtons[i].SetActive(true);
					psxControls[i].SetActive(true);
					
					continue;
				}
				else
				{
					xboxButtons[i].SetActive(true);
					xboxControls[i].SetActive(true);

					continue;
				}
			}
			if(player.controllers.hasKeyboard)
			{
				keyboardControls[i].SetActive(true);
				keyboardButtons[i].SetActive(true);

				continue;
			}
		}
	}

	/// <summary>
	/// Home slots get the start prompt over SelectedColor; unjoined slots get the join prompt in
	/// the current game mode's colors.
	/// </summary>
	private void UpdateVisual()
	{
		for(int i = 0; i < Singleton<matchData>.Instance.playersTeam.Length; i++)
		{
			if(Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.home)
			{
				playerText[i].color = Color.white;
				playerBackground[i].color = Color.white;
				if(controlImage[i] != null && controlImage[i].GetComponentInChildren<Image>() != null)
				{
					controlImage[i].GetComponentInChildren<Image>().color = Color.white;
				}
				
				startText[i].color = Color.white;
				if(buttonImage[i] != null && buttonImage[i].GetComponentInChildren<Image>() != null)
				{
					buttonImage[i].GetComponentInChildren<Image>().color = Color.white;
				}

				playerBackground[i].color = SelectedColor;

				joinText[i].gameObject.SetActive(false);
				startText[i].gameObject.SetActive(true);
				controlImage[i].gameObject.SetActive(true);
				buttonImage[i].gameObject.SetActive(false);
			}

			// Away becomes none here, and since the none check follows, the slot is repainted as
			// unjoined in the same pass.
			if(Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.away)
			{
				Singleton<matchData>.Instance.playersTeam[i] = matchData.playerTeam.none;
			}		

			if(Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.none)
			{
				playerText[i].color = UnSelectedTextColor[(int)Singleton<matchData>.Instance.gameMode];
				playerBackground[i].color = UnSelectedColor[(int)Singleton<matchData>.Instance.gameMode];
				if(controlImage[i] != null && controlImage[i].GetComponentInChildren<Image>() != null)
				{
					controlImage[i].GetComponentInChildren<Image>().color = UnSelectedTextColor[(int)Singleton<matchData>.Instance.gameMode];
				}

				joinText[i].color = UnSelectedTextColor[(int)Singleton<matchData>.Instance.gameMode];
				if(buttonImage[i] != null && buttonImage[i].GetComponentInChildren<Image>() != null)
				{
					buttonImage[i].GetComponentInChildren<Image>().color = UnSelectedTextColor[(int)Singleton<matchData>.Instance.gameMode];
				}

				buttonImage[i].gameObject.SetActive(true);
				joinText[i].gameObject.SetActive(true);
				startText[i].gameObject.SetActive(false);
				controlImage[i].gameObject.SetActive(true);
			}
		}


	}

	private IEnumerator SelectPlayer()
	{
		yield return new WaitForSeconds(0.5f);
	}
	
	
	void Update ()
	{
		// The video check sits in the loop condition, so while a transition plays no player's Back
		// is read.
		for( int i = 0; i< controllersMan.connectedCount && !Singleton<transitionVideoManager>.Instance.playing; i++)
		{
			Rewired.Player player = Rewired.ReInput.players.GetPlayer(i);
			if (player.GetButtonDown("Back"))
			{
				// Back undoes a join first; only an unjoined player leaves, to the World Cup menu
				// with CommingFromFormationsWorldCup set in intCup mode and to the main menu
				// otherwise.
				if(Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.home)
				{
					Singleton<matchData>.Instance.playersTeam[i] = matchData.playerTeam.none;
					UpdateVisual ();
				}
				else
				{
					if(Singleton<matchData>.Instance.gameMode == matchData.GameMode.intCup)
					{
						Singleton<matchData>.Instance.CommingFromFormationsWorldCup = true;
						Singleton<transitionVideoManager>.Instance.GoToScene("WorldCup Menu", UnityEngine.Random.Range(1, 5));
					}
					else
					{
						Singleton<transitionVideoManager>.Instance.GoToScene("Main Menu", UnityEngine.Random.Range(1, 5));
					}
				}
			}
		}	

		// Any button press on a player's first joystick or keyboard reruns updateInputs, whose
		// choice still depends only on which controllers each player has.
		for(int i = 0; i < ReInput.players.playerCount; i++)
		{
			Player player = ReInput.players.GetPlayer(i);
			if(player.controllers.joystickCount > 0 && player.controllers.Joysticks[0].GetAnyButton())
			{
				Rewired.ControllerStatusChangedEventArgs obj = new Rewired.ControllerStatusChangedEventArgs("joystick", i, Rewired.ControllerType.Joystick);
				updateInputs(obj);
				continue;
			}
			if (player.controllers.Keyboard.GetAnyButton())
			{
				Rewired.ControllerStatusChangedEventArgs obj = new Rewired.ControllerStatusChangedEventArgs("keyboard", i, Rewired.ControllerType.Joystick);
				updateInputs(obj);
			}
		}
	}

	/// <summary>
	/// Runs after Update, so in a frame with both presses Back sees the slot before Select marks
	/// the player home.
	/// </summary>
	void LateUpdate()
	{
		for( int i = 0; i< controllersMan.connectedCount && !Singleton<transitionVideoManager>.Instance.playing; i++)
		{
			Rewired.Player player = Rewired.ReInput.players.GetPlayer(i);
			if (player.GetButtonDown("Select"))
			{
				Singleton<matchData>.Instance.playersTeam[i] = matchData.playerTeam.home;
				UpdateVisual ();
			}
		}
	}
}
