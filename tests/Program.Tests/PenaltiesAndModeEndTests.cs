using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The end of a match: a draw at full time goes to penalties, and a cup or
/// world ranking match records its result and goes back to that mode.
/// </summary>
public class PenaltiesAndModeEndTests : GameTest
{
	/// <summary>
	/// The ball left still at a spot, as the game's own debug keys do.
	/// </summary>
	void Ball(Vector3 position)
	{
		Game.Ball.SetState<BallState_Loose>();
		Game.Ball.transform.position = position + new Vector3(0f, 0.11f, 0f);
		Game.Ball.Rb.velocity = Vector3.zero;
	}

	/// <summary>
	/// The final whistle with the score as it stands, then the end screen's quit (the only button
	/// in the cup and the ranking) and the coins' Accept.
	/// </summary>
	void FullTimeAndQuit()
	{
		Game.SetState<GameManagerState_SecondTimeEnd>();
		WaitFor(() => Object.FindObjectOfType<endGameUI>() != null, 10f);
		Input("wait 1", "press Select", "wait 2", "press Select");
	}

	[Fact]
	public void ADrawAtFullTimeOffersPenaltiesAndTheShootOutRunsToAWinner()
	{
		QuickMatchData();
		Start("Soccer Ingame");
		KickOff();
		// Half time at midfield (the sides swap), then 90 minutes with no time added, 0-0.
		Game.GameTime = 2695f;
		Ball(Vector3.zero);
		WaitFor(() => Game.IsSecondTime() && Game.CurrentState is GameManagerState_InitialKick, 15f);
		Input("wait 2", "press pass");
		WaitFor(() => Game.CurrentState is GameManagerState_PlayOn, 10f);
		Game.GameTime = 5395f;
		Ball(Vector3.zero);
		WaitFor(() => Game.TimeAdd, 3f);
		Game.AditionalTime = 0f;
		WaitFor(() => Object.FindObjectOfType<goToPenaltiesConfirm>() != null, 10f);

		// The pad moves the choice; penalties (the first option); the player shoots each kick, the keeper left alone.
		goToPenaltiesConfirm prompt = Object.FindObjectOfType<goToPenaltiesConfirm>();
		Input("wait 1", "press UIDown");
		Assert.Equal(button_state.selected, prompt.buttonRematch.state);
		Input("press UIUp", "press Select");
		WaitFor(() => Game.CurrentState is GameManagerState_PenalTopDown, 10f);
		// The pad's keeper is shown the penalty tutorial once; pass ends it.
		bool tutorial = false;
		for (int i = 0; i < 60 && !(Game.CurrentState is GameManagerState_End); i++)
		{
			tutorial |= Game.showingPenaltyTutorial;
			GameManagerState_PenalTopDown kick = Game.CurrentState as GameManagerState_PenalTopDown;
			Input(kick != null && kick.currentKicker.PlayerInput is Input_Human ? new[] { "hold shot", "wait 0.3", "release shot" } : Game.showingPenaltyTutorial ? new[] { "wait 4", "press pass" } : new[] { "wait 0.5" });
		}
		Assert.IsType<GameManagerState_End>(Game.CurrentState);
		Assert.True(tutorial);
		penaltiesUI shootOut = Game.GetPenaltiesMgr();
		Assert.NotEqual(shootOut.HomeScore, shootOut.AwayScore);
		Assert.Equal(new[] { 0, 0 }, Game.Score);
		string result = shootOut.HomeScore > shootOut.AwayScore ? "Score_Win" : "Score_Lose";
		Assert.Equal(1, Singleton<PrefsContainer>.Instance.GetInt(result));
		Assert.Equal(0, Singleton<PrefsContainer>.Instance.GetInt("Score_Draw"));
	}

	[Fact]
	public void AShootOutWonInTheFifthRoundIsAWin()
	{
		QuickMatchData();
		Start("Soccer Ingame");
		KickOff();
		// 0-0, then five rounds of kicks (team 1 is home): home scores all five, away misses the last.
		penaltiesUI shootOut = Game.GetPenaltiesMgr();
		for (int round = 0; round < 5; round++)
		{
			shootOut.Goal(1, true);
			shootOut.Goal(0, round < 4);
		}
		Game.SetState<GameManagerState_End>();
		Assert.Equal(1, Singleton<PrefsContainer>.Instance.GetInt("Score_Win"));
		Assert.Equal(0, Singleton<PrefsContainer>.Instance.GetInt("Score_Draw"));
		// The win's coins with the one-kick margin as the bonus.
		GameManagerState_End end = Object.FindObjectOfType<GameManagerState_End>();
		Assert.Equal(end.winCoins + end.perGoalCoin, end.totalCoins);
	}

	[Fact]
	public void ACupKnockoutDrawGoesToPenaltiesWithNoPrompt()
	{
		matchData.Instance.homeTeam.country = Resources.Load<ScriptableCountry>("Countries/Country 5");
		Start("WorldCup Menu");
		Input("wait 0.1");
		// The round of 16 against the group's first rival, 1-1 at full time.
		worldCupData.Instance.countries[0].row[0].instancia = worldCupData.cupState.octavos;
		Start("Soccer Ingame");
		KickOff();
		Game.Score[0] = 1;
		Game.Score[1] = 1;
		Game.SetState<GameManagerState_SecondTimeEnd>();
		WaitFor(() => Game.CurrentState is GameManagerState_PenalTopDown || Object.FindObjectOfType<goToPenaltiesConfirm>() != null, 10f);
		Assert.IsType<GameManagerState_PenalTopDown>(Game.CurrentState);
	}

	[Fact]
	public void ACupGroupWinIsRecordedAndGoesBackToTheCup()
	{
		matchData.Instance.homeTeam.country = Resources.Load<ScriptableCountry>("Countries/Country 5");
		Start("WorldCup Menu");
		// After the intro, Play (Select twice) with one pad: the formations, then the match.
		Input("wait 3.2", "press Select", "press Select", "wait 2.5", "wait 0.6", "press Select", "press Select", "wait 2.5");
		Assert.Equal("Soccer Ingame", SceneManager.GetActiveScene().name);
		worldCupData cup = worldCupData.Instance;
		ScriptableCountry rival = matchData.Instance.awayTeam.country;
		Assert.Same(cup.countries[0].row[1].country, rival);
		KickOff();
		// The player's team wins 2-0 (Score[1] is the home side's).
		Game.Score[1] = 2;
		FullTimeAndQuit();

		WaitFor(() => scenes.LastOrDefault() == "WorldCup Menu", 10f);
		worldCupData.countryState player = cup.countries[0].row[0];
		Assert.Equal(new[] { 1, 0, 0, 2 }, new[] { player.win, player.draw, player.looses, player.goals });
		Assert.Equal(worldCupData.cupState.segundoPartido, player.instancia);
		Assert.Same(player.country, cup.lastWinner);
		Assert.Equal(1, cup.countries[0].row[1].looses);
		// The cup scene plays the round's other matches and sets the next rival.
		Input("wait 0.1");
		Assert.Same(cup.countries[0].row[2].country, matchData.Instance.awayTeam.country);
		Assert.Equal(1, Singleton<PrefsContainer>.Instance.GetInt("Score_Win"));
	}

	[Fact]
	public void ARankingDrawIsRecordedSavedAndGoesBackToTheMenu()
	{
		Start();
		// The ranking tab; America, its first country, confirmed; then Play: formations, the match.
		Input("press Next", "press Next", "press Select", "press Select", "press Select", "wait 0.8", "press UILeft", "press Select");
		Input("wait 0.1", "press Select", "press Select", "wait 2.5", "wait 0.6", "press Select", "press Select", "wait 2.5");
		Assert.Equal("Soccer Ingame", SceneManager.GetActiveScene().name);
		WorldRankingData data = WorldRankingSingleton.Instance.data;
		int away = data.awayID;
		Assert.Equal(matchData.Instance.awayTeam.country.ID, away);
		KickOff();
		// 1-1 at full time: the ranking offers no penalties, the end screen comes straight away.
		Game.Score[0] = 1;
		Game.Score[1] = 1;
		FullTimeAndQuit();

		WaitFor(() => scenes.LastOrDefault() == "Main Menu", 10f);
		WorldRankingData saved = JsonUtility.FromJson<WorldRankingData>(File.ReadAllText(Path.Combine(DataPath, "ranking.sav")));
		Assert.Equal(1, saved.numRonda);
		WorldRankingData.RankingCountry mine = saved.rankingCountries.Single(c => c.ID == saved.selectedCountryID);
		WorldRankingData.RankingCountry theirs = saved.rankingCountries.Single(c => c.ID == away);
		Assert.Equal(new[] { 0, 0, 1 }, new[] { mine.Win, mine.Lose, mine.Draw });
		Assert.Equal(new[] { 0, 0, 1 }, new[] { theirs.Win, theirs.Lose, theirs.Draw });
		// The other nine matches of the round were played too: every country has played once.
		Assert.All(saved.rankingCountries, c => Assert.Equal(1, c.Win + c.Lose + c.Draw));
	}
}
