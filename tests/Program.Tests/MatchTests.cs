using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A quick match in "Soccer Ingame", with matchData as the quick match menus
/// leave it: player 0 on the home team.
/// </summary>
public class MatchTests : GameTest
{
	void QuickMatch()
	{
		QuickMatchData();
		matchData.Instance.duration = matchData.Duration.three;
		matchData.Instance.homeTeam.formation = 1;
		Start("Soccer Ingame");
		KickOff();
	}

	/// <summary>
	/// The ball sent from a spot at a speed, as the game's own debug keys do.
	/// </summary>
	void Kick(Vector3 position, Vector3 velocity)
	{
		Game.Ball.SetState<BallState_Loose>();
		Game.Ball.transform.position = position;
		Game.Ball.Rb.velocity = velocity;
	}


	[Fact]
	public void AMatchPlaysThroughBothHalvesToTheEndScreenAndARematch()
	{
		QuickMatch();
		Assert.IsType<GameManagerState_PlayOn>(Game.CurrentState);
		Assert.True(Game.GameTime > 0f);
		GamePlayer human = Game.Ball.Dribbler;
		Assert.IsType<Input_Human>(human.PlayerInput);

		// The pad moves the dribbler, then shoots.
		float x = human.transform.position.x;
		Input("axis Move Horizontal 1", "wait 1", "axis Move Horizontal 0");
		Assert.True(human.transform.position.x > x + 1f);
		Input("press shot", "wait 0.5");
		Assert.NotEqual(human, Game.Ball.Dribbler);

		WaitFor(() => Game.CurrentState is GameManagerState_PlayOn, 15f);
		Kick(new Vector3(66f, 0.11f, 0f), new Vector3(10f, 0f, 0f));
		Input("wait 0.5");
		Assert.Equal(new[] { 0, 1 }, Game.Score);
		WaitFor(() => Game.CurrentState is GameManagerState_PlayOn, 20f);

		// The clock runs to half time (the whistle waits for the ball away from the goals: here at
		// midfield); the second half starts with the sides swapped.
		Game.GameTime = 2695f;
		Kick(new Vector3(0f, 0.11f, 0f), Vector3.zero);
		WaitFor(() => Game.IsSecondTime() && Game.CurrentState is GameManagerState_InitialKick, 15f);
		Input("wait 2", "press pass");
		WaitFor(() => Game.CurrentState is GameManagerState_PlayOn, 10f);
		// At 90 minutes the referee adds time (1 to 8 minutes); here none is played.
		Game.GameTime = 5395f;
		Kick(new Vector3(0f, 0.11f, 0f), Vector3.zero);
		WaitFor(() => Game.TimeAdd, 3f);
		Game.AditionalTime = 0f;
		WaitFor(() => Game.CurrentState is GameManagerState_End, 10f);
		Assert.Equal(1, Singleton<PrefsContainer>.Instance.GetInt("Score_Win"));
		WaitFor(() => Object.FindObjectOfType<endGameUI>() != null, 6f);
		// The end screen shows the score and the passes, the pad's two kick-off passes among the home side's.
		endGameUI end = Object.FindObjectOfType<endGameUI>();
		Assert.Equal(new[] { "1", "0" }, new[] { end.scoreHome.text, end.scoreAway.text });
		Assert.True(int.Parse(end.PassesHome.text) >= 2, end.PassesHome.text + " " + end.PassesAway.text);

		// Rematch: the coins are counted and the match starts again.
		Input("wait 1", "press Select", "wait 2");
		Assert.Equal(250 + 25, Singleton<PrefsContainer>.Instance.GetInt("Coins"));
		Input("press Select");
		WaitFor(() => scenes.Count(n => n == "Soccer Ingame") == 2, 10f);
		// The rematch's statistics start again from zero.
		Assert.Equal(new[] { 0, 0 }, GameStats.Instance.Passes);
	}

	/// <summary>
	/// In the second half, with the sides swapped: a goal that puts the pad's team two up raises
	/// the computer's difficulty, and at the computer's throw-in the pad keeps its player.
	/// </summary>
	[Fact]
	public void InTheSecondHalfATwoGoalLeadRaisesTheDifficultyAndThePadKeepsItsPlayerAtAThrowIn()
	{
		QuickMatch();
		Game.GameTime = 2695f;
		Kick(new Vector3(0f, 0.11f, 0f), Vector3.zero);
		WaitFor(() => Game.IsSecondTime() && Game.CurrentState is GameManagerState_InitialKick, 15f);
		Input("wait 2", "press pass");
		WaitFor(() => Game.CurrentState is GameManagerState_PlayOn, 10f);

		matchData.Difficulty difficulty = matchData.Instance.difficulty;
		Game.Score[1] = 1;
		Kick(new Vector3(-66f, 0.11f, 0f), new Vector3(-10f, 0f, 0f));
		Input("wait 0.5");
		Assert.Equal(new[] { 0, 2 }, Game.Score);
		Assert.Equal(difficulty + 1, matchData.Instance.difficulty);
		WaitFor(() => Game.CurrentState is GameManagerState_PlayOn, 20f);

		// The home team is team 1 now; the pad's player is down when the ball goes out.
		GamePlayer human = Game.GetPlayers(1).Single(p => p.PlayerInput is Input_Human);
		human.GetHitByBall();
		Game.Ball.LastPlayerTouched = Game.GetPlayers(1)[3];
		Kick(new Vector3(10f, 0.11f, 37f), new Vector3(0f, 0f, 10f));
		Input("wait 0.5");
		Assert.IsType<GameManagerState_OutOfBounds>(Game.CurrentState);
		Assert.IsType<GamePlayerState_PlayerControlled>(human.CurrentState);
	}

	[Fact]
	public void QuitFromTheEndScreenSavesTheDrawAndGoesToTheMainMenu()
	{
		QuickMatch();
		Game.SetState<GameManagerState_End>();
		Assert.Equal(1, Singleton<PrefsContainer>.Instance.GetInt("Score_Draw"));
		WaitFor(() => Object.FindObjectOfType<endGameUI>() != null, 6f);
		Input("wait 1", "press UIRight", "press Select", "wait 2");
		Assert.Equal(100, Singleton<PrefsContainer>.Instance.GetInt("Coins"));
		Input("press Select");
		WaitFor(() => scenes.Last() == "Main Menu", 10f);
	}

	[Fact]
	public void AGoalScoresShowsOnTheHudReplaysAndRestartsFromTheCentre()
	{
		QuickMatch();
		bool replay = false;
		EventManager.StartListening("startReplay", e => replay = true);
		Kick(new Vector3(66f, 0.11f, 0f), new Vector3(10f, 0f, 0f));
		Input("wait 0.5");
		Assert.IsType<GameManagerState_Goal>(Game.CurrentState);
		Assert.Equal(new[] { 0, 1 }, Game.Score);
		Assert.Equal("1", Game.GetHudManager().teamScore.text);
		WaitFor(() => Game.CurrentState is GameManagerState_InitialKick, 12f);
		Assert.True(replay);
		Assert.True(Vector3.Distance(Vector3.zero, Game.Ball.transform.position) < 0.2f);
	}

	[Fact]
	public void APlayerHitByTheBallFallsStandsUpAndPlaysOn()
	{
		QuickMatch();
		GamePlayer rival = Game.GetPlayers(1)[3];
		rival.GetHitByBall();
		Assert.IsType<GamePlayerState_Hit>(rival.CurrentState);
		// The fall, then the stand-up; then the computer plays him on.
		WaitFor(() => !(rival.CurrentState is GamePlayerState_Hit), 3f);
	}

	/// <summary>
	/// The ball out by a side line gives a throw-in, by an end line a goal kick or a corner, as the
	/// last touch decides (the home team's, or the away team's for the pad's corner); the taker (the
	/// AI, or the pad on pass) takes it and play resumes with the ball in play.
	/// </summary>
	[Theory]
	[InlineData(10f, 35f, 0f, 10f, 0, typeof(GameManagerState_OutOfBounds))]
	[InlineData(66f, 20f, 10f, 0f, 0, typeof(GameManagerState_GoalKickPrepare))]
	[InlineData(-66f, 20f, -10f, 0f, 0, typeof(GameManagerState_CornerKick_Prepare))]
	[InlineData(66f, 20f, 10f, 0f, 1, typeof(GameManagerState_CornerKick_Prepare))]
	public void TheBallLeavingGivesAThrowInAGoalKickOrACornerThenPlayResumes(float x, float z, float vx, float vz, int lastTeam, System.Type restart)
	{
		QuickMatch();
		Game.Ball.LastPlayerTouched = Game.GetPlayers(lastTeam)[3];
		Kick(new Vector3(x, 0.11f, z), new Vector3(vx, 0f, vz));
		Input("wait 1");
		Assert.IsType(restart, Game.CurrentState);
		Input("wait 1", "press pass");
		if (restart == typeof(GameManagerState_OutOfBounds))
		{
			Assert.Contains(Game.GetPlayers(1), p => p.CurrentState is GamePlayerState_Lateral);
		}
		WaitFor(() => Game.CurrentState is GameManagerState_PlayOn && (Game.Ball.CurrentState is BallState_Dribbling || Game.Ball.CurrentState is BallState_Loose && Game.Ball.Rb.velocity.magnitude > 1f), 5f);
	}
}
