/*
 * Runs an in-game team picker in which each controller slot moves an icon between the left (home),
 * centre (no team) and right (away) positions, then writes the choices to matchData and
 * SimpleGameManager. updateJoysticks rebuilds joystickStates and shows or hides the four slot
 * icons from the Rewired joystick count, with a keyboard fallback. It runs on enable and on every
 * controller connect or disconnect. OnEnable then restores states and icon positions from
 * matchData.playersTeam. Update moves the icons, and Back or Select calls AssignTeams, which
 * rebinds human input and refreshes player states before returning to the pause menu.
 */
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class playerSelectIngame : MonoBehaviour
{
	/// <summary>
	/// The state of one controller slot. Slots marked disabled keep that state in OnEnable even
	/// when matchData gives them a team; only their icon is moved.
	/// </summary>
	private enum joystickState
	{
		onTeamHome = 0,
		onTeamAway = 1,
		noTeam = 2,
		disabled = 3
	}

	[SerializeField]
	private RawImage banderaHome;

	[SerializeField]
	private RawImage banderaAway;

	[SerializeField]
	private Text countryTextHome;

	[SerializeField]
	private Text countryTextAway;

	[SerializeField]
	private GameObject[] joysticks;

	[SerializeField]
	private GameObject[] joysticksDisabled;

	[SerializeField]
	private GameObject[] centerPosition;

	[SerializeField]
	private GameObject[] rightPosition;

	[SerializeField]
	private GameObject[] leftPosition;

	[SerializeField]
	private pauseGame PauseMenu;

	/// <summary>
	/// Always four entries, reallocated by each updateJoysticks call. A connect or disconnect event
	/// therefore resets every choice to noTeam or disabled, but it does not move the icons.
	/// </summary>
	private joystickState[] joystickStates;

	[SerializeField]
	private controllersManager controllersMan;

	[SerializeField]
	private float animationDuration = 1f;

	[SerializeField]
	private Ease easeForAnimation = Ease.OutQuad;

	private void Start()
	{
		matchData instance = Singleton<matchData>.Instance;
		// Only the home country is null-checked; the away fields are read inside the same branch.
		if (instance.homeTeam.country != null)
		{
			banderaHome.texture = instance.homeTeam.country.bandera;
			countryTextHome.text = instance.homeTeam.country.shortName;
			banderaAway.texture = instance.awayTeam.country.bandera;
			countryTextAway.text = instance.awayTeam.country.shortName;
		}
		// Subscribes to static Rewired events. OnDestroy removes these handlers so the events stop
		// calling this component after it is destroyed.
		ReInput.ControllerConnectedEvent += updateJoysticks;
		ReInput.ControllerDisconnectedEvent += updateJoysticks;
	}

	void OnDestroy()
	{
		ReInput.ControllerConnectedEvent -= updateJoysticks;
		ReInput.ControllerDisconnectedEvent -= updateJoysticks;
	}

	private void OnEnable()
	{
		// Must run first, because it allocates joystickStates before the loop below reads it.
		updateJoysticks(null);
		if (Singleton<matchData>.Instance.playersTeam != null)
		{
			// AssignTeams creates playersTeam with four entries, which matches joystickStates and
			// the per-slot icon arrays indexed here.
			for (int i = 0; i < Singleton<matchData>.Instance.playersTeam.Length; i++)
			{
				if (Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.home)
				{
					if (joystickStates[i] != joystickState.disabled)
					{
						joystickStates[i] = joystickState.onTeamHome;
					}
					joysticks[i].transform.position = leftPosition[i].transform.position;
				}
				else if (Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.away)
				{
					if (joystickStates[i] != joystickState.disabled)
					{
						joystickStates[i] = joystickState.onTeamAway;
					}
					joysticks[i].transform.position = rightPosition[i].transform.position;
				}
				else
				{
					if (joystickStates[i] != joystickState.disabled)
					{
						joystickStates[i] = joystickState.noTeam;
					}
					joysticks[i].transform.position = centerPosition[i].transform.position;
				}
			}
		}
	}

	private void updateJoysticks(ControllerStatusChangedEventArgs args)
	{
		// This local list shadows the joysticks field; the slot icon objects are reached through
		// this.joysticks.
		IList<Joystick> joysticks = ReInput.controllers.Joysticks;
		int num = joysticks.Count;
		// Handles counts 0 to 4. With no gamepads but a connected keyboard, num becomes 1, so slot
		// 0 is enabled as if one controller were present.
		if (joysticks.Count == 0)
		{
			if (ReInput.controllers.Keyboard.isConnected)
			{
				num = 1;
				joysticksDisabled[0].SetActive(false);
				joysticksDisabled[1].SetActive(true);
				joysticksDisabled[2].SetActive(true);
				joysticksDisabled[3].SetActive(true);
				this.joysticks[0].SetActive(true);
				this.joysticks[1].SetActive(false);
				this.joysticks[2].SetActive(false);
				this.joysticks[3].SetActive(false);
			}
			else
			{
				joysticksDisabled[0].SetActive(true);
				joysticksDisabled[1].SetActive(true);
				joysticksDisabled[2].SetActive(true);
				joysticksDisabled[3].SetActive(true);
				this.joysticks[0].SetActive(false);
				this.joysticks[1].SetActive(false);
				this.joysticks[2].SetActive(false);
				this.joysticks[3].SetActive(false);
			}
		}
		else if (joysticks.Count == 1)
		{
			joysticksDisabled[0].SetActive(false);
			joysticksDisabled[1].SetActive(true);
			joysticksDisabled[2].SetActive(true);
			joysticksDisabled[3].SetActive(true);
			this.joysticks[0].SetActive(true);
			this.joysticks[1].SetActive(false);
			this.joysticks[2].SetActive(false);
			this.joysticks[3].SetActive(false);
		}
		else if (joysticks.Count == 2)
		{
			joysticksDisabled[0].SetActive(false);
			joysticksDisabled[1].SetActive(false);
			joysticksDisabled[2].SetActive(true);
			joysticksDisabled[3].SetActive(true);
			this.joysticks[0].SetActive(true);
			this.joysticks[1].SetActive(true);
			this.joysticks[2].SetActive(false);
			this.joysticks[3].SetActive(false);
		}
		else if (joysticks.Count == 3)
		{
			joysticksDisabled[0].SetActive(false);
			joysticksDisabled[1].SetActive(false);
			joysticksDisabled[2].SetActive(false);
			joysticksDisabled[3].SetActive(true);
			this.joysticks[0].SetActive(true);
			this.joysticks[1].SetActive(true);
			this.joysticks[2].SetActive(true);
			this.joysticks[3].SetActive(false);
		}
		else if (joysticks.Count == 4)
		{
			joysticksDisabled[0].SetActive(false);
			joysticksDisabled[1].SetActive(false);
			joysticksDisabled[2].SetActive(false);
			joysticksDisabled[3].SetActive(false);
			this.joysticks[0].SetActive(true);
			this.joysticks[1].SetActive(true);
			this.joysticks[2].SetActive(true);
			this.joysticks[3].SetActive(true);
		}
		// Slots below num start as noTeam and the rest as disabled. For example, 2 joysticks give
		// noTeam, noTeam, disabled, disabled.
		joystickStates = new joystickState[4];
		for (int i = 0; i < num; i++)
		{
			joystickStates[i] = joystickState.noTeam;
		}
		for (int j = num; j < joystickStates.Length; j++)
		{
			joystickStates[j] = joystickState.disabled;
		}
	}

	/// <summary>
	/// Loops over every player in SimpleGameManager.players. A player in the kick-off, free kick,
	/// lateral, auto-attack or dribbling state re-enters that state, and a dribbler on a non-AI
	/// team is then handed to PlayerControlled. Failing those, during a PenalTopDown match state
	/// the current goalie is put into PenaltyDefense and the current kicker into PenaltyKick, and
	/// each is switched to its own team's control.
	/// </summary>
	private void RestartPlayerStates()
	{
		for (int i = 0; i < SimpleGameManager.Instance.players.Length; i++)
		{
			for (int j = 0; j < SimpleGameManager.Instance.players[i].Length; j++)
			{
				if (SimpleGameManager.Instance.players[i][j].CurrentState is GamePlayerState_KickOff)
				{
					SimpleGameManager.Instance.players[i][j].CurrentState.Enter();
				}
				else if (SimpleGameManager.Instance.players[i][j].CurrentState is GamePlayerState_FreeKick)
				{
					SimpleGameManager.Instance.players[i][j].CurrentState.Enter();
				}
				else if (SimpleGameManager.Instance.players[i][j].CurrentState is GamePlayerState_Lateral)
				{
					SimpleGameManager.Instance.players[i][j].CurrentState.Enter();
				}
				else if (SimpleGameManager.Instance.players[i][j].CurrentState is GamePlayerState_AutoAttack)
				{
					SimpleGameManager.Instance.players[i][j].CurrentState.Enter();
				}
				else if (SimpleGameManager.Instance.players[i][j].CurrentState is GamePlayerState_Dribbling)
				{
					SimpleGameManager.Instance.players[i][j].CurrentState.Enter();
					if (!SimpleGameManager.Instance.IsTeamIA(SimpleGameManager.Instance.players[i][j].GetTeam()))
					{
						SimpleGameManager.Instance.players[i][j].SetState<GamePlayerState_PlayerControlled>();
					}
				}
				else if (SimpleGameManager.Instance.CurrentState is GameManagerState_PenalTopDown)
				{
					if (((GameManagerState_PenalTopDown)SimpleGameManager.Instance.CurrentState).currentGoalie == SimpleGameManager.Instance.players[i][j])
					{
						SimpleGameManager.Instance.players[i][j].SetState<GamePlayerState_PenaltyDefense>();
						SimpleGameManager.Instance.SwitchPlayerTo(SimpleGameManager.Instance.players[i][j], SimpleGameManager.Instance.players[i][j].GetTeam(), false);
					}
					else if (((GameManagerState_PenalTopDown)SimpleGameManager.Instance.CurrentState).currentKicker == SimpleGameManager.Instance.players[i][j])
					{
						FSMData fSMData = new FSMData();
						fSMData.IntData = 1;
						SimpleGameManager.Instance.players[i][j].SetState<GamePlayerState_PenaltyKick>(fSMData);
						SimpleGameManager.Instance.players[i][j].AnimationDemo.ForceConnectedAnimation();
						SimpleGameManager.Instance.SwitchPlayerTo(SimpleGameManager.Instance.players[i][j], SimpleGameManager.Instance.players[i][j].GetTeam(), false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Commits the slot choices. First it resets playersTeam to four none entries and fills it for
	/// the first connectedCount slots, collecting the human slot indices. Then it puts every player
	/// back on AI input and gives each human slot the player on its side closest to the ball. Last,
	/// it creates, updates or clears GameInput per slot and restarts the player states.
	/// </summary>
	private void AssignTeams()
	{
		Singleton<matchData>.Instance.playersTeam = new matchData.playerTeam[4];
		for (int i = 0; i < 4; i++)
		{
			Singleton<matchData>.Instance.playersTeam[i] = matchData.playerTeam.none;
			Singleton<matchData>.Instance.playersTeam[i] = matchData.playerTeam.none;
		}
		List<int> list = new List<int>();
		for (int j = 0; j < controllersMan.connectedCount; j++)
		{
			switch (joystickStates[j])
			{
			case joystickState.onTeamHome:
				list.Add(j);
				Singleton<matchData>.Instance.playersTeam[j] = matchData.playerTeam.home;
				break;
			case joystickState.onTeamAway:
				list.Add(j);
				Singleton<matchData>.Instance.playersTeam[j] = matchData.playerTeam.away;
				break;
			}
		}
		// Assumes two teams of seven players each.
		for (int k = 0; k < 2; k++)
		{
			for (int l = 0; l < 7; l++)
			{
				SimpleGameManager.Instance.players[k][l].SetAIInput();
			}
		}
		SimpleGameManager.Instance.AssignAllControls();
		GamePlayer gamePlayer = null;
		for (int m = 0; m < list.Count; m++)
		{
			int num = 0;
			if (Singleton<matchData>.Instance.playersTeam[list[m]] == matchData.playerTeam.home)
			{
				num = 0;
			}
			else if (Singleton<matchData>.Instance.playersTeam[list[m]] == matchData.playerTeam.away)
			{
				num = 1;
			}
			// Swaps the side index in the second time. For example, a home slot goes from 0 to (0
			// + 1) % 2 = 1.
			if (SimpleGameManager.Instance.IsSecondTime())
			{
				num = (num + 1) % 2;
			}
			gamePlayer = SimpleGameManager.Instance.GetClosetPlayerToPoint(num, SimpleGameManager.Instance.Ball.transform.position);
			SimpleGameManager.Instance.SwitchPlayerTo(gamePlayer, list[m], true);
			// A player in the Lateral state keeps that state instead of becoming PlayerControlled.
			if (!(gamePlayer.CurrentState is GamePlayerState_Lateral))
			{
				gamePlayer.SetState<GamePlayerState_PlayerControlled>();
			}
		}
		for (int n = 0; n < 4; n++)
		{
			if (Singleton<matchData>.Instance.playersTeam[n] == matchData.playerTeam.none)
			{
				SimpleGameManager.Instance.GameInput[n] = null;
			}
			else if (SimpleGameManager.Instance.GameInput[n] == null)
			{
				// The team index is the playerTeam enum value minus one.
				SimpleGameManager.Instance.GameInput[n] = new Input_Human(n, (int)(Singleton<matchData>.Instance.playersTeam[n] - 1), SimpleGameManager.Instance);
			}
			else
			{
				SimpleGameManager.Instance.GameInput[n].team = (int)(Singleton<matchData>.Instance.playersTeam[n] - 1);
			}
		}
		RestartPlayerStates();
	}

	/// <summary>
	/// Returns 1 when at least one slot is home and at least one is away, and 0 otherwise.
	/// </summary>
	private int checkTeams()
	{
		bool flag = false;
		bool flag2 = false;
		for (int i = 0; i < Singleton<matchData>.Instance.playersTeam.Length; i++)
		{
			if (Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.home)
			{
				flag = true;
			}
			else if (Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.away)
			{
				flag2 = true;
			}
		}
		if (flag2 && flag)
		{
			return 1;
		}
		return 0;
	}

	private void Update()
	{
		// Reads the Rewired player with the same index as each connected slot; only button-down
		// events count, so holding a button moves an icon one step.
		for (int i = 0; i < controllersMan.connectedCount; i++)
		{
			Player player = ReInput.players.GetPlayer(i);
			if (player.GetButtonDown("UILeft"))
			{
				if (joystickStates[i] == joystickState.onTeamAway)
				{
					joystickStates[i] = joystickState.noTeam;
					// SetUpdate(true) runs the tween on unscaled time, so it still plays when
					// Time.timeScale is zero.
					joysticks[i].transform.DOMove(centerPosition[i].transform.position, animationDuration).SetEase(easeForAnimation).SetUpdate(true);
				}
				else if (joystickStates[i] == joystickState.noTeam && (controllersMan.connectedCount == 1 || (i == 0 && joystickStates[1] != joystickState.onTeamHome) || (i == 1 && joystickStates[0] != joystickState.onTeamHome)))
				{
					joystickStates[i] = joystickState.onTeamHome;
					joysticks[i].transform.DOMove(leftPosition[i].transform.position, animationDuration).SetEase(easeForAnimation).SetUpdate(true);
				}
			}
			else if (player.GetButtonDown("UIRight"))
			{
				if (joystickStates[i] == joystickState.onTeamHome)
				{
					joystickStates[i] = joystickState.noTeam;
					joysticks[i].transform.DOMove(centerPosition[i].transform.position, animationDuration).SetEase(easeForAnimation).SetUpdate(true);
				}
				else if (joystickStates[i] == joystickState.noTeam && (controllersMan.connectedCount == 1 || (i == 0 && joystickStates[1] != joystickState.onTeamAway) || (i == 1 && joystickStates[0] != joystickState.onTeamAway)))
				{
					joystickStates[i] = joystickState.onTeamAway;
					joysticks[i].transform.DOMove(rightPosition[i].transform.position, animationDuration).SetEase(easeForAnimation).SetUpdate(true);
				}
			}
			else if (player.GetButtonDown("Back"))
			{
				// Back and Select both commit the teams and return to the pause menu; they differ
				// only in the UI event they trigger.
				EventManager.TriggerEvent("UICancel", EventManager.Instance.GetEventData());
				AssignTeams();
				PauseMenu.VolverAMenuPausa();
			}
			else if (player.GetButtonDown("Select"))
			{
				EventManager.TriggerEvent("UIStart", EventManager.Instance.GetEventData());
				AssignTeams();
				PauseMenu.VolverAMenuPausa();
			}
		}
	}
}
