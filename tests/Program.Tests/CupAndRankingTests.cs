using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The international cup (WorldCupMenu, then "WorldCup Menu") and the world ranking (WRankingMenu)
/// from "Main Menu" to the next match.
/// </summary>
public class CupAndRankingTests : GameTest
{
	[Fact]
	public void CupDrawsTheGroupsAndPlaysTheFirstRivalOfTheGroup()
	{
		Start();
		// The cup tab; America, its first country, chosen and started.
		Input("press Next", "press Select", "press Select", "press Select", "wait 2.5");
		Assert.Equal("WorldCup Menu", SceneManager.GetActiveScene().name);
		worldCupData cup = worldCupData.Instance;
		Assert.Equal(2, cup.countries[0].row[0].country.ID);
		Assert.Equal(32, cup.countries.SelectMany(g => g.row).Select(r => r.country).Distinct().Count());
		Assert.Same(cup.countries[0].row[1].country, matchData.Instance.awayTeam.country);

		// After the intro, Play (Select twice) with one pad goes to the formations, then the match.
		Input("wait 3.2", "press Select", "press Select", "wait 2.5");
		Assert.Equal("Formaciones", SceneManager.GetActiveScene().name);
		Input("wait 0.6", "press Select", "press Select", "wait 2.5");

		Assert.Equal("Soccer Ingame", SceneManager.GetActiveScene().name);
		matchData data = matchData.Instance;
		Assert.Equal(matchData.GameMode.intCup, data.gameMode);
		Assert.Equal(2, data.homeTeam.country.ID);
		Assert.Same(cup.countries[0].row[1].country, data.awayTeam.country);
		Assert.Equal(matchData.playerTeam.home, data.playersTeam[0]);
	}

	[Fact]
	public void CupWithTwoPadsGoesThroughTheOneTeamPlayerSelect()
	{
		ReInput.ConnectJoystick("XInput Gamepad");
		matchData.Instance.homeTeam.country = Resources.Load<ScriptableCountry>("Countries/Country 5");
		Start("WorldCup Menu");
		Input("wait 3.2", "press Select", "press Select", "wait 2.5");
		Assert.Equal("playerSelectOneTeam", SceneManager.GetActiveScene().name);

		// Player 1 (the keyboard) joins the home team and goes on to the formations, then the match.
		Input("wait 0.6", "press 1 Select", "press 1 Select", "wait 0.6", "press 1 Select", "press 1 Select", "wait 2.5");

		Assert.Equal("Soccer Ingame", SceneManager.GetActiveScene().name);
		Assert.Equal(new[] { matchData.playerTeam.none, matchData.playerTeam.home, matchData.playerTeam.none, matchData.playerTeam.none }, matchData.Instance.playersTeam);
		Assert.Equal(5, matchData.Instance.homeTeam.country.ID);
	}

	[Fact]
	public void KnockoutRoundAdvancesThePlayerAndOneTeamPerTie()
	{
		matchData.Instance.homeTeam.country = Resources.Load<ScriptableCountry>("Countries/Country 0");
		Start("WorldCup Menu");
		Input("wait 0.1");
		worldCupData cup = worldCupData.Instance;
		for (int g = 1; g < 8; g++)
		{
			worldCupData.countryState[] row = cup.countries[g].row;
			cup.simulatePartido(row[0], row[1]);
			cup.simulatePartido(row[2], row[3]);
			cup.simulatePartido(row[0], row[2]);
			cup.simulatePartido(row[1], row[3]);
			cup.simulatePartido(row[0], row[3]);
			cup.simulatePartido(row[1], row[2]);
		}
		cup.countries[0].row[0].win = 3;
		cup.countries[0].row[0].instancia = worldCupData.cupState.cuartos;
		cup.LastPlayerScore = new[] { 2, 1, 0, 0 };

		// Back from the round of 16 won 2-1: the scene plays the other ties and sets the next rival.
		Start("WorldCup Menu");
		Input("wait 0.1");

		Assert.Same(cup.countries[0].row[0].country, cup.octavosWinners[0]);
		Assert.Same(cup.octavosWinners[1], matchData.Instance.awayTeam.country);
		Assert.Equal(new[] { 2, 1 }, new[] { cup.goals[0], cup.goals[1] });
		// Ties cross group winners and runners-up: slot 2 is B1 v A2, slot 1 is C1 v D2, and so on.
		int[,] ties = { { 2, 1, 0 }, { 1, 2, 3 }, { 3, 3, 2 }, { 4, 4, 5 }, { 5, 6, 7 }, { 6, 5, 4 }, { 7, 7, 6 } };
		for (int t = 0; t < ties.GetLength(0); t++)
		{
			ScriptableCountry winner = cup.countries[ties[t, 1]].row[Place(cup, ties[t, 1], 0)].country;
			ScriptableCountry runnerUp = cup.countries[ties[t, 2]].row[Place(cup, ties[t, 2], 1)].country;
			Assert.Contains(cup.octavosWinners[ties[t, 0]], new[] { winner, runnerUp });
		}
		Assert.Equal(8, cup.octavosWinners.Distinct().Count());
		Assert.All(cup.goals.Take(16), goals => Assert.NotEqual(-1, goals));
	}

	static int Place(worldCupData cup, int group, int place)
	{
		int[] order = new int[4];
		cup.calculate(cup.countries[group].row, out order[0], out order[1], out order[2], out order[3]);
		return order[place];
	}

	[Fact]
	public void RankingSavesANewSeasonResumesItAndPlaysTheNextMatch()
	{
		Start();
		// The ranking tab; America, its first country, confirmed (Accept is on the left).
		Input("press Next", "press Next", "press Select", "press Select", "press Select", "wait 0.8", "press UILeft", "press Select");

		WorldRankingData saved = JsonUtility.FromJson<WorldRankingData>(File.ReadAllText(Path.Combine(DataPath, "ranking.sav")));
		Assert.Equal(2, saved.selectedCountryID);
		Assert.Equal(2, saved.rankingCountries[19].ID);
		Assert.Equal(20, saved.rankingCountries.Select(c => c.ID).Distinct().Count());
		Assert.Equal(19, saved.rondas.Length);
		Assert.Equal(0, saved.numRonda);

		// After a restart the saved season is read again, its standings show, and Play goes straight on.
		EngineLoop.Reset();
		Start();
		Input("press Next", "press Next", "wait 0.1");
		rankingListObject[] rows = Object.FindObjectsOfType<rankingListObject>();
		Assert.Equal(20, rows.Length);
		Assert.Equal(saved.rankingCountries.Select(c => c.ID).OrderBy(id => id), rows.Select(r => r.CountryID).OrderBy(id => id));
		Input("press Select", "press Select", "wait 2.5");

		Assert.Equal("Formaciones", SceneManager.GetActiveScene().name);
		matchData data = matchData.Instance;
		Assert.Equal(matchData.GameMode.wRanking, data.gameMode);
		Assert.Equal(2, data.homeTeam.country.ID);
		// Round 0 pairs the player's place (19) with place 0.
		Assert.Equal(saved.rankingCountries[0].ID, data.awayTeam.country.ID);
		Assert.Equal(matchData.playerTeam.home, data.playersTeam[0]);
	}
}
