/*
 * Runs the server side of a relay-based multiplayer session on Unity's low-level NetworkTransport
 * and matchmaker. CreateMatch asks the matchmaker for a match, and OnMatchCreate then starts the
 * server, which adds a transport host and connects it to the relay. Each FixedUpdate drains
 * pending transport events, treats the first sending host as the client, and dispatches packets by
 * their first byte. It then processes acks and the jitter buffer and sends a state update to every
 * connected slot. A per-slot ClientData array tracks Disconnected, Connecting and Connected states
 * and their times, and Update disconnects slots that go silent for longer than ConnectionTimeout.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine.Networking.Types;
using UnityEngine.Networking.Match;

public abstract class Host : MultiplayerApplication
{
	/// <summary>
	/// Local port handed to NetworkTransport.AddHost in StartServer; being a public field, Unity
	/// serializes it so it can be set per scene.
	/// </summary>
	public int ServerPort = 8900;

	/// <summary>
	/// Scratch event filled by ReadSystemEventPacket for each incoming system event, then copied
	/// into systemEvent.
	/// </summary>
	protected MultiplayerApplication.SystemEvent packetSystemEvent;

	protected int localNumCubes;
	protected int remoteNumCubes;

	/// <summary>
	/// Per-slot record; all times are in renderTime units and are compared against
	/// ConnectionTimeout in CheckForTimeouts. userId holds the transport host id the client's
	/// traffic arrived on and is cast back to int as the host id for NetworkTransport.Send.
	/// </summary>
	private struct ClientData
	{
		public ClientState state;
		public ulong userId;
		public double timeConnectionStarted;
		public double timeConnected;
		public double timeLastPacketSent;
		public double timeLastPacketReceived;
		
		/// <summary>
		/// Returns the slot to Disconnected with zeroed fields, which makes it visible to
		/// FindFreeClientIndex and invisible to FindClientByUserId.
		/// </summary>
		public void Reset()
		{
			state = ClientState.Disconnected;
			userId = 0;
			timeConnectionStarted = 0.0;
			timeConnected = 0.0;
			timeLastPacketSent = 0.0;
			timeLastPacketReceived = 0.0;
		}
	}

	/// <summary>
	/// Disconnected is 0, so a default-initialised ClientData is already disconnected.
	/// StartClientConnection moves a slot to Connecting, ConnectClient moves it to Connected, and
	/// DisconnectClient sends it back.
	/// </summary>
	private enum ClientState
	{
		Disconnected = 0,
		Connecting,
		Connected
	}

	/// <summary>
	/// Sized MaxClients in Awake; the index is the client slot and is also passed as the connection
	/// id when sending.
	/// </summary>
	private ClientData[] client;

	/// <summary>
	/// A single receive buffer of MaxPacketSize reused for every incoming event, so its contents
	/// are only valid until the next Receive call.
	/// </summary>
	private byte[] readBuffer;

	/// <summary>
	/// Channel indexes returned by AddChannel in StartServer: channelId uses the configured QoS for
	/// state updates and server info, and reliableChannelId carries system events and
	/// initialization values.
	/// </summary>
	private int channelId;
	private int reliableChannelId;
	/// <summary>
	/// Transport host id of the client being served, or -1 before any client registers or after a
	/// disconnect. While it is -1, ProcessPacketsFromConnectedClients polls every host with
	/// Receive; otherwise it polls only this host.
	/// </summary>
	private int client_host = -1;
	private int client_channel = -1;
    private int client_conn = -1;

    private HostTopology m_HostTopology;
	/// <summary>
	/// Stays -1 until StartServer adds the transport host; FixedUpdate and
	/// ProcessPacketsFromConnectedClients skip all reception while it is -1.
	/// </summary>
	private int m_HostId = -1;
	private bool m_ClientsActive;
    private List<int> m_ConnectionIds = new List<int>();

    private NetworkServer server;

    private bool m_ConnectionEstablished = false;
    private int lastInput = -1;
    private bool readyToShutdown = false;

    protected Host() {}

    /// <summary>
    /// clientIndex must lie in 0..MaxClients-1.
    /// </summary>
    bool IsClientConnected(int clientIndex)
	{
		return client[clientIndex].state == ClientState.Connected;
	}

    /// <summary>
    /// Requests an advertised match of size 3 with an empty password and Elo score 0; the result
    /// arrives asynchronously in OnMatchCreate.
    /// </summary>
    protected void CreateMatch(string matchName)
    {
        m_NetworkMatch.CreateMatch(matchName, (uint)3, true, "", "", "", 0, 0, OnMatchCreate);
    }
    /// <summary>
    /// The host reports its own index as 0, and the per-slot loops in this class start at 1.
    /// </summary>
    public override int GetClientIndex()
    {
        return 0;
    }

    /// <summary>
    /// base.Awake runs first because configuration must be available before readBuffer and the
    /// client array are sized from it. The context is cast to NetworkTestContext, so a context of
    /// any other type throws here. The NetworkMatch component added here is the one CreateMatch
    /// uses.
    /// </summary>
    protected override void Awake()
	{
		Debug.Log("*** HOST ***");
        base.Awake();

        readBuffer = new byte[configuration.MaxPacketSize];

        if (context == null)
        {
            context = GetComponentInChildren<NetworkTestContext>();
        }
        ((NetworkTestContext)context).WakesNextPlayerOnInput = WakesNextPlayerOnInput;
        m_NetworkMatch = gameObject.AddComponent<NetworkMatch>();
        client = new ClientData[configuration.MaxClients];

		for ( int i = 0; i < configuration.MaxClients; ++i )
		{
			client[i].Reset();
		}
	}

    void Start()
    {
        // Keeps Update and FixedUpdate running while the window is unfocused, so the host
        // continues to receive and send packets.
        Application.runInBackground = true;
    }

    /// <summary>
    /// Clears the transport and match state after the matchmaker drops the connection. Resetting
    /// m_HostId to -1 stops FixedUpdate from polling a transport that has been shut down.
    /// </summary>
    public override void OnConnectionDropped(bool success, string extendedInfo)
    {
        Disconnect();

        Debug.Log("Connection has been dropped on matchmaker server");
        NetworkTransport.Shutdown();
        m_HostId = -1;
        m_ConnectionIds.Clear();
        m_MatchInfo = null;
        m_MatchCreated = false;
        m_MatchJoined = false;
        m_ConnectionEstablished = false;
    }

    /// <summary>
    /// On success, the CreatedMatch hook runs first. The access token for the match's network id is
    /// then registered before StartServer connects to the relay with that id. A failure is only
    /// logged.
    /// </summary>
    public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Debug.Log("Create match succeeded");
            CreatedMatch();
            Utility.SetAccessTokenForNetwork(matchInfo.networkId, matchInfo.accessToken);

            m_MatchCreated = true;
            m_MatchInfo = matchInfo;
            StartServer(matchInfo.address, matchInfo.port, matchInfo.networkId, matchInfo.nodeId);
        }
        else
        {
            Debug.LogError("Create match failed: " + extendedInfo);
        }
    }

    /// <summary>
    /// The host never joins a match itself, so this callback only logs the outcome.
    /// </summary>
    public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Debug.Log("Join match succeeded");
        }
        else
        {
            Debug.LogError("Join match failed: " + extendedInfo);
        }
    }

    /// <summary>
    /// Order matters: the transport must be initialised before the config and host are created, and
    /// the channel indexes must be captured before the topology is built from the config. A connect
    /// error is written into MessagesBeingReceived, replacing its earlier contents, and nothing is
    /// thrown.
    /// </summary>
    private void StartServer(string relayIp, int relayPort, NetworkID networkId, NodeID nodeId)
	{
		NetworkTransport.Init();
		
		ConnectionConfig connectionConfig = new ConnectionConfig();
		connectionConfig.PacketSize = (ushort)configuration.MaxPacketSize;
		connectionConfig.FragmentSize = (ushort)configuration.FragmentSize;
		channelId = connectionConfig.AddChannel(configuration.QoS);
        reliableChannelId = connectionConfig.AddChannel(QosType.ReliableSequenced);
        // The second argument limits the host to one default connection.
        HostTopology hostTopology = new HostTopology( connectionConfig, 1 );
		// Fixes the physics step, which also drives receiving and sending in FixedUpdate, at 0.03
		// s, about 33 steps per second.
		Time.fixedDeltaTime = 0.03f;
        m_HostId = NetworkTransport.AddHost(hostTopology, ServerPort);
		Debug.Log( "StartServer:connectiong at host " + m_HostId + " ip: " + relayIp + " port:" + relayPort );
        byte error;
		NetworkTransport.ConnectAsNetworkHost(m_HostId, relayIp, relayPort, networkId, Utility.GetSourceID(), nodeId, out error);
        if ( error != ( byte )0 )
        {
            MessagesBeingReceived = "Error while receiveing network message: " + (NetworkError)error + System.Environment.NewLine;
            Debug.Log( "StartServer:Error while receiveing network message: " + (NetworkError)error );
        }
    }

    void OnConnected(NetworkMessage msg)
    {
        Debug.Log( "Connected with connection " + msg.conn.connectionId + " and host id " + msg.conn.hostId );
    }

    void OnDisconnected(NetworkMessage msg)
    {
        Debug.Log( "Disconnected with connection " + msg.conn.connectionId + " and host id " + msg.conn.hostId );
    }

    /// <summary>
    /// Shuts the transport down when the application exits.
    /// </summary>
    void OnApplicationQuit()
    {
        NetworkTransport.Shutdown();
    }

    /// <summary>
    /// Linear scan of slots 1..MaxClients-1 that skips Disconnected slots. For example, with
    /// MaxClients 4 and slot 2 Connecting with userId 5, a lookup of 5 returns 2; a lookup of an
    /// unknown id returns -1.
    /// </summary>
    int FindClientByUserId( ulong userId )
	{
		for ( int i = 1; i < configuration.MaxClients; ++i )
		{
			if ( client[i].state != ClientState.Disconnected && client[i].userId == userId )
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the first Disconnected slot from 1 upward, or -1 when every slot is in use.
	/// </summary>
	int FindFreeClientIndex()
	{
		for ( int i = 1; i < configuration.MaxClients; ++i )
		{
			if ( client[i].state == ClientState.Disconnected )
			{
				return i;
			}
		}
		return -1;		
	}

	/// <summary>
	/// An occupied slot is torn down first, so the previous client's cube authority and connection
	/// data are reset before the slot is reused. timeConnectionStarted drives the connecting
	/// timeout.
	/// </summary>
	void StartClientConnection( int clientIndex, ulong userId )
	{
		Debug.Log( "Starting connection to client  [" + userId + "]" );

		if ( client[clientIndex].state != ClientState.Disconnected )
		{
			DisconnectClient(clientIndex);
		}
		
		client[clientIndex].state = ClientState.Connecting;
		client[clientIndex].userId = userId;
		client[clientIndex].timeConnectionStarted = renderTime;
	}

	/// <summary>
	/// Promotes the slot only if it is Connecting for this same userId; any other call is ignored.
	/// </summary>
	void ConnectClient( int clientIndex, ulong userId )
	{
		if ( client[clientIndex].state != ClientState.Connecting || client[clientIndex].userId != userId )
		{
			// not waiting for this connection or from a different user id
			return;
		}

		// All three times are stamped with renderTime. If they stayed at 0, the next
		// CheckForTimeouts would see 0 + ConnectionTimeout < renderTime and drop the client at
		// once.
		client[clientIndex].state = ClientState.Connected;
		client[clientIndex].timeConnected = renderTime;
		client[clientIndex].timeLastPacketSent = renderTime;
		client[clientIndex].timeLastPacketReceived = renderTime;

		OnClientConnect( clientIndex );
	}

	/// <summary>
	/// The disconnect hook runs before Reset, while the slot still holds the client's state and
	/// userId.
	/// </summary>
	void DisconnectClient( int clientIndex )
	{
		OnClientDisconnect( clientIndex );
		client[clientIndex].Reset();
	}
		
	void OnClientConnect( int clientIndex )
	{
	}

	/// <summary>
	/// Releases the cubes this client had authority over and resets its server connection data, so
	/// a later client in the same slot starts from fresh connection data.
	/// </summary>
	void OnClientDisconnect( int clientIndex )
	{
		context.ResetAuthorityForClientCubes( clientIndex );
		context.GetServerConnectionData( clientIndex ).Reset();
    }

    /// <summary>
    /// Only Connected slots are disconnected here; slots still Connecting are left as they are.
    /// </summary>
    protected override void OnQuit()
    {
        for (int i = 1; i < configuration.MaxClients; ++i)
            if (IsClientConnected(i))
            {
                DisconnectClient(i);
            }
    }

    protected override bool ReadyToShutdown()
	{
        return readyToShutdown;
	}

	/// <summary>
	/// While the game is running, base.Update runs first and then each connected client's jitter
	/// buffer advances by this frame's deltaTime. Timeouts are checked whenever the transport is
	/// started, even outside the running state.
	/// </summary>
	void Update()
	{
        if ( NetworkTransport.IsStarted && gameFSM.CurrentState == NetworkGameFSM.RUNNING_ST)
		{
            base.Update();
            for (int i = 1; i < configuration.MaxClients; ++i)
			{		
				if ( client[i].state != ClientState.Connected )
				{
					continue;
				}

				MultiplayerContext.ConnectionData connectionData = context.GetServerConnectionData(i);
            }

			// advance jitter buffer time
			for ( int i = 1; i < configuration.MaxClients; ++i )
			{
				if ( client[i].state == ClientState.Connected )
				{
					context.GetServerConnectionData(i).jitterBuffer.AdvanceTime( Time.deltaTime );
				}
			}
		}

        if (NetworkTransport.IsStarted)
			CheckForTimeouts();
	}

	/// <summary>
	/// Received packets and acks are processed before this step's state updates are generated, so
	/// each outgoing packet uses the newest acknowledged baselines. Reception continues outside the
	/// running state once a host exists, while sending is limited to the running state.
	/// </summary>
	void FixedUpdate()
	{
        if (NetworkTransport.IsStarted && gameFSM.CurrentState == NetworkGameFSM.RUNNING_ST)
		{
            if ( context.IsActive() )
				context.CheckForAtRestObjects();
        }

        if (NetworkTransport.IsStarted && m_HostId != -1)
			ProcessPacketsFromConnectedClients();

        if (NetworkTransport.IsStarted && gameFSM.CurrentState == NetworkGameFSM.RUNNING_ST)
		{
            if (m_HostId != -1)
			{
				SendPacketsToConnectedClients();
			}

			if ( context.IsActive() )
				context.CheckForAtRestObjects();

            base.FixedUpdate();
		}
	}

	/// <summary>
	/// A Connecting slot is measured from timeConnectionStarted and a Connected slot from
	/// timeLastPacketReceived. For example, with ConnectionTimeout 5 and the last packet at
	/// renderTime 10, the slot is dropped once renderTime passes 15.
	/// </summary>
	void CheckForTimeouts()
	{
		for ( int i = 1; i < configuration.MaxClients; ++i )
		{
			if ( client[i].state == ClientState.Connecting )
			{
				if ( client[i].timeConnectionStarted + ConnectionTimeout < renderTime )
				{
					Debug.Log( "Client " + i + " timed out while connecting" );
					DisconnectClient( i );
				}
			}
			else if ( client[i].state == ClientState.Connected )
			{
				if ( client[i].timeLastPacketReceived + ConnectionTimeout < renderTime )
				{
					Debug.Log( "Client " + i + " timed out" );
					DisconnectClient( i );
				}
			}
		}
    }

	/// <summary>
	/// Sets the reset sequence to 100. StartClientConnection and ConnectClient are then called back
	/// to back with the same user id, so the slot, chosen by connection id, goes straight to
	/// Connected with the host id as its userId. The slot found by that user id is returned, or -1.
	/// </summary>
	int InitializeClient(int hostID, int connID)
	{
		context.SetResetSequence(100);
		Debug.Log("Connected through relay, ConnectionID:" + hostID + " ChannelID:" + hostID );
		StartClientConnection( connID, (ulong)hostID );
		ConnectClient( connID, (ulong)hostID );
		Connect();
		return FindClientByUserId((ulong)hostID);
	}

	void ProcessPacketsFromConnectedClients()
	{
		if ( m_HostId == -1 )
			return;

        int recHostId;
		int connectionId;
		int channelId;
		int recSize;

        byte error;

        // Reads one relay-level event per call; connect, disconnect and other non-data events are
        // only logged.
        var networkEvent = NetworkTransport.ReceiveRelayEventFromHost( m_HostId, out error);

        if (networkEvent == NetworkEventType.ConnectEvent)
        {
            MessagesBeingReceived += m_HostId + " <- got connection event" + System.Environment.NewLine;
            Debug.Log( m_HostId + " <- got connection event" );
        }
        else if (networkEvent == NetworkEventType.DisconnectEvent)
        {
            Debug.Log("Relay server disconnected");
                }
        else if (networkEvent != NetworkEventType.DataEvent)
        {
            MessagesBeingReceived += "[" + networkEvent + "]  relay event from :" + m_HostId + System.Environment.NewLine;
            Debug.Log("[" + networkEvent + "]  relay event from :" + m_HostId );
        }

        if (error != (byte)NetworkError.Ok)
            {
                MessagesBeingReceived += "Error while receiveing network message from relay: " + (NetworkError)error + System.Environment.NewLine;
            Debug.Log("Error while receiveing network message from relay: " + (NetworkError)error + System.Environment.NewLine);
        }

        // Counts the events drained in this pass; IncomingMessagesCount keeps the running total.
        readMessagesDelta = 0;
        // Drains every pending transport event; only a Nothing event ends the loop, and errors are
        // logged without stopping it.
        while (true)
        {
            if (client_host == -1)
            {
                networkEvent = NetworkTransport.Receive(out recHostId, out connectionId, out channelId, readBuffer, configuration.MaxPacketSize, out recSize, out error);
            }
            else
            {
                networkEvent = NetworkTransport.ReceiveFromHost(client_host, out connectionId, out channelId, readBuffer, configuration.MaxPacketSize, out recSize, out error);
                recHostId = client_host;
            }
            if (error != (byte)NetworkError.Ok)
            {
                MessagesBeingReceived = "Error while receiveing network message: " + (NetworkError)error + System.Environment.NewLine;
                Debug.Log("Host error while receiveing network message: " + (NetworkError)error);
            }

            if (networkEvent == NetworkEventType.Nothing)
            {
                break;
            }
            ++IncomingMessagesCount;
            ++readMessagesDelta;
            if (networkEvent == NetworkEventType.ConnectEvent)
            {
                // Only the first connect event fixes client_host; later ones still initialise a
                // slot for their connection id.
                if (client_host == -1)
                    client_host = recHostId;
                InitializeClient(recHostId, connectionId);
                MessagesBeingReceived += recHostId + " <- registering client" + System.Environment.NewLine;
                Debug.Log(recHostId + " <- registering client" + System.Environment.NewLine);
            }
            else if (networkEvent == NetworkEventType.DisconnectEvent)
            {
                // Clearing client_host makes the next pass listen on every host again, so another
                // client can register.
                client_host = -1;
                DisconnectClient(connectionId);
                Debug.Log("Disconnecting " + recHostId);
            }
            else
            {
                // Data from a host with no registered slot, while no client host is known yet,
                // registers that host as the client before its packet is handled.
                int clientIndex = FindClientByUserId((ulong)recHostId);
                if (clientIndex == -1 && client_host == -1)
                {
                    //--assume the first coming in is the client
                        client_host = recHostId;
                    InitializeClient(recHostId, connectionId);
                    MessagesBeingReceived += recHostId + " <- registering client" + System.Environment.NewLine;
                    Debug.Log(recHostId + " <- registering client" + System.Environment.NewLine);
                    clientIndex = FindClientByUserId((ulong)recHostId);
                }
                // Packets from unregistered or not-yet-connected senders are dropped after their
                // connection details are logged.
                if (clientIndex == -1 || !IsClientConnected(clientIndex))
                {
                    MessagesBeingReceived = string.Empty;
                    NoIncomingMessagesCount = 0;
                    PrintConnectionData(ref MessagesBeingReceived, connectionId, recHostId, channelId, false);
                    MessagesBeingReceived += clientIndex + " <- client index not found for host:" + recHostId + System.Environment.NewLine;
                    continue;
                }

                // The first byte of every packet selects its handler.
                int packetType = readBuffer[0];

                if (packetType == (int)PacketType.StateUpdate)
                {
                    // With the jitter buffer enabled, state updates are queued here and applied
                    // later in this method through ProcessStateUpdateFromJitterBuffer; otherwise
                    // they are applied at once.
                    if (enableJitterBuffer)
                    {
                        AddStateUpdatePacketToJitterBuffer(context, context.GetServerConnectionData(clientIndex), readBuffer);
                    }
                    else
                    {
                        MessagesBeingReceived = string.Empty;
                        NoIncomingMessagesCount = 0;
                        PrintConnectionData(ref MessagesBeingReceived, connectionId, recHostId, channelId, false);
                        ProcessStateUpdatePacket(readBuffer, clientIndex);
                    }
                }
                else if (packetType == (int)PacketType.SystemEvent)
                {
                    ProcessSystemEventPacket(readBuffer);
                }
                else if (packetType == (int)PacketType.Initialization)
                {
                    ProcessInitializationPacket(readBuffer);
                }
                else
                {
                    MessagesBeingReceived += packetType + " <- packet type not update" + System.Environment.NewLine;
                }

                // Every accepted packet, including one of an unknown type, refreshes the time
                // CheckForTimeouts measures from.
                client[clientIndex].timeLastPacketReceived = renderTime;
            }
        }
        // Without a client host, acks, jitter buffer playback and frame counting are all skipped.
        if (client_host == -1)
            return;
        ProcessAcks();
		
		if ( enableJitterBuffer )
		{
			for ( int i = 1; i < configuration.MaxClients; ++i )
			{
				if ( client[i].state == ClientState.Connected )
				{
					ProcessStateUpdateFromJitterBuffer( context, context.GetServerConnectionData(i), i, 0, enableJitterBuffer );
				}
			}
		}

		// get ready for next frame, sequence number has to be incremented for each connection
		for ( int i = 1; i < configuration.MaxClients; ++i )
		{
			if ( client[i].state != ClientState.Connected )
			{
				continue;
			}

			MultiplayerContext.ConnectionData connectionData = context.GetServerConnectionData(i);

            if (connectionData == null)
                continue;

            // remoteFrameNumber advances by one per receive pass, but only while firstRemotePacket
            // is false.
            if (!connectionData.firstRemotePacket)
			{
				connectionData.remoteFrameNumber++;  
			}
		}
	}

    /// <summary>
    /// The packet is copied into systemEvent whenever parsing succeeds. The typed
    /// OnSystemEventReceived overload runs only if the event is broadcast or affects user id 0, and
    /// an unknown payload type is ignored.
    /// </summary>
    public void ProcessSystemEventPacket( byte[] packetData )
    {
        if ( ReadSystemEventPacket( packetData, packetSystemEvent.clientsAffected, out packetSystemEvent.code, 
            out packetSystemEvent.type, 
                                    out packetSystemEvent.message, out packetSystemEvent.integer, out packetSystemEvent.integers,
                                     out packetSystemEvent.vec, out packetSystemEvent.vecs,
            out packetSystemEvent.isBroadCast ) )
        {
            Debug.Log( "Received system event:" );
            packetSystemEvent.Print();
            if ( packetSystemEvent.IsAffectedByUserId( 0 ) || packetSystemEvent.isBroadCast )
            {
                switch ( packetSystemEvent.type )
                {
                    case SystemEventType.NO_PAYLOAD:
						OnSystemEventReceived(packetSystemEvent.code);
						break;
					case SystemEventType.STRING:
						OnSystemEventReceived(packetSystemEvent.code, packetSystemEvent.message);
						break;
					case SystemEventType.INT:
						OnSystemEventReceived(packetSystemEvent.code, packetSystemEvent.integer);
						break;
					case SystemEventType.INT_ARRAY:
						OnSystemEventReceived(packetSystemEvent.code, packetSystemEvent.integers);
						break;
					case SystemEventType.VECTOR:
						OnSystemEventReceived(packetSystemEvent.code, packetSystemEvent.vec);
						break;
					case SystemEventType.VECTOR_ARRAY:
						OnSystemEventReceived(packetSystemEvent.code, packetSystemEvent.vecs);
						break;
                    default:
                        break;
                }
            }
            systemEvent.CopyFrom( packetSystemEvent );
        }
    }

    /// <summary>
    /// Each Broadcast and Send overload funnels into SendSystemEvent, filling the unused payload
    /// arguments with null, 0 or Vector3.one.
    /// </summary>
    public override void BroadCastMessageToConnectedClients(int code)
    {
        SendSystemEvent(null, SystemEventType.NO_PAYLOAD, code, null, 0, null, Vector3.one, null, true);
    }

    public override void SendMessageToConnectedClients(ulong[] clientUserIds, int code)
    {
        SendSystemEvent(clientUserIds, SystemEventType.NO_PAYLOAD, code, null, 0, null, Vector3.one, null, false);
    }

    public override void BroadCastMessageToConnectedClients(int code, string message)
    {
        SendSystemEvent(null, SystemEventType.STRING, code, message, 0, null, Vector3.one, null, true);
    }

    public override void SendMessageToConnectedClients(ulong[] clientUserIds, int code, string message)
    {
        SendSystemEvent(clientUserIds, SystemEventType.STRING, code, message, 0, null, Vector3.one, null, false);
    }

    public override void BroadCastMessageToConnectedClients(int code, int integer)
    {
        SendSystemEvent(null, SystemEventType.INT, code, null, integer, null, Vector3.one, null, true);
    }

    public override void SendMessageToConnectedClients(ulong[] clientUserIds, int code, int integer)
    {
        SendSystemEvent(clientUserIds, SystemEventType.INT, code, null, integer, null, Vector3.one, null, false);
    }

    public override void BroadCastMessageToConnectedClients(int code, int[] integers)
    {
        SendSystemEvent(null, SystemEventType.INT_ARRAY, code, null, 0, integers, Vector3.one, null, true);
    }

    public override void SendMessageToConnectedClients(ulong[] clientUserIds, int code, int[] integers)
    {
        SendSystemEvent(clientUserIds, SystemEventType.INT_ARRAY, code, null, 0, integers, Vector3.one, null, false);
    }

    public override void BroadCastMessageToConnectedClients(int code, Vector3 vec)
    {
        SendSystemEvent(null, SystemEventType.VECTOR, code, null, 0, null, vec, null, true);
    }

    public override void SendMessageToConnectedClients(ulong[] clientUserIds, int code, Vector3 vec)
    {
        SendSystemEvent(clientUserIds, SystemEventType.VECTOR, code, null, 0, null, vec, null, false);
    }

    public override void BroadCastMessageToConnectedClients(int code, Vector3[] vecs)
    {
        SendSystemEvent(null, SystemEventType.VECTOR_ARRAY, code, null, 0, null, Vector3.one, vecs, true);
    }

    public override void SendMessageToConnectedClients(ulong[] clientUserIds, int code, Vector3[] vecs)
    {
        SendSystemEvent(clientUserIds, SystemEventType.VECTOR_ARRAY, code, null, 0, null, Vector3.one, vecs, false);
    }

    /// <summary>
    /// For a targeted send, clientUserIds must be non-null because its Length is read for each
    /// connected slot. For example, with ids [7] and slots 1 (userId 7) and 2 (userId 9) connected,
    /// only slot 1 is sent the event. Send errors are not checked.
    /// </summary>
    protected void SendSystemEvent(ulong[] clientUserIds, SystemEventType type, int code, string message, int integer, int[] integers, Vector3 vec, Vector3[] vecs, bool isBroadcast)
    {
        if (!NetworkTransport.IsStarted)
        {
            Debug.Log("[Transport Closed ] could not send system event");
            return;
        }

        for ( int i = 1; i < configuration.MaxClients; ++i )
		{					
			if ( IsClientConnected(i) == false )
			{
				continue;
            }
            if (!isBroadcast)
            {
                bool clientFound = false;
                for (int j = 0; j < clientUserIds.Length; j++)
                {
                    if (client[i].userId == clientUserIds[j])
                    {
                        clientFound = true;
                        break;
                    }
                }
                    if (!clientFound)
                {
                    continue;
                }
			}
            byte[] packetData = GenerateSystemEventPacket(clientUserIds, code, type, message, integer, integers, vec, vecs, isBroadcast);
            byte error;
                // The client's host id and the slot index serve as the transport host and
                // connection id, and the reliable channel carries the event.
                NetworkTransport.Send((int)client[i].userId, i, reliableChannelId, packetData, packetData.Length, out error);

			++OutgoingMessagesCount;
			++sentMessagesDelta;
			client[i].timeLastPacketSent = renderTime;
		}		
	}

    /// <summary>
    /// The packet is generated once and the same bytes are sent on the reliable channel in each
    /// pass of the slot loop; a closed transport only logs.
    /// </summary>
    public override void SendInitializationToConnectedClients(List<PacketSerializer.InitIntValue> intValues,
        List<PacketSerializer.InitIntArrayValue> intArrayValues,
        List<PacketSerializer.InitFloatValue> floatValues,
        List<PacketSerializer.InitFloatArrayValue> floatArrayValues,
        List<PacketSerializer.InitStringValue> stringValues,
        List<PacketSerializer.InitStringArrayValue> stringArrayValues, bool lastMessage)
    {
        if (!NetworkTransport.IsStarted)
        {
            Debug.Log("[Transport Closed ] could not send initialization values");
            return;
        }

        byte[] packetData = GenerateInitializationPacket(intValues, intArrayValues, floatValues, floatArrayValues, stringValues, stringArrayValues, lastMessage);

        for (int i = 1; i < configuration.MaxClients; ++i)
        {
                byte error;
            NetworkTransport.Send((int)client[i].userId, i, reliableChannelId, packetData, packetData.Length, out error);

            ++OutgoingMessagesCount;
        ++sentMessagesDelta;
            client[i].timeLastPacketSent = renderTime;
        }
    }

    /// <summary>
    /// For each connected slot, MessagesBeingSent is cleared before logging, so it holds only the
    /// latest client's details. Each state packet goes out on the configured QoS channel and counts
    /// toward sentMessagesDelta, which resets at the start of every call.
    /// </summary>
    void SendPacketsToConnectedClients()
	{
        if (!NetworkTransport.IsStarted)
        {
            Debug.Log("[Transport Closed ] could not send network packets");
            return;
        }

        sentMessagesDelta = 0;
        for ( int i = 1; i < configuration.MaxClients; ++i )
		{					
			if ( IsClientConnected(i) == false )
			{
				continue;
			}

			MultiplayerContext.ConnectionData connectionData = context.GetServerConnectionData(i);

			MessagesBeingSent = string.Empty;
			NoOutgoingMessagesCount = 0;
			PrintConnectionData( ref MessagesBeingSent, i, (int)client[i].userId, channelId, true );

			// The offset is physicsTime minus renderTime; for example, 10.03 and 10.00 give 0.03.
			byte[] packetData = GenerateStateUpdatePacket( connectionData, i, (float)(physicsTime - renderTime) );

            byte error;
			NetworkTransport.Send((int)client[i].userId, i, channelId, packetData, packetData.Length, out error);

			++OutgoingMessagesCount;
			++sentMessagesDelta;
			client[i].timeLastPacketSent = renderTime;
		}		
	}

	/// <summary>
	/// Generates one server info packet and sends the same bytes to each connected slot on the QoS
	/// channel without touching the message counters.
	/// </summary>
	public void BroadcastServerInfo()
	{
        if (!NetworkTransport.IsStarted)
        {
            Debug.Log("[Transport Closed ] could not broadcast server info");
            return;
        }
        
		byte[] packetData = GenerateServerInfoPacket();
		
		for ( int i = 1; i < configuration.MaxClients; ++i )
		{					
			if ( IsClientConnected(i) == false )
			{
				continue;
			}
			
			byte error;
			NetworkTransport.Send((int)client[i].userId, i, channelId, packetData, packetData.Length, out error);
			
			client[i].timeLastPacketSent = renderTime;
		}		
	}
	
	/// <summary>
	/// Covers slots 0..MaxClients-1. Names are cleared only for slots that are not connected, so
	/// connected slots keep whatever name serverInfo already holds. The packet is written into
	/// writeStream and that stream's data is returned.
	/// </summary>
	public byte[] GenerateServerInfoPacket()
	{
        for (int i = 0; i < configuration.MaxClients; ++i)
        {
            if( IsClientConnected(i) )
            {
                serverInfo.clientConnected[i] = true;
                serverInfo.clientUserId[i] = client[i].userId;
            }
            else
            {
                serverInfo.clientConnected[i] = false;
                serverInfo.clientUserId[i] = 0;
                serverInfo.clientUserName[i] = string.Empty;
            }
        }
        WriteServerInfoPacket( serverInfo.clientConnected, serverInfo.clientUserId, serverInfo.clientUserName );
		var data = writeStream.GetData();
        return data;
	}
	
    /// <summary>
    /// The update count is capped at min(NumCubes, MaxStateUpdates), and
    /// GetMostImportantCubeStateUpdates may lower it through the ref argument. For example, 100
    /// cubes with MaxStateUpdates 64 allow at most 64 updates. DeterminePrediction must follow
    /// DetermineNotChangedAndDeltas because it takes their notChanged, hasDelta and baseline
    /// results.
    /// </summary>
    public byte[] GenerateStateUpdatePacket( MultiplayerContext.ConnectionData connectionData, int toClientIndex, float avatarSampleTimeOffset )
    {
        int maxNumStateUpdates = System.Math.Min( configuration.NumCubes, configuration.MaxStateUpdates );
        int numStateUpdates = maxNumStateUpdates;
        context.UpdateCubePriority();
        context.GetMostImportantCubeStateUpdates(connectionData, ref numStateUpdates, ref cubeIds, ref cubeState);

        Network.PacketHeader packetHeader;
        // The connection assigns the packet's sequence, which keys the delta baselines and the
        // send delta buffer entry below.
        connectionData.connection.GeneratePacketHeader( out packetHeader );

        packetHeader.resetSequence = context.GetResetSequence();
        packetHeader.frameNumber = (uint)frameNumber;
		packetHeader.avatarSampleTimeOffset = avatarSampleTimeOffset;

        DetermineNotChangedAndDeltas( context, connectionData, packetHeader.sequence, numStateUpdates, ref cubeIds, ref notChanged, ref hasDelta, ref baselineSequence, ref cubeState, ref cubeDelta );
        DeterminePrediction( context, connectionData, packetHeader.sequence, numStateUpdates, ref cubeIds, ref notChanged, ref hasDelta, ref perfectPrediction, ref hasPredictionDelta, ref baselineSequence, ref cubeState, ref predictionDelta );
        
        WriteStateUpdatePacket( ref packetHeader, numStateUpdates, ref cubeIds, ref notChanged, ref hasDelta, ref perfectPrediction, ref hasPredictionDelta, ref baselineSequence, ref cubeState, ref cubeDelta, ref predictionDelta );

        var data = writeStream.GetData();

        MessagesBeingSent += "Length:[" + data.Length + "]" + System.Environment.NewLine;

        // Records the sent cube states under this packet's sequence, so later packets can encode
        // against them as baselines.
        AddPacketToDeltaBuffer( ref connectionData.sendDeltaBuffer, packetHeader.sequence, context.GetResetSequence(), numStateUpdates, ref cubeIds, ref cubeState );

        // Resets priority only for the cubes just sent, so cubes that were left out rank higher
        // next time.
        context.ResetCubePriority( connectionData, numStateUpdates, cubeIds );

        return data;
    }

    /// <summary>
    /// Packets whose reset sequence differs from the context's are discarded without applying
    /// anything. Prediction is decoded before deltas, and both are decoded against
    /// receiveDeltaBuffer before this packet's states are added to it. The header is processed
    /// last, after the cube states are applied.
    /// </summary>
    public void ProcessStateUpdatePacket( byte[] packetData, int fromClientIndex )
    {
        int numStateUpdates = 0;

        MultiplayerContext.ConnectionData connectionData = context.GetServerConnectionData(fromClientIndex);

        Network.PacketHeader packetHeader;
        if (ReadStateUpdatePacket(packetData, out packetHeader, out numStateUpdates, ref readCubeIds, ref readNotChanged, ref readHasDelta, ref readPerfectPrediction, ref readHasPredictionDelta, ref readBaselineSequence, ref readCubeState, ref readCubeDelta, ref readPredictionDelta))
        {
            if (context.GetResetSequence() != packetHeader.resetSequence)
            {
                return;
            }

            DecodePrediction(connectionData.receiveDeltaBuffer, packetHeader.sequence, context.GetResetSequence(), numStateUpdates, ref readCubeIds, ref readPerfectPrediction, ref readHasPredictionDelta, ref readBaselineSequence, ref readCubeState, ref readPredictionDelta);
            DecodeNotChangedAndDeltas(connectionData.receiveDeltaBuffer, context.GetResetSequence(), numStateUpdates, ref readCubeIds, ref readNotChanged, ref readHasDelta, ref readBaselineSequence, ref readCubeState, ref readCubeDelta);

            AddPacketToDeltaBuffer(ref connectionData.receiveDeltaBuffer, packetHeader.sequence, context.GetResetSequence(), numStateUpdates, ref readCubeIds, ref readCubeState);

            context.ApplyCubeStateUpdates(numStateUpdates, ref readCubeIds, ref readCubeState, fromClientIndex, 0, enableJitterBuffer);

            connectionData.connection.ProcessPacketHeader(ref packetHeader);
        }
	}
	
	/// <summary>
	/// Calls ProcessAcksForConnection for the connection data of every slot from 1, skipping slots
	/// whose connection data is null; this inner pass is repeated by the outer loop.
	/// </summary>
	void ProcessAcks()
	{
		for ( int i = 1; i < configuration.MaxClients; ++i )
		{					
			for ( int j = 1; j < configuration.MaxClients; ++j )
			{					
				MultiplayerContext.ConnectionData connectionData = context.GetServerConnectionData(j);
				if ( connectionData == null )
				{
					continue;
				}

				ProcessAcksForConnection( context, connectionData);
			}
		}
	}
}
