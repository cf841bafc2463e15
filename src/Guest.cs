/*
 * The guest's half of a two-peer online match. A join runs JoinFirstMatch or JoinMatch, then
 * OnMatchJoined, then StartClient, which opens one transport host and connects it through the
 * relay. After that, each FixedUpdate drains every queued transport event and dispatches data by
 * its first byte. While the game state machine is running, it then sends one state update.
 * Incoming states are decoded against baselines in receiveDeltaBuffer, applied to the context and
 * only then acked. Outgoing states are recorded in sendDeltaBuffer so later acks can make them
 * baselines. The methods share m_HostId, m_ConnectionIds[0] and the connected flag.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine.Networking.Types;
using UnityEngine.Networking.Match;

/// <summary>
/// Multiplayer guest: joins a match through the matchmaker, connects through its relay to the host
/// and then exchanges packets with the host only. The host gives remote players the slots 1 to
/// MaxClients - 1 and a match holds one guest, so the guest is client index 1.
/// </summary>
public abstract class Guest : MultiplayerApplication
{
	/// <summary>
	/// Reused for every incoming system event: ReadSystemEventPacket fills it through out
	/// parameters, and it is copied into systemEvent at the end of ProcessSystemEventPacket.
	/// </summary>
	protected MultiplayerApplication.SystemEvent packetSystemEvent;

	protected int remoteNumCubes;

	/// <summary>
	/// -1 means no transport host is open; FixedUpdate polls only when this is set, and
	/// OnConnectionDropped puts it back to -1.
	/// </summary>
	protected int m_HostId = -1;
	protected List<int> m_HostIds = new List<int>();
	/// <summary>
	/// SendToHost and SendPacketToHost address only element 0; entries leave on a DisconnectEvent
	/// or in CloseConnection.
	/// </summary>
	protected List<int> m_ConnectionIds = new List<int>();  // the connection to the host, once connected

	/// <summary>
	/// Allocated once in Awake at MaxPacketSize; every ReceiveFromHost overwrites it, so a packet's
	/// bytes are valid only until the next receive.
	/// </summary>
	private byte[] readBuffer;

	/// <summary>
	/// Ids returned by AddChannel in StartClient: channelId carries state updates, and
	/// reliableChannelId carries system events and initialization.
	/// </summary>
	private int channelId;
	private int reliableChannelId;

	/// <summary>
	/// Set on ConnectEvent and cleared on DisconnectEvent and in CloseConnection; it gates sending,
	/// the jitter clock and the timeout check.
	/// </summary>
	private bool connected;
	/// <summary>
	/// Refreshed on the ConnectEvent and on every data packet; Update compares it with
	/// ConnectionTimeout.
	/// </summary>
	private double timeLastPacketReceived;              // renderTime units
	/// <summary>
	/// Only OnQuit sets it; ReadyToShutdown reports it.
	/// </summary>
	private bool readyToShutdown = false;

	protected Guest() {}

	public override int GetClientIndex()
	{
		// This index filters incoming system events and is passed to the jitter buffer and to
		// ApplyCubeStateUpdates.
		return 1;
	}

	protected override void Awake()
	{
		Debug.Log("*** GUEST ***");
		base.Awake();

		readBuffer = new byte[configuration.MaxPacketSize];
		packetSystemEvent = new MultiplayerApplication.SystemEvent(configuration);

		// The cast on the next line requires the found context to be a NetworkTestContext.
		if (context == null)
		{
			context = GetComponentInChildren<NetworkTestContext>();
		}
		((NetworkTestContext)context).WakesNextPlayerOnInput = WakesNextPlayerOnInput;
		// JoinFirstMatch and JoinMatch call through this component, so they depend on Awake having
		// run.
		m_NetworkMatch = gameObject.AddComponent<NetworkMatch>();
	}

	void Start()
	{
		// Keeps the player, and with it the transport polling, running while the window is
		// unfocused.
		Application.runInBackground = true;
	}

	/// <summary>
	/// Joins the first match of the list; with no list yet, asks for one and joins its first match
	/// when it comes.
	/// </summary>
	public void JoinFirstMatch()
	{
		// m_MatchList keeps the result of an earlier listing, so a repeat call joins without
		// asking again.
		if (m_MatchList.Count > 0)
		{
			JoinMatch(m_MatchList[0].networkId);
			return;
		}
		// Asks for page 0 with 20 results, no name filter and private matches filtered out.
		m_NetworkMatch.ListMatches(0, 20, string.Empty, true, 0, 0, OnMatchListToJoin);
	}

	void OnMatchListToJoin(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
	{
		// Lets the shared handler refresh m_MatchList before the first entry is picked.
		OnMatchList(success, extendedInfo, matches);
		if (m_MatchList.Count > 0)
		{
			JoinMatch(m_MatchList[0].networkId);
		}
		else
		{
			Debug.Log("No match to join");
		}
	}

	/// <summary>
	/// No password, no client addresses, default skill and request domain. OnMatchJoined receives
	/// the result.
	/// </summary>
	public void JoinMatch(NetworkID networkId)
	{
		m_NetworkMatch.JoinMatch(networkId, "", "", "", 0, 0, OnMatchJoined);
	}

	public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
	{
		if (success)
		{
			Debug.Log("Join match succeeded");
			JoinedMatch();
			// The relay needs the match's access token registered before ConnectToNetworkPeer uses
			// the network id.
			Utility.SetAccessTokenForNetwork(matchInfo.networkId, matchInfo.accessToken);

			m_MatchJoined = true;
			m_MatchInfo = matchInfo;
			StartClient(matchInfo.address, matchInfo.port, matchInfo.networkId, matchInfo.nodeId);
		}
		else
		{
			Debug.LogError("Join match failed: " + extendedInfo);
		}
	}

	/// <summary>
	/// Opens a local transport host with the host's channels (state updates on the configured QoS,
	/// system events and initialization reliable) and connects it through the relay to the match's
	/// network host. Both ends then receive a ConnectEvent.
	/// </summary>
	private void StartClient(string relayIp, int relayPort, NetworkID networkId, NodeID nodeId)
	{
		NetworkTransport.Init();

		ConnectionConfig connectionConfig = new ConnectionConfig();
		// The casts to ushort keep only the low 16 bits, so a configured size above 65535 wraps.
		connectionConfig.PacketSize = (ushort)configuration.MaxPacketSize;
		connectionConfig.FragmentSize = (ushort)configuration.FragmentSize;
		channelId = connectionConfig.AddChannel(configuration.QoS);
		reliableChannelId = connectionConfig.AddChannel(QosType.ReliableSequenced);
		// One connection is enough, because the guest only ever talks to the host.
		HostTopology hostTopology = new HostTopology(connectionConfig, 1);
		// Sets the fixed step to 0.03 s, so FixedUpdate, and with it state sending, runs about 33
		// times a second.
		Time.fixedDeltaTime = 0.03f;
		// Port 0 leaves the local port choice to the system.
		m_HostId = NetworkTransport.AddHost(hostTopology, 0);
		m_HostIds.Add(m_HostId);
		Debug.Log("StartClient:connecting from host " + m_HostId + " ip: " + relayIp + " port:" + relayPort);

		byte error;
		// On error the transport host stays open but m_ConnectionIds stays empty, and connected is
		// never set, so nothing is sent.
		int connectionId = NetworkTransport.ConnectToNetworkPeer(m_HostId, relayIp, relayPort, 0, 0, networkId, Utility.GetSourceID(), nodeId, out error);
		if (error != (byte)NetworkError.Ok)
		{
			MessagesBeingReceived = "Error while connecting to host: " + (NetworkError)error + System.Environment.NewLine;
			Debug.Log("StartClient:Error while connecting to host: " + (NetworkError)error);
			return;
		}
		m_ConnectionIds.Add(connectionId);
	}

	/// <summary>
	/// Closes the connection to the host and clears match state so a new join can start from
	/// scratch. The transport stays up for other hosts of this process.
	/// </summary>
	public override void OnConnectionDropped(bool success, string extendedInfo)
	{
		Disconnect();

		Debug.Log("Connection has been dropped on matchmaker server");
		// Runs while m_HostId is still valid, because CloseConnection disconnects on that host id.
		CloseConnection();
		m_HostId = -1;
		m_HostIds.Clear();
		m_MatchInfo = null;
		m_MatchCreated = false;
		m_MatchJoined = false;
	}

	void CloseConnection()
	{
		byte error;
		foreach (int connectionId in m_ConnectionIds)
		{
			NetworkTransport.Disconnect(m_HostId, connectionId, out error);
		}
		m_ConnectionIds.Clear();
		connected = false;
	}

	void OnApplicationQuit()
	{
		NetworkTransport.Shutdown();
	}

	protected override void OnQuit()
	{
		// Only a connected guest notifies and closes; readyToShutdown is set either way.
		if (connected)
		{
			Disconnect();
			CloseConnection();
		}
		readyToShutdown = true;
	}

	protected override bool ReadyToShutdown()
	{
		return readyToShutdown;
	}

	void Update()
	{
		// The base update and the jitter clock run only in the running state.
		if (NetworkTransport.IsStarted && gameFSM.CurrentState == NetworkGameFSM.RUNNING_ST)
		{
			base.Update();

			// Jitter buffer time moves with render frame time.
			if (connected)
				context.GetClientConnectionData().jitterBuffer.AdvanceTime(Time.deltaTime);
		}

		// Like the host's, the timeout counts renderTime, which runs only in the running state.
		if (NetworkTransport.IsStarted && connected && timeLastPacketReceived + ConnectionTimeout < renderTime)
		{
			Debug.Log("Host timed out");
			Timeout();
			CloseConnection();
		}
	}

	void FixedUpdate()
	{
		// Receiving comes before sending, so the packet header sent this step carries the acks
		// read this step.
		if (NetworkTransport.IsStarted && m_HostId != -1)
			ProcessPacketsFromHost();

		if (NetworkTransport.IsStarted && gameFSM.CurrentState == NetworkGameFSM.RUNNING_ST)
		{
			if (connected)
				SendPacketToHost();

			base.FixedUpdate();
		}
	}

	void ProcessPacketsFromHost()
	{
		int connectionId;
		int recChannelId;
		int recSize;
		byte error;

		// Counts only this step's events, for the diagnostics.
		readMessagesDelta = 0;
		while (true)
		{
			NetworkEventType networkEvent = NetworkTransport.ReceiveFromHost(m_HostId, out connectionId, out recChannelId, readBuffer, configuration.MaxPacketSize, out recSize, out error);
			// An error is logged but the returned event is still examined.
			if (error != (byte)NetworkError.Ok)
			{
				MessagesBeingReceived = "Error while receiveing network message: " + (NetworkError)error + System.Environment.NewLine;
				Debug.Log("Guest error while receiveing network message: " + (NetworkError)error);
			}

			// The loop ends only when the queue is empty, so one step handles every pending event.
			if (networkEvent == NetworkEventType.Nothing)
			{
				break;
			}
			++IncomingMessagesCount;
			++readMessagesDelta;

			if (networkEvent == NetworkEventType.ConnectEvent)
			{
				Debug.Log(m_HostId + " <- connected to host, connection " + connectionId);
				connected = true;
				// Starts the timeout clock from the moment of connecting.
				timeLastPacketReceived = renderTime;
				Connect();
			}
			else if (networkEvent == NetworkEventType.DisconnectEvent)
			{
				Debug.Log("Host disconnected");
				m_ConnectionIds.Remove(connectionId);
				connected = false;
				// Tells the game state machine the host is gone; no timeout follows, because
				// connected is now false.
				GameFSMSendAction(NetworkGameFSM.REMOTE_DISCONN);
			}
			else
			{
				// Any data event, even one of an unknown type, counts as a sign of life.
				timeLastPacketReceived = renderTime;

				int packetType = readBuffer[0];

				if (packetType == (int)PacketType.StateUpdate)
				{
					// States are only taken while the cubes exist.
					if (!context.IsActive())
						continue;

					// With the jitter buffer, packets are queued and applied later through
					// ProcessStateUpdateFromJitterBuffer; without it, they are applied at once.
					if (enableJitterBuffer)
					{
						AddStateUpdatePacketToJitterBuffer(context, context.GetClientConnectionData(), readBuffer);
					}
					else
					{
						// Clears the per-packet diagnostics before this packet's connection data
						// is printed.
						MessagesBeingReceived = string.Empty;
						NoIncomingMessagesCount = 0;
						PrintConnectionData(ref MessagesBeingReceived, connectionId, m_HostId, recChannelId, false);
						ProcessStateUpdatePacket(readBuffer);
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
				else if (packetType == (int)PacketType.ServerInfo)
				{
					// Reads into the serverInfo arrays that the base class holds.
					ReadServerInfoPacket(readBuffer, serverInfo.clientConnected, serverInfo.clientUserId, serverInfo.clientUserName);
				}
				else
				{
					MessagesBeingReceived += packetType + " <- packet type not known" + System.Environment.NewLine;
				}
			}
		}

		MultiplayerContext.ConnectionData connectionData = context.GetClientConnectionData();
		if (!connected || connectionData == null)
			return;

		// Runs after every packet of the step has been read, so all headers processed this step
		// count.
		ProcessAcksForConnection(context, connectionData);

		if (enableJitterBuffer)
		{
			ProcessStateUpdateFromJitterBuffer(context, connectionData, 0, GetClientIndex(), enableJitterBuffer);
		}

		// get ready for next frame
		UpdateJitterBuffer(context, connectionData);
	}

	/// <summary>
	/// Only the host sets the reset sequence: a packet of an older one is dropped, a newer one
	/// resets the context first. A packet whose baselines are missing is dropped too, and is not
	/// acked, so the host does not take it as a baseline.
	/// </summary>
	public void ProcessStateUpdatePacket(byte[] packetData)
	{
		int numStateUpdates = 0;

		MultiplayerContext.ConnectionData connectionData = context.GetClientConnectionData();

		Network.PacketHeader packetHeader;
		// A packet that fails to read returns before ProcessPacketHeader, so it is never acked.
		if (!ReadStateUpdatePacket(packetData, out packetHeader, out numStateUpdates, ref readCubeIds, ref readNotChanged, ref readHasDelta, ref readPerfectPrediction, ref readHasPredictionDelta, ref readBaselineSequence, ref readCubeState, ref readCubeDelta, ref readPredictionDelta))
			return;

		// An equal reset sequence takes neither branch, and the packet is decoded under the
		// current one.
		if (Network.Util.SequenceGreaterThan(context.GetResetSequence(), packetHeader.resetSequence))
		{
			return;
		}
		else if (Network.Util.SequenceGreaterThan(packetHeader.resetSequence, context.GetResetSequence()))
		{
			context.Reset();
			context.SetResetSequence(packetHeader.resetSequence);
		}

		// Prediction is decoded before the deltas. Both read baselines from receiveDeltaBuffer
		// under the current reset sequence.
		if (!DecodePrediction(connectionData.receiveDeltaBuffer, packetHeader.sequence, context.GetResetSequence(), numStateUpdates, ref readCubeIds, ref readPerfectPrediction, ref readHasPredictionDelta, ref readBaselineSequence, ref readCubeState, ref readPredictionDelta) ||
			!DecodeNotChangedAndDeltas(connectionData.receiveDeltaBuffer, context.GetResetSequence(), numStateUpdates, ref readCubeIds, ref readNotChanged, ref readHasDelta, ref readBaselineSequence, ref readCubeState, ref readCubeDelta))
			return;

		// Stored after decoding, so this packet's full states can serve as baselines for later
		// packets that name its sequence.
		AddPacketToDeltaBuffer(ref connectionData.receiveDeltaBuffer, packetHeader.sequence, context.GetResetSequence(), numStateUpdates, ref readCubeIds, ref readCubeState);

		context.ApplyCubeStateUpdates(numStateUpdates, ref readCubeIds, ref readCubeState, 0, GetClientIndex(), enableJitterBuffer);

		// Runs last, so only a fully decoded and applied packet is acknowledged to the host.
		connectionData.connection.ProcessPacketHeader(ref packetHeader);
	}

	/// <summary>
	/// Handlers run for broadcasts and for events that name this guest's client index.
	/// </summary>
	public void ProcessSystemEventPacket(byte[] packetData)
	{
		if (!ReadSystemEventPacket(packetData, packetSystemEvent.clientsAffected, out packetSystemEvent.code, out packetSystemEvent.type,
			out packetSystemEvent.message, out packetSystemEvent.integer, out packetSystemEvent.integers,
			out packetSystemEvent.vec, out packetSystemEvent.vecs, out packetSystemEvent.isBroadCast))
			return;

		Debug.Log("Received system event:");
		packetSystemEvent.Print();
		// The client index, cast to a user id, is 1 here.
		if (packetSystemEvent.IsAffectedByUserId((ulong)GetClientIndex()) || packetSystemEvent.isBroadCast)
		{
			switch (packetSystemEvent.type)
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
			}
		}
		// The copy is made even when the event was not addressed to this guest.
		systemEvent.CopyFrom(packetSystemEvent);
	}

	/// <summary>
	/// Each overload fills only the payload matching its SystemEventType. Every event goes to the
	/// host, the guest's only peer.
	/// </summary>
	public override void BroadCastMessageToConnectedClients(int code)
	{
		// Broadcast overloads pass no user ids and isBroadcast true; the Send overloads pass the
		// ids with isBroadcast false.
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

	protected void SendSystemEvent(ulong[] clientUserIds, SystemEventType type, int code, string message, int integer, int[] integers, Vector3 vec, Vector3[] vecs, bool isBroadcast)
	{
		// Nothing is queued: an event sent before the connection or after it closes is lost.
		if (!NetworkTransport.IsStarted || !connected)
		{
			Debug.Log("[Not connected] could not send system event");
			return;
		}

		byte[] packetData = GenerateSystemEventPacket(clientUserIds, code, type, message, integer, integers, vec, vecs, isBroadcast);
		SendToHost(reliableChannelId, packetData);
	}

	/// <summary>
	/// Sends only the integers, as the last initialization message.
	/// </summary>
	public void SendInitializationToConnectedClients(List<PacketSerializer.InitIntValue> intValues)
	{
		// The other payload lists are null.
		SendInitializationToConnectedClients(intValues, null, null, null, null, null, true);
	}

	public override void SendInitializationToConnectedClients(List<PacketSerializer.InitIntValue> intValues,
		List<PacketSerializer.InitIntArrayValue> intArrayValues,
		List<PacketSerializer.InitFloatValue> floatValues,
		List<PacketSerializer.InitFloatArrayValue> floatArrayValues,
		List<PacketSerializer.InitStringValue> stringValues,
		List<PacketSerializer.InitStringArrayValue> stringArrayValues, bool lastMessage)
	{
		if (!NetworkTransport.IsStarted || !connected)
		{
			Debug.Log("[Not connected] could not send initialization values");
			return;
		}

		byte[] packetData = GenerateInitializationPacket(intValues, intArrayValues, floatValues, floatArrayValues, stringValues, stringArrayValues, lastMessage);
		SendToHost(reliableChannelId, packetData);
	}

	void SendPacketToHost()
	{
		MultiplayerContext.ConnectionData connectionData = context.GetClientConnectionData();

		sentMessagesDelta = 0;
		MessagesBeingSent = string.Empty;
		NoOutgoingMessagesCount = 0;
		// Expects a live connection in m_ConnectionIds; FixedUpdate calls this only while
		// connected.
		PrintConnectionData(ref MessagesBeingSent, m_ConnectionIds[0], m_HostId, channelId, true);

		// Example: with physicsTime 12.06 and renderTime 12.04, the header carries an offset of
		// 0.02.
		byte[] packetData = GenerateStateUpdatePacket(connectionData, (float)(physicsTime - renderTime));
		SendToHost(channelId, packetData);
	}

	void SendToHost(int channel, byte[] packetData)
	{
		byte error;
		NetworkTransport.Send(m_HostId, m_ConnectionIds[0], channel, packetData, packetData.Length, out error);
		if (error != (byte)NetworkError.Ok)
		{
			Debug.Log("Guest error while sending network message: " + (NetworkError)error);
		}

		++OutgoingMessagesCount;
		++sentMessagesDelta;
	}

	/// <summary>
	/// The same steps as the host's: prioritise, select (the guest's own cubes), header, delta
	/// against acked baselines, prediction, serialize, record, reset priority.
	/// </summary>
	public byte[] GenerateStateUpdatePacket(MultiplayerContext.ConnectionData connectionData, float avatarSampleTimeOffset)
	{
		// Example: with 10 cubes and at most 64 updates, the cap starts at 10; the next call may
		// lower it through the ref.
		int numStateUpdates = System.Math.Min(configuration.NumCubes, configuration.MaxStateUpdates);
		context.UpdateCubePriority();
		context.GetMostImportantCubeStateUpdates(connectionData, ref numStateUpdates, ref cubeIds, ref cubeState);

		Network.PacketHeader packetHeader;
		// The header's sequence numbers this packet in sendDeltaBuffer.
		connectionData.connection.GeneratePacketHeader(out packetHeader);

		packetHeader.resetSequence = context.GetResetSequence();
		packetHeader.frameNumber = (uint)frameNumber;
		packetHeader.avatarSampleTimeOffset = avatarSampleTimeOffset;

		// Deltas are chosen before prediction, because DeterminePrediction reads the notChanged
		// and hasDelta results.
		DetermineNotChangedAndDeltas(context, connectionData, packetHeader.sequence, numStateUpdates, ref cubeIds, ref notChanged, ref hasDelta, ref baselineSequence, ref cubeState, ref cubeDelta);
		DeterminePrediction(context, connectionData, packetHeader.sequence, numStateUpdates, ref cubeIds, ref notChanged, ref hasDelta, ref perfectPrediction, ref hasPredictionDelta, ref baselineSequence, ref cubeState, ref predictionDelta);

		WriteStateUpdatePacket(ref packetHeader, numStateUpdates, ref cubeIds, ref notChanged, ref hasDelta, ref perfectPrediction, ref hasPredictionDelta, ref baselineSequence, ref cubeState, ref cubeDelta, ref predictionDelta);

		// WriteStateUpdatePacket has just filled writeStream.
		byte[] data = writeStream.GetData();

		MessagesBeingSent += "Length:[" + data.Length + "]" + System.Environment.NewLine;

		// Records what was sent under this sequence, so a later ack marks these states as usable
		// baselines.
		AddPacketToDeltaBuffer(ref connectionData.sendDeltaBuffer, packetHeader.sequence, context.GetResetSequence(), numStateUpdates, ref cubeIds, ref cubeState);

		// Lowers the priority of the cubes just sent, so others get their turn in the next packet.
		context.ResetCubePriority(connectionData, numStateUpdates, cubeIds);

		return data;
	}
}
