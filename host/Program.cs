// The start: does Unity's part for the game. It registers the scenes and prefabs (built in code,
// see Scenes.cs), loads "Main Menu", then runs frames and reads input lines from standard input:
//   press [player] Action | hold [player] Action | release [player] Action
//   axis [player] Name value | key KeyCode | connect PadName | disconnect padId | wait seconds | show | quit
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Scenes.RegisterAll();
			// The game's web servers: stand-ins on this machine, the code's host names pointed at them.
			GameStandIns.GameWebServers.Start("ranking.example", "scores.example");
			SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name);
			SceneManager.LoadScene("Main Menu");
			EngineLoop.Step();

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				bool running = true;
				try
				{
					running = Run(line);
				}
				catch (Exception e)
				{
					// As the engine does with a script's exception: logged, and the next line runs.
					Debug.LogException(e);
				}
				if (!running)
				{
					break;
				}
			}

			return 0;
		}

		/// <summary>
		/// Carries out one input line, then runs the frames it asks for; false on quit.
		/// </summary>
		public static bool Run(string line)
		{
			string[] words = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return true;
			}

			int player = 0;
			int next = 1;
			if (words.Length > 2 && int.TryParse(words[1], out player))
			{
				next = 2;
			}

			switch (words[0])
			{
				case "quit":
					return false;
				case "press":
					Rewired.ReInput.Press(player, Name(words, next, words.Length));
					break;
				case "hold":
					Rewired.ReInput.Hold(player, Name(words, next, words.Length));
					break;
				case "release":
					Rewired.ReInput.Release(player, Name(words, next, words.Length));
					break;
				case "axis":
					Rewired.ReInput.SetAxis(player, Name(words, next, words.Length - 1), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
					break;
				case "key":
					Input.PressKey((KeyCode) Enum.Parse(typeof(KeyCode), words[1], true));
					break;
				case "connect":
					Rewired.ReInput.ConnectJoystick(line.Trim().Substring("connect".Length).Trim());
					break;
				case "disconnect":
					foreach (Rewired.Joystick joystick in Rewired.ReInput.controllers.Joysticks)
					{
						if (joystick.id == int.Parse(words[1]))
						{
							Rewired.ReInput.DisconnectJoystick(joystick);
							break;
						}
					}
					break;
				case "wait":
					EngineLoop.RunFor(float.Parse(words[1], CultureInfo.InvariantCulture));
					return true;
				case "show":
					Show();
					return true;
				default:
					Console.WriteLine("unknown input line: " + line);
					return true;
			}

			EngineLoop.Step();
			return true;
		}

		/// <summary>
		/// Prints what the screen shows of each match in the scene (an online match has one a peer):
		/// its state, score (home:away) and clock, and where each team's players stand, a player that
		/// a pad plays marked with the pad's number.
		/// </summary>
		static void Show()
		{
			foreach (SimpleGameManager game in UnityEngine.Object.FindObjectsOfType<SimpleGameManager>())
			{
				Console.WriteLine(game.transform.root.name + ": " + game.CurrentState.GetType().Name + ", score " + game.Score[1] + ":" + game.Score[0] + ", time " + Mathf.FloorToInt(game.GameTime));
				for (int team = 0; team < game.players.Length; team++)
				{
					Console.WriteLine("  team " + team + ":" + string.Concat(game.players[team].Select(player => string.Format(CultureInfo.InvariantCulture, " ({0:0.0}, {1:0.0})", player.transform.position.x, player.transform.position.z) + (player.PlayerInput is Input_Human ? "*" + player.PlayerInput.GetId() : ""))));
				}
			}
		}

		/// <summary>
		/// An action or axis name may hold spaces ("Move Horizontal"): the words from start to end.
		/// </summary>
		static string Name(string[] words, int start, int end)
		{
			return string.Join(" ", words, start, end - start);
		}
	}
}
