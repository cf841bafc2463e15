/*
 * Runs a team-selection screen where each player moves a controller icon left to the home team,
 * right to the away team or back to the center for no team. Start fills in default countries for
 * missing teams, shows their flags and short names, subscribes to Rewired connect and disconnect
 * events and builds the state arrays through updateJoysticks. updateJoysticks resizes the
 * per-player state array and starts a delayed coroutine that picks icon textures by controller
 * kind. Update turns UI buttons into state changes and DOTween moves each frame, and AssignTeams
 * copies states and controller kinds into the matchData singleton. In intCup and wRanking modes
 * player 0 is held on home and nobody can move to away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using DG.Tweening;
using UnityEngine.PostProcessing;

/// <summary>
/// The serialized arrays are indexed by Rewired player id; joystickSide holds two entries per
/// player, at i and i + 4, so it needs at least eight entries.
/// </summary>
public class playerSelectMenu : MonoBehaviour {
	[SerializeField] private Renderer banderaHome;
	[SerializeField] private Renderer banderaAway;

	[SerializeField] private VTextInterface countryTextHome;
	[SerializeField] private VTextInterface countryTextAway;

	[SerializeField] private ScriptableCountry defaultHome;
	[SerializeField] private ScriptableCountry defaultAway;

	[SerializeField] private Texture xboxDisabledTexture;
	[SerializeField] private Texture[] xboxTexture;
	[SerializeField] private Texture xboxEmptyTexture;

	[SerializeField] private Texture ps4DisabledTexture;
	[SerializeField] private Texture[] ps4Texture;
	[SerializeField] private Texture ps4EmptyTexture;

	[SerializeField] private Texture keyDisabledTexture;
	[SerializeField] private Texture[] keyTexture;
	[SerializeField] private Texture keyEmptyTexture;

	[SerializeField] private Texture switchDisabledTexture;
	[SerializeField] private Texture[] switchTexture;
	[SerializeField] private Texture switchEmptyTexture;
	[SerializeField] private Texture switchCantSelectTexture;

	[SerializeField] private MeshRenderer[] joystickEmpty;
	[SerializeField] private MeshRenderer[] joystickSide;
	[SerializeField] private MeshRenderer[] joysticks;
	[SerializeField] private MeshRenderer[] joysticksDisabled;

	[SerializeField] private GameObject[] centerPosition;
	[SerializeField] private GameObject[] rightPosition;
	[SerializeField] private GameObject[] leftPosition;
	/// <summary>
	/// Rebuilt by updateJoysticks with one entry per counted controller; Update, AssignTeams,
	/// CheckInHome and CheckInAway index it up to controllersMan.connectedCount, which must not
	/// exceed its length.
	/// </summary>
	[SerializeField] joystickState[] joystickStates;
	/// <summary>
	/// Replaced by a new four-entry array when the icon coroutine runs; slots that the coroutine
	/// does not reach keep the enum's first value, keyboard.
	/// </summary>
	[SerializeField] joystickType[] joystickTypes;
	[SerializeField] private controllersManager controllersMan;

    enum joystickState { onTeamHome, onTeamAway, noTeam, disabled };
    enum joystickType { keyboard, xbox, psx, other, none, switcht };

    /// <summary>
    /// Seconds taken by each DOMove in Update; Start moves player 0 with a zero duration instead.
    /// </summary>
    [SerializeField] private float animationDuration = 1f;
    [SerializeField] private DG.Tweening.Ease easeForAnimation = DG.Tweening.Ease.OutQuad;

    [SerializeField] private MeshRenderer AwayButton;
    /// <summary>
    /// Tint given to AwayButton in intCup and wRanking modes, where the away side cannot be chosen.
    /// </summary>
    [SerializeField] private Color AwayLockedColor;

	// Use this for initialization
	void Start () {

        // A team with no country gets the serialized default before its flag texture and short
        // name are read, so the two lines after each check always see a country.
        matchData matchInfo = Singleton<matchData>.Instance;
        if (!matchInfo.homeTeam.country)
        {
            Singleton<matchData>.Instance.homeTeam.country = defaultHome;
        }
        banderaHome.material.mainTexture = matchInfo.homeTeam.country.bandera;
        countryTextHome.RenderText = matchInfo.homeTeam.country.shortName;

        if (!matchInfo.awayTeam.country)
        {
            Singleton<matchData>.Instance.awayTeam.country = defaultAway;
        }
        banderaAway.material.mainTexture = matchInfo.awayTeam.country.bandera;
        countryTextAway.RenderText = matchInfo.awayTeam.country.shortName;

        // ReInput events are static, so OnDestroy must remove both handlers or they would keep
        // calling into this component after it is destroyed.
        ReInput.ControllerConnectedEvent += updateJoysticks;
		ReInput.ControllerDisconnectedEvent += updateJoysticks;

		// updateJoysticks never reads its argument, so null is enough for the first build.
		updateJoysticks(null);

		// Player 0 starts on the home side and its icon is placed there at once.
		if (joystickStates.Length > 0)
		{
            joystickStates[0] = joystickState.onTeamHome;
            joysticks[0].transform.position = leftPosition[0].transform.position;
		}
        // Locked modes hide player 0's disabled and empty icons, keep it on home, tint the away
        // button and hide joystickSide entries 4 to 7.
        if (Singleton<matchData>.Instance.gameMode == matchData.GameMode.intCup || Singleton<matchData>.Instance.gameMode == matchData.GameMode.wRanking)
        {
            joysticksDisabled[0].gameObject.SetActive(false);
            joystickEmpty[0].gameObject.SetActive(false);
            joystickStates[0] = joystickState.onTeamHome;
            joysticks[0].transform.DOMove(leftPosition[0].transform.position, 0f).SetEase(easeForAnimation);

            AwayButton.material.color = AwayLockedColor;
            for (int i = 4; i < 8; i++)
            {
                joystickSide[i].gameObject.SetActive(false);
            }
        }
	}

	void OnDestroy()
	{
		ReInput.ControllerConnectedEvent -= updateJoysticks;
		ReInput.ControllerDisconnectedEvent -= updateJoysticks;
	}

	void updateJoysticks(ControllerStatusChangedEventArgs args)
	{
		// This local shadows the field; below, this.joysticks is the icon renderer array and
		// joysticks is Rewired's list.
		IList<Joystick> joysticks = ReInput.controllers.Joysticks;
		int connectedCount = 0;
		connectedCount = joysticks.Count + 1;

		// The keyboard adds one slot only while fewer than four pads are connected: 2 pads plus
		// keyboard gives 3, 4 pads plus keyboard gives 4, 2 pads without keyboard gives 2.
		if(ReInput.controllers.Keyboard.isConnected && joysticks.Count < 4){
			connectedCount = joysticks.Count +1;
		}else{
			connectedCount = joysticks.Count;	
		}

		// A player with any pad or a keyboard shows its active icon; the disabled icon is hidden
		// in both branches, and the loop assumes the icon arrays have at least playerCount
		// entries.
		for (int i = 0; i < ReInput.players.playerCount; i++)
		{
			Player p = ReInput.players.GetPlayer(i);
			if (p.controllers.Joysticks.Count > 0 || p.controllers.hasKeyboard)
			{
				this.joysticks[i].gameObject.SetActive(true);
				this.joysticksDisabled[i].gameObject.SetActive(false);
			}else{
				this.joysticksDisabled[i].gameObject.SetActive(false);
				this.joysticks[i].gameObject.SetActive(false);
			}
		}


		// Indexes already present keep their state, so a team choice survives a reconnect; a new
		// index takes away if its icon sits on its right position, home if on its left, else
		// noTeam. Example: two stored states and connectedCount 3 keep both and derive the third
		// from position, while a lower count drops the trailing entries.
		if (joystickStates.Length > 0)
		{
			joystickState[] joystickStatesLocal = new joystickState[connectedCount];
			for (int i = 0; i < connectedCount; i++)
			{
				if (i < joystickStates.Length)
				{
					joystickStatesLocal[i] = joystickStates[i];
				}
				else
				{
					joystickStatesLocal[i] = joystickState.noTeam;
					if (this.joysticks[i].transform.position == rightPosition[i].transform.position)
					{
						joystickStatesLocal[i] = joystickState.onTeamAway;
					}
					else if (this.joysticks[i].transform.position == leftPosition[i].transform.position)
					{
						joystickStatesLocal[i] = joystickState.onTeamHome;
					}
				}
			}
			joystickStates = joystickStatesLocal;
		}
		else
		{
			// With no stored states every counted slot starts at noTeam.
			joystickStates = new joystickState[connectedCount];
			for (int i = 0; i < connectedCount; i++)
			{
				joystickStates[i] = joystickState.noTeam;
			}
		}
		// Each connect or disconnect starts a separate coroutine, and each one rewrites every
		// player's textures when it ends.
		StartCoroutine(SetearIconosControles(connectedCount));
	}

	IEnumerator SetearIconosControles(int connectedCount)
	{
		// Controller names are read a quarter second after the event rather than inside the
		// callback.
		yield return new WaitForSeconds(0.25f);
		// Four entries indexed by player id, so more than four Rewired players would index past
		// the end.
		joystickTypes = new joystickType[4];
		for (int i = 0; i < ReInput.players.playerCount; i++)
		{
			Player p = ReInput.players.GetPlayer(i);
			// Only the first pad's name decides the kind: XInput gets xbox art, Sony DualShock
			// gets ps4 art, any other pad gets xbox art typed other, a keyboard alone gets
			// keyboard art. The pad checks come first, so a player holding a pad and a keyboard
			// counts as the pad.
			if (p.controllers.Joysticks.Count > 0 && (p.controllers.Joysticks[0]).name.Contains("XInput"))
			{
				this.joysticks[i].material.mainTexture = xboxTexture[i];
				this.joysticksDisabled[i].material.mainTexture = xboxDisabledTexture;
				this.joystickEmpty[i].material.mainTexture = xboxEmptyTexture;
				this.joystickSide[i].material.mainTexture = xboxDisabledTexture;
				this.joystickSide[i + 4].material.mainTexture = xboxDisabledTexture;
				joystickTypes[i] = joystickType.xbox;
			}
			else if (p.controllers.Joysticks.Count > 0 && (p.controllers.Joysticks[0]).name.Contains("Sony DualShock"))
			{
				this.joysticks[i].material.mainTexture = ps4Texture[i];
				this.joysticksDisabled[i].material.mainTexture = ps4DisabledTexture;
				this.joystickEmpty[i].material.mainTexture = ps4EmptyTexture;
				this.joystickSide[i].material.mainTexture = ps4DisabledTexture;
				this.joystickSide[i + 4].material.mainTexture = ps4DisabledTexture;
				joystickTypes[i] = joystickType.psx;
			}
			else if (p.controllers.Joysticks.Count > 0)
			{
				this.joysticks[i].material.mainTexture = xboxTexture[i];
				this.joysticksDisabled[i].material.mainTexture = xboxDisabledTexture;
				this.joystickEmpty[i].material.mainTexture = xboxEmptyTexture;
				this.joystickSide[i].material.mainTexture = xboxDisabledTexture;
				this.joystickSide[i + 4].material.mainTexture = xboxDisabledTexture;
				joystickTypes[i] = joystickType.other;
			}
			else if (p.controllers.hasKeyboard)
			{
				this.joysticks[i].material.mainTexture = keyTexture[i];
				this.joysticksDisabled[i].material.mainTexture = keyDisabledTexture;
				this.joystickEmpty[i].material.mainTexture = keyEmptyTexture;
				this.joystickSide[i].material.mainTexture = keyDisabledTexture;
				this.joystickSide[i + 4].material.mainTexture = keyDisabledTexture;
				joystickTypes[i] = joystickType.keyboard;
			}
			else
			{
				// A player with nothing assigned still gets ps4 textures and is typed none.
				this.joysticks[i].material.mainTexture = ps4Texture[i];
				this.joysticksDisabled[i].material.mainTexture = ps4DisabledTexture;
				this.joystickEmpty[i].material.mainTexture = ps4EmptyTexture;
				this.joystickSide[i].material.mainTexture = ps4DisabledTexture;
				this.joystickSide[i + 4].material.mainTexture = ps4DisabledTexture;
				joystickTypes[i] = joystickType.none;
			}

		}

	}

	/// <summary>
	/// Resets four team slots to none, then marks home or away for each counted player; noTeam
	/// stays none. Example: states home, noTeam, away with a count of 3 give home, none, away,
	/// none. controllerTypes is written but never reset or allocated here, and joystickTypes must
	/// already hold connectedCount entries.
	/// </summary>
	public void AssignTeams()
	{
        Singleton<matchData>.Instance.playersTeam = new matchData.playerTeam[4];
        for (int i = 0; i < 4; i++)
        {
            Singleton<matchData>.Instance.playersTeam[i] = matchData.playerTeam.none;
            Singleton<matchData>.Instance.playersTeam[i] = matchData.playerTeam.none;
        }
        for (int i = 0; i < controllersMan.connectedCount; i++)
        {
            if (joystickStates[i] == joystickState.onTeamHome)
                Singleton<matchData>.Instance.playersTeam[i] = matchData.playerTeam.home;
            else if (joystickStates[i] == joystickState.onTeamAway)
                Singleton<matchData>.Instance.playersTeam[i] = matchData.playerTeam.away;

            if (joystickTypes[i] == joystickType.none)
                Singleton<matchData>.Instance.controllerTypes[i] = matchData.controllerType.none;
            else if (joystickTypes[i] == joystickType.keyboard)
                Singleton<matchData>.Instance.controllerTypes[i] = matchData.controllerType.keyboard;
            else if (joystickTypes[i] == joystickType.other)
                Singleton<matchData>.Instance.controllerTypes[i] = matchData.controllerType.other;
            else if (joystickTypes[i] == joystickType.xbox)
                Singleton<matchData>.Instance.controllerTypes[i] = matchData.controllerType.xbox;
            else if (joystickTypes[i] == joystickType.psx)
                Singleton<matchData>.Instance.controllerTypes[i] = matchData.controllerType.psx;
            else if (joystickTypes[i] == joystickType.switcht)
                Singleton<matchData>.Instance.controllerTypes[i] = matchData.controllerType.switcht;
        }
    }

    /// <summary>
    /// True when any counted player is on home; CheckInAway does the same for away.
    /// </summary>
    bool CheckInHome()
    {
        bool inHome = false;
        for (int i = 0; i < controllersMan.connectedCount; i++)
        {
            if (joystickStates[i] == joystickState.onTeamHome)
                inHome = true;
        }
        return inHome;
    }

    bool CheckInAway()
    {
        bool inHome = false;
        for (int i = 0; i < controllersMan.connectedCount; i++)
        {
            if (joystickStates[i] == joystickState.onTeamAway)
                inHome = true;
        }
        return inHome;
    }

    // Update is called once per frame
    void Update()
    {
        // The playing test is part of the loop condition, so no player's input is read while a
        // transition video plays.
        for (int i = 0; i < controllersMan.connectedCount && !Singleton<transitionVideoManager>.Instance.playing; i++)
        {
            Player p = ReInput.players.GetPlayer(i);
            // Left moves one step toward home: away goes to center, center goes to home, and home
            // stays put.
            if (p.GetButtonDown("UILeft"))
            {
                if (joystickStates[i] == joystickState.onTeamAway)
                {
                    EventManager.TriggerEvent("UISelectPlayerControlLeft", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, "", 0f, null));
                    joystickStates[i] = joystickState.noTeam;
                    joysticks[i].transform.DOMove(centerPosition[i].transform.position, animationDuration).SetEase(easeForAnimation);
                }
                else if (joystickStates[i] == joystickState.noTeam)
                {
                    EventManager.TriggerEvent("UISelectPlayerControlLeft", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, "", 0f, null));
                    joystickStates[i] = joystickState.onTeamHome;
                    joysticks[i].transform.DOMove(leftPosition[i].transform.position, animationDuration).SetEase(easeForAnimation);
                }
            }
            else if (p.GetButtonDown("UIRight"))
            {
                // Right moves one step toward away: home goes to center except player 0 in locked
                // modes, and center goes to away only outside locked modes.
                if (joystickStates[i] == joystickState.onTeamHome && (i != 0 || (Singleton<matchData>.Instance.gameMode != matchData.GameMode.wRanking && Singleton<matchData>.Instance.gameMode != matchData.GameMode.intCup )))
                {
                    EventManager.TriggerEvent("UISelectPlayerControlRight", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, "", 0f, null));
                    joystickStates[i] = joystickState.noTeam;
                    joysticks[i].transform.DOMove(centerPosition[i].transform.position, animationDuration).SetEase(easeForAnimation);
                }
                else if (joystickStates[i] == joystickState.noTeam && Singleton<matchData>.Instance.gameMode != matchData.GameMode.wRanking && Singleton<matchData>.Instance.gameMode != matchData.GameMode.intCup)
                {
                    EventManager.TriggerEvent("UISelectPlayerControlRight", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, "", 0f, null));
                    joystickStates[i] = joystickState.onTeamAway;
                    joysticks[i].transform.DOMove(rightPosition[i].transform.position, animationDuration).SetEase(easeForAnimation);
                }
            }
            else if (p.GetButtonDown("Back"))
            {
				// Any player's Back leaves the screen: intCup sets the world cup return flag and
				// loads WorldCup Menu, other modes load Main Menu, each with an integer from 1 to
				// 4 from Random.Range's exclusive upper bound.
				if(Singleton<matchData>.Instance.gameMode == matchData.GameMode.intCup){
					Singleton<matchData>.Instance.CommingFromFormationsWorldCup = true;
					Singleton<transitionVideoManager>.Instance.GoToScene("WorldCup Menu", UnityEngine.Random.Range(1, 5), null, true);
				}
				else{
					Singleton<transitionVideoManager>.Instance.GoToScene("Main Menu", UnityEngine.Random.Range(1, 5), null, true);
				}
                EventManager.TriggerEvent("UICancel", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, "", 0f, null));
            }
            else if (p.GetButtonDown("Select"))
            {
                // Select only raises UIStart; this method neither checks team states nor calls
                // AssignTeams.
                EventManager.TriggerEvent("UIStart", EventManager.Instance.GetEventData(null, 0, default(Vector3), null, "", 0f, null));
            }
        }
    }
}
