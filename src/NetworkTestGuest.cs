/*
 * Guest side of a match: OnGUI draws a panel that either lists and joins rooms or, once connected,
 * shows network counters and per-cube positions, authority and states. The guest sends its own
 * init values (player count, away formation and country). When the host's values arrive, it merges
 * them into the shared configuration. Starting the game wakes the next player unless input drives
 * that, and disconnecting resets the client connection data.
 */
using UnityEngine;
using UnityEngine.Networking;

using UnityEngine.Networking.Match;
using System.Collections.Generic;

public class NetworkTestGuest : Guest
{
    private int localNumPlayers;
    private int remotehostformation;
    private int guestformation;
    private int remotehostcountry;
    private int guestcountry;

    //---------------------------------------------
    private bool showPositions = false;
    private bool showRotations = false;
	private bool showStates = false;
	private bool showAuth = false;

	private bool gameStarted = false;

	protected string m_MatchName = "90sSoccer1";
	//---------------------------------------------
	private void OnGUI()
    {
        // GUI.skin is shared, so these font sizes also apply to any later immediate-mode GUI drawn
        // with the same skin.
        GUIStyle lbl = GUI.skin.label;


        int fontsize = 13;
        GUI.skin.textArea.fontSize = fontsize;
        GUI.skin.button.fontSize = fontsize;
        GUI.skin.box.fontSize = fontsize;

        lbl.fontSize = fontsize;
		//---------------------------------------------------


		GUI.BeginGroup(new Rect(Screen.width/2, 25f,800f,1200));
			GUILayout.BeginHorizontal();
				GUILayout.Label ("[[GUEST]]");
				if (string.IsNullOrEmpty (Application.cloudProjectId)) {
					GUILayout.Label ("You must set up the project first. See the Multiplayer tab in the Service Window");
				} else {
					GUILayout.Label ("Cloud.Id: " + Application.cloudProjectId);
				}
				if (m_MatchJoined) {
					GUILayout.Label ("Match:'" + m_MatchName);
				} else if (m_MatchCreated) {
					GUILayout.Label ("Match:" + m_MatchName);
				}

				GUILayout.EndHorizontal();

			if (GUILayout.Button("DISABLE"))
			{
				enabled = false;
			}
			// The flag is mirrored into the context so both sides agree on whether WakeNextPlayer
			// waits for input; PrimitiveStartGame reads this copy.
			if(GUILayout.Button(WakesNextPlayerOnInput ? "User input (E)" : "Auto Input"))
			{
				WakesNextPlayerOnInput = !WakesNextPlayerOnInput;
				((NetworkTestContext)context).WakesNextPlayerOnInput = WakesNextPlayerOnInput;
			}

        	// Connected or hosting shows diagnostics; otherwise only matchmaking controls are
        	// drawn.
        	if (m_MatchCreated || m_MatchJoined)
        	{
				GUILayout.Label("Relay Server: " + m_MatchInfo.address + ":" + m_MatchInfo.port);
				GUILayout.Label("NetworkID: " + m_MatchInfo.networkId + " NodeID: " + m_MatchInfo.nodeId);

				// Order matters: the transport connection is closed before the match is dropped,
				// then the Timeout path runs its hook.
				if (GUILayout.Button("Shutdown"))
				{
					Disconnect();
					DropMatchConnection();
					Timeout();
				}



				if(showNetworkStatus)
				{
					if(GUILayout.Button("Hide Network status"))
					{					
						showNetworkStatus = !showNetworkStatus;       	
					}				
					// The post-increment shows the count before this draw and adds one on every
					// OnGUI call, which Unity makes per GUI event, not once per frame.
					GUILayout.TextArea("RCVD:" + System.Environment.NewLine +
										MessagesBeingReceived + System.Environment.NewLine +
											"[" + IncomingMessagesCount + "] incoming messages" + System.Environment.NewLine +
												"[" + NoIncomingMessagesCount++ + "] ticks w/o messages" + System.Environment.NewLine +
													"[" + readMessagesDelta + "] messages read in last time step");
									
					GUILayout.TextArea("SENT:" + System.Environment.NewLine +    
										MessagesBeingSent + System.Environment.NewLine +	
											"[" + OutgoingMessagesCount + "] outgoing messages" + System.Environment.NewLine +	
												"[" + NoOutgoingMessagesCount++ + "] ticks w/o messages" + System.Environment.NewLine +
													"[" + sentMessagesDelta  + "] messages sent in last time step");	
					// RTT is read only with a valid host id and at least one connection, always
					// for the first host and first connection; b receives the transport error
					// code.
					if (m_HostId != -1 && m_ConnectionIds.Count > 0)
					{
						byte b;
						GUILayout.TextArea("RTT:" + NetworkTransport.GetCurrentRTT (m_HostIds[0], m_ConnectionIds[0], out b));
					}					
				} else if(GUILayout.Button("Show Network status"))
				{
					showNetworkStatus = !showNetworkStatus;
				}

				if(showPositions)
				{
					if(GUILayout.Button("Hide Positions"))
					{
						showPositions = !showPositions;
					}

					// Every index up to NumCubes, including the ball as the last one, must return
					// a cube carrying NetworkInfo, or this loop throws.
					for (int cubeIndex = 0; cubeIndex < configuration.NumCubes; ++cubeIndex)
					{
						GameObject cube = context.GetCube(cubeIndex);
						NetworkInfo networkInfo = cube.GetComponent<NetworkInfo>();

						// Shows the real, smoothed and touching transforms side by side, so a
						// drift between the simulated and displayed position is visible.
						GUILayout.TextArea("["+networkInfo.GetCubeId()+"]:(" + cube.transform.position + ") smth:(" + networkInfo.smoothed.transform.position + ") tch:(" + networkInfo.touching.transform.position + ") auth: "+networkInfo.GetAuthorityIndex());

					}
				} else if(GUILayout.Button("Show Positions"))
				{
					showPositions = !showPositions;
				}

				if(showAuth)
				{
					if(GUILayout.Button("Hide Authority"))
					{
						showAuth = !showAuth;
					}

					for (int cubeIndex = 0; cubeIndex < configuration.NumCubes; ++cubeIndex)
					{
						GameObject cube = context.GetCube(cubeIndex);
						NetworkInfo networkInfo = cube.GetComponent<NetworkInfo>();

						GUILayout.TextArea("["+networkInfo.GetCubeId()+"]:own:"+networkInfo.GetOwnershipSequence()+"auth: "+networkInfo.GetAuthorityIndex());

					}
				} else if(GUILayout.Button("Show Authority"))
				{
					showAuth = !showAuth;
				}

				if (showRotations)
				{
					if(GUILayout.Button("Hide Rotations"))
					{
						showRotations = !showRotations;
					}
					
					for (int cubeIndex = 0; cubeIndex < configuration.NumCubes; ++cubeIndex)
					{
						GameObject cube = context.GetCube(cubeIndex);
						NetworkInfo networkInfo = cube.GetComponent<NetworkInfo>();
						
						GUILayout.TextArea("["+networkInfo.GetCubeId ()+"]:(" + cube.transform.rotation + ") smth:(" + networkInfo.smoothed.transform.rotation + ") touch:(" + networkInfo.touching.transform.rotation + ") auth: "+networkInfo.GetAuthorityIndex());
						
					}	
				} else if(GUILayout.Button("Show Rotations"))
				{
					showRotations = !showRotations;
				}

				if (showStates)
				{
					if(GUILayout.Button("Hide States"))
					{
						showStates = !showStates;
					}

					for (int cubeIndex = 0; cubeIndex < configuration.NumCubes; ++cubeIndex)
					{
						GameObject cube = context.GetCube(cubeIndex);
						NetworkInfo networkInfo = cube.GetComponent<NetworkInfo>();
						string test_state = "["+networkInfo.GetCubeId()+"]:anim.state(";

						Animator anim = cube.GetComponentInChildren<Animator>();
						// Each line reads "[id]:anim.state(networkState|hash) state:(TypeName)";
						// the hash part is omitted when the cube has no Animator.
						test_state += networkInfo.AnimationState;
						if(anim != null)
						{
							test_state += "|"+anim.GetCurrentAnimatorStateInfo(0).fullPathHash;
						}
						test_state += ")";

						State[] states = cube.GetComponentsInChildren<State>();
						// Only the first active and enabled State is listed because of the break.
						foreach(State state in states)
						{
							if(state.isActiveAndEnabled)
							{
								test_state += " state:("+state.GetType().Name+")";
								break;
							}
						}
						GUILayout.TextArea(test_state);
					}	
				} else if(GUILayout.Button("Show States"))
				{
					// In this branch showStates is false, so each press to show also logs one
					// console snapshot of all cubes. If no State is active, the closing text is
					// never appended, so a line reads "[id]:state(hash)".
					if(!showStates)
					{
						string textout = "CHARACTER STATES [GUEST]"+System.Environment.NewLine+"============"+System.Environment.NewLine;
						
						for (int cubeIndex = 0; cubeIndex < configuration.NumCubes; ++cubeIndex )
						{
							GameObject cube = context.GetCube(cubeIndex);
							NetworkInfo networkInfo = cube.GetComponent<NetworkInfo>();
							string test_state = "["+networkInfo.GetCubeId()+"]:state(";
							
							State[] states = cube.GetComponentsInChildren<State>();
							foreach(State state in states)
							{
								if(state.isActiveAndEnabled)
								{
									test_state += state.GetType().Name+") anim.state:(";
									break;
								}
							}

							Animator anim = cube.GetComponentInChildren<Animator>();
							if(anim != null)
							{
								test_state += anim.GetCurrentAnimatorStateInfo(0).fullPathHash;
							}
							test_state += ")";

							textout += test_state + System.Environment.NewLine;
						}

						Debug.Log(textout);
					}
					showStates = !showStates;
				}
        	} else
        	{
				if(GUILayout.Button("Join first found match")) {
					JoinFirstMatch();
				}
				if(GUILayout.Button("List rooms")) {
					ListMatches();
				}

				if(m_MatchList.Count > 0) {
					GUILayout.Label("Current rooms:");
				}
				foreach (MatchInfoSnapshot m in m_MatchList)
				{
					// Joining uses the room's networkId; the list comes from the last ListMatches
					// result.
					if(GUILayout.Button(m.name)) {
						JoinMatch(m.networkId);
						gameStarted = true;
					}
				}
        	}


        GUI.EndGroup();

		//---------------------------------------------------
    }

    /// <summary>
    /// The three values are sent by name, so the receiving side must look them up as "numCubes",
    /// "guestformation" and "guestcountry".
    /// </summary>
    protected override void PrimitiveSendInitializationValues()
    {
        // Send initialization ints
        localNumPlayers = 7;
        // localNumPlayers is also read by PrimitiveUpdateConfiguration as NumLocalCubes, so it
        // stays 0 there unless this method ran first.
        PacketSerializer.InitIntValue localNumPlayersValue = new PacketSerializer.InitIntValue("numCubes", localNumPlayers);
        List<PacketSerializer.InitIntValue> intValues = new List<PacketSerializer.InitIntValue>();
        intValues.Add(localNumPlayersValue);
        guestformation = Singleton<matchData>.Instance.awayTeam.formation;
        var GuestFormation = new PacketSerializer.InitIntValue("guestformation", guestformation);
        intValues.Add(GuestFormation);

        guestcountry = Singleton<matchData>.Instance.awayTeam.country.ID;
        GuestFormation = new PacketSerializer.InitIntValue("guestcountry", guestcountry);
        intValues.Add(GuestFormation);
        //--------------------------------------------------------

        SendInitializationToConnectedClients(intValues);
    }

    protected override void PrimitiveUpdateConfiguration()
    {
        // Matching is by name: unknown names are ignored, a repeated name keeps the last value,
        // and a missing one leaves the previous field value.
        foreach(PacketSerializer.InitIntValue intValue in receivedInitIntValues)
        {
            if (intValue.name.Equals("numCubes"))
            {
                remoteNumCubes = intValue.value;
            }
            if (intValue.name.Equals("hostformation"))
            {
                remotehostformation = intValue.value;
            }
            if (intValue.name.Equals("hostcountry"))
            {
                remotehostcountry = intValue.value;
            }
        }

        // If the host also sends numCubes 7, the configuration holds 7 local, 7 remote and 1
        // neutral cube, the ball.
        configuration.NumLocalCubes = localNumPlayers;
        configuration.NumRemoteCubes = remoteNumCubes;
        configuration.NumNeutralCubes = 1;
        configuration.HostFormation = remotehostformation;
        // Guest formation and country come from the fields filled when sending, not from received
        // values.
        configuration.GuestFormation = guestformation;
        configuration.GuestCountry = guestcountry;
        configuration.HostCountry = remotehostcountry;
    }

    //Called by Multiplayer context after the new created cubes have been added
    protected override void PrimitiveMaterialize()
    {
    }

    protected override void PrimitiveStartGame()
    {
        // With automatic input the context is woken immediately at game start; with input enabled
        // this is left to user input.
        if(!WakesNextPlayerOnInput)
            ((NetworkTestContext)context).WakeNextPlayer();
    }

    protected override void PrimitiveDisconnect()
    {
        Debug.Log("Disconnected from server");
        // Clearing the connection data lets a later join start from an empty state.
        context.GetClientConnectionData().Reset();
    }

    protected override void PrimitiveDematerialize()
    {
    }

    protected override void PrimitiveRemotelyDisconnected()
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

    protected override MultiplayerContextConfiguration GetContextConfiguration()
    {
        // A fresh default configuration; PrimitiveUpdateConfiguration fills in the cube counts,
        // formations and countries later.
        return new MultiplayerContextConfiguration();
    }
}
