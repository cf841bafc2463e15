using System;
using System.Collections.Generic;
using GameHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Base of the tests that start the game as the host does: the host's scenes and prefabs, "Main
/// Menu" loaded, and input lines carried out by the host's own Program.Run.
/// </summary>
public abstract class GameTest : EngineTest
{
	/// <summary>
	/// The names of the scenes loaded since the test began, in order.
	/// </summary>
	protected readonly List<string> scenes = new List<string>();

	protected GameTest()
	{
		Scenes.RegisterAll();
		SceneManager.sceneLoaded += SceneLoaded;
	}

	public override void Dispose()
	{
		SceneManager.sceneLoaded -= SceneLoaded;
		base.Dispose();
	}

	void SceneLoaded(Scene scene, LoadSceneMode mode)
	{
		scenes.Add(scene.name);
	}

	protected SimpleGameManager Game { get { return SimpleGameManager.Instance; } }

	protected void Start(string scene = "Main Menu")
	{
		SceneManager.LoadScene(scene);
		EngineLoop.Step();
	}

	protected void Input(params string[] lines)
	{
		foreach (string line in lines)
		{
			Program.Run(line);
		}
	}

	/// <summary>
	/// matchData as the quick match menus leave it: Country 3 at home with pad 0, Country 7 away
	/// played by the computer.
	/// </summary>
	protected void QuickMatchData()
	{
		matchData.Instance.gameMode = matchData.GameMode.quickMatch;
		matchData.Instance.homeTeam.country = Resources.Load<ScriptableCountry>("Countries/Country 3");
		matchData.Instance.awayTeam.country = Resources.Load<ScriptableCountry>("Countries/Country 7");
		matchData.Instance.playersTeam = new[] { matchData.playerTeam.home, matchData.playerTeam.none, matchData.playerTeam.none, matchData.playerTeam.none };
	}

	/// <summary>
	/// In a loaded match: the delay, the intro until Select, then the kick-off pass.
	/// </summary>
	protected void KickOff()
	{
		Input("wait 2", "hold Select", "wait 0.5", "release Select", "wait 3", "press pass", "wait 1");
	}

	/// <summary>
	/// Runs the game half a second at a time until done holds (at most seconds of game time).
	/// </summary>
	protected void WaitFor(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done(); t += 0.5f)
		{
			Input("wait 0.5");
		}
		Assert.True(done(), Game == null ? SceneManager.GetActiveScene().name : Game.CurrentState + " at " + Game.GameTime + ", ball " + Game.Ball.transform.position + " " + Game.Ball.CurrentState + ", second half " + Game.IsSecondTime());
	}
}
