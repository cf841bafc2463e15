// "Main Menu", the online tab: OnlineMenu with its three buttons, the continent maps and locations,
// each continent's container with one child per country (in countriesUtilities' order), the flag and
// the footballer that shows the chosen country's kit and celebrates it.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		static partial void OnlineSection(MenuContext menu)
		{
			GameObject root = Child(menu.Containers[(int) matchData.GameMode.Online], "OnlineMenu");
			OnlineMenu online = root.AddComponent<OnlineMenu>();
			online.controllersMan = menu.Controllers;
			online.countriesMan = menu.Countries;
			SetSerialized(online, "lockerData", menu.LockerData);
			SetSerialized(online, "animMan", MenuAnimations(root));
			// The players container is itself the footballer that celebrates the chosen country.
			SetSerialized(online, "playersContainer", MenuFootballer(root, "Players", 1, FootballerModel(root)).gameObject);

			countriesUtilities.initializeCountries();
			Dictionary<int, int> perContinent = new Dictionary<int, int>();
			foreach (Vector2 key in countriesUtilities.countriesMatrixToInt.Keys)
			{
				perContinent[(int) key.x] = perContinent.ContainsKey((int) key.x) ? perContinent[(int) key.x] + 1 : 1;
			}
			foreach (countriesUtilities.continent continent in System.Enum.GetValues(typeof(countriesUtilities.continent)))
			{
				GameObject countries = Child(root, continent + "Container");
				Blanks<GameObject>(countries, "Country", perContinent[(int) continent]);
				SetSerialized(online, continent + "Container", countries);
			}
			online.continentsLocations = Blanks<GameObject>(root, "Location", 5);
			Fill(online);
		}
	}
}
