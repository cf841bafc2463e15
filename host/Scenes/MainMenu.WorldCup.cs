// "Main Menu", the international cup tab: WorldCupMenu with its buttons, the continent and country
// views (one child per country, in countriesUtilities' order), the squad footballer that shows the
// chosen kit and the press-start prompt.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		static partial void WorldCupSection(MenuContext menu)
		{
			GameObject root = Child(menu.Containers[(int) matchData.GameMode.intCup], "WorldCupMenu");
			WorldCupMenu cup = root.AddComponent<WorldCupMenu>();
			SetSerialized(cup, "countriesMan", menu.Countries);
			SetSerialized(cup, "controllersMan", menu.Controllers);
			SetSerialized(cup, "lockerData", menu.LockerData);
			SetSerialized(cup, "buttonExit", GetSerialized<buttonMenu>(menu.Tabs, "exitButton"));
			SetSerialized(cup, "AnimManager", MenuAnimations(root));
			ContinentViews(cup, root);

			GameObject players = Child(root, "Players");
			MenuFootballer(players, "Player", 1, FootballerModel(root));
			SetSerialized(cup, "playersContainer", players);
			GameObject pressStart = Child(root, "pressStartText");
			pressStart.SetActive(false);
			SetSerialized(cup, "pressStartText", pressStart);
			Fill(cup);

			// The buttons' OnClick, as the inspector wires them.
			GetSerialized<buttonMenu>(cup, "buttonPlayer1").ButtonAction.AddPersistentListener(cup, "button1Action");
			GetSerialized<buttonMenu>(cup, "buttonCups").ButtonAction.AddPersistentListener(cup, "button2Action");
		}

		static AnimationsInMenu MenuAnimations(GameObject parent)
		{
			AnimationsInMenu animations = Child(parent, "Animations").AddComponent<AnimationsInMenu>();
			SetSerialized(animations, "animations", new[] { "Celebration" });
			return animations;
		}

		/// <summary>
		/// The world map, the five continent maps and locations, and each continent's container with
		/// one child per country, as WorldCupMenu and WRankingMenu name them.
		/// </summary>
		static void ContinentViews(MonoBehaviour owner, GameObject root)
		{
			countriesUtilities.initializeCountries();
			Dictionary<int, int> perContinent = new Dictionary<int, int>();
			foreach (Vector2 key in countriesUtilities.countriesMatrixToInt.Keys)
			{
				perContinent[(int) key.x] = perContinent.ContainsKey((int) key.x) ? perContinent[(int) key.x] + 1 : 1;
			}
			foreach (countriesUtilities.continent continent in System.Enum.GetValues(typeof(countriesUtilities.continent)))
			{
				GameObject countries = Child(root, continent + "ContainerP1");
				Blanks<GameObject>(countries, "Country", perContinent[(int) continent]);
				SetSerialized(owner, continent + "ContainerP1", countries);
			}
			SetSerialized(owner, "continentsLocationsP1", Blanks<GameObject>(root, "LocationP1", 5));
		}
	}
}
