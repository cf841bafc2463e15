// "playerSelectOneTeam": the cup's and the ranking's lobby where the pads join the home team
// (OneTeamPlayerSelect, four slots with their texts and controller icons), then the home team's
// formation picker (formationsOneTeamANDplayerslct moves from one to the other).
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	public static partial class Scenes
	{
		static partial void PlayerSelectOneTeam()
		{
			Camera camera = Camera().GetComponent<Camera>();
			GameObject root = new GameObject("PlayerSelectOneTeam");
			controllersManager controllers = Child(root, "ControllersManager").AddComponent<controllersManager>();

			GameObject lobby = Child(root, "PlayerSelect");
			OneTeamPlayerSelect players = lobby.AddComponent<OneTeamPlayerSelect>();
			SetSerialized(players, "controllersMan", controllers);
			// The colours of an empty slot, one per game mode.
			int modes = System.Enum.GetValues(typeof(matchData.GameMode)).Length;
			SetSerialized(players, "UnSelectedColor", new Color[modes]);
			SetSerialized(players, "UnSelectedTextColor", new Color[modes]);
			SetSerialized(players, "playerBackground", Blanks<Image>(lobby, "Background", 4));
			foreach (string texts in new[] { "joinText", "startText", "playerText" })
			{
				SetSerialized(players, texts, Blanks<Text>(lobby, texts, 4));
			}
			foreach (string icons in new[] { "controlImage", "buttonImage", "xboxButtons", "xboxControls", "psxButtons", "psxControls", "keyboardButtons", "keyboardControls" })
			{
				SetSerialized(players, icons, Blanks<GameObject>(lobby, icons, 4));
			}

			formationsOneTeamANDplayerslct main = root.AddComponent<formationsOneTeamANDplayerslct>();
			main.playerSelectMan = players;
			main.controllersMan = controllers;
			main.MainCamera = camera;
			main.canvasPlayerSelect = lobby.AddComponent<CanvasGroup>();
			main.canvasFormacionesP1 = Child(root, "Formaciones Canvas").AddComponent<CanvasGroup>();
			main.formacionesP1 = FormationPicker(root, "Formaciones", controllers, false, 0);
			main.formacionesP1Container = main.formacionesP1.gameObject;
			main.formacionesP1Position = Child(root, "Formaciones Position");
			main.formacionesP1Position.transform.position = new Vector3(20f, 0f, 0f);
			main.playerSelectCamPosition = Child(root, "PlayerSelect Position");
		}
	}
}
