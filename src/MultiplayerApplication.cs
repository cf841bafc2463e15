/*
 * Runs the shared client/server side of a networked match on top of MultiplayerContext. It turns
 * game events into system-event and initialization packets, and dispatches received ones to
 * gameplay code and to the game's NetworkGameFSM. It also drives the connection lifecycle:
 * connect, materialize, start, finish, dematerialize and disconnect. For state updates it encodes
 * per-cube deltas and ballistic predictions against acked baselines, and decodes them again using
 * the same baselines. Incoming updates are buffered and consumed in frame order through a jitter
 * buffer. Derived classes supply the transport through the abstract Primitive* and Send/BroadCast
 * members, and Initialize must run (via Awake) before any other member is used.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

/// <summary>
/// Abstract MonoBehaviour base; Awake builds all per-instance state through Initialize, so a
/// subclass that overrides Awake must call the base version or every buffer, stream and FSM field
/// stays null.
/// </summary>
public abstract class MultiplayerApplication : MonoBehaviour
{
    /// <summary>
    /// Payload handed to SystemEventReceived subscribers; exactly one payload member is filled per
    /// constructor, and Type says which one to read.
    /// </summary>
    public class SystemEventArgs : EventArgs
    {
        /// <summary>
        /// Base constructor; every other constructor chains here first, so Code is always set and
        /// Type is then overwritten by the chained constructor's body.
        /// </summary>
        public SystemEventArgs(int code)
        {
            Code = code;
            Type = SystemEventType.NO_PAYLOAD;
        }

        /// <summary>
        /// Message stays null for every constructor except this one, so handlers must check Type or
        /// null before reading it.
        /// </summary>
        public SystemEventArgs(int code, string message) : this(code)
        {
            Message = message;
            Type = SystemEventType.STRING;
        }

        public SystemEventArgs(int code, Vector3 vector) : this(code)
        {
            Vectors = new Vector3[] { vector };
            Type = SystemEventType.VECTOR;
        }

        /// <summary>
        /// The array is cloned, so later changes to the caller's array do not reach subscribers; a
        /// null array throws here because Clone is called on it.
        /// </summary>
        public SystemEventArgs(int code, Vector3[] vectors) : this(code)
        {
            Vectors = (Vector3[])vectors.Clone();
            Type = SystemEventType.VECTOR_ARRAY;
        }

        public SystemEventArgs(int code, int integer) : this(code)
        {
            Integers = new int[] { integer };
            Type = SystemEventType.INT;
        }

        public SystemEventArgs(int code, int[] integers) : this(code)
        {
            Integers = (int[])integers.Clone();
            Type = SystemEventType.INT_ARRAY;
        }

        /// <summary>
        /// Properties have public setters, so any subscriber can change the shared args object seen
        /// by subscribers that run after it.
        /// </summary>
        public SystemEventType Type { get; set; }
        public int Code { get; set; }
        public string Message { get; set; }
        public Vector3[] Vectors { get; set; }
        public int[] Integers { get; set; }
}

    
    // client gets this event and sets the receivedInitializationValues object,
    // generates an event of type InitializationEventArgs and sends them to consumer
    public class InitializationEventArgs : EventArgs
    {
        /// <summary>
        /// Each dictionary maps a value name to its value; names must be unique per kind, because
        /// the constructor uses Dictionary.Add, which throws ArgumentException on a repeated key.
        /// </summary>
        public Dictionary<string, int> IntValues;
        public Dictionary<string, int[]> IntArrayValues;
        public Dictionary<string, float> FloatValues;
        public Dictionary<string, float[]> FloatArrayValues;
        public Dictionary<string, string> StringValues;
        public Dictionary<string, string[]> StringArrayValues;
        /// <summary>
        /// True once the sender marks this batch as the final one; OnInitializationValuesReceived
        /// advances the FSM only when it is set.
        /// </summary>
        public bool LastMessage;

        /// <summary>
        /// Copies the six serializer lists into dictionaries. Because ProcessInitializationPacket
        /// passes the accumulated lists from all packets received so far, a name sent in two
        /// different packets reaches Add twice and throws.
        /// </summary>
        public InitializationEventArgs(List<PacketSerializer.InitIntValue> intValues, List<PacketSerializer.InitIntArrayValue> intArrayValues,
            List<PacketSerializer.InitFloatValue> floatValues, List<PacketSerializer.InitFloatArrayValue> floatArrayValues,
            List<PacketSerializer.InitStringValue> stringValues, List<PacketSerializer.InitStringArrayValue> stringArrayValues,
            bool lastMessage)
        {
            IntValues = new Dictionary<string, int>();
            IntArrayValues = new Dictionary<string, int[]>();
            FloatValues = new Dictionary<string, float>();
            FloatArrayValues = new Dictionary<string, float[]>();
            StringValues = new Dictionary<string, string>();
            StringArrayValues = new Dictionary<string, string[]>();

            // Empty lists simply leave the matching dictionary empty; a null list throws on Count.
            for (int i = 0; i < intValues.Count; i++)
            {
                IntValues.Add(intValues[i].name, intValues[i].value);
            }
            
            for (int i = 0; i < intArrayValues.Count; i++)
            {
                IntArrayValues.Add(intArrayValues[i].name, intArrayValues[i].value);
            }
            
            for (int i = 0; i < floatValues.Count; i++)
            {
                FloatValues.Add(floatValues[i].name, floatValues[i].value);
            }

            for (int i = 0; i < floatArrayValues.Count; i++)
            {
                FloatArrayValues.Add(floatArrayValues[i].name, floatArrayValues[i].value);
            }

            for (int i = 0; i < stringValues.Count; i++)
            {
                StringValues.Add(stringValues[i].name, stringValues[i].value);
            }

            for (int i = 0; i < stringArrayValues.Count; i++)
            {
                StringArrayValues.Add(stringArrayValues[i].name, stringArrayValues[i].value);
            }

            LastMessage = lastMessage;
        }
    }

    /// <summary>
    /// Must be assigned before Materialize, Dematerialize, Disconnect, Timeout or any jitter-buffer
    /// method runs, because all of them call into it without null checks.
    /// </summary>
    public MultiplayerContext context;                              // per-instance multiplayer context
    protected NetworkGameFSM gameFSM;                               // game's FSM which controls user interface flow

    /// <summary>
    /// Per-slot roster of connected clients; the three arrays are parallel, indexed by client slot,
    /// and all sized MaxClients.
    /// </summary>
    protected class ServerInfo
    {
        public bool[] clientConnected;                                  // true if the n'th client is connected
        public ulong[] clientUserId;                                    // the user id of the n'th client that is connected
        public string[] clientUserName;                             // the user name string of the n'th client that is connected
        public MultiplayerContextConfiguration configuration;           // the multiplayer configuration settings

        /// <summary>
        /// Arrays are sized from configuration.MaxClients at construction, so a configuration
        /// changed later does not resize them while the loops keep reading MaxClients.
        /// </summary>
        public ServerInfo(MultiplayerContextConfiguration configuration)    // constructor: parameter initializes public fields
        {
            this.configuration = configuration;                         
            clientConnected = new bool[configuration.MaxClients];          
            clientUserId = new ulong[configuration.MaxClients];                
            clientUserName = new string[configuration.MaxClients];            
        }

        /// <summary>
        /// After Clear, FindClientByUserId returns -1 for every id, because it requires
        /// clientConnected to be true.
        /// </summary>
        public void Clear()                                             // resets all client status to non-connected, user id 0, and no user name
        {
            for (int i = 0; i < configuration.MaxClients; i++)
            {
                clientConnected[i] = false;
                clientUserId[i] = 0;
                clientUserName[i] = string.Empty;
            }
        }

        /// <summary>
        /// Copies slot by slot up to this object's MaxClients, so the other object needs arrays at
        /// least that long.
        /// </summary>
        public void CopyFrom(ServerInfo other)                          // copies the client status from another object over to this one
        {
            for (int i = 0; i < configuration.MaxClients; i++)
            {
                clientConnected[i] = other.clientConnected[i];
                clientUserId[i] = other.clientUserId[i];
                clientUserName[i] = other.clientUserName[i];
            }
        }

        /// <summary>
        /// Returns the lowest slot whose client is connected and has the id, or -1 if none;
        /// disconnected slots are skipped even if they still hold the id.
        /// </summary>
        public int FindClientByUserId(ulong userId)                     // finds the client index of the client with the user id matching the index parameter
        {
            for (int i = 0; i < configuration.MaxClients; i++)
            {
                if (clientConnected[i] && clientUserId[i] == userId)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Writes one Debug.Log line per slot, e.g. "2: name [12345]" for a connected slot or "2:
        /// (not connected)" otherwise.
        /// </summary>
        public void Print()                                        // prints the latest list of clients to the debug log (one per line)
        {
            for (int i = 0; i < configuration.MaxClients; i++)
            {
                if (clientConnected[i])
                {
                    Debug.Log(i + ": " + clientUserName[i] + " [" + clientUserId[i] + "]");
                }
                else
                {
                    Debug.Log(i + ": (not connected)");
                }
            }
        }
    }

    /// <summary>
    /// Created in Initialize from the same configuration as every other per-slot structure.
    /// </summary>
    protected ServerInfo serverInfo;

    /// <summary>
    /// Reusable outgoing system-event record that GenerateSystemEventPacket fills before
    /// serializing it.
    /// </summary>
    protected class SystemEvent
    {
        /// <summary>
        /// Unused slots hold 0, so a user id of 0 matches any empty slot in FindClientByUserId and
        /// IsAffectedByUserId.
        /// </summary>
        public ulong[] clientsAffected;                                 // list of user Ids affected with this message
        public SystemEventType type;
        public int code;                                                // the code for the event (player connected, disconnected, etc.)
        public string message;                                          // message broadcasted from server to client(s), depends on the system event type
        public int integer;                                             // this value is transmitted if the system event type is SystemEventType.INT
        public int[] integers;                                          // this values are transmitted if the system event type is SystemEventType.INT_ARRAY
        public Vector3 vec;                                             // this value is transmited if the system event type is SystemEventType.VECTOR
        public Vector3[] vecs;                                          // this value is transmited if the system event type is SystemEventType.VECTOR_ARRAY
        public bool isBroadCast;                                        // true if this event is for all clients connected, if false, use array of user ids for which the event is meant for
        public MultiplayerContextConfiguration configuration;           // the multiplayer configuration settings

        /// <summary>
        /// Starts as a non-broadcast STRING event with an empty message and an all-zero target
        /// list.
        /// </summary>
        public SystemEvent(MultiplayerContextConfiguration configuration)
        {
            this.configuration = configuration;
            this.clientsAffected = new ulong[configuration.MaxClients];
            message = string.Empty;
            type = SystemEventType.STRING;
            isBroadCast = false;
        }

        /// <summary>
        /// code, integer, integers, vec and vecs are left untouched, so they keep the values from
        /// the last event.
        /// </summary>
        public void Clear()                                             // resets all arrays to default values and isBroadCast to false
        {
            for (int i = 0; i < configuration.MaxClients; i++)
            {
                clientsAffected[i] = 0;
            }

            message = string.Empty;
            type = SystemEventType.STRING;
            isBroadCast = false;
        }

        /// <summary>
        /// clientsAffected is copied element by element, but integers and vecs are copied as
        /// references, so both objects then share the same arrays.
        /// </summary>
        public void CopyFrom(SystemEvent other)
        {
            for (int i = 0; i < configuration.MaxClients; i++)
            {
                clientsAffected[i] = other.clientsAffected[i];
            }

            code = other.code;
            type = other.type;
            message = other.message;
            isBroadCast = other.isBroadCast;
            integer = other.integer;
            integers = other.integers;
            vec = other.vec;
            vecs = other.vecs;
        }

        /// <summary>
        /// Unlike ServerInfo's version this ignores connection state; with userId 0 it returns the
        /// first empty slot, and -1 only when no slot matches.
        /// </summary>
        public int FindClientByUserId(ulong userId)                     // finds the client index of the client with the user id matching the index parameter
        {
            for (int i = 0; i < configuration.MaxClients; i++)
            {
                if (clientsAffected[i] == userId)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Same scan as FindClientByUserId but reports only whether a match exists.
        /// </summary>
        public bool IsAffectedByUserId(ulong userId)                    // true if the user id is among the affected clients
        {
            for (int i = 0; i < configuration.MaxClients; i++)
            {
                if (clientsAffected[i] == userId)
                {
                    return true;
                }
            }

            return false;
        }

        public void Print()                                        // prints all th users Ids that are impacted by the system event and the message (one per line)
        {
            for (int i = 0; i < configuration.MaxClients; i++)
            {
                Debug.Log(i + ":  [" + clientsAffected[i] + "]");
            }

            Debug.Log("Msg:" + message + " Broadcast:" + (isBroadCast ? "Y" : "N"));
        }
    }

    /// <summary>
    /// Read-only views; both values are set in Initialize and may be changed afterwards only
    /// through the protected fields.
    /// </summary>
    public int ConnectTimeout { get { return connectTimeout; } }
    public int ConnectionTimeout { get { return connectionTimeout; } }

    protected MultiplayerContextConfiguration configuration;        // per-instance multiplayer configuration
    protected Prediction prediction;                                // state prediction object
    
    /// <summary>
    /// Single shared instance, so two overlapping calls to GenerateSystemEventPacket would
    /// overwrite each other's fields.
    /// </summary>
    protected SystemEvent systemEvent;
    /// <summary>
    /// Written through the out argument of ReadInitializationPacket; a failed read sets it to true
    /// even though no event is raised.
    /// </summary>
    private bool receivedLastInitializationMessage;
    /// <summary>
    /// These six lists accumulate every initialization packet received since Initialize; each new
    /// packet is appended and the whole accumulation is delivered again.
    /// </summary>
    protected List<PacketSerializer.InitIntValue> receivedInitIntValues;
    protected List<PacketSerializer.InitIntArrayValue> receivedInitIntArrayValues;
    protected List<PacketSerializer.InitFloatValue> receivedInitFloatValues;
    protected List<PacketSerializer.InitFloatArrayValue> receivedInitFloatArrayValues;
    protected List<PacketSerializer.InitStringValue> receivedInitStringValues;
    protected List<PacketSerializer.InitStringArrayValue> receivedInitStringArrayValues;
    
    /// <summary>
    /// Raised through the protected OnSystemEventReceived overloads; Initialize subscribes
    /// OnSystemEventGameAction, so this instance always reacts to its own events.
    /// </summary>
    public event EventHandler<SystemEventArgs> SystemEventReceived; // this event is fired by the client when a system message is received from the server
    /// <summary>
    /// Raised by OnInitializationReceived; Initialize subscribes OnInitializationValuesReceived to
    /// it.
    /// </summary>
    public event EventHandler<InitializationEventArgs> InitializationReceived;

    protected int connectTimeout;                                   // the timeout (in seconds) if connect fails
    protected int connectionTimeout;                                // the timeout (in seconds) if a connection goes unresponsive for this value
    /// <summary>
    /// Toggled by the Backspace key in Update; it starts disabled on every Initialize.
    /// </summary>
    protected bool enableJitterBuffer;                              // true if jitter buffer is enabled, simulates severe congestion

    // notes on time values:
    //  a. physicsTime is updated every FixedUpdate, it is always a multiple of a physics tick interval (1/60th of a second by default)
    //  b. physicsTime is deltaTime will always be less or equal to 1/60th of a second
    //  c. physicsTime will normally increase at a fixed rate equal to the physics tick interval
    //  d. however, profiler stuttering can cause it to skip ahead, so it is not 100% monotonic in practice
    //  e. since it is monotonic increasing it is unique for every physics tick. this makes it suitable for calculations which demand time never go backwards
    //  f. the faster the tick rate, the more accurate the integration.
    //  g. the slower the tick rate, the faster the simulation runs, reaching terminal velocity faster

    //  note: physics frame rate is configured in multiplayer context configuration, because it must match on client and server

    protected long frameNumber;                                     // number of ticks since application start (not reset when connection dropped)
    /// <summary>
    /// Accumulated from Time.deltaTime in Update, so it follows the render frame rate rather than
    /// the physics tick.
    /// </summary>
    protected double renderTime;                                    // non-deterministic floating point time value, updated at render framerate
    protected double physicsTime;                                   // deterministic floating point time value, updated at physics framerate

    /// <summary>
    /// Write-side arrays for outgoing state updates; all nine are allocated with NumCubes entries
    /// in InitializeNetworkArrays and are null until Materialize runs.
    /// </summary>
    protected int[] cubeIds;                                        // ids of the cubes network state updates
    protected bool[] notChanged;                                    // true if cube state sent is identical to baseline state (delta sequence) in delta buffer
    protected bool[] hasDelta;                                      // true if cube state has a delta from baseline state delta sequence in delta buffer
    protected bool[] perfectPrediction;                             // true if the cube state can ve perfectly predicted using ballistic motion
    protected bool[] hasPredictionDelta;                            // true if the cube state has a delta that be encoded relative to ballistic motion
    protected ushort[] baselineSequence;                            // delta sequence of the baseline (used only if not changed or has delta)
    protected CubeState[] cubeState;                                // final state of the cube (uncompressed)
    protected CubeDelta[] cubeDelta;                                // delta versus baseline state (used only if this cube has delta is true)
    protected CubeDelta[] predictionDelta;                          // delta versus ballistic predicted state (used only if has prediction delta true)

    /// <summary>
    /// Read-side counterparts of the write arrays above, allocated together with them so reading a
    /// packet never overwrites data being prepared for sending.
    /// </summary>
    protected int[] readCubeIds;                                    // ids of network cube update objects read from the packet
    protected bool[] readNotChanged;                                // reads true for cubes whose state match the specified baseline delta sequence number
    protected bool[] readHasDelta;                                  // reads true for cubes whose state should be rebuilt uisng the specified baseline delta sequenc number
    protected bool[] readPerfectPrediction;
    protected bool[] readHasPredictionDelta;
    protected ushort[] readBaselineSequence;
    protected CubeState[] readCubeState;
    protected CubeDelta[] readCubeDelta;
    protected CubeDelta[] readPredictionDelta;

    /// <summary>
    /// Sized in 32-bit words: MaxPacketSize / 4 with integer division, e.g. 1200 bytes gives 300
    /// words. Every Write* method restarts writeStream at the start of this buffer, so each write
    /// replaces the previous packet.
    /// </summary>
    protected uint[] packetBuffer;                                  // buffer used for reading and writing packets
    
    protected Network.ReadStream readStream;                        // stream object used to read packets
    protected Network.WriteStream writeStream;                      // stream object used to write packets
    
    protected PacketSerializer packetSerializer;                    // helper object used to serialize and deserialize packets

    /// <summary>
    /// Filled by connection.GetAcks in ProcessAcksForConnection; only the first numAcks entries are
    /// meaningful after that call.
    /// </summary>
    protected ushort[] acks;                                        // sequence numbers acknowledged by peer (most recent @ 0)

    protected Network.Simulator networkSimulator;

    /// <summary>
    /// Debug counters and text logs; WriteStateUpdatePacket and ReadStateUpdatePacket append to the
    /// two message strings on every call.
    /// </summary>
    public bool showNetworkStatus;
    public string MessagesBeingSent;
    public int NoOutgoingMessagesCount;
    public int OutgoingMessagesCount;
    public string MessagesBeingReceived;
    public int NoIncomingMessagesCount;
    public int IncomingMessagesCount;
    public int readMessagesDelta;
    public int sentMessagesDelta;

    /// <summary>
    /// Public flag with no reader in this class; derived or other classes decide what it controls.
    /// </summary>
    public bool WakesNextPlayerOnInput = false;

    /// <summary>
    /// Flags for match creation and joining; this class declares them but leaves setting them to
    /// derived classes.
    /// </summary>
    protected bool m_MatchCreated = false;
    protected bool m_MatchJoined = false;

    protected UnityEngine.Networking.Match.NetworkMatch m_NetworkMatch;
    protected UnityEngine.Networking.Match.MatchInfo m_MatchInfo;
    /// <summary>
    /// Starts as an empty list and is replaced only by a successful OnMatchList callback.
    /// </summary>
    protected List<UnityEngine.Networking.Match.MatchInfoSnapshot> m_MatchList = new List<UnityEngine.Networking.Match.MatchInfoSnapshot>();

    /// <summary>
    /// Set by Escape in Update and cleared once Application.Quit has been requested.
    /// </summary>
    private bool wantsToShutdown;

    /// <summary>
    /// Asks the matchmaker to drop this node from the current match; the result arrives in the
    /// abstract OnConnectionDropped, so m_NetworkMatch and m_MatchInfo must already be set.
    /// </summary>
    protected void DropMatchConnection()
    {
        m_NetworkMatch.DropConnection(m_MatchInfo.networkId, m_MatchInfo.nodeId, 0, OnConnectionDropped);
    }

    /// <summary>
    /// Requests the first page of up to 20 matches with no name filter, excluding private matches;
    /// results arrive asynchronously in OnMatchList.
    /// </summary>
    protected void ListMatches()
    {
        m_NetworkMatch.ListMatches(0, 20, string.Empty, true, 0, 0, OnMatchList);
    }

    /// <summary>
    /// On success with a list, replaces m_MatchList; on success with null the previous list is
    /// kept; on failure only an error is logged.
    /// </summary>
    public void OnMatchList(bool success, string extendedInfo, List<UnityEngine.Networking.Match.MatchInfoSnapshot> matches)
    {
        if (success && matches != null)
        {
            m_MatchList = matches;
        }
        else if (!success)
        {
            Debug.LogError("List match failed: " + extendedInfo);
        }
    }

    /// <summary>
    /// Builds one InitializationEventArgs per call and skips the allocation when nobody is
    /// subscribed.
    /// </summary>
    protected void OnInitializationReceived(List<PacketSerializer.InitIntValue> intValues, List<PacketSerializer.InitIntArrayValue> intArrayValues,
        List<PacketSerializer.InitFloatValue> floatValues, List<PacketSerializer.InitFloatArrayValue> floatArrayValues,
        List<PacketSerializer.InitStringValue> stringValues, List<PacketSerializer.InitStringArrayValue> stringArrayValues,
        bool lastMessage)
    {
        if (InitializationReceived != null)
            InitializationReceived(this, new InitializationEventArgs(intValues, intArrayValues, floatValues, floatArrayValues,
                stringValues, stringArrayValues, lastMessage));
    }

    /// <summary>
    /// The six OnSystemEventReceived overloads mirror the SystemEventArgs constructors, so the
    /// overload chosen fixes the Type subscribers see.
    /// </summary>
    protected void OnSystemEventReceived(int code)
    {
        if (SystemEventReceived != null)
            SystemEventReceived(this, new SystemEventArgs(code));
    }

    protected void OnSystemEventReceived(int code, string message)
    {
        if (SystemEventReceived != null)
            SystemEventReceived(this, new SystemEventArgs(code, message));
    }

    protected void OnSystemEventReceived(int code, int integer)
    {
        if (SystemEventReceived != null)
            SystemEventReceived(this, new SystemEventArgs(code, integer));
    }

    protected void OnSystemEventReceived(int code, int[] integers)
    {
        if (SystemEventReceived != null)
            SystemEventReceived(this, new SystemEventArgs(code, integers));
    }

    protected void OnSystemEventReceived(int code, Vector3 vec)
    {
        if (SystemEventReceived != null)
            SystemEventReceived(this, new SystemEventArgs(code, vec));
    }

    protected void OnSystemEventReceived(int code, Vector3[] vecs)
    {
        if (SystemEventReceived != null)
            SystemEventReceived(this, new SystemEventArgs(code, vecs));
    }

    // Public/user interaction methods
    public byte[] GenerateInitializationPacket(List<PacketSerializer.InitIntValue> intValues, List<PacketSerializer.InitIntArrayValue> intArrayValues,
        List<PacketSerializer.InitFloatValue> floatValues, List<PacketSerializer.InitFloatArrayValue> floatArrayValues,
        List<PacketSerializer.InitStringValue> stringValues, List<PacketSerializer.InitStringArrayValue> stringArrayValues,
        bool lastMessage)
    {
        // Serializes into the shared packetBuffer and writeStream, then returns the bytes from
        // writeStream.GetData; the write status is not returned to the caller.
        WriteInitializationPacket(intValues, intArrayValues, floatValues, floatArrayValues, stringValues, stringArrayValues, lastMessage);

        byte[] packetData = writeStream.GetData();
        return packetData;
    }

    /// <summary>
    /// Parses one initialization packet into fresh lists, appends them to the accumulated received
    /// lists and raises InitializationReceived with the whole accumulation.
    /// </summary>
    public void ProcessInitializationPacket(byte[] packetData)
    {
        List<PacketSerializer.InitIntValue> intValues = new List<PacketSerializer.InitIntValue>();
        List<PacketSerializer.InitIntArrayValue> intArrayValues = new List<PacketSerializer.InitIntArrayValue>();
        List<PacketSerializer.InitFloatValue> floatValues = new List<PacketSerializer.InitFloatValue>();
        List<PacketSerializer.InitFloatArrayValue> floatArrayValues = new List<PacketSerializer.InitFloatArrayValue>();
        List<PacketSerializer.InitStringValue> stringValues = new List<PacketSerializer.InitStringValue>();
        List<PacketSerializer.InitStringArrayValue> stringArrayValues = new List<PacketSerializer.InitStringArrayValue>();

        // The out argument writes straight into the field, so the last-message flag reflects this
        // packet even when the read fails and nothing is appended.
        if (ReadInitializationPacket(packetData, intValues, intArrayValues, floatValues, floatArrayValues, stringValues, stringArrayValues, out receivedLastInitializationMessage))
        {
            // Appending rather than replacing means a batch split across several packets is
            // delivered as one growing set; the event after the last packet holds every value
            // received.
            receivedInitIntValues.AddRange(intValues);
            receivedInitIntArrayValues.AddRange(intArrayValues);
            receivedInitFloatValues.AddRange(floatValues);
            receivedInitFloatArrayValues.AddRange(floatArrayValues);
            receivedInitStringValues.AddRange(stringValues);
            receivedInitStringArrayValues.AddRange(stringArrayValues);
            Debug.Log("Received initialization:");
            OnInitializationReceived(receivedInitIntValues, receivedInitIntArrayValues,
                receivedInitFloatValues, receivedInitFloatArrayValues,
                receivedInitStringValues, receivedInitStringArrayValues, receivedLastInitializationMessage);
        }
    }

    /// <summary>
    /// Copies the arguments into the shared systemEvent, replaces its target list for targeted
    /// events, and serializes it with WriteSystemEventPacket.
    /// </summary>
    public byte[] GenerateSystemEventPacket(ulong[] affectedClientIds, int code, SystemEventType type, string message, int integer,
        int[] integers, Vector3 vec, Vector3[] vecs, bool isBroadCast)
    {
        systemEvent.isBroadCast = isBroadCast;
        systemEvent.code = code;
        systemEvent.type = type;
        systemEvent.message = message;
        systemEvent.integer = integer;
        systemEvent.integers = integers;
        systemEvent.vec = vec;
        systemEvent.vecs = vecs;

        // For a broadcast the target array is left as it was from the previous call or the
        // constructor, and that array is still serialized.
        if (!isBroadCast)
        {
            systemEvent.clientsAffected = new ulong[affectedClientIds.Length];
            for (int i = 0; i < affectedClientIds.Length; i++)
            {
                systemEvent.clientsAffected[i] = affectedClientIds[i];
            }
        }

        // Passes systemEvent's fields, not the raw arguments, so the serialized target list is the
        // copy made above.
        WriteSystemEventPacket
            (systemEvent.clientsAffected, systemEvent.code, systemEvent.type, systemEvent.message, systemEvent.integer, 
            systemEvent.integers, systemEvent.vec, systemEvent.vecs, systemEvent.isBroadCast);

        byte[] packetData = writeStream.GetData();
        return packetData;
    }

    // Internal/framework methods
    public void Initialize(MultiplayerContextConfiguration configuration)
    {
        // configuration settings
        this.configuration = configuration;
        // These defaults are set on every Initialize call, so any later change to
        // connectionTimeout is lost if Initialize runs again.
        connectTimeout = 15;                                            // the connect timeout is 15 seconds by default (cannot be configured)
        connectionTimeout = 5;                                          // the connection timeout is 5 seconds by default (can be changed lates if desired)
        enableJitterBuffer = false;                                     // jitter buffer is off by default. BACKSPACE toggles

        // time and framenumbers
        this.frameNumber = 0;
        this.renderTime = 0.0;
        this.physicsTime = 0.0;

        // packets and acks
        packetBuffer = new uint[configuration.MaxPacketSize / 4];
        readStream = new Network.ReadStream();
        writeStream = new Network.WriteStream();
        packetSerializer = new PacketSerializer(configuration);
        acks = new ushort[1024];

        // simulation
        networkSimulator = new Network.Simulator();

        // debug
        showNetworkStatus = false;
        NoOutgoingMessagesCount = 0;
        OutgoingMessagesCount = 0;

        NoIncomingMessagesCount = 0;
        IncomingMessagesCount = 0;

        // Prediction, ServerInfo and SystemEvent all take the same configuration, so their
        // per-client arrays share the same MaxClients size.
        prediction = new Prediction(configuration);

        serverInfo = new ServerInfo(configuration);

        systemEvent = new SystemEvent(configuration);

        // Recreated here, so a second Initialize discards any initialization values already
        // accumulated.
        receivedInitIntValues = new List<PacketSerializer.InitIntValue>();
        receivedInitIntArrayValues = new List<PacketSerializer.InitIntArrayValue>();
        receivedInitFloatValues = new List<PacketSerializer.InitFloatValue>();
        receivedInitFloatArrayValues = new List<PacketSerializer.InitFloatArrayValue>();
        receivedInitStringValues = new List<PacketSerializer.InitStringValue>();
        receivedInitStringArrayValues = new List<PacketSerializer.InitStringArrayValue>();        
        
        // internal FSM
        gameFSM = NetworkGameFSM.CreateMultiplayerAppliactionFSM();

        // Logs the new FSM; nothing else depends on this call.
        Debug.Log(gameFSM.ToString());

        // Each Initialize call adds these handlers again; SystemEventReceived and
        // InitializationReceived are fields of this object, so a second call would run
        // OnSystemEventGameAction and OnInitializationValuesReceived twice per event.
        gameFSM.ActionEventReceived += this.GameFSMActionEventReceive; // local subscribe to its own event
        SystemEventReceived += this.OnSystemEventGameAction;
        InitializationReceived += this.OnInitializationValuesReceived;
    }

    /// <summary>
    /// Intermediate initialization batches are ignored; only the batch flagged LastMessage advances
    /// the FSM with RCVD_INIT.
    /// </summary>
    protected void OnInitializationValuesReceived(object sender, InitializationEventArgs eventArgs)
    {
        if (eventArgs.LastMessage)
        {
            GameFSMSendAction(NetworkGameFSM.RCVD_INIT);
        }
    }

    /// <summary>
    /// Dispatches on the FSM's state after the transition, not on the action name, so any action
    /// that lands the FSM in one of these states triggers the matching lifecycle step; other states
    /// do nothing.
    /// </summary>
    protected void GameFSMActionEventReceive(object sender, NetworkGameFSM.NetworkGameFSMEventArgs eventArgs)
    {
        String action = eventArgs.Action;
        String state = eventArgs.CurrentState;

        // INITIALIZED_ST runs Materialize, which itself sends further actions to the FSM and so
        // moves it on from inside this handler.
        if (state.Equals(NetworkGameFSM.INITIALIZED_ST))
        {
            Materialize();
            return;
        }
        
        if (state.Equals(NetworkGameFSM.STARTING_ST))
        {
            StartGame();
            return;
        }
        
        if (state.Equals(NetworkGameFSM.FINISHED_ST))
        {
            Dematerialize();
            return;
        }
        
        if (state.Equals(NetworkGameFSM.DEMATERIALIZED_ST))
        {
            Disconnect();
            return;
        }
        
        // Reached on the side that receives LOCAL_DISCONN: OnSystemEventGameAction turns it into
        // REMOTE_DISCONN, and the resulting state lands here.
        if (state.Equals(NetworkGameFSM.REMOTE_DISCONN_ST))
        {
            RemotelyDisconnected();
            return;
        }
        
    }

    /// <summary>
    /// Handles every system event this instance raises. Numeric codes for shoot, push and slide
    /// tackle are handled first; then the Message string is matched against FSM action names in
    /// order, and the first match returns. The push and slide-tackle branches do not return, so
    /// their Message is still checked against the action names afterwards.
    /// </summary>
    protected void OnSystemEventGameAction(object sender, SystemEventArgs args)
    {
        String action = args.Message;
        int code = args.Code;
        print("OnSystemEventGameAction action: " + action);

        // Shoot events carry the shot vectors in Vectors; a shoot event returns at once, so its
        // Message is never examined.
        if (code == (int)NetworkGameFSM.EventCode.PLAYER_SHOOT)
        {
            SimpleGameManager.Instance.Ball.ActivateShootAuthority(args.Vectors);
            return;
        }
        else if (code == (int)NetworkGameFSM.EventCode.PLAYER_PUSH)
        {
            // The pushed player's index is Integers[0]; a missing or empty array gives -1, which
            // IsPlayerIndexInRange rejects, so the branch does nothing.
            int gamePlayerIndex = (args.Integers != null && args.Integers.Length > 0) ? args.Integers[0] : -1;
            print("recibido PUSH! Message " + args.Message + " - code: " + args.Code + " - integers: " + gamePlayerIndex);
            GamePlayer gamePlayerPushed = IsPlayerIndexInRange(gamePlayerIndex) ? NetworkSync.instance.gamePlayers[gamePlayerIndex] : null;

            // Dummy players are not affected by a push.
            if (gamePlayerPushed != null && !gamePlayerPushed.IsDummy)
            {
                FSMData fData = new FSMData();

                EventManager.TriggerEvent("pushhit", EventManager.Instance.GetEventData(gamePlayerPushed, 0, Vector3.zero, null, string.Empty, 0f));
                fData.Vector3Data = gamePlayerPushed.FacingDirection;
                fData.BoolData = true;
                // Takes ball authority before possibly making the ball loose, so the ball's new
                // state is owned by this side.
                SimpleGameManager.Instance.multiplayerApp.context.TakeAuthorityOverObject(SimpleGameManager.Instance.Ball.networkInfo);
                // Only the player currently dribbling loses the ball; the ball is set to loose
                // before the player enters the hit state.
                if (gamePlayerPushed == gamePlayerPushed.manager.Ball.Dribbler)
                {
                    gamePlayerPushed.manager.Ball.SetState<BallState_Loose>();
                }
                // Both flags are set on fData before SetState, because the hit state receives this
                // object when it is entered.
                fData.BoolData2 = true;
                gamePlayerPushed.SetState<GamePlayerState_Hit>(fData);
                gamePlayerPushed.SetGravity(true);
                // Launches the player along facing direction plus up, scaled by 10; for facing
                // (1,0,0) the velocity becomes (10,10,0).
                gamePlayerPushed.Rb.velocity = (fData.Vector3Data + Vector3.up) * 10.0f;
            }
        }
        else if (code == (int)NetworkGameFSM.EventCode.PLAYER_SLIDE_TACKLE)
        {
            print("recibido SLIDE_TACKLE! Message " + args.Message + " - code: " + args.Code + " - integers: " + args.Integers);
            // Needs at least two integers: Integers[0] is the sliding player and Integers[1] the
            // tackled one; with fewer, both indices become -1 and nothing happens.
            int playerSlideIndex = (args.Integers != null && args.Integers.Length > 1) ? args.Integers[0] : -1;
            int gamePlayerTackledIndex = (args.Integers != null && args.Integers.Length > 1) ? args.Integers[1] : -1;
            GamePlayer playerSlide = IsPlayerIndexInRange(playerSlideIndex) ? NetworkSync.instance.gamePlayers[playerSlideIndex] : null;
            GamePlayer gamePlayerTackled = IsPlayerIndexInRange(gamePlayerTackledIndex) ? NetworkSync.instance.gamePlayers[gamePlayerTackledIndex] : null;

            // The sliding player is only checked for existence and logged; only the tackled player
            // is changed.
            if (playerSlide != null && gamePlayerTackled != null)
            {
                print("playerSlide: " + playerSlide.IsDummy + " - gamePlayerTackled: " + gamePlayerTackled.IsDummy);

                FSMData fData = new FSMData();
                // A tackled dribbler loses the ball: the ball goes loose, keeps 30% of its speed,
                // and is recorded as last touched by the tackled player.
                if (gamePlayerTackled.CurrentState is GamePlayerState_Dribbling || gamePlayerTackled.CurrentState is GamePlayerState_TutorialDribbling)
                {
                    EventManager.TriggerEvent("slideTackle", EventManager.Instance.GetEventData(gamePlayerTackled, 0, Vector3.zero, null, string.Empty, 0f));
                    gamePlayerTackled.manager.Ball.SetState<BallState_Loose>();
                    gamePlayerTackled.manager.Ball.Rb.velocity *= 0.3f;
                    gamePlayerTackled.manager.Ball.LastPlayerTouched = gamePlayerTackled;
                }
                // The tackled player's area colliders are turned off and the hit state is entered
                // using their own facing direction, then their speed is cut to 10%.
                fData.Vector3Data = gamePlayerTackled.FacingDirection;
                gamePlayerTackled.enableAreaColliders(false);
                gamePlayerTackled.SetState<GamePlayerState_Hit>(fData);
                gamePlayerTackled.Rb.velocity *= 0.1f;
            }
        }

        // Events without a message, including pure code events, stop here.
        if (String.IsNullOrEmpty(action))
            return;

        // Answers a remote SNT_MATERIALIZE, sent by Materialize on the other side, by feeding
        // RCVD_MATERIALIZE into the local FSM.
        if (action.Equals(NetworkGameFSM.SNT_MATERIALIZE))
        {
            GameFSMSendAction(NetworkGameFSM.RCVD_MATERIALIZE);
            return;
        }

        if (action.Equals(NetworkGameFSM.LOCAL_SOLVED))
        {
            GameFSMSendAction(NetworkGameFSM.REMOTE_SOLVED);
            return;
        }

        if (action.Equals(NetworkGameFSM.TIMEOUT))
        {
            GameFSMSendAction(NetworkGameFSM.TIMEOUT);
            return;
        }

        // The peer's local disconnect becomes a remote disconnect here, which leads
        // GameFSMActionEventReceive to RemotelyDisconnected.
        if (action.Equals(NetworkGameFSM.LOCAL_DISCONN))
        {
            GameFSMSendAction(NetworkGameFSM.REMOTE_DISCONN);
            return;
        }

        if (action.Equals(NetworkGameFSM.LOCAL_SOLVED) || action.Equals(NetworkGameFSM.REMOTE_SOLVED))
        {
            Resynch();
            return;
        }

        if (action.Equals(NetworkGameFSM.FINISHED) || action.Equals(NetworkGameFSM.TIMEOUT))
        {
            Dematerialize();
            return;
        }

        // A peer's DEMATERIALIZE moves the local FSM with READY.
        if (action.Equals(NetworkGameFSM.DEMATERIALIZE))
        {
            GameFSMSendAction(NetworkGameFSM.READY);
            return;
        }

        // A peer's MATCH_JOIN moves the local FSM with REMOTE_JOINED.
        if (action.Equals(NetworkGameFSM.MATCH_JOIN))
        {
            GameFSMSendAction(NetworkGameFSM.REMOTE_JOINED);
            return;
        }

        
        if (action.Equals(NetworkGameFSM.MATCH_START))
        {
            // The match start and goal branches act only when the active scene name differs
            // from "Soccer Ingame Online"; the kick-off and last-player branches only in it.
            if (SceneManager.GetActiveScene().name != "Soccer Ingame Online")
            {
                print("RECIBIDO match_start EN GUEST, llamar simpleGameManager");
                SimpleGameManager.Instance.StartGameForGuest();
            }
            return;
        }

        if (action.Equals(NetworkGameFSM.GOAL_SCORED))
        {
            if (SceneManager.GetActiveScene().name != "Soccer Ingame Online")
            {
                print("RECIBIDO GOAL_SCORED isHost: " + (context.GetClientIndex() == 0) + " llamar ");             
            }

            return;
        }
        // Kick-off moves the game manager to play-on only inside the online in-game scene.
        if (action.Equals(NetworkGameFSM.KICK_OFF))
        {
            if (SceneManager.GetActiveScene().name == "Soccer Ingame Online")
            {
                print("RECIBIDO KICK_OFF isHost: " + (context.GetClientIndex() == 0) + " pasar a estado GameManagerState_PlayOn");
                SimpleGameManager.Instance.PlayOnFromKickOff();

            }

            return;
        }

        // Matched with Contains because the action carries a suffix; the branches are tried in
        // order and the first match returns, so an action name that contains an earlier-tested
        // name is caught by that earlier branch.
        if (action.Contains(NetworkGameFSM.THROW_IN))
        {
            print("RECIBIDO THROW_IN isHost: " + (context.GetClientIndex() == 0));
            NetworkInfo ballInfo = SimpleGameManager.Instance.Ball.GetComponentInChildren<NetworkInfo>();
            if (!!ballInfo)
            {
                context.TakeAuthorityOverObject(ballInfo);
            }

            // Takes everything after the first ";" as the throw-in position; without a ";" IndexOf
            // gives -1 and the whole string is used.
            string strFacingDir = action.Substring(action.IndexOf(";") + 1, action.Length - action.IndexOf(";") - 1);
            // Expects three "_"-separated numbers, e.g. a suffix "1.5_0_-2" gives Lateral((1.5, 0,
            // -2)); fewer parts throw IndexOutOfRangeException, and non-numeric text throws
            // FormatException from float.Parse, which uses the current culture.
            string[] valuesSent = strFacingDir.Split(new string[] { "_" }, StringSplitOptions.None);
            SimpleGameManager.Instance.Ball.LastPlayerTouched = NetworkSync.instance.lastPlayerTouched;
            SimpleGameManager.Instance.Lateral(new Vector3(
                float.Parse((valuesSent[0])),
                float.Parse(valuesSent[1]),
                float.Parse(valuesSent[2])));

            return;
        }

        if (action.Equals(NetworkGameFSM.TO_PLAY_ON))
        {
            print("RECIBIDO GOAL_SCORED isHost: " + (context.GetClientIndex() == 0) + " ir a PlayOn");
            SimpleGameManager.Instance.SetPlayOn();
            return;
        }


        // Steal handshake: only the side that currently has ball authority answers, broadcasting
        // CONFIRM_STEAL_BALL with code BALL_STEALED and clearing its own wait flag.
        if (action.Equals(NetworkGameFSM.TRY_STEAL_BALL))
        {
            print("RECIBIDO TRY_STEAL_BALL" + " tengo autoridad sobre Ball: " + SimpleGameManager.Instance.Ball.HasAuthorityOverBall() + " - ball current: " + SimpleGameManager.Instance.Ball.CurrentState);
            if (SimpleGameManager.Instance.Ball.HasAuthorityOverBall())
            {
                print("BALL - llamar CONFIRM_STEAL_BALL en remote");
                SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients((int)NetworkGameFSM.EventCode.BALL_STEALED, NetworkGameFSM.CONFIRM_STEAL_BALL);
                SimpleGameManager.Instance.Ball.WaitingStealConfirmation = false;
            }

            return;
        }

        // The side receiving the confirmation takes authority over the ball, which completes the
        // steal.
        if (action.Equals(NetworkGameFSM.CONFIRM_STEAL_BALL))
        {
            print("RECIBIDO CONFIRM_STEAL_BALL" + " tengo Ball: " + SimpleGameManager.Instance.Ball.HasAuthorityOverBall());

            SimpleGameManager.Instance.multiplayerApp.context.TakeAuthorityOverObject(SimpleGameManager.Instance.Ball.networkInfo);

            return;
        }

        // The dribbler's index follows the last "_", e.g. a suffix "_3" selects player 3; a
        // non-numeric or out-of-range index leaves the ball unchanged.
        if (action.Contains(NetworkGameFSM.BALL_DRIBBLING))
        {
            string strIndexDribbler = action.Substring(action.LastIndexOf("_") + 1, action.Length - action.LastIndexOf("_") - 1);
            int playerIndex;
            if (!Int32.TryParse(strIndexDribbler, out playerIndex) || !IsPlayerIndexInRange(playerIndex))
            {
                return;
            }
            print("RECIBIDO BALL_DRIBBLING" + " tengo Ball: " + SimpleGameManager.Instance.Ball.HasAuthorityOverBall() + " dribbler: " + playerIndex);
            SimpleGameManager.Instance.Ball.SetState<BallState_Dribbling_Remote>(new FSMData(NetworkSync.instance.gamePlayers[playerIndex]));
            return;
        }

        if (action.Equals(NetworkGameFSM.BALL_LOOSE))
        {
            print("RECIBIDO BALL_LOOSE" + " tengo Ball: " + SimpleGameManager.Instance.Ball.HasAuthorityOverBall());
            SimpleGameManager.Instance.Ball.SetState<BallState_Loose_Remote>();
            return;
        }

        if (action.Equals(NetworkGameFSM.BALL_OUT_OF_BOUNDS))
        {
            print("RECIBIDO BALL_OUT_OF_BOUNDS" + " tengo Ball: " + SimpleGameManager.Instance.Ball.HasAuthorityOverBall());
            SimpleGameManager.Instance.Ball.SetState<BallState_OutOfBounds_Remote>();
            return;
        }

        if(action.Equals(NetworkGameFSM.CHANGE_SOLVER))
        {
            print("RECIBIDO CHANGE_SOLVER" + " tengo Ball: " + SimpleGameManager.Instance.Ball.HasAuthorityOverBall());
            SimpleGameManager.Instance.SetSolver(false);
            return;
        }

        // Outside the online in-game scene the action is consumed without effect; inside it, the
        // index after the last "_" sets the shared last-touched player when it parses and is in
        // range.
        if (action.Contains(NetworkGameFSM.LASTPLAYER))
        {
            if (SceneManager.GetActiveScene().name == "Soccer Ingame Online")
            {
                print("RECIBIDO LASTPLAYER isHost: " + (context.GetClientIndex() == 0) + " string: " + action);
                string strIndexLastPlayer = action.Substring(action.LastIndexOf("_") + 1, action.Length - action.LastIndexOf("_") - 1);
                int lastPlayerIndex;
                if (Int32.TryParse(strIndexLastPlayer, out lastPlayerIndex) && IsPlayerIndexInRange(lastPlayerIndex))
                {
                    NetworkSync.instance.lastPlayerTouched = NetworkSync.instance.gamePlayers[lastPlayerIndex];
                }
            }
            return;
        }

        // The side flag after the last "_" counts as true only for the exact lowercase text
        // "true"; "True" or anything else gives false.
        if (action.Contains(NetworkGameFSM.GOAL_KICK))
        {
            print("RECIBIDO GOAL_KICK!");
            string strBoolIsRight = action.Substring(action.LastIndexOf("_") + 1, action.Length - action.LastIndexOf("_") - 1);
            print("strBoolIsRight: " + strBoolIsRight);
            // Ball authority is taken and last-touched copied from NetworkSync before the goal
            // kick starts, so the restart runs on this side with the shared toucher.
            bool isRight = (strBoolIsRight == "true")?true:false;
            NetworkInfo ballInfo = SimpleGameManager.Instance.Ball.GetComponentInChildren<NetworkInfo>();
            if (!!ballInfo)
            {
                context.TakeAuthorityOverObject(ballInfo);
            }
            SimpleGameManager.Instance.Ball.LastPlayerTouched = NetworkSync.instance.lastPlayerTouched;
            SimpleGameManager.Instance.OnSideGoal(isRight);

            return;
        }

        // Parsed the same way as the goal kick: the text after the last "_" must be exactly "true"
        // for the right side.
        if (action.Contains(NetworkGameFSM.CORNER_KICK))
        {
            print("RECIBIDO CORNER_KICK" + " - hasBall: " + SimpleGameManager.Instance.Ball.HasAuthorityOverBall());
            string strBoolIsRight = action.Substring(action.LastIndexOf("_") + 1, action.Length - action.LastIndexOf("_") - 1);
            print("strBoolIsRight: " + strBoolIsRight);
            bool isRight = (strBoolIsRight == "true") ? true : false;
            
            NetworkInfo ballInfo = SimpleGameManager.Instance.Ball.GetComponentInChildren<NetworkInfo>();
            if (!!ballInfo)
            {
                context.TakeAuthorityOverObject(ballInfo);
            }
            SimpleGameManager.Instance.Ball.LastPlayerTouched = NetworkSync.instance.lastPlayerTouched;
            SimpleGameManager.Instance.OnCornerKick(isRight);
            
            return;
        }

        // Half-time and full-time transitions move the game manager into the matching end state on
        // receipt.
        if (action.Equals(NetworkGameFSM.FIRST_TIME))
        {
            print("RECIBIDO FIRST_TIME" + " tengo Ball: " + SimpleGameManager.Instance.Ball.HasAuthorityOverBall());
            SimpleGameManager.Instance.SetState<GameManagerState_FirstTimeEnd>();
            return;
        }

        if (action.Equals(NetworkGameFSM.SECOND_TIME))
        {
            print("RECIBIDO SECOND_TIME" + " tengo Ball: " + SimpleGameManager.Instance.Ball.HasAuthorityOverBall());
            SimpleGameManager.Instance.SetState<GameManagerState_SecondTimeEnd>();
            return;
        }

        // Debug.Break pauses the Unity editor; in a player build it has no effect.
        if (action.Equals(NetworkGameFSM.DEBUG_PAUSE))
        {
            Debug.Break();
            return;
        }        
        
    }

    /// <summary>
    /// Single entry point for local FSM actions; state changes it causes come back through
    /// GameFSMActionEventReceive.
    /// </summary>
    protected void GameFSMSendAction(String action)
    {
        gameFSM.ActionPerformed(action);
    }

    /// <summary>
    /// Returns false when gamePlayers is null or the index is outside 0..Count-1; the list is read
    /// as a non-generic ICollection only to get Count.
    /// </summary>
    private bool IsPlayerIndexInRange(int index)
    {
        System.Collections.ICollection players = NetworkSync.instance.gamePlayers;
        return players != null && index >= 0 && index < players.Count;
    }

    /// <summary>
    /// Configuration comes from the derived class before Initialize runs.
    /// </summary>
    protected virtual void Awake()
    {
        // configuration
        configuration = GetContextConfiguration();
        Initialize(configuration);
    }

    /// <summary>
    /// These two only report match creation or joining to the FSM.
    /// </summary>
    protected void CreatedMatch()
    {
        gameFSM.ActionPerformed(NetworkGameFSM.MATCH_CREATED);
    }

    protected void JoinedMatch()
    {
        gameFSM.ActionPerformed(NetworkGameFSM.MATCH_JOIN);
    }

    /// <summary>
    /// Order matters: CONN first, then the derived class sends initialization values, and only then
    /// is SNT_INIT reported to the FSM.
    /// </summary>
    protected void Connect()
    {
        gameFSM.ActionPerformed(NetworkGameFSM.CONN);

        PrimitiveSendInitializationValues();

        gameFSM.ActionPerformed(NetworkGameFSM.SNT_INIT);

    }

    /// <summary>
    /// Runs when the FSM reaches INITIALIZED_ST. The derived class refreshes the configuration
    /// first, because SetInitialValues and the array sizes read it. Sending and receiving are
    /// enabled before the cube arrays are built. The context is then set up for this client's
    /// index, and only after that are the peers told.
    /// </summary>
    protected void Materialize()
    {
        PrimitiveUpdateConfiguration();

        // Needs the configuration just refreshed by PrimitiveUpdateConfiguration.
        context.SetInitialValues(configuration);                        // we can now set the initial values because we have a configuration

        // activate: allow packets to be sent and received, starts time synchronization process

        context.Activate();

        // initialize the sequence number array used for sent packets
        InitializeNetworkArrays();

        // GetClientIndex is virtual dispatch to the derived class; index 0 is treated as the host
        // here and in ProcessStateUpdateFromJitterBuffer.
        context.Initialize(GetClientIndex());

        // The reset sequence is set before context.Materialize, and Disconnect and Timeout later
        // set it to 0.
        context.SetResetSequence(100);
        context.Materialize();

        PrimitiveMaterialize();

        // The local FSM hears MATERIALIZE before the broadcast, and SNT_MATERIALIZE only after it
        // has been sent; the peer answers with RCVD_MATERIALIZE.
        gameFSM.ActionPerformed(NetworkGameFSM.MATERIALIZE);

        BroadCastMessageToConnectedClients(0, NetworkGameFSM.SNT_MATERIALIZE);
        gameFSM.ActionPerformed(NetworkGameFSM.SNT_MATERIALIZE);

        // Only the host, client index 0, starts the multiplayer camera.
        if (GetClientIndex() == 0)
        {
            SimpleGameManager.Instance.GameCamera.StartGameMultiplayer();
        }
    }

    /// <summary>
    /// Derived work first, then START moves the FSM.
    /// </summary>
    protected void StartGame()
    {
        PrimitiveStartGame();

        gameFSM.ActionPerformed(NetworkGameFSM.START);
    }

    /// <summary>
    /// FINISHED moves the FSM to FINISHED_ST, which then triggers Dematerialize through
    /// GameFSMActionEventReceive.
    /// </summary>
    protected void FinishGame()
    {
        PrimitiveFinishGame();

        gameFSM.ActionPerformed(NetworkGameFSM.FINISHED);
    }


    /// <summary>
    /// The derived class's dematerialize runs after the context is torn down, and the FSM is told
    /// last.
    /// </summary>
    protected void Dematerialize()
    {
        context.Reset();                                                // reset must be called first
        context.Deactivate();                                           // deactivate after reset so we can still send and receive reset messages
        context.Dematerialize();

        PrimitiveDematerialize();

        gameFSM.ActionPerformed(NetworkGameFSM.DEMATERIALIZE);
    }

    /// <summary>
    /// The peer receives LOCAL_DISCONN and reports REMOTE_DISCONN to its own FSM.
    /// </summary>
    protected void Disconnect()
    {
        PrimitiveDisconnect();

        context.SetResetSequence(0);                                    // causes messages -this sender sent- to be rejected until reset

        gameFSM.ActionPerformed(NetworkGameFSM.LOCAL_DISCONN);

        BroadCastMessageToConnectedClients(0, NetworkGameFSM.LOCAL_DISCONN);
    }

    /// <summary>
    /// Same sequence as Disconnect but reports and broadcasts TIMEOUT; a peer receiving it feeds
    /// TIMEOUT to its own FSM.
    /// </summary>
    protected void Timeout()
    {
        PrimitiveTimeout();

        context.SetResetSequence(0);                                    // cause messages -this sender sent- to be rejected until reset

        gameFSM.ActionPerformed(NetworkGameFSM.TIMEOUT);

        BroadCastMessageToConnectedClients(0, NetworkGameFSM.TIMEOUT);
    }

    /// <summary>
    /// Pure hook; all work is in the derived class.
    /// </summary>
    protected void RemotelyDisconnected()
    {
        PrimitiveRemotelyDisconnected();
    }

    /// <summary>
    /// After the derived class resynchronizes, CONTINUE resumes the FSM.
    /// </summary>
    protected void Resynch()
    {
        PrimitiveResynch();

        gameFSM.ActionPerformed(NetworkGameFSM.CONTINUE);
    }

    // Declaration and internal implementation methods to be overridden by the derived class

    public abstract void BroadCastMessageToConnectedClients(int code);
    /// <summary>
    /// Each payload type has a broadcast form and a form limited to the given user ids; the payload
    /// types match the SystemEventArgs constructors.
    /// </summary>
    public abstract void SendMessageToConnectedClients(ulong[] clientUserIds, int code);

    public abstract void BroadCastMessageToConnectedClients(int code, string message);
    public abstract void SendMessageToConnectedClients(ulong[] clientUserIds, int code, string message);

    public abstract void BroadCastMessageToConnectedClients(int code, int integer);
    public abstract void SendMessageToConnectedClients(ulong[] clientUserIds, int code, int integer);

    public abstract void BroadCastMessageToConnectedClients(int code, int[] integers);
    public abstract void SendMessageToConnectedClients(ulong[] clientUserIds, int code, int[] integers);

    public abstract void BroadCastMessageToConnectedClients(int code, Vector3 vec);
    public abstract void SendMessageToConnectedClients(ulong[] clientUserIds, int code, Vector3 vec);

    public abstract void BroadCastMessageToConnectedClients(int code, Vector3[] vecs);
    public abstract void SendMessageToConnectedClients(ulong[] clientUserIds, int code, Vector3[] vecs);

    /// <summary>
    /// Callback for DropMatchConnection; receives the matchmaker's success flag and message.
    /// </summary>
    public abstract void OnConnectionDropped(bool success, string extendedInfo);
    /// <summary>
    /// Derived classes deliver initialization values; receivers feed the bytes to
    /// ProcessInitializationPacket.
    /// </summary>
    public abstract void SendInitializationToConnectedClients(List<PacketSerializer.InitIntValue> intValues, List<PacketSerializer.InitIntArrayValue> intArrayValues,
        List<PacketSerializer.InitFloatValue> floatValues, List<PacketSerializer.InitFloatArrayValue> floatArrayValues,
        List<PacketSerializer.InitStringValue> stringValues, List<PacketSerializer.InitStringArrayValue> stringArrayValues,
        bool lastMessage);

    /// <summary>
    /// Called once from Awake before Initialize.
    /// </summary>
    protected abstract MultiplayerContextConfiguration GetContextConfiguration();

    /// <summary>
    /// 0 marks the host in this class: it starts the camera and is the only sender whose reset
    /// sequence is adopted.
    /// </summary>
    public abstract int GetClientIndex();
    /// <summary>
    /// Lifecycle hooks, each called at a fixed point of the matching non-virtual method above.
    /// </summary>
    protected abstract void PrimitiveUpdateConfiguration();
    protected abstract void PrimitiveSendInitializationValues();
    protected abstract void PrimitiveMaterialize();
    protected abstract void PrimitiveStartGame();
    protected abstract void PrimitiveFinishGame();
    protected abstract void PrimitiveDematerialize();
    protected abstract void PrimitiveDisconnect();
    protected abstract void PrimitiveRemotelyDisconnected();
    protected abstract void PrimitiveResynch();
    protected abstract void PrimitiveTimeout();

    /// <summary>
    /// Called on every Materialize, so each session gets fresh arrays sized by the current NumCubes
    /// and older contents are dropped.
    /// </summary>
    protected void InitializeNetworkArrays()
    {
        cubeIds = new int[configuration.NumCubes];
        notChanged = new bool[configuration.NumCubes];
        hasDelta = new bool[configuration.NumCubes];
        perfectPrediction = new bool[configuration.NumCubes];
        hasPredictionDelta = new bool[configuration.NumCubes];
        baselineSequence = new ushort[configuration.NumCubes];
        cubeState = new CubeState[configuration.NumCubes];
        cubeDelta = new CubeDelta[configuration.NumCubes];
        predictionDelta = new CubeDelta[configuration.NumCubes];

        readCubeIds = new int[configuration.NumCubes];
        readNotChanged = new bool[configuration.NumCubes];
        readHasDelta = new bool[configuration.NumCubes];
        readPerfectPrediction = new bool[configuration.NumCubes];
        readHasPredictionDelta = new bool[configuration.NumCubes];
        readBaselineSequence = new ushort[configuration.NumCubes];
        readCubeState = new CubeState[configuration.NumCubes];
        readCubeDelta = new CubeDelta[configuration.NumCubes];
        readPredictionDelta = new CubeDelta[configuration.NumCubes];
    }

    /// <summary>
    /// Called once when Escape is pressed; Update keeps polling ReadyToShutdown afterwards.
    /// </summary>
    protected virtual void OnQuit()
    {
        // derived class implements
    }

    /// <summary>
    /// The base returns true, so without an override Escape quits in the same frame.
    /// </summary>
    protected virtual bool ReadyToShutdown()
    {
        // derived class implements
        return true;
    }

    /// <summary>
    /// Unity calls this once per rendered frame; it is not virtual, so a derived class declaring
    /// its own Update hides it.
    /// </summary>
    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.Backspace))                           // toggle jitter buffer
        {
            enableJitterBuffer = !enableJitterBuffer;

            if (enableJitterBuffer)
            {
                Debug.Log("Enabled jitter buffer");
            }
            else
            {
                Debug.Log("Disabled jitter buffer");
            }
        }

        // Escape starts shutdown; the actual quit waits until ReadyToShutdown returns true,
        // checked again every frame.
        if (Input.GetKeyDown(KeyCode.Escape))                              // exit application
        {
            Debug.Log("User quit the application (ESC)");
            wantsToShutdown = true;
            OnQuit();
        }

        // Clearing the flag after Quit stops repeated Quit requests while the application closes.
        if (wantsToShutdown && ReadyToShutdown())
        {
            Debug.Log("Shutting down");
            Application.Quit();
            wantsToShutdown = false;
        }

        // Adds this frame's elapsed seconds.
        renderTime += Time.deltaTime;
    }

    protected void FixedUpdate()                                        // fixed update runs at the physics frame rate
    {
        // Advances by one physics tick in double precision, e.g. a PhysicsFrameRate of 60 adds
        // about 0.016667 s per call.
        physicsTime += (1.0 / configuration.PhysicsFrameRate);
        frameNumber++;
    }

    /// <summary>
    /// Advances the playback frame by one per call once the first remote packet has started the
    /// buffer; before that the frame number is left alone.
    /// </summary>
    protected void UpdateJitterBuffer(MultiplayerContext context, MultiplayerContext.ConnectionData connectionData)
    {
        if (!connectionData.firstRemotePacket)
        {
            connectionData.remoteFrameNumber++;
        }
    }

    /// <summary>
    /// Adds a received state update. The first packet accepted starts playback
    /// NumJitterBufferFrames behind its own frame, so later packets have time to arrive.
    /// </summary>
    protected void AddStateUpdatePacketToJitterBuffer(MultiplayerContext context, MultiplayerContext.ConnectionData connectionData, byte[] packetData)
    {
        long frameNumber;

        // && short-circuits, so the packet is added on every call, while the start logic runs only
        // when the add succeeds and no packet has started the buffer yet.
        if (connectionData.jitterBuffer.AddStateUpdatePacket
            (packetData, connectionData.receiveDeltaBuffer, context.GetResetSequence(), out frameNumber) && connectionData.firstRemotePacket)
        {
            connectionData.firstRemotePacket = false;
            // E.g. a first packet for frame 120 with 5 buffered frames starts playback at frame
            // 115; if the first frame were 3 it would start at -2 and wait two updates.
            connectionData.remoteFrameNumber = (frameNumber - configuration.NumJitterBufferFrames);
            connectionData.jitterBuffer.Start(connectionData.remoteFrameNumber);
        }
    }

    /// <summary>
    /// Consumes the buffered packet for the current playback frame: checks its reset sequence,
    /// records it as a baseline, applies the cube states and updates ack information.
    /// </summary>
    protected void ProcessStateUpdateFromJitterBuffer(MultiplayerContext context, MultiplayerContext.ConnectionData connectionData, int fromClientIndex, int toClientIndex, bool applySmoothing = true)
    {
        if (connectionData.remoteFrameNumber < 0)    // consumption of packets must be delayed until some packets are buffered at the start of the session
        {
            return;
        }

        // No entry for this frame means nothing arrived for it yet; the frame is skipped without
        // changing any state.
        JitterBufferEntry entry = connectionData.jitterBuffer.GetEntry((uint)connectionData.remoteFrameNumber);
        if (entry == null)
            return;

        // look at the reset sequence and if necessary reset the context to match the remote client
        if (fromClientIndex == 0)                                   // only the server can set the reset sequence value for everyone
        {
            // Comparisons use wraparound sequence order. From the host, an older value is dropped,
            // a newer one resets the context and is adopted, and an equal one passes through.
            if (Network.Util.SequenceGreaterThan(context.GetResetSequence(), entry.packetHeader.resetSequence))
            {
                return;                                             // ignore: this sequence is OLDER than the current reset sequence value
            }
            else if (Network.Util.SequenceGreaterThan(entry.packetHeader.resetSequence, context.GetResetSequence()))
            {
                context.Reset();
                context.SetResetSequence(entry.packetHeader.resetSequence);
            }
        }
        else if (context.GetResetSequence() != entry.packetHeader.resetSequence)
        {
            return;                                                 // reset sequence values must match for clients running on the same instance
        }

        // The packet is stored under the possibly new reset sequence before its states are
        // applied, so later deltas can use it as a baseline.
        AddPacketToDeltaBuffer
            (ref connectionData.receiveDeltaBuffer, entry.packetHeader.sequence, context.GetResetSequence(), entry.numStateUpdates, ref entry.cubeIds, ref entry.cubeState);

        // apply changes in cube state                                      

        context.ApplyCubeStateUpdates(entry.numStateUpdates, ref entry.cubeIds, ref entry.cubeState, fromClientIndex, toClientIndex, applySmoothing);

        // update the connection object with the ping and ack information

        connectionData.connection.ProcessPacketHeader(ref entry.packetHeader);
    }

    // serialization functions that read and write packet data to byte arrays

    protected bool WriteInitializationPacket(List<PacketSerializer.InitIntValue> intValues, List<PacketSerializer.InitIntArrayValue> intArrayValues,
        List<PacketSerializer.InitFloatValue> floatValues, List<PacketSerializer.InitFloatArrayValue> floatArrayValues,
        List<PacketSerializer.InitStringValue> stringValues, List<PacketSerializer.InitStringArrayValue> stringArrayValues,
        bool lastMessage)
    {
        // Every Write* method restarts at the start of packetBuffer; Finish runs only when
        // serialization succeeds.
        writeStream.Start(packetBuffer);                                                    // start writing from start of buffer

        bool status = true;
        try
        {
            packetSerializer.WriteInitializationPacket(writeStream, intValues, intArrayValues, floatValues, floatArrayValues,
                stringValues, stringArrayValues, lastMessage);
            // Any Network.SerializeException from the serializer or from Finish is logged and
            // reported as false.
            writeStream.Finish();
        }
        catch (Network.SerializeException)
        {
            Debug.Log("error: failed to write initialization packet");
            status = false;
        }

        return status;                                                                      // indicate whether the operation succeeded
    }

    /// <summary>
    /// Appends into the caller's lists; on failure they may already hold part of the packet.
    /// </summary>
    protected bool ReadInitializationPacket(byte[] packetData, List<PacketSerializer.InitIntValue> intValues, List<PacketSerializer.InitIntArrayValue> intArrayValues,
        List<PacketSerializer.InitFloatValue> floatValues, List<PacketSerializer.InitFloatArrayValue> floatArrayValues,
        List<PacketSerializer.InitStringValue> stringValues, List<PacketSerializer.InitStringArrayValue> stringArrayValues, out bool lastMessage)
    {
        readStream.Start(packetData);                                                       // start reading from start of byte array

        bool status = true;
        try
        {
            packetSerializer.ReadInitializationPacket(readStream, intValues, intArrayValues, floatValues, floatArrayValues,
                stringValues, stringArrayValues, out lastMessage);
        }
        catch (Network.SerializeException)
        {
            // C# requires the out value to be assigned before returning; true is what the caller
            // sees together with status false.
            lastMessage = true;
            Debug.Log("error: failed to read initialization packet");
            status = false;
        }

        readStream.Finish();                                                                // indicate how many bytes were read

        return status;                                                                      // indicate whether the operation succeeded
    }

    /// <summary>
    /// Same start, try, finish pattern as WriteInitializationPacket.
    /// </summary>
    protected bool WriteSystemEventPacket(ulong[] affectedUserId, int code, SystemEventType type, string message, int integer,
        int[] integers, Vector3 vec, Vector3[] vectors, bool isBroadcast)
    {
        writeStream.Start(packetBuffer);                                                    // start writing from start of buffer

        bool status = true;
        try
        {
            packetSerializer.WriteSystemEventPacket(writeStream, affectedUserId, code, type, message, integer, integers, vec, vectors, isBroadcast);
            writeStream.Finish();
        }
        catch (Network.SerializeException)
        {
            Debug.Log("error: failed to write system event packet");
            status = false;
        }

        return status;                                                                      // indicate whether the operation succeeded
    }

    /// <summary>
    /// affectedUserId is filled in place, so it must already be allocated with room for the ids.
    /// </summary>
    protected bool ReadSystemEventPacket(byte[] packetData, ulong[] affectedUserId, out int code, out SystemEventType type, 
        out string message, out int integer, out int[] integers, out Vector3 vec, out Vector3[] vecs, out bool isBroadcast)
    {
        readStream.Start(packetData);                                                       // start reading from start of byte array

        bool status = true;
        try
        {
            packetSerializer.ReadSystemEventPacket(readStream, affectedUserId, out code, out type, out message, out integer, out integers, out vec, out vecs, out isBroadcast);
        }
        catch (Network.SerializeException)
        {
            // Every out parameter must be assigned; these fixed values go with status false, and
            // the caller should check the status before using them.
            message = "Serialization error";
            type = SystemEventType.STRING;
            code = 0;
            integer = 0;
            integers = null;
            vec = new Vector3(1.0f, 1.0f, 1.0f);
            vecs = null;
            isBroadcast = false;
            Debug.Log("error: failed to read system event packet");
            status = false;
        }

        readStream.Finish();                                                                // indicate how many bytes were read

        return status;                                                                      // indicate whether the operation succeeded
    }

    /// <summary>
    /// The three arrays are parallel per client slot, as in ServerInfo.
    /// </summary>
    protected bool WriteServerInfoPacket(bool[] clientConnected, ulong[] clientUserId, string[] clientUserName)
    {
        writeStream.Start(packetBuffer);                                                    // start writing from start of buffer

        bool status = true;
        try
        {
            packetSerializer.WriteServerInfoPacket(writeStream, clientConnected, clientUserId, clientUserName);
            writeStream.Finish();
        }
        catch (Network.SerializeException)
        {
            Debug.Log("error: failed to write server info packet");
            status = false;
        }

        return status;                                                                      // indicate whether the operation succeeded
    }

    /// <summary>
    /// Fills the caller's arrays in place; on failure they may be partly overwritten.
    /// </summary>
    protected bool ReadServerInfoPacket(byte[] packetData, bool[] clientConnected, ulong[] clientUserId, string[] clientUserName)
    {
        readStream.Start(packetData);                                                       // start reading from start of byte array

        bool status = true;
        try
        {
            packetSerializer.ReadServerInfoPacket(readStream, clientConnected, clientUserId, clientUserName);
        }
        catch (Network.SerializeException)
        {
            Debug.Log("error: failed to read server info packet");
            status = false;
        }

        readStream.Finish();                                                                // indicate how many bytes were read

        return status;                                                                      // indicate whether the operation succeeded
    }

    /// <summary>
    /// Serializes one state update and appends a text line per cube to MessagesBeingSent for the
    /// network status display; nothing in this method clears that string.
    /// </summary>
    protected bool WriteStateUpdatePacket(ref Network.PacketHeader packetHeader, int numStateUpdates,
                                          ref int[] cubeIds, ref bool[] notChanged, ref bool[] hasDelta, ref bool[] perfectPrediction, ref bool[] hasPredictionDelta,
                                          ref ushort[] baselineSequence, ref CubeState[] cubeState, ref CubeDelta[] cubeDelta, ref CubeDelta[] predictionDelta)
    {
        writeStream.Start(packetBuffer);                                                    // start writing from start of buffer

        bool status = true;
        try
        {
            packetSerializer.WriteStateUpdatePacket(writeStream, ref packetHeader, numStateUpdates, cubeIds, notChanged, hasDelta, perfectPrediction, hasPredictionDelta, baselineSequence, cubeState, cubeDelta, predictionDelta);
            // For each cube id 0..NumCubes-1, looks up its position in cubeIds; the cost is
            // NumCubes × numStateUpdates per packet.
            for (int i = 0; i < configuration.NumCubes; i++)
            {
                bool found = false;
                for (int j = 0; j < numStateUpdates; j++)
                {
                    if (cubeIds[j] == i)
                    {
                        PrintCube(ref MessagesBeingSent, ref cubeState[j], i);
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    MessagesBeingSent += i + ":\t not sent" + Environment.NewLine;
                }
            }
            writeStream.Finish();
        }
        catch (Network.SerializeException)
        {
            Debug.Log("error: failed to write state update packet packet");
            status = false;
        }

        return status;                                                                      // indicate whether the operation succeeded
    }

    /// <summary>
    /// Reads into the caller's arrays and logs each cube into MessagesBeingReceived in the same
    /// format as the write side.
    /// </summary>
    protected bool ReadStateUpdatePacket(byte[] packetData, out Network.PacketHeader packetHeader, out int numStateUpdates,
                                         ref int[] cubeIds, ref bool[] notChanged, ref bool[] hasDelta, ref bool[] perfectPrediction, ref bool[] hasPredictionDelta,
                                         ref ushort[] baselineSequence, ref CubeState[] cubeState, ref CubeDelta[] cubeDelta, ref CubeDelta[] predictionDelta)
    {
        readStream.Start(packetData);                                                       // start reading from start of byte array

        bool status = true;
        try
        {
            packetSerializer.ReadStateUpdatePacket(readStream, out packetHeader, out numStateUpdates, cubeIds, notChanged, hasDelta,
                                                   perfectPrediction, hasPredictionDelta, baselineSequence, cubeState, cubeDelta, predictionDelta);
            // Only the first numStateUpdates entries were read, so cubes not listed are marked
            // "not received".
            for (int i = 0; i < configuration.NumCubes; i++)
            {
                bool found = false;
                for (int j = 0; j < numStateUpdates; j++)
                {
                    if (cubeIds[j] == i)
                    {
                        PrintCube(ref MessagesBeingReceived, ref cubeState[j], i);
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    MessagesBeingReceived += i + ":\t not received" + Environment.NewLine;
                }
            }
        }
        catch (Network.SerializeException)
        {
            Debug.Log("error: failed to read state update packet");
            // On failure the header and count are zeroed so callers that ignore the status still
            // see zero updates; the arrays may hold partial data.
            packetHeader.sequence = 0;
            packetHeader.ack = 0;
            packetHeader.ack_bits = 0;
            packetHeader.frameNumber = 0;
            packetHeader.resetSequence = 0;
            packetHeader.avatarSampleTimeOffset = 0.0F;
            numStateUpdates = 0;
            status = false;
        }

        readStream.Finish();                                                                // indicate how many bytes were read

        return status;                                                                      // indicate whether the operation succeeded
    }

    /// <summary>
    /// Appends one line like "(&gt;)Host:1.Cx:[2]Chnl:&lt;0&gt;", with "(&gt;)" for sending and
    /// "(&lt;)" for receiving.
    /// </summary>
    protected void PrintConnectionData(ref String msg, int connID, int hostID, int channelID, bool sending)
    {
        msg += (sending ? "(>)" : "(<)") + "Host:" + hostID + ".Cx:[" + connID + "]Chnl:<" + channelID + ">";
        msg += Environment.NewLine;
    }

    /// <summary>
    /// Formats one cube for the status text; position is shown in meters, rotation and authority
    /// fields as raw values.
    /// </summary>
    protected void PrintCube(ref String msg, ref CubeState cubestate, int index)
    {
        // Integer units are converted with a float division, e.g. position_x 2048 with
        // UnitsPerMeter 512 shows 4.
        Vector3 pos = new Vector3(cubestate.position_x, cubestate.position_y, cubestate.position_z) * 1.0f / configuration.UnitsPerMeter;
        msg += index + ": pos.(" + pos + ")\t rot(" + cubestate.rotation_a + "," +
               cubestate.rotation_b + "," + cubestate.rotation_c + "," +
               cubestate.rotation_largest + ")" + "auth.ind.:" + cubestate.authorityIndex + " auth.seq.:" + cubestate.authoritySequence +
               " own.seq.:" + cubestate.ownershipSequence;
        msg += Environment.NewLine;
    }

    /// <summary>
    /// Registers the packet under its sequence and reset sequence, then stores each of the first
    /// numCubes states under that sequence so later packets can refer to them as baselines.
    /// </summary>
    protected void AddPacketToDeltaBuffer(ref DeltaBuffer deltaBuffer, ushort sequence, ushort resetSequence, int numCubes, ref int[] cubeIds, ref CubeState[] cubeState)
    {
        deltaBuffer.AddPacket(sequence, resetSequence);

        for (int i = 0; i < numCubes; ++i)
        {
            deltaBuffer.AddCubeState(sequence, cubeIds[i], ref cubeState[i]);
        }
    }

    /// <summary>
    /// Encoder side. For each cube it takes the most recent state the peer has acked, which
    /// ProcessAcksForConnection records. If the state is unchanged it is marked notChanged;
    /// otherwise hasDelta is set and the per-component difference is stored.
    /// </summary>
    protected void DetermineNotChangedAndDeltas(MultiplayerContext context, MultiplayerContext.ConnectionData connectionData, ushort currentSequence, int numCubes,
                                       ref int[] cubeIds, ref bool[] notChanged, ref bool[] hasDelta, ref ushort[] baselineSequence, ref CubeState[] cubeState, ref CubeDelta[] cubeDelta)
    {
        // One scratch state reused for each cube; the lookup overwrites it on success.
        CubeState baselineState = CubeState.defaults;

        for (int i = 0; i < numCubes; ++i)
        {
            notChanged[i] = false;
            hasDelta[i] = false;

            // With no acked baseline both flags stay false and the cube is sent in full.
            if (context.GetMostRecentAckedState(connectionData, cubeIds[i], ref baselineSequence[i], context.GetResetSequence(), ref baselineState))
            {
                // A baseline more than MaxBaselineDifference sequences old is not used, so the
                // cube is sent in full.
                if (Network.Util.BaselineDifference(currentSequence, baselineSequence[i]) > configuration.MaxBaselineDifference)
                    continue;

                // Equality with the baseline means only the baseline sequence needs to be sent.
                if (baselineState.Equals(cubeState[i]))
                {
                    notChanged[i] = true;
                }
                else
                {
                    // Deltas are current minus baseline, e.g. baseline position_x 1000 and current
                    // 1012 give 12; rotation is not part of the delta.
                    hasDelta[i] = true;
                    cubeDelta[i].position_delta_x = cubeState[i].position_x - baselineState.position_x;
                    cubeDelta[i].position_delta_y = cubeState[i].position_y - baselineState.position_y;
                    cubeDelta[i].position_delta_z = cubeState[i].position_z - baselineState.position_z;

                    cubeDelta[i].linear_velocity_delta_x = (cubeState[i].linear_velocity_x - baselineState.linear_velocity_x);
                    cubeDelta[i].linear_velocity_delta_y = (cubeState[i].linear_velocity_y - baselineState.linear_velocity_y);
                    cubeDelta[i].linear_velocity_delta_z = (cubeState[i].linear_velocity_z - baselineState.linear_velocity_z);

                    cubeDelta[i].angular_velocity_delta_x = (cubeState[i].angular_velocity_x - baselineState.angular_velocity_x);
                    cubeDelta[i].angular_velocity_delta_y = (cubeState[i].angular_velocity_y - baselineState.angular_velocity_y);
                    cubeDelta[i].angular_velocity_delta_z = (cubeState[i].angular_velocity_z - baselineState.angular_velocity_z);
                }
            }
        }
    }

    /// <summary>
    /// Decoder side of DetermineNotChangedAndDeltas. It rebuilds each flagged cube from the
    /// baseline stored in the receive delta buffer under the same reset sequence. The first missing
    /// baseline stops decoding and returns false, leaving later cubes untouched.
    /// </summary>
    protected bool DecodeNotChangedAndDeltas(DeltaBuffer deltaBuffer, ushort resetSequence, int numCubes,
                                             ref int[] cubeIds, ref bool[] notChanged, ref bool[] hasDelta, ref ushort[] baselineSequence, ref CubeState[] cubeState, ref CubeDelta[] cubeDelta)
    {
        CubeState baselineState = CubeState.defaults;

        bool decodeStatus = true;
        for (int i = 0; i < numCubes; ++i)
        {
            // A not-changed cube takes the whole baseline state, rotation included.
            if (notChanged[i])
            {
                if (deltaBuffer.GetCubeState(baselineSequence[i], resetSequence, cubeIds[i], ref baselineState))
                {
                    cubeState[i] = baselineState;
                }
                else
                {
                    Debug.Log("error: missing baseline for cube " + cubeIds[i] + " at sequence " + baselineSequence[i] + " (not changed)");
                    decodeStatus = false;
                    break;
                }
            }
            else if (hasDelta[i])
            {
                // A delta cube adds each delta back, e.g. baseline 1000 plus delta 12 gives 1012.
                // Fields outside the delta, such as rotation, keep what the packet already put in
                // cubeState.
                if (deltaBuffer.GetCubeState(baselineSequence[i], resetSequence, cubeIds[i], ref baselineState))
                {
                    cubeState[i].position_x = baselineState.position_x + cubeDelta[i].position_delta_x;
                    cubeState[i].position_y = baselineState.position_y + cubeDelta[i].position_delta_y;
                    cubeState[i].position_z = baselineState.position_z + cubeDelta[i].position_delta_z;

                    cubeState[i].linear_velocity_x = baselineState.linear_velocity_x + cubeDelta[i].linear_velocity_delta_x;
                    cubeState[i].linear_velocity_y = baselineState.linear_velocity_y + cubeDelta[i].linear_velocity_delta_y;
                    cubeState[i].linear_velocity_z = baselineState.linear_velocity_z + cubeDelta[i].linear_velocity_delta_z;

                    cubeState[i].angular_velocity_x = baselineState.angular_velocity_x + cubeDelta[i].angular_velocity_delta_x;
                    cubeState[i].angular_velocity_y = baselineState.angular_velocity_y + cubeDelta[i].angular_velocity_delta_y;
                    cubeState[i].angular_velocity_z = baselineState.angular_velocity_z + cubeDelta[i].angular_velocity_delta_z;
                }
                else
                {
                    Debug.Log("error: missing baseline for cube " + cubeIds[i] + " at sequence " + baselineSequence[i] + " (delta)");
                    decodeStatus = false;
                    break;
                }
            }
        }

        return decodeStatus;
    }

    /// <summary>
    /// Encoder side of ballistic prediction. For cubes that have a delta and are active, it
    /// predicts forward from the acked baseline. A state that exactly matches the prediction is
    /// marked perfectPrediction. When the prediction is closer than the baseline and its errors fit
    /// the configured delta limits, hasPredictionDelta is set and the error is stored.
    /// </summary>
    protected void DeterminePrediction(MultiplayerContext context, MultiplayerContext.ConnectionData connectionData, ushort currentSequence, int numCubes,
                                       ref int[] cubeIds, ref bool[] notChanged, ref bool[] hasDelta, ref bool[] perfectPrediction, ref bool[] hasPredictionDelta, 
                                       ref ushort[] baselineSequence, ref CubeState[] cubeState, ref CubeDelta[] predictionDeltas)
    {
        CubeState baselineState = CubeState.defaults;

        for (int i = 0; i < numCubes; ++i)
        {
            // Both flags are cleared first, so cubes skipped below send no prediction data.
            perfectPrediction[i] = false;
            hasPredictionDelta[i] = false;

            // Only cubes already encoded as deltas against a baseline are considered for
            // prediction.
            if (notChanged[i])
                continue;

            if (!hasDelta[i])
                continue;

            if (!cubeState[i].active)
                continue;

            // Fetches the baseline through the same acked-state lookup as
            // DetermineNotChangedAndDeltas.
            if (context.GetMostRecentAckedState(connectionData, cubeIds[i], ref baselineSequence[i], context.GetResetSequence(), ref baselineState))
            {
                if (Network.Util.BaselineDifference(currentSequence, baselineSequence[i]) <= configuration.MaxBaselineDifference)
                    continue;

                if (!baselineState.active)
                    continue;

                // calculate how much the body will predict itself given its epoch

                int epoch = baselineSequence[i];
                // Sequence numbers are 16-bit and wrap; e.g. epoch 65530 and current sequence 4
                // give time 65540 and diff 10 steps to predict.
                int time = currentSequence;
                if (time < epoch)
                    time += 65536;
                int diff = time - epoch;

                int pos_x = baselineState.position_x;
                int pos_y = baselineState.position_y;
                int pos_z = baselineState.position_z;

                int vel_x = baselineState.linear_velocity_x;
                int vel_y = baselineState.linear_velocity_y;
                int vel_z = baselineState.linear_velocity_z;

                int angvel_x = baselineState.angular_velocity_x;
                int angvel_y = baselineState.angular_velocity_y;
                int angvel_z = baselineState.angular_velocity_z;

                if (time < epoch)
                    time += 65536;

                int pred_pos_x, pred_pos_y, pred_pos_z, pred_vel_x, pred_vel_y, pred_vel_z, pred_angvel_x, pred_angvel_y, pred_angvel_z;
                // Predicts diff steps from the baseline's integer position and velocities;
                // DecodePrediction makes the same call with the same inputs, so both sides compute
                // identical predictions.
                prediction.PredictBallistic(diff, pos_x, pos_y, pos_z, vel_x, vel_y, vel_z, angvel_x, angvel_y, angvel_z,
                                            out pred_pos_x, out pred_pos_y, out pred_pos_z, out pred_vel_x, out pred_vel_y, out pred_vel_z, out pred_angvel_x, out pred_angvel_y, out pred_angvel_z);

                // find the difference between the predicted position and the current position

                int cur_pos_x = cubeState[i].position_x;
                int cur_pos_y = cubeState[i].position_y;
                int cur_pos_z = cubeState[i].position_z;

                int cur_vel_x = cubeState[i].linear_velocity_x;
                int cur_vel_y = cubeState[i].linear_velocity_y;
                int cur_vel_z = cubeState[i].linear_velocity_z;

                int cur_angvel_x = cubeState[i].angular_velocity_x;
                int cur_angvel_y = cubeState[i].angular_velocity_y;
                int cur_angvel_z = cubeState[i].angular_velocity_z;

                // Error is current minus predicted per component; the decoder adds these back to
                // its own prediction.
                int error_x = cur_pos_x - pred_pos_x;
                int error_y = cur_pos_y - pred_pos_y;
                int error_z = cur_pos_z - pred_pos_z;

                int error_vel_x = cur_vel_x - pred_vel_x;
                int error_vel_y = cur_vel_y - pred_vel_y;
                int error_vel_z = cur_vel_z - pred_vel_z;

                int error_angvel_x = cur_angvel_x - pred_angvel_x;
                int error_angvel_y = cur_angvel_y - pred_angvel_y;
                int error_angvel_z = cur_angvel_z - pred_angvel_z;

                // All nine errors zero means the receiver can rebuild the state from the
                // prediction alone.
                if (error_x == 0 && error_y == 0 && error_z == 0 &&
                    error_vel_x == 0 && error_vel_y == 0 && error_vel_z == 0 &&
                    error_angvel_x == 0 && error_angvel_y == 0 && error_angvel_z == 0)
                {
                    perfectPrediction[i] = true;
                    continue;
                }

                // Prediction quality is the sum of absolute errors, e.g. errors (3,-1,0) in
                // position and zero elsewhere give 4.
                int abs_error_x = System.Math.Abs(error_x);
                int abs_error_y = System.Math.Abs(error_y);
                int abs_error_z = System.Math.Abs(error_z);

                int abs_error_vel_x = System.Math.Abs(error_vel_x);
                int abs_error_vel_y = System.Math.Abs(error_vel_y);
                int abs_error_vel_z = System.Math.Abs(error_vel_z);

                int abs_error_angvel_x = System.Math.Abs(error_angvel_x);
                int abs_error_angvel_y = System.Math.Abs(error_angvel_y);
                int abs_error_angvel_z = System.Math.Abs(error_angvel_z);

                int prediction_error = abs_error_x + abs_error_y + abs_error_z +
                                       abs_error_vel_x + abs_error_vel_y + abs_error_vel_z +
                                       abs_error_angvel_x + abs_error_angvel_y + abs_error_angvel_z;

                // determine if the predicted state is better than the baseline state

                int delta_pos_x = System.Math.Abs(cubeState[i].position_x - baselineState.position_x);
                int delta_pos_y = System.Math.Abs(cubeState[i].position_y - baselineState.position_y);
                int delta_pos_z = System.Math.Abs(cubeState[i].position_z - baselineState.position_z);

                int delta_vel_x = System.Math.Abs(cubeState[i].linear_velocity_x - baselineState.linear_velocity_x);
                int delta_vel_y = System.Math.Abs(cubeState[i].linear_velocity_y - baselineState.linear_velocity_y);
                int delta_vel_z = System.Math.Abs(cubeState[i].linear_velocity_z - baselineState.linear_velocity_z);

                int delta_angvel_x = System.Math.Abs(cubeState[i].angular_velocity_x - baselineState.angular_velocity_x);
                int delta_angvel_y = System.Math.Abs(cubeState[i].angular_velocity_y - baselineState.angular_velocity_y);
                int delta_angvel_z = System.Math.Abs(cubeState[i].angular_velocity_z - baselineState.angular_velocity_z);

                // Baseline cost uses the same metric against the unpredicted baseline, so the two
                // sums compare directly.
                int baseline_error = delta_pos_x + delta_pos_y + delta_pos_z +
                                     delta_vel_x + delta_vel_y + delta_vel_z +
                                     delta_angvel_x + delta_angvel_y + delta_angvel_z;

                // A tie or a worse prediction leaves both flags false, and the plain delta is
                // used.
                if (prediction_error < baseline_error)  // prediction better than the baseline
                {
                    // is the error small enough to be encodable as a relative delta?

                    int max_position_delta = abs_error_x;
                    // The largest absolute error in each group must fit its configured limit, e.g.
                    // position errors (3,-7,2) give 7, checked against PositionDeltaMax.
                    if (abs_error_y > max_position_delta)
                        max_position_delta = abs_error_y;
                    if (abs_error_z > max_position_delta)
                        max_position_delta = abs_error_z;

                    int max_velocity_delta = abs_error_vel_x;
                    if (abs_error_vel_y > max_velocity_delta)
                        max_velocity_delta = abs_error_vel_y;
                    if (abs_error_vel_z > max_velocity_delta)
                        max_velocity_delta = abs_error_vel_z;

                    int max_angular_velocity_delta = abs_error_angvel_x;
                    if (abs_error_angvel_y > max_angular_velocity_delta)
                        max_angular_velocity_delta = abs_error_angvel_y;
                    if (abs_error_angvel_z > max_angular_velocity_delta)
                        max_angular_velocity_delta = abs_error_angvel_z;

                    // All three groups must fit; if any is too large the cube falls back to its
                    // plain delta.
                    if (max_position_delta <= configuration.PositionDeltaMax && max_velocity_delta <= configuration.LinearVelocityDeltaMax && max_angular_velocity_delta <= configuration.AngularVelocityDeltaMax)
                    {
                        hasPredictionDelta[i] = true;
                        predictionDelta[i].position_delta_x = error_x;
                        predictionDelta[i].position_delta_y = error_y;
                        predictionDelta[i].position_delta_z = error_z;

                        predictionDelta[i].linear_velocity_delta_x = (cur_vel_x - pred_vel_x);
                        predictionDelta[i].linear_velocity_delta_y = (cur_vel_y - pred_vel_y);
                        predictionDelta[i].linear_velocity_delta_z = (cur_vel_z - pred_vel_z);

                        predictionDelta[i].angular_velocity_delta_x = (cur_angvel_x - pred_angvel_x);
                        predictionDelta[i].angular_velocity_delta_y = (cur_angvel_y - pred_angvel_y);
                        predictionDelta[i].angular_velocity_delta_z = (cur_angvel_z - pred_angvel_z);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Decoder side of DeterminePrediction. It repeats the same ballistic prediction from the
    /// stored baseline, then either uses the prediction directly or adds the sent error. A missing
    /// baseline stops decoding and returns false.
    /// </summary>
    protected bool DecodePrediction(DeltaBuffer deltaBuffer, ushort currentSequence, ushort resetSequence, int numCubes, ref int[] cubeIds,
        ref bool[] perfectPrediction, ref bool[] hasPredictionDelta, ref ushort[] baselineSequence, ref CubeState[] cubeState, ref CubeDelta[] predictionDelta)
    {
        CubeState baselineState = CubeState.defaults;

        bool decodeStatus = true;
        for (int i = 0; i < numCubes; ++i)
        {
            // Cubes with neither flag keep the state produced by earlier decoding.
            if (perfectPrediction[i] || hasPredictionDelta[i])
            {
                if (deltaBuffer.GetCubeState(baselineSequence[i], resetSequence, cubeIds[i], ref baselineState))
                {
                    // calculate how much the body will predict itself given its epoch

                    int epoch = baselineSequence[i];
                    // Same wraparound as the encoder: sequence 4 against epoch 65530 predicts 10
                    // steps.
                    int time = currentSequence;
                    if (time < epoch)
                        time += 65536;
                    int diff = time - epoch;

                    int pos_x = baselineState.position_x;
                    int pos_y = baselineState.position_y;
                    int pos_z = baselineState.position_z;

                    int vel_x = baselineState.linear_velocity_x;
                    int vel_y = baselineState.linear_velocity_y;
                    int vel_z = baselineState.linear_velocity_z;

                    int angvel_x = baselineState.angular_velocity_x;
                    int angvel_y = baselineState.angular_velocity_y;
                    int angvel_z = baselineState.angular_velocity_z;

                    if (time < epoch)
                        time += 65536;

                    int pred_pos_x;
                    int pred_pos_y;
                    int pred_pos_z;
                    int pred_vel_x;
                    int pred_vel_y;
                    int pred_vel_z;
                    int pred_angvel_x;
                    int pred_angvel_y;
                    int pred_angvel_z;
                    prediction.PredictBallistic(diff, pos_x, pos_y, pos_z, vel_x, vel_y, vel_z, angvel_x, angvel_y, angvel_z,
                                                out pred_pos_x, out pred_pos_y, out pred_pos_z, out pred_vel_x, out pred_vel_y, out pred_vel_z, out pred_angvel_x, out pred_angvel_y, out pred_angvel_z);
                    // A perfect prediction copies the predicted position and velocities; rotation
                    // and other fields keep their current values.
                    if (perfectPrediction[i])
                    {
                        cubeState[i].position_x = pred_pos_x;
                        cubeState[i].position_y = pred_pos_y;
                        cubeState[i].position_z = pred_pos_z;

                        cubeState[i].linear_velocity_x = pred_vel_x;
                        cubeState[i].linear_velocity_y = pred_vel_y;
                        cubeState[i].linear_velocity_z = pred_vel_z;

                        cubeState[i].angular_velocity_x = pred_angvel_x;
                        cubeState[i].angular_velocity_y = pred_angvel_y;
                        cubeState[i].angular_velocity_z = pred_angvel_z;
                    }
                    else
                    {
                        // Otherwise the sent error is added to the prediction, reversing the
                        // encoder's current-minus-predicted step.
                        cubeState[i].position_x = pred_pos_x + predictionDelta[i].position_delta_x;
                        cubeState[i].position_y = pred_pos_y + predictionDelta[i].position_delta_y;
                        cubeState[i].position_z = pred_pos_z + predictionDelta[i].position_delta_z;

                        cubeState[i].linear_velocity_x = pred_vel_x + predictionDelta[i].linear_velocity_delta_x;
                        cubeState[i].linear_velocity_y = pred_vel_y + predictionDelta[i].linear_velocity_delta_y;
                        cubeState[i].linear_velocity_z = pred_vel_z + predictionDelta[i].linear_velocity_delta_z;

                        cubeState[i].angular_velocity_x = pred_angvel_x + predictionDelta[i].angular_velocity_delta_x;
                        cubeState[i].angular_velocity_y = pred_angvel_y + predictionDelta[i].angular_velocity_delta_y;
                        cubeState[i].angular_velocity_z = pred_angvel_z + predictionDelta[i].angular_velocity_delta_z;
                    }
                }
                else
                {
                    Debug.Log("error: missing baseline for cube " + cubeIds[i] + " at sequence " + baselineSequence[i] + " (perfect prediction and prediction delta)");
                    decodeStatus = false;
                    break;
                }
            }
        }

        return decodeStatus;
    }

    /// <summary>
    /// Turns acks from the peer into baselines. For each acked sequence it finds what was sent in
    /// that packet and records each cube's state as the peer's most recent acked state, which
    /// DetermineNotChangedAndDeltas and DeterminePrediction then read.
    /// </summary>
    protected void ProcessAcksForConnection(MultiplayerContext context, MultiplayerContext.ConnectionData connectionData)
    {
        int numAcks = 0;
        // numAcks starts at 0 and is set by the connection; only that many entries of acks are
        // read.
        connectionData.connection.GetAcks(ref acks, ref numAcks);
        for (int i = 0; i < numAcks; ++i)
        {
            int stateUpdates;
            int[] cubeIds;
            CubeState[] cubeState;

            // Acks for packets not found under the current reset sequence are ignored.
            if (connectionData.sendDeltaBuffer.GetPacketData(acks[i], context.GetResetSequence(), out stateUpdates, out cubeIds, out cubeState))
            {
                for (int j = 0; j < stateUpdates; ++j)
                {
                    // Each cube in the acked packet becomes a baseline at that packet's sequence.
                    context.UpdateMostRecentAckedState(connectionData, cubeIds[j], acks[i], context.GetResetSequence(), ref cubeState[j]);
                }
            }
        }
    }

    /// <summary>
    /// Appends one CSV row per delta-encoded cube whose baseline is still in the buffer; a null
    /// writer turns the whole call into a no-op.
    /// </summary>
    protected void WriteDeltasToFile(System.IO.StreamWriter file, DeltaBuffer deltaBuffer, ushort sequence, ushort resetSequence, int numCubes,
                                     ref int[] cubeIds, ref bool[] notChanged, ref bool[] hasDelta, ref ushort[] baselineSequence, ref CubeState[] cubeState, ref CubeDelta[] cubeDelta)
    {
        if (file == null)
            return;

        CubeState baselineState = CubeState.defaults;
        for (int i = 0; i < numCubes; ++i)
        {
            // Only delta cubes are logged; not-changed and full-state cubes produce no row.
            if (hasDelta[i])
            {
                bool found = deltaBuffer.GetCubeState(baselineSequence[i], resetSequence, cubeIds[i], ref baselineState);
                if (found)
                {
                    // Row layout: sequence, baseline sequence, position deltas, four empty
                    // columns, velocity and angular deltas, then the baseline state and the
                    // current state, each as active flag, position, rotation and velocities.
                    file.WriteLine(sequence + "," + baselineSequence[i] + "," +
                     cubeDelta[i].position_delta_x + "," + cubeDelta[i].position_delta_y + "," + cubeDelta[i].position_delta_z + ",," + ",," +
     cubeDelta[i].linear_velocity_delta_x + "," + cubeDelta[i].linear_velocity_delta_y + "," + cubeDelta[i].linear_velocity_delta_z + "," +
     cubeDelta[i].angular_velocity_delta_x + "," + cubeDelta[i].angular_velocity_delta_y + "," + cubeDelta[i].angular_velocity_delta_z + "," +
(baselineState.active ? 1 : 0) + "," + baselineState.position_x + "," + baselineState.position_y + "," + baselineState.position_z + "," + baselineState.rotation_largest + "," + baselineState.rotation_a + "," + baselineState.rotation_b + "," + baselineState.rotation_c + "," +
     baselineState.linear_velocity_x + "," + baselineState.linear_velocity_y + "," + baselineState.linear_velocity_z + "," +
     baselineState.angular_velocity_x + "," + baselineState.angular_velocity_y + "," + baselineState.angular_velocity_z + "," +
                         (cubeState[i].active ? 1 : 0) + "," + cubeState[i].position_x + "," + cubeState[i].position_y + "," + cubeState[i].position_z + "," + cubeState[i].rotation_largest + "," + cubeState[i].rotation_a + "," + cubeState[i].rotation_b + "," + cubeState[i].rotation_c + "," +
                         cubeState[i].linear_velocity_x + "," + cubeState[i].linear_velocity_y + "," + cubeState[i].linear_velocity_z + "," +
                         cubeState[i].angular_velocity_x + "," + cubeState[i].angular_velocity_y + "," + cubeState[i].angular_velocity_z);
                }
            }
        }
        // Flushing after each call keeps the file current even if the application stops without
        // closing it.
        file.Flush();
    }

    /// <summary>
    /// Writes the packet size as a line of its own and flushes; a null writer is ignored.
    /// </summary>
    protected void WritePacketSizeToFile(System.IO.StreamWriter file, int packetBytes)
    {
        if (file == null)
            return;
        file.WriteLine(packetBytes);
        file.Flush();
    }

    /// <summary>
    /// Public entry for UI code; results arrive later in OnMatchList.
    /// </summary>
    public void CallListRooms()
    {
        ListMatches();
    }
}
