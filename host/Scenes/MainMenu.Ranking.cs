// "Main Menu", the world ranking tab: WRankingMenu with its buttons, the continent and country views,
// the two footballers of the next match, the standings (a scroll view whose Content gets one
// rankingListObject row a country, from a prefab asset), the last winner panels and the two
// confirmations (the chosen country, and the reset of the season).
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	public static partial class Scenes
	{
		static partial void RankingSection(MenuContext menu)
		{
			GameObject container = menu.Containers[(int) matchData.GameMode.wRanking];
			GameObject root = Child(container, "WRankingMenu");
			WRankingMenu ranking = root.AddComponent<WRankingMenu>();
			SetSerialized(ranking, "countriesMan", menu.Countries);
			SetSerialized(ranking, "controllersMan", menu.Controllers);
			SetSerialized(ranking, "lockerData", menu.LockerData);
			SetSerialized(ranking, "TabSelect", menu.Tabs);
			SetSerialized(ranking, "pauseManager", menu.Root.GetComponentInChildren<PauseInMenu>(true));
			SetSerialized(ranking, "buttonExit", GetSerialized<buttonMenu>(menu.Tabs, "exitButton"));
			SetSerialized(ranking, "animManager", MenuAnimations(root));
			ContinentViews(ranking, root);

			GameObject model = FootballerModel(root);
			SetSerialized(ranking, "playerModel", MenuFootballer(root, "Player1", 1, model).gameObject);
			SetSerialized(ranking, "player2model", MenuFootballer(root, "Player2", 1, model).gameObject);
			GameObject pressStart = Child(root, "pressStartText");
			pressStart.SetActive(false);
			SetSerialized(ranking, "pressStartText", pressStart);
			GameObject nextMatch = Child(root, "NextMatch");
			nextMatch.SetActive(false);
			SetSerialized(ranking, "NextMatch", nextMatch);

			// The standings: viewport/Content holds the rows.
			ScrollRect scroll = Child(root, "Ranking Scroll View").AddComponent<ScrollRect>();
			scroll.viewport = Child(scroll.gameObject, "Viewport").AddComponent<RectTransform>();
			Child(scroll.viewport.gameObject, "Content").AddComponent<VerticalLayoutGroup>();
			ranking.RankingScrollView = scroll;
			ranking.focusScrollBarFactor = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(19f, 0f));
			Resources.RegisterPrefab("WRanking/RankingListObject", RankingRow);
			ranking.RankingListObjPrefab = Resources.Load<GameObject>("WRanking/RankingListObject");

			// The panels that code opens through a text's parent's parent.
			foreach (string panel in new[] { "LastWinnerWin", "LastWinnerLoose" })
			{
				GameObject frame = Child(Child(root, panel), "Frame");
				frame.transform.parent.gameObject.SetActive(false);
				SetSerialized(ranking, panel + "Text", Child(frame, "Text").AddComponent<Text>());
			}
			menumessage confirmCountry = RankingConfirm(menu, "Confirm Country", ranking, "selectCountry");
			SetSerialized(ranking, "ConfirmCountry", Child(Child(confirmCountry.gameObject, "Frame"), "Country").AddComponent<Text>());
			SetSerialized(ranking, "ConfirmReset", RankingConfirm(menu, "Confirm Reset", ranking, "ResetRankings").gameObject);
			Fill(ranking);

			// The buttons' OnClick, as the inspector wires them.
			GetSerialized<buttonMenu>(ranking, "buttonPlayer1").ButtonAction.AddPersistentListener(ranking, "button1Action");
			GetSerialized<buttonMenu>(ranking, "buttonCups").ButtonAction.AddPersistentListener(ranking, "button2Action");
		}

		/// <summary>
		/// A confirmation beside the ranking menu: it hides the menu and the tab bar while open, and
		/// Accept calls action on the menu.
		/// </summary>
		static menumessage RankingConfirm(MenuContext menu, string name, WRankingMenu ranking, string action)
		{
			menumessage confirm = Child(menu.Canvas, name).AddComponent<menumessage>();
			confirm.controllersMan = menu.Controllers;
			confirm.Menus = new[] { ranking.gameObject };
			confirm.TabSelect = menu.Tabs.gameObject;
			confirm.Cancel = Fill(Child(confirm.gameObject, "Cancel").AddComponent<buttonMenu>());
			confirm.Accept = Fill(Child(confirm.gameObject, "Accept").AddComponent<buttonMenu>());
			confirm.Accept.ButtonAction.AddPersistentListener(ranking, action);
			confirm.gameObject.SetActive(false);
			return confirm;
		}

		static GameObject RankingRow()
		{
			GameObject row = new GameObject("RankingListObject");
			rankingListObject item = row.AddComponent<rankingListObject>();
			Fill(item);
			item.highlight.SetActive(false);
			return row;
		}
	}
}
