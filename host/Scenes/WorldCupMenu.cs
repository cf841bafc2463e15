// "WorldCup Menu": worldCupScene with the group table (four rows of flag, wins, draws, losses and
// points), the bracket (flags of each round and the 32 score slots), the next match panel and its two
// footballers, the intro and champion screens, and the leave confirmation; beside it the scene's
// controllers, countries (tagged "CountriesManager") and locker data.
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	public static partial class Scenes
	{
		static partial void WorldCupMenu()
		{
			CountryArt();
			Camera();
			GameObject root = new GameObject("WorldCup");
			controllersManager controllers = Child(root, "ControllersManager").AddComponent<controllersManager>();
			GameObject countries = Child(root, "Countries");
			countries.tag = "CountriesManager";
			countriesMenuManager countriesMan = countries.AddComponent<countriesMenuManager>();
			LockerDataContainer lockerData = Child(root, "Locker Data").AddComponent<LockerDataContainer>();
			lockerData.countriesMan = countriesMan;
			// Sneakers, jerseys, balls, cheers, accessories: the locker menu's item counts.
			lockerData.typesLenght = new[] { 6, 35, 6, 6, 15 };

			GameObject ui = Child(root, "Cup");
			worldCupScene cup = ui.AddComponent<worldCupScene>();
			SetSerialized(cup, "controllersMan", controllers);
			SetSerialized(cup, "countriesMan", countriesMan);
			SetSerialized(cup, "lockerData", lockerData);
			// The options panel of this scene is not built; only its canPause flag is written.
			GameObject options = Child(root, "Options");
			options.SetActive(false);
			SetSerialized(cup, "pauseManager", options.AddComponent<PauseInMenu>());

			GameObject model = FootballerModel(ui);
			SetSerialized(cup, "ModelHome", MenuFootballer(ui, "ModelHome", 1, model));
			SetSerialized(cup, "ModelAway", MenuFootballer(ui, "ModelAway", 1, model));

			GameObject groups = Child(ui, "GroupsContainer");
			SetSerialized(cup, "GroupsContainer", groups);
			SetSerialized(cup, "Groupflags", Blanks<Renderer>(groups, "Flag", 4));
			SetSerialized(cup, "GroupWins", Blanks<TextMesh>(groups, "Wins", 4));
			SetSerialized(cup, "GroupLooses", Blanks<TextMesh>(groups, "Looses", 4));
			SetSerialized(cup, "GroupDraw", Blanks<TextMesh>(groups, "Draws", 4));
			SetSerialized(cup, "GroupPoints", Blanks<TextMesh>(groups, "Points", 4));

			GameObject bracket = Child(ui, "CupContainer");
			SetSerialized(cup, "CupContainer", bracket);
			SetSerialized(cup, "OctavosFlags", Blanks<RawImage>(bracket, "Octavos", 16));
			SetSerialized(cup, "CuartosFlags", Blanks<RawImage>(bracket, "Cuartos", 8));
			SetSerialized(cup, "SemifinalFlags", Blanks<RawImage>(bracket, "Semifinal", 4));
			SetSerialized(cup, "FinalFlags", Blanks<RawImage>(bracket, "Final", 2));
			cup.scoreText = Blanks<Text>(bracket, "Score", 32);

			SetSerialized(cup, "acceptInfoButtons", Blanks<GameObject>(ui, "AcceptInfo", 2));
			foreach (string clips in new[] { "isEliminatedClips", "WonTheLastMatchClips", "youWinClips" })
			{
				SetSerialized(cup, clips, new[] { AudioClip.Create(clips + "0", 44100, 1, 44100, false), AudioClip.Create(clips + "1", 44100, 1, 44100, false) });
			}

			// Leaving asks first: the confirmation hides the cup while open, Accept calls Leave.
			menumessage leave = new GameObject("Leave Confirm").AddComponent<menumessage>();
			leave.controllersMan = controllers;
			leave.Menus = new[] { ui };
			leave.Cancel = Fill(Child(leave.gameObject, "Cancel").AddComponent<buttonMenu>());
			leave.Accept = Fill(Child(leave.gameObject, "Accept").AddComponent<buttonMenu>());
			leave.Accept.ButtonAction.AddPersistentListener(cup, "Leave");
			leave.gameObject.SetActive(false);
			SetSerialized(cup, "leaveConfirm", leave);
			Fill(cup);
			GetSerialized<CanvasGroup>(cup, "WinContainer").gameObject.SetActive(false);
		}
	}
}
