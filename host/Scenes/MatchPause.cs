// The match's pause menu (pauseGame) and its panels: the five options (resume, change formation,
// change sides, options, quit) with the calls their buttons make, the in-game options
// (PauseInMenu), the formation pickers for one team and for both (formacionesMenuIngame) and the
// sides screen (playerSelectIngame). The panels start hidden; the sides screen sits in the
// one-team panel, so that going back to the pause menu hides it as it hides the pickers.
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	public static partial class Scenes
	{
		static void PauseMenus(MatchContext match)
		{
			pauseGame pause = match.Pause;
			// Without the appear tween (its rewind would hide the menu) the menu is switched off directly.
			SetSerialized(pause, "appearAnim", null);
			GameObject menu = GetSerialized<GameObject>(pause, "pauseMenu");
			GameObject one = Hidden(GetSerialized<GameObject>(pause, "formacionesOneMenu"));
			GameObject two = Hidden(GetSerialized<GameObject>(pause, "formacionesTwoMenu"));
			GameObject picker = Picker(match, one, false, 0).gameObject;
			Picker(match, two, true, 0);
			Picker(match, two, true, 1);

			GameObject sides = Hidden(Child(one, "playerSelectIngame"));
			playerSelectIngame select = sides.AddComponent<playerSelectIngame>();
			SetSerialized(select, "PauseMenu", pause);
			SetSerialized(select, "controllersMan", match.Controllers);
			foreach (string field in new[] { "joysticks", "joysticksDisabled", "centerPosition", "rightPosition", "leftPosition" })
			{
				SetSerialized(select, field, Blanks<GameObject>(sides, field, 4));
			}
			Fill(select, 0);

			buttonMenu[] options = GetSerialized<buttonMenu[]>(pause, "opciones");
			options[0].ButtonAction.AddPersistentListener(pause, "volverAlJuego");
			options[1].ButtonAction.AddPersistentListener(picker, "SetActive", true);
			options[1].ButtonAction.AddPersistentListener(sides, "SetActive", false);
			options[1].ButtonAction.AddPersistentListener(pause, "Formaciones");
			options[2].ButtonAction.AddPersistentListener(pause, "Formaciones");
			options[2].ButtonAction.AddPersistentListener(two, "SetActive", false);
			options[2].ButtonAction.AddPersistentListener(picker, "SetActive", false);
			options[2].ButtonAction.AddPersistentListener(sides, "SetActive", true);
			options[2].ButtonAction.AddPersistentListener(one, "SetActive", true);
			options[3].ButtonAction.AddPersistentListener(pause, "ShowOptions");
			options[4].ButtonAction.AddPersistentListener(pause, "Salir");

			GameObject panel = Hidden(GetSerialized<GameObject>(pause, "optionsMenu"));
			PauseInMenu settings = panel.AddComponent<PauseInMenu>();
			settings.InGame = true;
			settings.PauseMenu = panel;
			settings.generalPause = menu;
			settings.generalPauseScript = pause;
			settings.gameManager = match.Game;
			settings.cameraMan = match.Camera.GetComponent<CameraManager>();
			settings.controlllers = match.Controllers;
			settings.type1Texts = Blanks<GameObject>(panel, "Type1 Text", 1);
			settings.type2Texts = Blanks<GameObject>(panel, "Type2 Text", 1);
			foreach (string row in new[] { "controllers", "duration", "language", "difficulty", "vhs", "powerups", "music", "sfx" })
			{
				GameObject line = Child(panel, row);
				typeof(PauseInMenu).GetField("section_" + row).SetValue(settings, Fill(line.AddComponent<buttonMenu>()));
				typeof(PauseInMenu).GetField((row == "powerups" ? "powerup" : row == "controllers" ? "controller" : row) + "_text").SetValue(settings, Child(line, "Value").AddComponent<Text>());
			}
			foreach (string icon in new[] { "joyXbox", "joyPs4", "joySwitch", "keyboard" })
			{
				SetSerialized(settings, icon, Child(panel, icon));
			}
		}

		static GameObject Hidden(GameObject panel)
		{
			panel.SetActive(false);
			return panel;
		}

		/// <summary>
		/// A formation picker: four formation buttons and their layouts, for one team or one side.
		/// </summary>
		static formacionesMenuIngame Picker(MatchContext match, GameObject parent, bool twoPlayers, int side)
		{
			GameObject root = Child(parent, "formaciones" + side);
			formacionesMenuIngame picker = root.AddComponent<formacionesMenuIngame>();
			SetSerialized(picker, "controllersMan", match.Controllers);
			SetSerialized(picker, "MenuPause", match.Pause);
			SetSerialized(picker, "haveTwoPlayers", twoPlayers);
			SetSerialized(picker, "side", side);
			SetSerialized(picker, "formacionesButtons", Blanks<buttonMenu>(root, "formacion", 4));
			SetSerialized(picker, "formationsContainer", Blanks<GameObject>(root, "container", 4));
			return Fill(picker, 0);
		}
	}
}
