using UnityEngine;
using Xunit;

public class GameStatsTests : EngineTest
{
	[Fact]
	public void CountsPassesAndShotsPerTeamAndStartsAgainEachMatch()
	{
		// SimpleGameManager enables a new GameEventManager as each match starts.
		new GameEventManager().OnEnable();
		GamePlayer home = Player(0), away = Player(1);

		// The events as GamePlayerState_Passing and GamePlayerState_Shooting raise them.
		EventManager.TriggerEvent("pass", EventManager.Instance.GetEventData(home, 0, Vector3.zero, null, string.Empty, 1f, null));
		EventManager.TriggerEvent("pass", EventManager.Instance.GetEventData(home, 0, Vector3.zero, null, string.Empty, 1f, null));
		EventManager.TriggerEvent("pass", EventManager.Instance.GetEventData(away, 0, Vector3.zero, null, string.Empty, 1f, null));
		EventManager.TriggerEvent("shoot", EventManager.Instance.GetEventData(away, 0, Vector3.zero, null, string.Empty, 1f));

		Assert.Equal(new[] { 2, 1 }, GameStats.Instance.Passes);
		Assert.Equal(new[] { 0, 1 }, GameStats.Instance.Shots);

		new GameEventManager().OnEnable();
		EventManager.TriggerEvent("shoot", EventManager.Instance.GetEventData(home, 0, Vector3.zero, null, string.Empty, 1f));

		Assert.Equal(new[] { 0, 0 }, GameStats.Instance.Passes);
		Assert.Equal(new[] { 1, 0 }, GameStats.Instance.Shots);
	}

	private static GamePlayer Player(int team)
	{
		GamePlayer player = new GameObject("Player " + team).AddComponent<GamePlayer>();
		player.SetTeam(team, 0, false);
		return player;
	}
}
