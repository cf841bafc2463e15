using Rewired;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The quick match from "Main Menu": both countries and kits (TeamSelectButtonsManager), the pads'
/// sides ("playerSelect"), the formations, then "Soccer Ingame".
/// </summary>
public class QuickMatchTests : GameTest
{
	[Fact]
	public void QuickMatchLoadsTheMatchWithBothTeamsKitsFormationAndSide()
	{
		Start();
		// Home: America, its second country, the second kit. Away: Europa, then Oceania's one country.
		Input("press Select", "press Select", "press UIRight", "press UIDown", "press Select");
		Input("press Select", "press UIRight", "press Select", "press Select", "press Select", "wait 2.5");
		Assert.Equal("playerSelect", SceneManager.GetActiveScene().name);

		// The keyboard stays on the home side; the next formation, confirmed, then start.
		Input("press Select", "wait 0.6", "press UIDown", "press Select", "press Select", "wait 1");

		Assert.Equal("Soccer Ingame", SceneManager.GetActiveScene().name);
		matchData data = matchData.Instance;
		Assert.Equal(32, data.homeTeam.country.ID);
		Assert.Equal(1, data.homeTeam.camiseta);
		Assert.Equal(1, data.homeTeam.camisetaArquero);
		Assert.Equal(1, data.homeTeam.formation);
		// The home team stands in formation 1: player 4 is its fourth defender, on the back line.
		Assert.Equal(-40f, Game.GetPlayers(0)[4].InitialPosition.x, 3);
		Assert.Equal(3, data.awayTeam.country.ID);
		Assert.Equal(0, data.awayTeam.camiseta);
		Assert.Equal(new[] { matchData.playerTeam.home, matchData.playerTeam.none, matchData.playerTeam.none, matchData.playerTeam.none }, data.playersTeam);
	}

	[Fact]
	public void TwoPadsOnBothSidesEachPickTheirFormation()
	{
		ReInput.ConnectJoystick("XInput Gamepad");
		Start("playerSelect");
		// The keyboard, now player 1, moves to the away side; then both pick a formation.
		Input("wait 0.6", "press 1 UIRight", "press Select", "wait 0.6", "press UIRight", "press 1 UILeft", "press Select", "press 1 Select", "press Select", "wait 1");

		Assert.Equal("Soccer Ingame", SceneManager.GetActiveScene().name);
		matchData data = matchData.Instance;
		Assert.Equal(new[] { matchData.playerTeam.home, matchData.playerTeam.away, matchData.playerTeam.none, matchData.playerTeam.none }, data.playersTeam);
		Assert.Equal(1, data.homeTeam.formation);
		Assert.Equal(3, data.awayTeam.formation);
	}
}
