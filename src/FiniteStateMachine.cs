/*
 * Runs an object's State components as a finite state machine and mirrors its transitions over the
 * network. The constructor collects every State in the object's children, disables them, and gives
 * each a numeric id in discovery order. SetState and SetPreviousState leave the current state and
 * enter another. SetRemoteState does the same from a state id plus an encoded parameter of the
 * kind SendStateThroughNetwork broadcasts. A payload is packed into one ushort by
 * GetParameterFromFSMData, with a kind in the low four bits and a value in the upper twelve, and
 * GetFSMDataFromParameter unpacks it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FiniteStateMachine<T> where T : State
{
    /// <summary>
    /// Fixed codes for the four recognised action strings, carried as the value part of kinds 7 and
    /// 8.
    /// </summary>
    public static string PASS = "pass";
    public static ushort PASS_PARAM = 100;
    public static string SHOT = "shot";
    public static ushort SHOT_PARAM = 101;
    public static string LOB = "lob";
    public static ushort LOB_PARAM = 102;
    public static string TRIANGLE = "Triangle";
    public static ushort TRIANGLE_PARAM = 103;

    /// <summary>
    /// Floats travel as value * 1000 truncated to an integer, keeping three decimals: 0.5 is sent
    /// as 500 and read back as 0.5.
    /// </summary>
    public static ushort FLOAT_MULTIP = 1000;

    GameObject gObj;

    /// <summary>
    /// Keyed by concrete type, so two child states of the same type make the constructor throw on
    /// Add.
    /// </summary>
    private Dictionary<System.Type, State> states;
    
    /// <summary>
    /// Ids follow the order GetComponentsInChildren returns, so a remote id names the same state
    /// only when both sides have the same hierarchy.
    /// </summary>
    private Dictionary<State, ushort> stateToInt;
    private Dictionary<ushort, State> intToState;

    State currentState;
    State previousState;

    public FiniteStateMachine(GameObject gObj)
    {
        states = new Dictionary<System.Type, State>();

        stateToInt = new Dictionary<State, ushort>();
        intToState = new Dictionary<ushort, State>();

        ushort i = 0;
        foreach(State s in gObj.GetComponentsInChildren<State>())
        {
            states.Add(s.GetType(), s);
            // Every state starts disabled. Only the state that is later entered gets re-enabled,
            // by State.Enter.
            s.enabled = false;

            stateToInt.Add(s, i);
            intToState.Add(i, s);
            i++;
        }

        // Subscribes only when the object sits under both a SimpleGameManager and a
        // MultiplayerApplication.
        SimpleGameManager sgm = gObj.GetComponentInParent<SimpleGameManager>();
        if (sgm != null)
        {
            MultiplayerApplication h_multiopApp = gObj.GetComponentInParent<MultiplayerApplication>();
            if (h_multiopApp != null)
            {
                h_multiopApp.SystemEventReceived += SystemEventReceived;
            }
        }
    }

    void SystemEventReceived(object sender, MultiplayerApplication.SystemEventArgs e)
    {
        string msg = e.Message;
    }

    public State CurrentState { get { return currentState; } }
    public State PreviousState { get { return previousState; } }

    /// <summary>
    /// Throws KeyNotFoundException when no child state of type T2 was collected.
    /// </summary>
    public State GetState<T2>()
    {
        Type t = typeof(T2);

        return states[t];
    }

    /// <summary>
    /// Worked example: 1623 gives kind 1623 &amp; 15 = 7 and value 1623 &gt;&gt; 4 = 101.
    /// </summary>
    private void Decode(ushort toUndecode, out ushort Number, out ushort Type)
    {
        Type =   (ushort) (toUndecode & 0x000f);
        Number = (ushort) (toUndecode >> 4);
    }

    private ushort Codificate(ushort type, ushort numberToCodificate)
    {
        

        // Value 101 with kind 7 gives 101 * 16 + 7 = 1623. Values above 4095 lose their high bits
        // in the ushort cast.
        return (ushort) ((numberToCodificate << 4) + (ushort) (type & 0x000f));
    }

    /// <summary>
    /// Encodes only the first non-empty field, in this order: int (kind 1), player cube id (2),
    /// float (5), action (6, no value), StringData (7), StringData2 (8), GameObject (9, no value),
    /// MonoBehaviour cube id (10), and otherwise kind 11. Null data, or a player or MonoBehaviour
    /// with no NetworkInfo above it, gives 0, which decodes to an empty FSMData. Bools and vectors
    /// are never encoded.
    /// </summary>
    protected ushort GetParameterFromFSMData(FSMData data)
    {
        if (data == null) return 0;
        if (data.IntData != 0)
            return Codificate(1, (ushort) data.IntData);
        if (data.GamePlayerData != null)
        {
            NetworkInfo info = data.GamePlayerData.GetComponentInParent<NetworkInfo>();
            if(info != null)
                return Codificate(2, (ushort)info.m_cubeId);
            else
                return 0;
        }
        if (data.FloatData != 0.0f)
            return Codificate(5, (ushort) (data.FloatData * FLOAT_MULTIP));
        if (data.ActionData != null)
            return Codificate(6, 0);
        if (!string.IsNullOrEmpty(data.StringData))
        {
            // Known action strings become their fixed codes. Any other string sends value 0, which
            // the receiver leaves as an empty string.
            if (data.StringData.Equals(PASS))
                return Codificate(7, PASS_PARAM);
            else if (data.StringData.Equals(SHOT))
                return Codificate(7, SHOT_PARAM);
            else if (data.StringData.Equals(LOB))
                return Codificate(7, LOB_PARAM);
            else if (data.StringData.Equals(TRIANGLE))
                return Codificate(7, TRIANGLE_PARAM);
            else
                return Codificate(7, 0);
        }
        if (!string.IsNullOrEmpty(data.StringData2))
        {
            if (data.StringData2.Equals(PASS))
                return Codificate(8, PASS_PARAM);
            else if (data.StringData2.Equals(SHOT))
                return Codificate(8, SHOT_PARAM);
            else if (data.StringData2.Equals(LOB))
                return Codificate(8, LOB_PARAM);
            else if (data.StringData2.Equals(TRIANGLE))
                return Codificate(8, TRIANGLE_PARAM);
            else
                return Codificate(8, 0);
        }
        if (data.GObjData != null)
            return Codificate(9, 0);
        if (data.MonoData != null)
        {
            NetworkInfo info = data.MonoData.GetComponentInParent<NetworkInfo>();
            if (info != null)
                return Codificate(10, (ushort)info.GetCubeId());
            else 
                return 0;
        }
        return Codificate(11, 0);
    }

    /// <summary>
    /// Kinds with no case here, namely 0, 6, 9, 11 and unknown kinds, produce an FSMData that keeps
    /// all its defaults.
    /// </summary>
    protected FSMData GetFSMDataFromParameter(ushort param)
    {
        FSMData data = new FSMData();

        ushort Number, Type;
        Decode(param, out Number, out Type);

        if (Type == 1)
            data.IntData = Number;
        if (Type == 2 || Type == 10)
        {
            // The player lookup needs the current state to be a GamePlayerState, which is why
            // SetRemoteState assigns the new state before calling this.
            if (currentState as GamePlayerState != null)
            {
                NetworkInfo info = currentState.GetComponentInParent<NetworkInfo>();
                if (info != null)
                {
                    int cubeIndex = (int)Number;
                    int team = 0;
                    int InverseIndex = cubeIndex;
                    // Cube ids 0 to 6 mean team 0 at that index, and higher ids mean team 1 at id
                    // - 7; for example, id 9 gives team 1, index 2. An index outside the team
                    // leaves GamePlayerData null.
                    if (cubeIndex > 6)
                    {
                        team = 1;
                        InverseIndex = cubeIndex - 7;
                    }
                    var teamPlayers = currentState.GetComponentInParent<GamePlayer>().manager.players[team];
                    int teamSize = 0;
                    foreach (GamePlayer p in teamPlayers)
                        teamSize++;
                    if (InverseIndex >= 0 && InverseIndex < teamSize)
                    {
                        GamePlayer gpData = teamPlayers[InverseIndex];
                        data.GamePlayerData = gpData;
                    }
                }
            }
        }
        // Kinds 3 and 4 set their flag true only for value 1.
        if (Type == 3)
        {
            if (Number == 1.0f)
                data.BoolData = true;
            else
                data.BoolData = false;
        }
        if (Type == 4)
        {
            if (Number == 1.0f)
                data.BoolData2 = true;
            else
                data.BoolData2 = false;
        }
        // Undoes the scaling, so a value of 750 gives 0.75.
        if (Type == 5)
            data.FloatData = Number / (float)FLOAT_MULTIP;
        if(Type == 7)
        {
            if (Number == PASS_PARAM)
                data.StringData = "pass";
            if (Number == SHOT_PARAM)
                data.StringData = "shot";
            if (Number == LOB_PARAM)
                data.StringData = "lob";
            if (Number == TRIANGLE_PARAM)
                data.StringData = "Triangle";
        }
        if(Type == 8)
        {
            if (Number == PASS_PARAM)
                data.StringData2 = "pass";
            if (Number == SHOT_PARAM)
                data.StringData2 = "shot";
            if (Number == LOB_PARAM)
                data.StringData2 = "lob";
            if (Number == TRIANGLE_PARAM)
                data.StringData2 = "Triangle";
        }
        return data;
    }

    /// <summary>
    /// Leaves the old state before entering the new one and keeps the old one for SetPreviousState.
    /// Nothing is sent over the network here.
    /// </summary>
    public void SetState<T2>(FSMData data = null)
    {
        if (currentState != null)
            currentState.Leave();

        previousState = currentState;

        Type t = typeof(T2);
        currentState = states[t];

        currentState.Enter(data);
    }

    /// <summary>
    /// Swaps the current and previous states, so calling it twice returns to the starting state.
    /// Unlike SetState, it also broadcasts the result.
    /// </summary>
    public void SetPreviousState(FSMData data = null)
    {
        if (currentState != null)
            currentState.Leave();

        State save = previousState;
        previousState = currentState;

        Type t = save.GetType();
        currentState = states[t];

        currentState.Enter(data);

        //Just if we do not have data comming from network data processing
        SendStateThroughNetwork(data);
    }

    /// <summary>
    /// Sends this client's index, the current state's id and the encoded payload as one
    /// comma-separated message under FSM_STATES. Without a SimpleGameManager above the state,
    /// nothing is sent.
    /// </summary>
    protected void SendStateThroughNetwork(FSMData data)
    {
        SimpleGameManager manager = currentState.GetComponentInParent<SimpleGameManager>();
        if (manager != null)
        { 
            MultiplayerApplication multiop_app = manager.GetComponentInParent<MultiplayerApplication>();
            if (multiop_app != null)
                multiop_app.BroadCastMessageToConnectedClients(SystemEventCodes.FSM_STATES, "·SE:" + multiop_app.GetClientIndex() + "," + stateToInt[currentState] + "," + GetParameterFromFSMData(data));
            else
            {
                Debug.LogWarning("No multiplayer app found in manager");
                return;
            }
        }
    }

    /// <summary>
    /// An unknown id is ignored before the current state is left, so such a message changes
    /// nothing. The new state is not rebroadcast.
    /// </summary>
    public void SetRemoteState(ushort state, ushort param)
    {
        State currentState_internal;
        if (!intToState.TryGetValue(state, out currentState_internal))
            return;

        if (currentState != null)
            currentState.Leave();

        previousState = currentState;

        currentState = currentState_internal;
        currentState.Enter(GetFSMDataFromParameter(param));
    }

}

/// <summary>
/// Payload handed to State.Enter. Each constructor fills one field, and the strings start empty
/// rather than null.
/// </summary>
public class FSMData
{
    private GameObject gObjData;
    private MonoBehaviour monoData;

    private float floatData;
    private float floatData2;

    private int intData;
    private Action actionData;

    private bool boolData;
    private bool boolData2;
    private bool boolData3;
    private bool boolData4;

    private GamePlayer gamePlayerData;

    private SimpleGameManager manager;


    private string stringData = string.Empty;
    private string stringData2 = string.Empty;
    private Vector3 vector3Data = Vector3.zero;

    public FSMData(bool b){
        boolData = b;
    }
    public FSMData(GameObject gObj)
    {
        gObjData = gObj;
    }

    public FSMData(string strData)
    {
        stringData = strData;
    }

    public FSMData(MonoBehaviour monoData)
    {
        this.monoData = monoData;
    }

    public FSMData(float floatData)
    {
        this.floatData = floatData;
    }

    public FSMData(Vector3 vector3Data)
    {
        this.vector3Data = vector3Data;
    }

    public FSMData(){}    

    public int IntData { get { return intData; } set { intData = value; } }

    public GamePlayer GamePlayerData { get { return gamePlayerData; } set { gamePlayerData = value; } }

    public bool BoolData { get { return boolData; } set { boolData = value; } }
    public bool BoolData2 { get { return boolData2; } set { boolData2 = value; } }
    public bool BoolData3 { get { return boolData3; } set { boolData3 = value; } }
    public bool BoolData4 { get { return boolData4; } set { boolData4 = value; } }

    public float FloatData { get { return floatData; } set { floatData = value; } }
    public float FloatData2 { get { return floatData2; } set { floatData2 = value; } }

    public Action ActionData { get { return actionData; } set { actionData = value; } }

    public string StringData { get { return stringData; } set { stringData = value; } }
    public string StringData2 { get { return stringData2; } set { stringData2 = value; } }

    public GameObject GObjData { get { return gObjData; } set { gObjData = value; } }
    public MonoBehaviour MonoData { get { return monoData; } set { monoData = value; } }

    public Vector3 Vector3Data { get { return vector3Data; } set { vector3Data = value; } }
}
