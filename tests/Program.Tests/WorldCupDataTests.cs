/*
 * Tests worldCupData's group logic: ranking rows by points then goals, random match simulation,
 * recording a player's win, and loading the country assets. Row builds detached countryState rows
 * for the pure calculations, while the win test first draws a real cup through NewCup so
 * cup.countries holds groups.
 */
using System.Linq;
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
		// Row 3 scored the most goals (9) but has no points and still ranks last, so goals only
		// break ties on points.
		worldCupData.countryState[] row = { Row(1, 0, 2, 2), Row(0, 3, 0, 5), Row(2, 0, 1, 4), Row(0, 0, 3, 9) };
		int first, second, third, fourth;

		worldCupData.Instance.calculate(row, out first, out second, out third, out fourth);

		// 6 points first; rows 0 and 1 both have 3 points and row 1 scored more.
		Assert.Equal(new[] { 2, 1, 0, 3 }, new[] { first, second, third, fourth });
	}

	[Fact]
	public void SimulatedMatchUpdatesBothRows()
	{
		// The result is random, so the checks repeat over 50 matches to meet wins, draws and
		// losses.
		for (int i = 0; i < 50; i++)
		{
			worldCupData.countryState a = Row(0, 0, 0, 0);
			worldCupData.countryState b = Row(0, 0, 0, 0);

			worldCupData.Instance.simulatePartido(a, b);

			Assert.Equal(1, a.win + a.draw + a.looses);
			// Each row mirrors the other: a win for a is a loss for b.
			Assert.Equal(new[] { a.win, a.draw, a.looses }, new[] { b.looses, b.draw, b.win });
			Assert.InRange(a.goals, 0, 4);
			Assert.InRange(b.goals, 0, 4);
			// For example, 3-1 gives sign 1 and win 1 minus loss 0; 2-2 gives 0, a draw.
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
		// Per the assertion below, these arguments give row 1 one loss and one goal conceded by it
		// as scored.
		cup.setCountryGoals(group[1].country, 0, 1, 0, 1);

		Assert.Equal(new[] { 0, 0, 1, 1 }, new[] { group[1].win, group[1].draw, group[1].looses, group[1].goals });
		// Only the named country's row changes; the other two rows stay empty.
		Assert.Equal(0, group[2].looses + group[3].looses + group[2].goals + group[3].goals);
		int first, second, third, fourth;
		cup.calculate(group, out first, out second, out third, out fourth);
		// Row 0 has 3 points; row 1, 2 and 3 have none, and row 1's single goal puts it second.
		Assert.Equal(new[] { 0, 1 }, new[] { first, second });
	}

	[Fact]
	public void TheFiftyTwoCountriesLoadWithTheirIDs()
	{
		ScriptableCountry[] countries = Resources.LoadAll<ScriptableCountry>("Countries");
		countriesUtilities.initializeCountries();

		// The IDs are exactly 0 to 51, with no gap or duplicate.
		Assert.Equal(Enumerable.Range(0, 52), countries.Select(c => c.ID).OrderBy(id => id));
		Assert.All(countries, c => Assert.Equal(countriesUtilities.getContinentByID(c.ID), (int)c.continent));
		Assert.All(countries, c => Assert.NotEmpty(c.DT.Animations));
	}
}
