// "Main Menu", the quick match tab: TeamSelectButtonsManager with the home and away buttons, the
// continent and country views of each side (one child per country, in countriesUtilities' order)
// and the two menu footballers that show the chosen kit.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		static partial void QuickMatchSection(MenuContext menu)
		{
			CountryArt();
			GameObject root = Child(menu.Containers[(int) matchData.GameMode.quickMatch], "Team Select");
			TeamSelectButtonsManager teams = root.AddComponent<TeamSelectButtonsManager>();
			SetSerialized(teams, "countriesMan", menu.Countries);
			SetSerialized(teams, "controllersMan", menu.Controllers);
			SetSerialized(teams, "lockerData", menu.LockerData);
			AnimationsInMenu animations = Child(root, "Animations").AddComponent<AnimationsInMenu>();
			SetSerialized(animations, "animations", new[] { "Celebration" });
			SetSerialized(teams, "AnimManager", animations);

			GameObject model = FootballerModel(root);
			SetSerialized(teams, "player1customizale", MenuFootballer(root, "Player1", 1, model).gameObject);
			SetSerialized(teams, "player2customizale", MenuFootballer(root, "Player2", 1, model).gameObject);

			// Each continent container holds its countries in the order countriesMenuManager indexes them.
			countriesUtilities.initializeCountries();
			Dictionary<int, int> perContinent = new Dictionary<int, int>();
			foreach (Vector2 key in countriesUtilities.countriesMatrixToInt.Keys)
			{
				perContinent[(int) key.x] = perContinent.ContainsKey((int) key.x) ? perContinent[(int) key.x] + 1 : 1;
			}
			foreach (string side in new[] { "P1", "P2" })
			{
				foreach (countriesUtilities.continent continent in System.Enum.GetValues(typeof(countriesUtilities.continent)))
				{
					GameObject countries = Child(root, continent + "Container" + side);
					Blanks<GameObject>(countries, "Country", perContinent[(int) continent]);
					SetSerialized(teams, continent + "Container" + side, countries);
				}
				SetSerialized(teams, "continentsLocations" + side, Blanks<GameObject>(root, "Location" + side, 5));
			}
			Fill(teams);

			// The buttons' OnClick, as the inspector wires them.
			GetSerialized<buttonMenu>(teams, "buttonPlayer1").ButtonAction.AddPersistentListener(teams, "button1Action");
			GetSerialized<buttonMenu>(teams, "buttonPlayer2").ButtonAction.AddPersistentListener(teams, "button2Action");
		}
	}
}
