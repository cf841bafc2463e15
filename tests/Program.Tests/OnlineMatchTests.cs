using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The online match, both peers in "Soccer Ingame Online": the room, the join and the exchange of
/// initialization values; the state updates and system events of the running match; its end.
/// </summary>
public class OnlineMatchTests : GameTest
{
	void StartOnline()
	{
		matchData.Instance.gameMode = matchData.GameMode.Online;
		matchData.Instance.homeTeam.country = GameHost.Scenes.LoadCountry(5);
		matchData.Instance.homeTeam.formation = 1;
		matchData.Instance.awayTeam.country = GameHost.Scenes.LoadCountry(7);
		matchData.Instance.awayTeam.formation = 3;
		matchData.Instance.playersTeam = new[] { matchData.playerTeam.home, matchData.playerTeam.none, matchData.playerTeam.none, matchData.playerTeam.none };
		Start("Soccer Ingame Online");
	}

	/// <summary>
	/// The online match kicked off by the home pad, then the host's ball sent off from a point with
	/// a velocity, as the game's debug keys do.
	/// </summary>
	void SendTheHostsBallAfterTheKickOff(Vector3 position, Vector3 velocity)
	{
		StartOnline();
		Input("wait 3", "press Select", "wait 2.5", "press pass", "wait 1.5");
		SimpleGameManager host = Peer<NetworkTestContext>("Host").manager;
		host.Ball.SetState<BallState_Loose>();
		host.Ball.transform.position = position;
		host.Ball.Rb.velocity = velocity;
	}

	/// <summary>
	/// The guest's pad throws in; the thrower may not take its own throw back, so the pad's player
	/// (the receiver) is put at the ball and takes it. Returns the thrower.
	/// </summary>
	GamePlayer TheGuestsPadThrowsIn(SimpleGameManager guest)
	{
		GamePlayer thrower = System.Array.Find(guest.players[1], player => player.CurrentState is GamePlayerState_Lateral);
		Input("press 1 pass", "wait 1");
		GamePlayer receiver = System.Array.Find(guest.players[1], player => player.PlayerInput is Input_Human);
		receiver.transform.position = new Vector3(guest.Ball.transform.position.x, receiver.transform.position.y, guest.Ball.transform.position.z);
		Input("wait 1");
		return thrower;
	}

	static T Peer<T>(string side) where T : Component
	{
		return GameObject.Find(side).GetComponent<T>();
	}

	static string State(string side)
	{
		FieldInfo fsm = typeof(MultiplayerApplication).GetField("gameFSM", BindingFlags.Instance | BindingFlags.NonPublic);
		return ((NetworkGameFSM) fsm.GetValue(Peer<MultiplayerApplication>(side))).CurrentState;
	}

	static MultiplayerContextConfiguration Configuration(string side)
	{
		FieldInfo configuration = typeof(MultiplayerApplication).GetField("configuration", BindingFlags.Instance | BindingFlags.NonPublic);
		return (MultiplayerContextConfiguration) configuration.GetValue(Peer<MultiplayerApplication>(side));
	}

	[Fact]
	public void HostCreatesTheRoomGuestJoinsAndBothMaterializeTheSameCubes()
	{
		Start();
		// The online tab (fifth): the country (America, its second), the ranked match, a formation.
		Input("press Next", "press Next", "press Next", "press Next");
		Input("press Select", "press Select", "press UIRight", "press Select", "press Select", "wait 2.5");
		Assert.Equal("Formaciones", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Input("wait 0.6", "press UIDown", "press Select", "press Select", "wait 2.5");
		Assert.Equal("Soccer Ingame Online", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		Assert.Equal(NetworkGameFSM.RUNNING_ST, State("Host"));
		Assert.Equal(NetworkGameFSM.RUNNING_ST, State("Guest"));
		// Each side sent its own values (the guest's from its own matchData).
		int awayFormation = GameObject.Find("Guest").GetComponentInChildren<matchData>().awayTeam.formation;
		foreach (string side in new[] { "Host", "Guest" })
		{
			MultiplayerContextConfiguration configuration = Configuration(side);
			Assert.Equal(new[] { 1, awayFormation, 32, matchData.Instance.awayTeam.country.ID }, new[] { configuration.HostFormation, configuration.GuestFormation, configuration.HostCountry, configuration.GuestCountry });
		}
		NetworkTestContext host = Peer<NetworkTestContext>("Host");
		NetworkTestContext guest = Peer<NetworkTestContext>("Guest");
		for (int cube = 0; cube < 14; cube++)
		{
			Assert.NotSame(host.GetCube(cube), guest.GetCube(cube));
			Assert.Equal(host.GetCube(cube).name, guest.GetCube(cube).name);
			Assert.Equal(host.GetCube(cube).transform.position, guest.GetCube(cube).transform.position);
		}
		Assert.Equal("Ball", host.GetCube(14).name);
		Assert.Equal("Guest Ball", guest.GetCube(14).name);
	}

	[Fact]
	public void TheKickOffAndTheStatesOfTheHostsCubesReachTheGuest()
	{
		StartOnline();
		// The intro, then the home pad takes the kick-off.
		Input("wait 3", "press Select", "wait 2.5", "press pass", "wait 1.5");

		SimpleGameManager host = Peer<NetworkTestContext>("Host").manager;
		SimpleGameManager guest = Peer<NetworkTestContext>("Guest").manager;
		// KICK_OFF, the last touches and the dribbling came as system events.
		Assert.IsType<GameManagerState_PlayOn>(host.CurrentState);
		Assert.IsType<GameManagerState_PlayOn>(guest.CurrentState);
		Assert.IsType<BallState_Dribbling>(host.Ball.CurrentState);
		Assert.IsType<BallState_Dribbling_Remote>(guest.Ball.CurrentState);
		Assert.Equal(NetworkSyncOf(host).gamePlayers.IndexOf(host.Ball.Dribbler), NetworkSyncOf(guest).gamePlayers.IndexOf(guest.Ball.Dribbler));
		// The host has the ball; the guest's ball and the host's team follow the host's states.
		Assert.Equal(1, host.Ball.networkInfo.GetAuthorityIndex());
		Assert.Equal(1, guest.Ball.networkInfo.GetAuthorityIndex());
		Assert.NotEqual(Vector3.zero, host.Ball.transform.position);
		Assert.True(Vector3.Distance(host.Ball.transform.position, guest.Ball.transform.position) < 0.3f);
		NetworkTestContext hostContext = Peer<NetworkTestContext>("Host");
		NetworkTestContext guestContext = Peer<NetworkTestContext>("Guest");
		for (int cube = 0; cube < 7; cube++)
		{
			Assert.True(Vector3.Distance(hostContext.GetCube(cube).transform.position, guestContext.GetCube(cube).transform.position) < 0.3f);
		}
	}

	/// <summary>
	/// The host's ball sent off: a goal counts on both sides; a throw-in, a goal kick or a corner for
	/// the guest's team reaches the guest, which takes the ball's authority.
	/// </summary>
	[Theory]
	[InlineData(66f, 0f, 10f, 0f, typeof(GameManagerState_Goal), 1)]
	[InlineData(10f, 35f, 0f, 10f, typeof(GameManagerState_OutOfBounds), 2)]
	[InlineData(66f, 20f, 10f, 0f, typeof(GameManagerState_GoalKickPrepare), 2)]
	[InlineData(-66f, 20f, -10f, 0f, typeof(GameManagerState_CornerKick_Prepare), 2)]
	public void TheHostsGoalsAndRestartsReachTheGuest(float x, float z, float vx, float vz, System.Type state, int authority)
	{
		SendTheHostsBallAfterTheKickOff(new Vector3(x, 0.11f, z), new Vector3(vx, 0f, vz));
		SimpleGameManager host = Peer<NetworkTestContext>("Host").manager;
		SimpleGameManager guest = Peer<NetworkTestContext>("Guest").manager;
		Input("wait 0.5");

		Assert.IsType(state, guest.CurrentState);
		Assert.Equal(host.Score, guest.Score);
		Assert.Equal(authority, host.Ball.networkInfo.GetAuthorityIndex());
		Assert.Equal(authority, guest.Ball.networkInfo.GetAuthorityIndex());
		if (state == typeof(GameManagerState_OutOfBounds))
		{
			// The host's side sets the throw-in up too: its pad's player, kept at its ball, does not
			// take it.
			GamePlayer runner = System.Array.Find(host.players[0], player => player.PlayerInput is Input_Human);
			for (int i = 0; i < 6; i++)
			{
				runner.transform.position = new Vector3(host.Ball.transform.position.x, runner.transform.position.y, host.Ball.transform.position.z);
				Input("wait 0.5");
			}
			Assert.IsType<GameManagerState_OutOfBounds>(host.CurrentState);
			Assert.Equal(2, host.Ball.networkInfo.GetAuthorityIndex());
			// The guest's pad (the second player) throws in and both sides play on; the host's ball
			// follows its dribbler.
			GamePlayer thrower = TheGuestsPadThrowsIn(guest);
			Assert.IsType<GameManagerState_PlayOn>(host.CurrentState);
			Assert.IsType<GameManagerState_PlayOn>(guest.CurrentState);
			Assert.IsType<BallState_Dribbling>(guest.Ball.CurrentState);
			Assert.Equal(1, guest.Ball.Dribbler.GetTeam());
			Assert.NotSame(thrower, guest.Ball.Dribbler);
			Assert.IsType<BallState_Dribbling_Remote>(host.Ball.CurrentState);
			Assert.Equal(NetworkSyncOf(guest).gamePlayers.IndexOf(guest.Ball.Dribbler), NetworkSyncOf(host).gamePlayers.IndexOf(host.Ball.Dribbler));
		}
	}

	/// <summary>
	/// The guest's team throws in and dribbles; the home pad's player tackles the guest's dribbler and
	/// picks up the loose ball: the authority comes back to the host, the guest's ball follows the new
	/// dribbler, and the host settles the next restart again.
	/// </summary>
	[Fact]
	public void TheHostsTeamWinsTheBallBackAndTheAuthorityWithIt()
	{
		SendTheHostsBallAfterTheKickOff(new Vector3(10f, 0.11f, 35f), new Vector3(0f, 0f, 10f));
		SimpleGameManager host = Peer<NetworkTestContext>("Host").manager;
		SimpleGameManager guest = Peer<NetworkTestContext>("Guest").manager;
		// The guest's pad throws in and its team takes the ball.
		Input("wait 3");
		TheGuestsPadThrowsIn(guest);
		// The home pad's player, put at the ball, tackles ("steal") until its team has the ball.
		GamePlayer tackler = System.Array.Find(host.players[0], player => player.PlayerInput is Input_Human);
		for (int i = 0; i < 10 && !(host.Ball.CurrentState is BallState_Dribbling && host.Ball.Dribbler.GetTeam() == 0); i++)
		{
			tackler.transform.position += host.Ball.transform.position - tackler.tackleCollider.transform.position;
			Input("press steal", "wait 0.5");
		}

		Assert.IsType<BallState_Dribbling>(host.Ball.CurrentState);
		Assert.Equal(0, host.Ball.Dribbler.GetTeam());
		Assert.Equal(1, host.Ball.networkInfo.GetAuthorityIndex());
		Assert.Equal(1, guest.Ball.networkInfo.GetAuthorityIndex());
		Assert.IsType<BallState_Dribbling_Remote>(guest.Ball.CurrentState);
		Assert.Equal(NetworkSyncOf(host).gamePlayers.IndexOf(host.Ball.Dribbler), NetworkSyncOf(guest).gamePlayers.IndexOf(guest.Ball.Dribbler));
		// The ball off the side line (away from the players there): the host's throw-in for the
		// guest's team reaches the guest.
		host.Ball.SetState<BallState_Loose>();
		host.Ball.transform.position = new Vector3(-10f, 0.11f, 35f);
		host.Ball.Rb.velocity = new Vector3(0f, 0f, 10f);
		Input("wait 1");
		Assert.IsType<GameManagerState_OutOfBounds>(guest.CurrentState);
		Assert.Equal(2, guest.Ball.networkInfo.GetAuthorityIndex());
	}

	[Fact]
	public void TheGuestShuttingDownEndsTheMatchOnBothSides()
	{
		StartOnline();
		// The guest's "Shutdown": it disconnects, leaves the room and times out.
		Input("wait 0.5", "key F1", "wait 0.5");

		Assert.Equal(NetworkGameFSM.DISCONNECTED_ST, State("Guest"));
		Assert.Equal(NetworkGameFSM.REMOTE_DISCONN_ST, State("Host"));
		// The host let the guest's slot go: its cubes have no authority any more.
		NetworkTestContext host = Peer<NetworkTestContext>("Host");
		Assert.Equal(0, host.GetCube(7).GetComponent<NetworkInfo>().GetAuthorityIndex());
	}

	/// <summary>
	/// The guest stalls (its network object stops, as a frozen peer): after ConnectionTimeout
	/// seconds without its packets the host lets its slot go; the guest, back, times the host out.
	/// </summary>
	[Fact]
	public void AStalledGuestIsLetGoAndTimesTheHostOut()
	{
		StartOnline();
		Input("wait 0.5");
		GameObject guest = GameObject.Find("Guest");
		guest.SetActive(false);
		Input("wait 5.2");
		// The host let the guest's slot go: its cubes have no authority any more.
		Assert.Equal(0, Peer<NetworkTestContext>("Host").GetCube(7).GetComponent<NetworkInfo>().GetAuthorityIndex());
		guest.SetActive(true);
		Input("wait 5");

		Assert.Equal(NetworkGameFSM.TIMEOUT_ST, State("Guest"));
	}

	/// <summary>
	/// The host's team puts the ball over its own goal line: the guest's pad (the second player)
	/// takes the corner, and both sides play on. The home team wins the ball back; the host ends the
	/// first half on its clock, and the guest, its own clock far from the end, changes half with it,
	/// then kicks the second half off.
	/// </summary>
	[Fact]
	public void TheGuestsCornerAndTheHalfTimeReachTheOtherSide()
	{
		SendTheHostsBallAfterTheKickOff(new Vector3(-66f, 0.11f, 20f), new Vector3(-10f, 0f, 0f));
		SimpleGameManager host = Peer<NetworkTestContext>("Host").manager;
		SimpleGameManager guest = Peer<NetworkTestContext>("Guest").manager;
		Input("wait 3");
		Assert.IsType<GameManagerState_Corner>(host.CurrentState);
		Assert.IsType<GameManagerState_Corner>(guest.CurrentState);
		Input("press 1 pass", "wait 0.5");
		Assert.IsType<GameManagerState_PlayOn>(host.CurrentState);
		Assert.IsType<GameManagerState_PlayOn>(guest.CurrentState);

		// The side whose team holds the ball has its authority: its clock ends the first half (the
		// ball left at midfield, away from the goals). The other side's clock, run out first, holds
		// at the end of the half until then, and that side follows.
		WaitFor(() => host.Ball.CurrentState is BallState_Dribbling, 10f);
		SimpleGameManager ending = host.Ball.Dribbler.GetTeam() == 0 ? host : guest;
		SimpleGameManager following = ending == host ? guest : host;
		ending.Ball.SetState<BallState_Loose>();
		ending.Ball.transform.position = new Vector3(0f, 0.11f, 10f);
		ending.Ball.Rb.velocity = Vector3.zero;
		Input("wait 0.5");
		following.GameTime = following.GetRealTotalTime(0);
		Input("wait 0.5");
		Assert.IsType<GameManagerState_PlayOn>(following.CurrentState);
		Assert.InRange(following.GameTime, following.GetRealTotalTime(0) - 1f, following.GetRealTotalTime(0) + 1f);
		ending.GameTime = ending.GetRealTotalTime(0);
		Input("wait 0.5");
		Assert.IsType<GameManagerState_FirstTimeEnd>(host.CurrentState);
		Assert.IsType<GameManagerState_FirstTimeEnd>(guest.CurrentState);
		// The guest's team kicks the second half off: it takes the ball, and both balls stay in
		// the middle (not at the corner, where the host last heard of the guest's ball).
		WaitFor(() => host.IsSecondTime() && host.CurrentState is GameManagerState_PlayOn && guest.CurrentState is GameManagerState_PlayOn, 30f);
		Input("wait 0.5");
		Assert.True(Mathf.Abs(host.Ball.transform.position.x) < 20f && Vector3.Distance(host.Ball.transform.position, guest.Ball.transform.position) < 0.5f, host.Ball.transform.position + " " + guest.Ball.transform.position);
	}

	static NetworkSync NetworkSyncOf(SimpleGameManager game)
	{
		return game.transform.parent.GetComponentInChildren<NetworkSync>();
	}
}
