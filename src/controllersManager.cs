/*
 * Keeps Rewired controller assignments in step with the plugged-in joysticks and the keyboard.
 * Awake counts devices, attaches the keyboard and picks player 0's gameplay layout. The connect
 * and disconnect events then recount and reassign, toggle a warning object, and tell the pause
 * manager when a joystick drops and when every dropped one is back. In the tutorial a disconnect
 * skips the warning and the pause and reassigns at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class controllersManager : MonoBehaviour
{
	/// <summary>
	/// Joystick count plus one for the keyboard, which only counts while fewer than four joysticks
	/// are present.
	/// </summary>
	public int connectedCount;
	public GameObject disconnectedWarning;
    public GameObject disconnectedWarningSwitch;

	public List<int> pressedL;
	public List<int> pressedR;

    mode[] modejoysticks;

    public bool inGame = true;

    public pauseGame pauseManager;

    /// <summary>
    /// Ids reported disconnected and not yet reconnected; the pause is lifted only once this is
    /// empty.
    /// </summary>
    public List<int> DisconnectedJoysticks;

    public bool disconnectedJoy;

    public bool showingApplet;
    void Awake()
	{
		pressedL = new List<int> ();
		pressedR = new List<int> ();

        modejoysticks = new mode[8];
        disconnectedJoy = false;
        DisconnectedJoysticks = new List<int>();

        // Subscribed in Awake and removed in OnDestroy.
        ReInput.ControllerConnectedEvent += updateJoysticks;
        ReInput.ControllerDisconnectedEvent += disconnected;

        IList<Joystick> aux = ReInput.controllers.Joysticks;
        // Example: two joysticks plus the keyboard give 3, and the keyboard goes to player index
        // 2.
        if (ReInput.controllers.Keyboard.isConnected && aux.Count < 4)
            connectedCount = aux.Count + 1;
        else
            connectedCount = aux.Count;

        if (ReInput.controllers.Keyboard.isConnected && connectedCount < 4)
        {
            Player pl = ReInput.players.GetPlayer(connectedCount - 1);
            pl.controllers.AddController(ControllerType.Keyboard, ReInput.controllers.Keyboard.id, true);
        }

        if (connectedCount == 0 && disconnectedWarning != null)
        {
            disconnectedWarning.SetActive(true);
        }

        // The tutorial forces the Default layout whatever controller type matchData holds; only
        // player 0's maps change.
        bool ssg = (SimpleGameManager.Instance != null && SimpleGameManager.Instance.tutorial);

        if (!ssg)
        {
            // type1 selects Default and anything else selects Type2; the other layout is disabled
            // so both are never active together for player 0.
            if (Singleton<matchData>.Instance.controller == matchData.Controller.type1)
            {
                Player pl = ReInput.players.GetPlayer(0);
                pl.controllers.maps.SetMapsEnabled(true, "Game", "Default");
                pl.controllers.maps.SetMapsEnabled(false, "Game", "Type2");
            }
            else
            {
                Player pl = ReInput.players.GetPlayer(0);
                pl.controllers.maps.SetMapsEnabled(false, "Game", "Default");
                pl.controllers.maps.SetMapsEnabled(true, "Game", "Type2");
            }
        }
        else
        {
            Player pl = ReInput.players.GetPlayer(0);
            pl.controllers.maps.SetMapsEnabled(true, "Game", "Default");
            pl.controllers.maps.SetMapsEnabled(false, "Game", "Type2");
        }
    }

    void OnDestroy()
    {
        ReInput.ControllerConnectedEvent -= updateJoysticks;
        ReInput.ControllerDisconnectedEvent -= disconnected;
    }

    /// <summary>
    /// Turns off the Menu and Default maps for every player; EnableInput reverses it.
    /// </summary>
    public void DisableInput()
    {
        for(int i = 0; i < ReInput.players.playerCount; i++)
        {
            Player pl = ReInput.players.GetPlayer(i);
            pl.controllers.maps.SetMapsEnabled(false, "Menu");
            pl.controllers.maps.SetMapsEnabled(false, "Default");
        }
    }

    public void EnableInput()
    {
        for (int i = 0; i < ReInput.players.playerCount; i++)
        {
            Player pl = ReInput.players.GetPlayer(i);
            pl.controllers.maps.SetMapsEnabled(true, "Menu");
            pl.controllers.maps.SetMapsEnabled(true, "Default");
        }
    }

    /// <summary>
    /// The recount sees the joystick list after removal: one joystick plus the keyboard dropping to
    /// no joysticks leaves connectedCount at 1 and the keyboard on player 0.
    /// </summary>
    public void disconnected(ControllerStatusChangedEventArgs args)
    {
        bool ssg = (SimpleGameManager.Instance != null && SimpleGameManager.Instance.tutorial);
        Debug.Log("JOYSTICK " + args.controllerId + " DISCONNECTED " + args.name);
       
        if (!ssg && disconnectedWarning != null)
        {
            disconnectedWarning.SetActive(true);
        }

        if (ReInput.controllers.Keyboard.isConnected && ReInput.controllers.joystickCount < 4)
            connectedCount = ReInput.controllers.joystickCount + 1;
        else
            connectedCount = ReInput.controllers.joystickCount;

        if (ReInput.controllers.Keyboard.isConnected && connectedCount < 4)
        {
            Player pl = ReInput.players.GetPlayer(connectedCount - 1);
            pl.controllers.AddController(ControllerType.Keyboard, ReInput.controllers.Keyboard.id, true);
        }

        // Outside a match the remaining joysticks are re-added to players 0, 1, ... in list order,
        // closing the gap left by the removed one.
        if (!inGame)
        {
            for (int i = 0; i < ReInput.controllers.joystickCount; i++)
            {
                Player pl = ReInput.players.GetPlayer(i);
                pl.controllers.AddController(ControllerType.Joystick, ReInput.controllers.Joysticks[i].id, true);
            }
        }

        // Recorded even in the tutorial, where updateJoysticks below removes it again at once.
        DisconnectedJoysticks.Add(args.controllerId);

        if (pauseManager != null && !ssg)
        {
            disconnectedJoy = true;
            pauseManager.UnconnectedJoystick();
        }

        if (ssg)
        {
            updateJoysticks(args);
        }
    }

    /// <summary>
    /// Counts the first four matchData team slots set to home or away; for example, home, away and
    /// two other values give 2.
    /// </summary>
    public int HumanPlayers()
    {
        int res = 0;
        for(int i = 0; i < 4; i++)
        {
            if(Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.home ||
               Singleton<matchData>.Instance.playersTeam[i] == matchData.playerTeam.away)
            {
                res++;
            }
        }

        return res;
    }

	/// <summary>
	/// Joystick i goes to player i and the keyboard to the player after the last joystick, for
	/// example player 3 with three joysticks; with four joysticks the keyboard is not assigned.
	/// </summary>
	void updateJoysticks(ControllerStatusChangedEventArgs args)
	{
        bool ssg = (SimpleGameManager.Instance != null && SimpleGameManager.Instance.tutorial);
        if (disconnectedWarning != null)
        {
            disconnectedWarning.SetActive(false);
        }

		IList<Joystick> aux = ReInput.controllers.Joysticks;

		if(ReInput.controllers.Keyboard.isConnected && aux.Count < 4)
			connectedCount = aux.Count + 1;
		else
			connectedCount = aux.Count;

		for (int i = 0; i < ReInput.controllers.joystickCount; i++) 
		{
			Player pl = ReInput.players.GetPlayer (i);
			pl.controllers.AddController (ControllerType.Joystick, ReInput.controllers.Joysticks [i].id, true);
		}
	
		if (ReInput.controllers.Keyboard.isConnected && aux.Count < 4)
		{
			Player pl = ReInput.players.GetPlayer(aux.Count);
			pl.controllers.AddController(ControllerType.Keyboard, ReInput.controllers.Keyboard.id, true);
		}

        if(args != null)
        {
            DisconnectedJoysticks.Remove(args.controllerId);
        }
        
        // Resumes only after every recorded disconnect is cleared and the pause manager was told
        // of one; a null args leaves the list as it was.
        if(pauseManager && DisconnectedJoysticks.Count == 0 && disconnectedJoy)
        {
            pauseManager.ConnectedJoystick();
            disconnectedJoy = false;
        }
	}

    enum mode
    {
        none = 0,
        single,
        dual,
        dualtosingle,
        singletodual
    };
}
