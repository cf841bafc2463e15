using GameHost;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Base of the tests that start the game as the host does: the host's scenes and prefabs, "Main
/// Menu" loaded, and input lines carried out by the host's own Program.Run.
/// </summary>
public abstract class GameTest : EngineTest
{
	protected GameTest()
	{
		Scenes.RegisterAll();
	}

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
}
