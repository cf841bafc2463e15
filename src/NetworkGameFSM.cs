using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State machine of an online match session, shared in shape by host and guest. MultiplayerApplication
/// feeds it actions (ActionPerformed) and reacts to the state entered (ActionEventReceived). The same
/// strings travel between peers as system event messages; the in-game messages below never move the
/// machine, they are only names both peers agree on.
/// </summary>
public class NetworkGameFSM
{
	/// <summary>
	/// Codes of the system events that carry a payload instead of a message; they meet SystemEventCodes.
	/// </summary>
	public enum EventCode
	{
		PLAYER_SHOOT = SystemEventCodes.SHOOT,
		PLAYER_PUSH = SystemEventCodes.PUSH,
		PLAYER_SLIDE_TACKLE = SystemEventCodes.SLIDE_TACKLE,
		BALL_STEALED
	}

	/// <summary>
	/// Raised once for every accepted action, after the state has changed.
	/// </summary>
	public class NetworkGameFSMEventArgs : EventArgs
	{
		public NetworkGameFSMEventArgs(string action, string currentState)
		{
			Action = action;
			CurrentState = currentState;
		}

		public string Action { get; private set; }
		public string CurrentState { get; private set; }
	}

	// states
	public const string IDLE_ST = "IDLE_ST";
	public const string MATCH_CREATED_ST = "MATCH_CREATED_ST";
	public const string MATCH_JOINED_ST = "MATCH_JOINED_ST";
	public const string CONNECTED_ST = "CONNECTED_ST";
	public const string INIT_SENT_ST = "INIT_SENT_ST";
	public const string INIT_RECEIVED_ST = "INIT_RECEIVED_ST";
	public const string INITIALIZED_ST = "INITIALIZED_ST";
	public const string MATERIALIZED_ST = "MATERIALIZED_ST";
	public const string MATERIALIZE_SENT_ST = "MATERIALIZE_SENT_ST";
	public const string MATERIALIZE_RECEIVED_ST = "MATERIALIZE_RECEIVED_ST";
	public const string STARTING_ST = "STARTING_ST";
	public const string RUNNING_ST = "RUNNING_ST";
	public const string RESYNCH_ST = "RESYNCH_ST";
	public const string FINISHED_ST = "FINISHED_ST";
	public const string DEMATERIALIZED_ST = "DEMATERIALIZED_ST";
	public const string DISCONNECTED_ST = "DISCONNECTED_ST";
	public const string REMOTE_DISCONN_ST = "REMOTE_DISCONN_ST";
	public const string TIMEOUT_ST = "TIMEOUT_ST";

	// actions (SNT_MATERIALIZE, LOCAL_DISCONN, TIMEOUT, LOCAL_SOLVED, FINISHED, DEMATERIALIZE and
	// MATCH_JOIN are also sent to the peer, which answers with its own action)
	public const string MATCH_CREATED = "MATCH_CREATED";
	public const string MATCH_JOIN = "MATCH_JOIN";
	public const string REMOTE_JOINED = "REMOTE_JOINED";
	public const string CONN = "CONN";
	public const string SNT_INIT = "SNT_INIT";
	public const string RCVD_INIT = "RCVD_INIT";
	public const string MATERIALIZE = "MATERIALIZE";
	public const string SNT_MATERIALIZE = "SNT_MATERIALIZE";
	public const string RCVD_MATERIALIZE = "RCVD_MATERIALIZE";
	public const string START = "START";
	public const string LOCAL_SOLVED = "LOCAL_SOLVED";
	public const string REMOTE_SOLVED = "REMOTE_SOLVED";
	public const string CONTINUE = "CONTINUE";
	public const string FINISHED = "FINISHED";
	public const string DEMATERIALIZE = "DEMATERIALIZE";
	public const string READY = "READY";
	public const string LOCAL_DISCONN = "LOCAL_DISCONN";
	public const string REMOTE_DISCONN = "REMOTE_DISCONN";
	public const string TIMEOUT = "TIMEOUT";

	// in-game messages. The receiver matches THROW_IN, BALL_DRIBBLING, LASTPLAYER, GOAL_KICK and
	// CORNER_KICK with Contains (a payload follows), so no message may contain one of them.
	public const string MATCH_START = "MATCH_START";
	public const string GOAL_SCORED = "GOAL_SCORED";
	public const string KICK_OFF = "KICK_OFF";
	public const string THROW_IN = "THROW_IN";
	public const string TO_PLAY_ON = "TO_PLAY_ON";
	public const string TRY_STEAL_BALL = "TRY_STEAL_BALL";
	public const string CONFIRM_STEAL_BALL = "CONFIRM_STEAL_BALL";
	public const string BALL_DRIBBLING = "BALL_DRIBBLING";
	public const string BALL_LOOSE = "BALL_LOOSE";
	public const string BALL_OUT_OF_BOUNDS = "BALL_OUT_OF_BOUNDS";
	public const string CHANGE_SOLVER = "CHANGE_SOLVER";
	public const string LASTPLAYER = "LASTPLAYER";
	public const string GOAL_KICK = "GOAL_KICK";
	public const string CORNER_KICK = "CORNER_KICK";
	public const string FIRST_TIME = "FIRST_TIME";
	public const string SECOND_TIME = "SECOND_TIME";
	public const string DEBUG_PAUSE = "DEBUG_PAUSE";

	public event EventHandler<NetworkGameFSMEventArgs> ActionEventReceived;

	private Dictionary<string, Dictionary<string, string>> transitions = new Dictionary<string, Dictionary<string, string>>();
	private Queue<string> pendingActions = new Queue<string>();
	private bool processing;
	private string currentState;

	public string CurrentState { get { return currentState; } }

	private NetworkGameFSM(string initialState)
	{
		currentState = initialState;
	}

	/// <summary>
	/// The session: match, connection, exchange of initialization values (either side may finish
	/// first), materialization on both peers, the game, and its ends. A session that ended (local or
	/// remote disconnection, timeout) can create, join or connect again.
	/// </summary>
	public static NetworkGameFSM CreateMultiplayerAppliactionFSM()
	{
		NetworkGameFSM fsm = new NetworkGameFSM(IDLE_ST);

		string[] ended = { IDLE_ST, DISCONNECTED_ST, REMOTE_DISCONN_ST, TIMEOUT_ST };
		string[] active = { MATCH_CREATED_ST, MATCH_JOINED_ST, CONNECTED_ST, INIT_SENT_ST, INIT_RECEIVED_ST, INITIALIZED_ST,
			MATERIALIZED_ST, MATERIALIZE_SENT_ST, MATERIALIZE_RECEIVED_ST, STARTING_ST, RUNNING_ST, RESYNCH_ST,
			FINISHED_ST, DEMATERIALIZED_ST };

		foreach (string state in ended)
		{
			fsm.AddTransition(state, MATCH_CREATED, MATCH_CREATED_ST);
			fsm.AddTransition(state, MATCH_JOIN, MATCH_JOINED_ST);
			fsm.AddTransition(state, CONN, CONNECTED_ST);
		}
		fsm.AddTransition(MATCH_CREATED_ST, REMOTE_JOINED, MATCH_JOINED_ST);
		fsm.AddTransition(MATCH_CREATED_ST, CONN, CONNECTED_ST);
		fsm.AddTransition(MATCH_JOINED_ST, CONN, CONNECTED_ST);

		fsm.AddTransition(CONNECTED_ST, SNT_INIT, INIT_SENT_ST);
		fsm.AddTransition(CONNECTED_ST, RCVD_INIT, INIT_RECEIVED_ST);
		fsm.AddTransition(INIT_SENT_ST, RCVD_INIT, INITIALIZED_ST);
		fsm.AddTransition(INIT_RECEIVED_ST, SNT_INIT, INITIALIZED_ST);

		fsm.AddTransition(INITIALIZED_ST, MATERIALIZE, MATERIALIZED_ST);
		fsm.AddTransition(MATERIALIZED_ST, SNT_MATERIALIZE, MATERIALIZE_SENT_ST);
		fsm.AddTransition(MATERIALIZED_ST, RCVD_MATERIALIZE, MATERIALIZE_RECEIVED_ST);
		fsm.AddTransition(MATERIALIZE_SENT_ST, RCVD_MATERIALIZE, STARTING_ST);
		fsm.AddTransition(MATERIALIZE_RECEIVED_ST, SNT_MATERIALIZE, STARTING_ST);

		fsm.AddTransition(STARTING_ST, START, RUNNING_ST);
		fsm.AddTransition(RUNNING_ST, LOCAL_SOLVED, RESYNCH_ST);
		fsm.AddTransition(RUNNING_ST, REMOTE_SOLVED, RESYNCH_ST);
		fsm.AddTransition(RESYNCH_ST, CONTINUE, RUNNING_ST);
		fsm.AddTransition(RUNNING_ST, FINISHED, FINISHED_ST);
		fsm.AddTransition(RESYNCH_ST, FINISHED, FINISHED_ST);

		// a FINISHED message from the peer dematerializes straight from the game
		fsm.AddTransition(RUNNING_ST, DEMATERIALIZE, DEMATERIALIZED_ST);
		fsm.AddTransition(RESYNCH_ST, DEMATERIALIZE, DEMATERIALIZED_ST);
		fsm.AddTransition(FINISHED_ST, DEMATERIALIZE, DEMATERIALIZED_ST);

		foreach (string state in active)
		{
			fsm.AddTransition(state, LOCAL_DISCONN, DISCONNECTED_ST);
			fsm.AddTransition(state, REMOTE_DISCONN, REMOTE_DISCONN_ST);
			fsm.AddTransition(state, TIMEOUT, TIMEOUT_ST);
		}
		fsm.AddTransition(REMOTE_DISCONN_ST, LOCAL_DISCONN, DISCONNECTED_ST);
		fsm.AddTransition(TIMEOUT_ST, LOCAL_DISCONN, DISCONNECTED_ST);

		fsm.AddTransition(DEMATERIALIZED_ST, READY, IDLE_ST);
		fsm.AddTransition(DISCONNECTED_ST, READY, IDLE_ST);
		fsm.AddTransition(REMOTE_DISCONN_ST, READY, IDLE_ST);
		fsm.AddTransition(TIMEOUT_ST, READY, IDLE_ST);

		return fsm;
	}

	private void AddTransition(string fromState, string action, string toState)
	{
		Dictionary<string, string> byAction;
		if (!transitions.TryGetValue(fromState, out byAction))
		{
			byAction = new Dictionary<string, string>();
			transitions.Add(fromState, byAction);
		}
		byAction[action] = toState;
	}

	/// <summary>
	/// True if the action moves the machine from its current state.
	/// </summary>
	bool IsActionAllowed(string action)
	{
		Dictionary<string, string> byAction;
		return action != null && transitions.TryGetValue(currentState, out byAction) && byAction.ContainsKey(action);
	}

	/// <summary>
	/// An action the current state does not take is ignored: no state change, no event. The event's
	/// handlers may perform further actions; those are queued and run in order once the handlers of
	/// the current one return, so every handler sees the state its own action entered.
	/// </summary>
	public void ActionPerformed(string action)
	{
		pendingActions.Enqueue(action);
		if (processing)
		{
			return;
		}

		processing = true;
		try
		{
			while (pendingActions.Count > 0)
			{
				string next = pendingActions.Dequeue();
				if (!IsActionAllowed(next))
				{
					Debug.Log("NetworkGameFSM: action " + next + " ignored in " + currentState);
					continue;
				}

				currentState = transitions[currentState][next];

				if (ActionEventReceived != null)
				{
					ActionEventReceived(this, new NetworkGameFSMEventArgs(next, currentState));
				}
			}
		}
		finally
		{
			// a handler that throws drops what it queued
			pendingActions.Clear();
			processing = false;
		}
	}

	public override string ToString()
	{
		return "NetworkGameFSM [" + currentState + "]";
	}
}
