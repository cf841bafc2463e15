using System.Collections.Generic;
using System.Linq;
using GameHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The pause menu of a quick match: Options pauses; the menu's five options are
/// resume, change formation, change sides, options and quit, browsed with UIUp/UIDown and taken
/// with Select.
/// </summary>
public class PauseTests : GameTest
{
	pauseGame Pause { get { return Object.FindObjectOfType<pauseGame>(); } }

	GameObject Panel(string name)
	{
		return Scenes.GetSerialized<GameObject>(Pause, name);
	}

	void PausedMatch()
	{
		QuickMatchData();
		matchData.Instance.homeTeam.formation = 1;
		Start("Soccer Ingame");
		Input("wait 0.5", "press Options");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Panel("pauseMenu").activeSelf);
		Assert.False(Game.CurrentState.enabled);
	}

	[Fact]
	public void ResumeGoesBackToTheMatch()
	{
		PausedMatch();
		Input("press Select");
		Assert.Equal(Game.initialTimeScale, Time.timeScale);
		Assert.False(Panel("pauseMenu").activeSelf);
		Assert.True(Game.CurrentState.enabled);
	}

	[Fact]
	public void OptionsChangeTheDifficultyAndGoBackToThePauseMenu()
	{
		PausedMatch();
		Input("press UIDown", "press UIDown", "press UIDown", "press Select");
		Assert.True(Panel("optionsMenu").activeSelf);
		Assert.False(Panel("pauseMenu").activeSelf);

		// Language is the top row in a match; below it the difficulty.
		matchData.Difficulty difficulty = matchData.Instance.difficulty;
		Input("press UIDown", "press Select", "press UIRight");
		Assert.NotEqual(difficulty, matchData.Instance.difficulty);
		Assert.Equal((int) matchData.Instance.difficulty, Singleton<PrefsContainer>.Instance.GetInt("difficulty"));

		Input("press Back", "press Back");
		Assert.False(Panel("optionsMenu").activeSelf);
		Assert.True(Panel("pauseMenu").activeSelf);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void ChangeFormationSetsTheHumanTeamsFormationEachTimeInOnePause()
	{
		PausedMatch();
		Input("press UIDown", "press Select");
		Assert.True(Panel("formacionesOneMenu").activeSelf);
		Input("press UIRight", "press Select");
		Assert.Equal(2, matchData.Instance.homeTeam.formation);
		Assert.False(Panel("formacionesOneMenu").activeSelf);
		Assert.True(Panel("pauseMenu").activeSelf);

		// The second time the picker stays open on the Select that opens it.
		Input("press Select");
		Assert.True(Panel("formacionesOneMenu").activeSelf);
		Input("press UIRight", "press Select");
		Assert.Equal(3, matchData.Instance.homeTeam.formation);
	}

	[Fact]
	public void ChangeSidesMovesThePadToTheOtherTeam()
	{
		PausedMatch();
		Input("press UIDown", "press UIDown", "press Select");
		Assert.True(Object.FindObjectOfType<playerSelectIngame>() != null);
		// From home to no side, then to away.
		Input("press UIRight", "press UIRight", "press Select");
		Assert.Equal(matchData.playerTeam.away, matchData.Instance.playersTeam[0]);
		Assert.Equal(1, Game.GameInput[0].team);
		Assert.Contains(Game.GetPlayers(1), p => p.PlayerInput == Game.GameInput[0]);
		Assert.Null(Object.FindObjectOfType<playerSelectIngame>());
		Assert.True(Panel("pauseMenu").activeSelf);
	}

	[Fact]
	public void QuitGoesToTheMainMenu()
	{
		PausedMatch();
		Input("press UIUp", "press Select");
		for (int i = 0; i < 20 && !scenes.Contains("Main Menu"); i++)
		{
			Input("wait 0.5");
		}
		Assert.Equal("Main Menu", scenes.Last());
	}
}
