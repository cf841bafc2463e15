using System;
using System.Collections;
using System.Diagnostics;
using GameStandIns;
using UnityEngine;
using Xunit;

public class OnlineRankingTests : EngineTest
{
	public OnlineRankingTests()
	{
		GameWebServers.Start("ranking.example", "scores.example");
		// Emptying the servers gives each test fresh totals.
		GameWebServers.Clear();
	}

	/// <summary>
	/// Steps the engine until the wrapped routine sets done, for up to ten seconds of wall time;
	/// the assert fails a routine that never finishes.
	/// </summary>
	static void Run(MonoBehaviour owner, IEnumerator routine)
	{
		bool done = false;
		owner.StartCoroutine(Then(routine, () => done = true));
		Stopwatch clock = Stopwatch.StartNew();
		while (!done && clock.ElapsedMilliseconds < 10000)
		{
			EngineLoop.Step();
		}
		Assert.True(done);
	}

	static IEnumerator Then(IEnumerator routine, Action after)
	{
		yield return routine;
		after();
	}

	[Fact]
	public void UserStatsArePostedAndReadBack()
	{
		userOnline user = userOnline.Instance;
		EngineLoop.Step();

		Run(user, user.PostScores(4, 2, 1));
		Run(user, user.PostCoins(250));

		Assert.Equal(4, user.win);
		Assert.Equal(2, user.lose);
		Assert.Equal(1, user.draw);
		Assert.Equal(250, user.coins);
	}

	[Fact]
	public void CountryRankingIsPostedAndReadBack()
	{
		rankingOnline ranking = rankingOnline.Instance;
		GameObject manager = new GameObject("Countries");
		manager.tag = "CountriesManager";
		manager.AddComponent<countriesMenuManager>();
		EngineLoop.Step();

		Run(ranking, ranking.PostScores(3, 1, 0, 0));
		Run(ranking, ranking.PostScores(7, 0, 1, 0));
		Run(ranking, ranking.PostScores(3, 1, 0, 0));
		Run(ranking, ranking.GetScores());

		// Country 3's two posts of one win each add up to 2.
		Assert.Contains("ranking online: 3 2 0 0\n7 0 1 0", ranking.texto.text);
	}
}
