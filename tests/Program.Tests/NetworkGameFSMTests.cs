/*
 * Feeds action names to a NetworkGameFSM through ActionPerformed and checks CurrentState and the
 * states reported by ActionEventReceived, in order. ReactLikeTheApplication performs further
 * actions from inside the event handler, as the application does. The tests show that each of
 * those actions runs only after the handler returns, so one outside call can carry the machine
 * through several states. PlayHostHandshake walks the host's side from match creation up to
 * running. Actions that the current state does not allow leave it unchanged and raise no event.
 */
using System.Collections.Generic;
using Xunit;

public class NetworkGameFSMTests
{
	/// <summary>
	/// xUnit builds a new test class instance for each test, so every test starts from a new
	/// machine in IDLE_ST.
	/// </summary>
	private readonly NetworkGameFSM fsm = NetworkGameFSM.CreateMultiplayerAppliactionFSM();
	/// <summary>
	/// Every state reported by the event, in the order it was raised; the sequence asserts compare
	/// against it.
	/// </summary>
	private readonly List<string> entered = new List<string>();

	/// <summary>
	/// Answers the states entered the way MultiplayerApplication.GameFSMActionEventReceive does:
	/// Materialize, StartGame, Dematerialize and Disconnect each perform their action from inside the event.
	/// </summary>
	private void ReactLikeTheApplication()
	{
		// The state is recorded before any follow-up action, so the list shows each state ahead of
		// the ones its actions lead to.
		fsm.ActionEventReceived += (sender, args) =>
		{
			entered.Add(args.CurrentState);
			if (args.CurrentState == NetworkGameFSM.INITIALIZED_ST)
			{
				fsm.ActionPerformed(NetworkGameFSM.MATERIALIZE);
				// queued: this handler still sees the state its own action entered
				Assert.Equal(NetworkGameFSM.INITIALIZED_ST, fsm.CurrentState);
				fsm.ActionPerformed(NetworkGameFSM.SNT_MATERIALIZE);
			}
			else if (args.CurrentState == NetworkGameFSM.STARTING_ST)
				fsm.ActionPerformed(NetworkGameFSM.START);
			else if (args.CurrentState == NetworkGameFSM.FINISHED_ST)
				fsm.ActionPerformed(NetworkGameFSM.DEMATERIALIZE);
			else if (args.CurrentState == NetworkGameFSM.DEMATERIALIZED_ST)
				fsm.ActionPerformed(NetworkGameFSM.LOCAL_DISCONN);
		};
	}

	private void PlayHostHandshake()
	{
		// With the handler attached, RCVD_INIT enters INITIALIZED_ST, and the handler's
		// MATERIALIZE and SNT_MATERIALIZE move it to MATERIALIZE_SENT_ST; then RCVD_MATERIALIZE
		// gives STARTING_ST, and the handler's START gives RUNNING_ST.
		fsm.ActionPerformed(NetworkGameFSM.MATCH_CREATED);
		fsm.ActionPerformed(NetworkGameFSM.CONN);
		fsm.ActionPerformed(NetworkGameFSM.SNT_INIT);
		fsm.ActionPerformed(NetworkGameFSM.RCVD_INIT);
		fsm.ActionPerformed(NetworkGameFSM.RCVD_MATERIALIZE);
	}

	[Fact]
	public void HandshakeRunsTheGameAndFinishingDisconnects()
	{
		ReactLikeTheApplication();

		PlayHostHandshake();
		Assert.Equal(NetworkGameFSM.RUNNING_ST, fsm.CurrentState);

		// FINISHED leads to FINISHED_ST; the handler's DEMATERIALIZE and then LOCAL_DISCONN carry
		// it to DISCONNECTED_ST within this one call.
		fsm.ActionPerformed(NetworkGameFSM.FINISHED);

		Assert.Equal(new[] {
			NetworkGameFSM.MATCH_CREATED_ST, NetworkGameFSM.CONNECTED_ST, NetworkGameFSM.INIT_SENT_ST, NetworkGameFSM.INITIALIZED_ST,
			NetworkGameFSM.MATERIALIZED_ST, NetworkGameFSM.MATERIALIZE_SENT_ST, NetworkGameFSM.STARTING_ST, NetworkGameFSM.RUNNING_ST,
			NetworkGameFSM.FINISHED_ST, NetworkGameFSM.DEMATERIALIZED_ST, NetworkGameFSM.DISCONNECTED_ST }, entered);
	}

	[Fact]
	public void PeerInitializationMayArriveBeforeOwnIsSent()
	{
		// No handler is attached here, so each step must be performed by hand, MATERIALIZE
		// included.
		fsm.ActionPerformed(NetworkGameFSM.MATCH_JOIN);
		fsm.ActionPerformed(NetworkGameFSM.CONN);
		// The peer's init arrives before our own is sent, and INITIALIZED_ST is reached either
		// way; the materialize exchange below is also accepted out of order.
		fsm.ActionPerformed(NetworkGameFSM.RCVD_INIT);
		fsm.ActionPerformed(NetworkGameFSM.SNT_INIT);
		Assert.Equal(NetworkGameFSM.INITIALIZED_ST, fsm.CurrentState);

		fsm.ActionPerformed(NetworkGameFSM.MATERIALIZE);
		fsm.ActionPerformed(NetworkGameFSM.RCVD_MATERIALIZE);
		fsm.ActionPerformed(NetworkGameFSM.SNT_MATERIALIZE);
		Assert.Equal(NetworkGameFSM.STARTING_ST, fsm.CurrentState);
	}

	[Fact]
	public void RunningGameEndsOnTimeoutAndCanConnectAgain()
	{
		ReactLikeTheApplication();
		PlayHostHandshake();

		// TIMEOUT is allowed from RUNNING_ST, and CONN from TIMEOUT_ST starts a new connection.
		fsm.ActionPerformed(NetworkGameFSM.TIMEOUT);
		Assert.Equal(NetworkGameFSM.TIMEOUT_ST, fsm.CurrentState);

		fsm.ActionPerformed(NetworkGameFSM.CONN);
		Assert.Equal(NetworkGameFSM.CONNECTED_ST, fsm.CurrentState);
	}

	[Fact]
	public void ActionNotAllowedLeavesStateAndRaisesNothing()
	{
		// This handler only records states, so any state change in this test comes from the direct
		// calls.
		fsm.ActionEventReceived += (sender, args) => entered.Add(args.CurrentState);

		// Neither START nor TIMEOUT is allowed from IDLE_ST.
		fsm.ActionPerformed(NetworkGameFSM.START);
		fsm.ActionPerformed(NetworkGameFSM.TIMEOUT);
		Assert.Equal(NetworkGameFSM.IDLE_ST, fsm.CurrentState);

		fsm.ActionPerformed(NetworkGameFSM.CONN);
		fsm.ActionPerformed(NetworkGameFSM.MATERIALIZE);
		fsm.ActionPerformed(NetworkGameFSM.CONTINUE);
		Assert.Equal(NetworkGameFSM.CONNECTED_ST, fsm.CurrentState);

		fsm.ActionPerformed(NetworkGameFSM.LOCAL_DISCONN);
		// REMOTE_DISCONN after a local disconnect is refused, so only two states were ever
		// reported.
		fsm.ActionPerformed(NetworkGameFSM.REMOTE_DISCONN);
		Assert.Equal(NetworkGameFSM.DISCONNECTED_ST, fsm.CurrentState);
		Assert.Equal(new[] { NetworkGameFSM.CONNECTED_ST, NetworkGameFSM.DISCONNECTED_ST }, entered);
	}
}
