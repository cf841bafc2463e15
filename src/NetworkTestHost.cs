/*
 * Runs the host side of a networked test match and shows an on-screen debug panel for it. Before
 * connecting, the panel lets the user create or list matchmaking rooms. Once connected, it can
 * shut the session down and inspect each cube's network and animation state. The Primitive
 * overrides fill in Host's lifecycle hooks. PrimitiveSendInitializationValues records and sends
 * the host's player count, formation and country. PrimitiveUpdateConfiguration merges those values
 * with the guest's reply into configuration, and PrimitiveMaterialize then builds the system event
 * from that configuration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;


public class NetworkTestHost : Host
{
    /// <summary>
    /// Room name passed to CreateMatch by both the Create Room button and CallCreateMatch.
    /// </summary>
    string m_MatchName  = "90sSoccer1";


    /// <summary>
    /// Starts as true, and while it is true OnGUI returns before drawing anything.
    /// </summary>
    bool gameStarted = true;



    /// <summary>
    /// Set in PrimitiveSendInitializationValues and read in PrimitiveUpdateConfiguration, so the
    /// send step must run first or the host values stay 0.
    /// </summary>
    private int localNumPlayers;
    private int hostformation;
    /// <summary>
    /// Guest values stay 0 if the guest's init packet lacks the matching name.
    /// </summary>
    private int remoteguestformation;
    private int hostcountry;
    private int remoteguestcountry;	
    /// <summary>
    /// Each flag toggles one expandable debug section of the connected panel.
    /// </summary>
    private bool showPositions = false;
	private bool showRotations = false;
	private bool showStates = false;    
	private bool showAuth = false;    

    //////////////////////////////////////////////////////////////////////////////////////
    /// GUI stuff
    private void OnGUI()
    {
        if (gameStarted == true)
            return; 

        // GUIStyle is a class, so this is the skin's own label style, and setting its font size
        // changes every label drawn with the skin.
        GUIStyle labelStyle = GUI.skin.label;

        int labelFontSize = 13;

        GUI.skin.textArea.fontSize = labelFontSize;

        GUI.skin.button.fontSize = labelFontSize;
        
        GUI.skin.box.fontSize = labelFontSize;

        labelStyle.fontSize = labelFontSize;

        // Offsets the whole panel 25 pixels down from the top of the screen.
        GUI.BeginGroup(new Rect(0, 25, 800, 1200));

        GUILayout.BeginHorizontal();
        GUILayout.Label("[[HOST]]");
        // An empty cloud project id means the project has no multiplayer service set up.
        if(string.IsNullOrEmpty(Application.cloudProjectId))
	    {
		    GUILayout.Label("You must set up the project first. See the Multiplayer tab in the Service Window");
        } else {
		    GUILayout.Label("Cloud.Id: " + Application.cloudProjectId);
        }
        if(m_MatchJoined)
        	GUILayout.Label("Match:'" + m_MatchName);
        else if(m_MatchCreated)
	        GUILayout.Label("Match:" + m_MatchName);
        GUILayout.EndHorizontal();


        if (GUILayout.Button("DISABLE"))
        {
            // Disabling the component stops Unity calling OnGUI, which hides the panel.
            enabled = false;
        }

        // The label shows the current mode, and the new value is copied into the context so both
        // keep the same setting.
        if (GUILayout.Button(WakesNextPlayerOnInput ? "User input(Q)" : "Auto Input"))
        {
            WakesNextPlayerOnInput = !WakesNextPlayerOnInput;
            ((NetworkTestContext)context).WakesNextPlayerOnInput =  WakesNextPlayerOnInput; 
        }
			
        // Connected view; the else branch further down is the lobby view.
        if(m_MatchCreated || m_MatchJoined) {
            GUILayout.Label("Relay Server: " + m_MatchInfo.address + ":" + m_MatchInfo.port);
            GUILayout.Label("NetworkID: " + m_MatchInfo.networkId + " NodeID: " + m_MatchInfo.nodeId );
		
            // Shutdown runs Disconnect, then DropMatchConnection, then Timeout, in that order.
            if(GUILayout.Button("Shutdown"))
            {
                Disconnect();
                DropMatchConnection();
                Timeout();
            }

            if (showNetworkStatus)
            {
                if (GUILayout.Button("Hide Network status"))
                {
                    showNetworkStatus = !showNetworkStatus;
                }
                // The post-increment advances NoIncomingMessagesCount on every OnGUI pass that
                // builds this text. The shown value is the count before that pass.
                GUILayout.TextArea("RCVD:" + Environment.NewLine +
                                   MessagesBeingReceived + Environment.NewLine +
                                   "[" + IncomingMessagesCount + "] incoming messages" + Environment.NewLine +
                                   "[" + NoIncomingMessagesCount++ + "] ticks w/o messages" + Environment.NewLine +
                                   "[" + readMessagesDelta + "] messages read in last time step");

                GUILayout.TextArea("SENT:" + Environment.NewLine +
                                   MessagesBeingSent + Environment.NewLine +
                                   "[" + OutgoingMessagesCount + "] outgoing messages" + Environment.NewLine +
                                   "[" + NoOutgoingMessagesCount++ + "] ticks w/o messages" + Environment.NewLine +
                                   "[" + sentMessagesDelta + "] messages sent in last time step");
            }
            else
            {
                if (GUILayout.Button("Show Network status"))
                {
                    showNetworkStatus = !showNetworkStatus;
                }
            }	    

	    if (showPositions)
	    {
		if (GUILayout.Button("Hide Positions"))
		{
		 showPositions = !showPositions; 
		}
		// For each cube, NetworkInfo gives its id, the positions of its smoothed and touching
		// objects, and its authority index.
		for (int i = 0; i < configuration.NumCubes; i++)
			{
				GameObject cube = context.GetCube(i);
				NetworkInfo ni = cube.GetComponent<NetworkInfo> ();
				GUILayout.TextArea ("[" + ni.GetCubeId () + "]:(" + cube.transform.position +") smth:(" 
					+ ni.smoothed.transform.position + ") tch:(" 
					+ ni.touching.transform.position + ") auth: " 
					+  ni.GetAuthorityIndex() );
			}	
	    }
	    else
	    {
				if (GUILayout.Button("Show Positions"))
				{
				 showPositions = !showPositions; 
				}		
	    }	    

	    if (showAuth)
	    {
		if (GUILayout.Button("Hide Authority"))
		{
		 showAuth = !showAuth; 
		}
		for (int i = 0; i < configuration.NumCubes; i++)
			{
				GameObject cube = context.GetCube(i);
				NetworkInfo ni = cube.GetComponent<NetworkInfo> ();
				// Shows the ownership sequence next to the authority index for each cube.
				GUILayout.TextArea ("[" + ni.GetCubeId () + "]:own:" 
					+ ni.GetOwnershipSequence() + "auth: " 
					+  ni.GetAuthorityIndex() );
			}	
	    }
	    else
	    {
				if (GUILayout.Button("Show Authority"))
				{
				 showAuth = !showAuth; 
				}		
	    }	           

	    if (showRotations)
	    {
		if (GUILayout.Button("Hide Rotations"))
		{
		 showRotations = !showRotations; 
		}
		for (int i = 0; i < configuration.NumCubes; i++)
			{
				GameObject cube = context.GetCube(i);
				NetworkInfo ni = cube.GetComponent<NetworkInfo> ();
				GUILayout.TextArea ("[" + ni.GetCubeId () + "]:(" + cube.transform.rotation +") smth:(" 
					+ ni.smoothed.transform.rotation + ") touch:(" 
					+ ni.touching.transform.rotation + ") auth: " 
					+  ni.GetAuthorityIndex() );
			}	
	    }
	    else
	    {
				if (GUILayout.Button("Show Rotations"))
				{
				 showRotations = !showRotations; 
				}		
	    }	      

	    if (showStates)
	    {
				if (GUILayout.Button("Hide States"))
				{
				 showStates = !showStates; 
				}
				for (int i = 0; i < configuration.NumCubes; i++)
				{
				GameObject cube = context.GetCube(i);
				NetworkInfo ni = cube.GetComponent<NetworkInfo> ();
				string o= "[" + ni.GetCubeId () + "]:anim.state(" 
					+ ni.AnimationState;
			
				// Takes the first Animator under the cube and reports the full path hash of layer
				// 0's current state. The hash is left out when there is no Animator.
				Animator anim = cube.GetComponentInChildren<Animator> ();		

				if(anim != null) 
					o = o+"|"+ anim.GetCurrentAnimatorStateInfo(0).fullPathHash;

				o = o + ")";

				State[] states = cube.GetComponentsInChildren<State> ();

				// Only the first active and enabled State component is appended, because the break
				// stops the scan after it.
				foreach (State s in states)
					if (s.isActiveAndEnabled)
						{
									o = o +" state:(" + s.GetType ().Name +")";
									break;
						}

				GUILayout.TextArea (o);
					}	
	    }
	    else
	    {
				// Opening the section also writes a one-time snapshot of every cube to the
				// console. There the state name comes before the animation hash, which is the
				// reverse of the on-screen order.
				if (GUILayout.Button ("Show States")) {

					// showStates is false in this branch, so the snapshot is logged each time the
					// section is opened.
					if (!showStates) {
							string o = "CHARACTER STATES [HOST]" + Environment.NewLine + "============" + Environment.NewLine;
						
							for (int i = 0; i < configuration.NumCubes; i++) {
									GameObject cube = context.GetCube (i);
									NetworkInfo ni = cube.GetComponent<NetworkInfo> ();
									string p = "[" + ni.GetCubeId () + "]:state(";
				
									State[] states = cube.GetComponentsInChildren<State> ();

									foreach (State s in states)
										if (s.isActiveAndEnabled) {
											p = p + s.GetType ().Name + ") anim.state:(";
											break;
										}

									Animator anim = cube.GetComponentInChildren<Animator> ();		
									if (anim != null)
											p = p+ anim.GetCurrentAnimatorStateInfo (0).fullPathHash;

									p = p + ")";

									o = o + p + Environment.NewLine;
							}

							Debug.Log (o);
					}

					showStates = !showStates;
			}	    
	    }	    

        }
		else
        { 
            if (GUILayout.Button("Create Room"))
            {
                CreateMatch(m_MatchName);
            }

            if(GUILayout.Button("List rooms"))
                ListMatches();

            // The heading appears only when m_MatchList holds at least one room.
            if (m_MatchList.Count > 0)
                GUILayout.Label("Current rooms:");

            foreach (MatchInfoSnapshot match in m_MatchList)
            {
                if (GUILayout.Button(match.name))
                {
                }
            }
        }
        GUI.EndGroup();
    }	    

    protected override void PrimitiveSendInitializationValues() 
    {
        // The host always advertises 7 local players, whatever the match data holds.
        localNumPlayers = 7;
        PacketSerializer.InitIntValue numCubes = new PacketSerializer.InitIntValue ("numCubes", localNumPlayers); 
		
		List<PacketSerializer.InitIntValue> initIntValues = new List<PacketSerializer.InitIntValue>();

		initIntValues.Add(numCubes);

		// Formation and country come from the home team in the matchData singleton and are also
		// kept in fields for PrimitiveUpdateConfiguration.
		hostformation = Singleton<matchData>.Instance.homeTeam.formation;
		PacketSerializer.InitIntValue homeFormation = new PacketSerializer.InitIntValue ("hostformation", hostformation); 
		initIntValues.Add(homeFormation);

		hostcountry = Singleton<matchData>.Instance.homeTeam.country.ID;
		PacketSerializer.InitIntValue homeCountry = new PacketSerializer.InitIntValue ("hostcountry", hostcountry); 
		initIntValues.Add(homeCountry);

		SendInitializationToConnectedClients(initIntValues, null, null, null, null, null, true);
    }

    protected override void PrimitiveUpdateConfiguration() 
    {
        // Values are matched by exact name, and unknown names are ignored. If a name repeats, the
        // later value overwrites the earlier one.
        foreach (PacketSerializer.InitIntValue iv in receivedInitIntValues)  
		{
			if (iv.name.Equals ("numCubes")) {
				remoteNumCubes = iv.value;
			} else if (iv.name.Equals ("guestformation")) {
				remoteguestformation = iv.value;
			} else if (iv.name.Equals ("guestcountry")) {
				remoteguestcountry = iv.value;
			}
		}

        // Cube totals are the local count plus the guest's numCubes plus one neutral cube. For
        // example, 7 + 7 + 1 gives 15.
        configuration.NumLocalCubes = localNumPlayers;
        configuration.NumRemoteCubes = remoteNumCubes;		
        configuration.NumNeutralCubes = 1;
		configuration.HostFormation = hostformation;
		configuration.GuestFormation = remoteguestformation;
		configuration.HostCountry = hostcountry;
		configuration.GuestCountry = remoteguestcountry;
	}

    protected override void PrimitiveMaterialize() 
    {
        // Built from configuration, so it relies on PrimitiveUpdateConfiguration having already
        // filled it in.
        packetSystemEvent = new MultiplayerApplication.SystemEvent(configuration);
    }

    protected override void PrimitiveStartGame() 
    {
        // In auto-input mode the first player is woken as soon as the game starts. Otherwise
        // waking waits for user input.
        if (!WakesNextPlayerOnInput)
        {
            ((NetworkTestContext)context).WakeNextPlayer();
        }
    }

    protected override void PrimitiveDisconnect()
    {
        Debug.Log ("Disconnected from matchmaking");
    }

    protected override void PrimitiveRemotelyDisconnected()
    {
    }

    protected override void PrimitiveDematerialize() 
    {

    }

    protected override void PrimitiveFinishGame()
    {
    }

    protected override void PrimitiveResynch() 
    {

    }

    protected override void PrimitiveTimeout() 
    {

    }

    /// <summary>
    /// Returns a new default configuration with no fields set.
    /// </summary>
    protected override MultiplayerContextConfiguration GetContextConfiguration() 
    {
        MultiplayerContextConfiguration configuration = new MultiplayerContextConfiguration();
        return configuration;
    }
    
    /// <summary>
    /// Public way to create the room without the GUI button, using the same m_MatchName.
    /// </summary>
    public void CallCreateMatch()
	{
			CreateMatch(m_MatchName);
	}	
}
