// "Main Menu": the menu camera, the tabs of the modes, the user's stats and the controllers.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		static partial void MainMenu()
		{
			Camera();

			GameObject menu = new GameObject("Menu");
			DG.Tweening.DOTweenPath tweenPath = Child(menu, "Path").AddComponent<DG.Tweening.DOTweenPath>();
			tweenPath.autoPlay = false;
			tweenPath.wps = new List<Vector3> { Vector3.zero, new Vector3(20, 0, 0), new Vector3(40, 0, 0) };
			menu.AddComponent<MainMenuManager>();

			Fill(new GameObject("User Stats").AddComponent<userStats>());
		}
	}
}
