using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldCupDataTests : EngineTest
{
	static worldCupData.countryState Row(int win, int draw, int looses, int goals)
	{
		worldCupData.countryState state = new worldCupData.countryState();
		state.win = win;
		state.draw = draw;
		state.looses = looses;
		state.goals = goals;
		return state;
	}

	// A new cup drawn by the country menu, as worldCupScene.Start does, with country 0 as the player's.
	static void NewCup()
	{
		countriesMenuManager countriesMan = new GameObject("Countries").AddComponent<countriesMenuManager>();
		countriesMan.initializeCountriesWorldCup(countriesMan.selectByID(0));
	}

	[Fact]
	public void GroupRanksByPointsThenGoals()
	{
		worldCupData.countryState[] row = { Row(1, 0, 2, 2), Row(0, 3, 0, 5), Row(2, 0, 1, 4), Row(0, 0, 3, 9) };
		int first, second, third, fourth;

		worldCupData.Instance.calculate(row, out first, out second, out third, out fourth);

		// 6 points first; rows 0 and 1 both have 3 points and row 1 scored more.
		Assert.Equal(new[] { 2, 1, 0, 3 }, new[] { first, second, third, fourth });
	}

	[Fact]
	public void SimulatedMatchUpdatesBothRows()
	{
		for (int i = 0; i < 50; i++)
		{
			worldCupData.countryState a = Row(0, 0, 0, 0);
			worldCupData.countryState b = Row(0, 0, 0, 0);

			worldCupData.Instance.simulatePartido(a, b);

			Assert.Equal(1, a.win + a.draw + a.looses);
			Assert.Equal(new[] { a.win, a.draw, a.looses }, new[] { b.looses, b.draw, b.win });
			Assert.InRange(a.goals, 0, 4);
			Assert.InRange(b.goals, 0, 4);
			Assert.Equal(System.Math.Sign(a.goals - b.goals), a.win - a.looses);
		}
	}

	[Fact]
	public void PlayerWinIsRecordedOnBothRows()
	{
		NewCup();
		worldCupData cup = worldCupData.Instance;
		worldCupData.countryState[] group = cup.countries[0].row;

		// What GameManagerState_End does when the player wins 3-1 against row 1.
		group[0].goals += 3;
		group[0].win++;
		cup.setCountryGoals(group[1].country, 0, 1, 0, 1);

		Assert.Equal(new[] { 0, 0, 1, 1 }, new[] { group[1].win, group[1].draw, group[1].looses, group[1].goals });
		Assert.Equal(0, group[2].looses + group[3].looses + group[2].goals + group[3].goals);
		int first, second, third, fourth;
		cup.calculate(group, out first, out second, out third, out fourth);
		Assert.Equal(new[] { 0, 1 }, new[] { first, second });
	}

	[Fact]
	public void RoundOf16AdvancesThePlayerAndOneTeamPerTie()
	{
		NewCup();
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

		// The round of 16 as worldCupScene plays it when the player comes back from that match.
		worldCupScene scene = new GameObject("WorldCup").AddComponent<worldCupScene>();
		typeof(worldCupScene).GetMethod("simulateOctavos", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scene, null);

		Assert.Same(cup.countries[0].row[0].country, cup.octavosWinners[0]);
		Assert.Equal(new[] { 2, 1 }, new[] { cup.goals[0], cup.goals[1] });
		// Ties cross group winners and runners-up: slot 2 is B1 v A2, slot 1 is C1 v D2, and so on.
		int[,] ties = { { 2, 1, 0 }, { 1, 2, 3 }, { 3, 3, 2 }, { 4, 4, 5 }, { 5, 6, 7 }, { 6, 5, 4 }, { 7, 7, 6 } };
		for (int t = 0; t < ties.GetLength(0); t++)
		{
			ScriptableCountry winner = cup.countries[ties[t, 1]].row[First(cup, ties[t, 1])].country;
			ScriptableCountry runnerUp = cup.countries[ties[t, 2]].row[Second(cup, ties[t, 2])].country;
			Assert.Contains(cup.octavosWinners[ties[t, 0]], new[] { winner, runnerUp });
		}
		Assert.Equal(8, cup.octavosWinners.Distinct().Count());
		Assert.All(cup.goals.Take(16), goals => Assert.NotEqual(-1, goals));
	}

	static int First(worldCupData cup, int group)
	{
		int first, second, third, fourth;
		cup.calculate(cup.countries[group].row, out first, out second, out third, out fourth);
		return first;
	}

	static int Second(worldCupData cup, int group)
	{
		int first, second, third, fourth;
		cup.calculate(cup.countries[group].row, out first, out second, out third, out fourth);
		return second;
	}

	[Fact]
	public void TheFiftyTwoCountriesLoadWithTheirIDs()
	{
		ScriptableCountry[] countries = Resources.LoadAll<ScriptableCountry>("Countries");
		countriesUtilities.initializeCountries();

		Assert.Equal(Enumerable.Range(0, 52), countries.Select(c => c.ID).OrderBy(id => id));
		Assert.All(countries, c => Assert.Equal(countriesUtilities.getContinentByID(c.ID), (int)c.continent));
		Assert.All(countries, c => Assert.NotEmpty(c.DT.Animations));
	}
}
