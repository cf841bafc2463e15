// "Main Menu": the menu camera, the tabs of the modes, the user's stats and the controllers.
// Each mode's part of the menu is built by its own file (MainMenu.<Mode>.cs) from the context below.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>
		/// What the menu's parts share: the root, the canvas, the tab containers by game mode, the
		/// controllers manager, the tab bar and the menu camera.
		/// </summary>
		public class MenuContext
		{
			public GameObject Root;
			public GameObject Canvas;
			public GameObject[] Containers;
			public controllersManager Controllers;
			public tabSelect Tabs;
			public Camera Camera;
		}

		static partial void QuickMatchSection(MenuContext menu);
		static partial void WorldCupSection(MenuContext menu);
		static partial void RankingSection(MenuContext menu);
		static partial void LockerSection(MenuContext menu);
		static partial void OnlineSection(MenuContext menu);

		static partial void MainMenu()
		{
			MenuContext menu = new MenuContext();
			menu.Camera = Camera().GetComponent<Camera>();
			menu.Root = new GameObject("Menu");
			menu.Canvas = Child(menu.Root, "Canvas");

			DG.Tweening.DOTweenPath tweenPath = Child(menu.Root, "Path").AddComponent<DG.Tweening.DOTweenPath>();
			tweenPath.autoPlay = false;
			tweenPath.wps = new List<Vector3> { Vector3.zero, new Vector3(20, 0, 0), new Vector3(40, 0, 0) };
			menu.Root.AddComponent<MainMenuManager>();

			Fill(new GameObject("User Stats").AddComponent<userStats>());

			QuickMatchSection(menu);
			WorldCupSection(menu);
			RankingSection(menu);
			LockerSection(menu);
			OnlineSection(menu);
		}
	}
}
