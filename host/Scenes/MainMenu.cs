// "Main Menu": the menu camera, the tabs of the modes, the user's stats, the options and the controllers.
// Each mode's part of the menu is built by its own file (MainMenu.<Mode>.cs) from the context below.
// The menu's root is built inactive and turned on at the end, so every part's Awake runs on the
// finished scene, as when Unity loads it.
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>
		/// What the menu's parts share: the root, the canvas, the tab containers by game mode, the
		/// controllers manager, the tab bar and the menu camera, the countries (tag
		/// "CountriesManager") and the locker data that tabSelect and MenuTempMan read.
		/// </summary>
		public class MenuContext
		{
			public GameObject Root;
			public GameObject Canvas;
			public GameObject[] Containers;
			public controllersManager Controllers;
			public tabSelect Tabs;
			public Camera Camera;
			public countriesMenuManager Countries;
			public LockerDataContainer LockerData;
		}

		static partial void QuickMatchSection(MenuContext menu);
		static partial void WorldCupSection(MenuContext menu);
		static partial void RankingSection(MenuContext menu);
		static partial void LockerSection(MenuContext menu);
		static partial void OnlineSection(MenuContext menu);

		/// <summary>
		/// The tabs of the menu, in tabSelect's order (the matchData.GameMode values up to Online).
		/// </summary>
		public static readonly string[] MenuTabs = { "QuickMatch", "IntCup", "WRanking", "Locker", "Online" };

		static partial void MainMenu()
		{
			MenuContext menu = new MenuContext();
			GameObject camera = Camera();
			menu.Camera = camera.GetComponent<Camera>();
			camera.AddComponent<DOTweenPath>().autoPlay = false;
			camera.AddComponent<OLDTVFilter3>();
			camera.AddComponent<postVHSPro>();
			camera.AddComponent<postVHSPro>();

			menu.Root = new GameObject("Menu");
			menu.Root.SetActive(false);
			// First under the root, as a script execution order would: the language and the
			// countries are ready before the other parts wake.
			Child(menu.Root, "Language Loader").AddComponent<languageLoader>();
			GameObject countries = Child(menu.Root, "Countries");
			countries.tag = "CountriesManager";
			menu.Countries = countries.AddComponent<countriesMenuManager>();
			menu.Countries.defaultCountryHome = Resources.Load<ScriptableCountry>("Countries/Country 0");
			menu.Countries.defaultCountryAway = Resources.Load<ScriptableCountry>("Countries/Country 1");
			menu.Canvas = Child(menu.Root, "Canvas");
			menu.Canvas.AddComponent<Canvas>();

			DOTweenPath tweenPath = Child(menu.Root, "Path").AddComponent<DOTweenPath>();
			tweenPath.autoPlay = false;
			tweenPath.wps = new List<Vector3> { Vector3.zero, new Vector3(20, 0, 0), new Vector3(40, 0, 0) };
			menu.Root.AddComponent<MainMenuManager>();

			Fill(Child(menu.Canvas, "User Stats").AddComponent<userStats>());

			menu.LockerData = Child(menu.Root, "Locker Data").AddComponent<LockerDataContainer>();
			menu.LockerData.countriesMan = menu.Countries;
			menu.LockerData.typesLenght = new[] { 4, 4, 4, 4, 4 };

			menu.Controllers = Child(menu.Root, "Controllers").AddComponent<controllersManager>();
			menu.Controllers.inGame = false;
			menu.Controllers.disconnectedWarning = Child(menu.Canvas, "Disconnected Warning");
			menu.Controllers.disconnectedWarning.SetActive(false);
			menu.Controllers.disconnectedWarningSwitch = Child(menu.Canvas, "Disconnected Warning Switch");
			menu.Controllers.disconnectedWarningSwitch.SetActive(false);

			// The 3D set behind the menu, shown when the intro video ends.
			GameObject scenery = Child(menu.Root, "Scenery");
			menuColor colors = Child(scenery, "Menu Color").AddComponent<menuColor>();
			MenuField(colors, "Pared", Painted(Child(scenery, "Pared").AddComponent<MeshRenderer>()));
			MenuField(colors, "Piso", Painted(Child(scenery, "Piso").AddComponent<MeshRenderer>()));
			MenuField(colors, "Buttons", new MeshRenderer[0]);

			// The tab bar, with one container and one camera position per tab.
			GameObject tabBar = Child(menu.Canvas, "TabSelect");
			menu.Containers = new GameObject[MenuTabs.Length];
			Transform[] cameraPositions = new Transform[MenuTabs.Length];
			for (int i = 0; i < MenuTabs.Length; i++)
			{
				menu.Containers[i] = Child(menu.Canvas, MenuTabs[i]);
				cameraPositions[i] = Child(menu.Root, "Camera " + MenuTabs[i]).transform;
				cameraPositions[i].position = new Vector3(i * 30f, 5f, -10f);
			}
			menu.Tabs = tabBar.AddComponent<tabSelect>();
			MenuField(menu.Tabs, "containers", menu.Containers);
			MenuField(menu.Tabs, "cameraPositions", cameraPositions);
			MenuField(menu.Tabs, "tabs", Blanks<buttonMenu>(tabBar, "Tab", MenuTabs.Length));
			buttonMenu exitButton = Fill(Child(menu.Canvas, "Exit Button").AddComponent<buttonMenu>());
			exitButton.state = button_state.active;
			MenuField(menu.Tabs, "exitButton", exitButton);
			MenuField(menu.Tabs, "controllersMan", menu.Controllers);
			MenuField(menu.Tabs, "cam", menu.Camera);
			MenuField(menu.Tabs, "backgroundColorChanger", colors);
			MenuField(menu.Tabs, "lockerData", menu.LockerData);
			GameObject scroll = Child(menu.Containers[(int) matchData.GameMode.wRanking], "Rankings Scroll");
			scroll.SetActive(false);
			MenuField(menu.Tabs, "RankingsScroll", scroll.AddComponent<CanvasGroup>());

			// The intro video; the scenery waits for its end.
			MenuTempMan intro = Child(menu.Root, "MenuTempMan").AddComponent<MenuTempMan>();
			MenuField(intro, "countryName", Child(menu.Canvas, "Country Name").AddComponent<Text>());
			MenuField(intro, "countryFlag", Child(menu.Canvas, "Country Flag").AddComponent<RawImage>());
			VideoPlayer video = Child(menu.Root, "Video Purple").AddComponent<VideoPlayer>();
			video.clip = new VideoClip { name = "purple" };
			MenuField(intro, "videoPurple", video);
			MenuField(intro, "objectsToLoad", new[] { scenery });
			MenuField(intro, "banderas", new[] { Painted(Child(scenery, "Bandera").AddComponent<SkinnedMeshRenderer>()) });
			MenuField(intro, "lockerData", menu.LockerData);

			Options(menu, tabBar);

			buttonschanger icons = Child(menu.Canvas, "Buttons Changer").AddComponent<buttonschanger>();
			icons.xboxButtons = Blanks<GameObject>(icons.gameObject, "Xbox", 1);
			icons.psxButtons = Blanks<GameObject>(icons.gameObject, "Psx", 1);
			icons.switchButtons = Blanks<GameObject>(icons.gameObject, "Switch", 1);
			icons.keyboardButtons = Blanks<GameObject>(icons.gameObject, "Keyboard", 1);

			QuickMatchSection(menu);
			WorldCupSection(menu);
			RankingSection(menu);
			LockerSection(menu);
			OnlineSection(menu);

			WRankingMenu ranking = menu.Root.GetComponentInChildren<WRankingMenu>(true);
			if (ranking == null)
			{
				// No ranking part built: an idle one, only for the flag tabSelect reads.
				GameObject idle = Child(menu.Root, "WRankingMenu");
				idle.SetActive(false);
				ranking = idle.AddComponent<WRankingMenu>();
			}
			MenuField(menu.Tabs, "rankingMenu", ranking);

			menu.Root.SetActive(true);
		}

		/// <summary>
		/// The options panel (PauseInMenu): opened with Options, its rows hide the tab bar and the
		/// containers while it shows; closing plays its appear animation backwards, whose rewind
		/// hides it.
		/// </summary>
		static void Options(MenuContext menu, GameObject tabBar)
		{
			PauseInMenu options = Child(menu.Root, "Options").AddComponent<PauseInMenu>();
			GameObject panel = Child(menu.Canvas, "Pause Menu");
			panel.SetActive(false);
			options.PauseMenu = panel;
			DOTweenAnimation appear = panel.AddComponent<DOTweenAnimation>();
			appear.onRewind.AddPersistentListener(options, "onRewind");
			MenuField(options, "appearAnimation", appear);
			options.controlllers = menu.Controllers;
			options.Menus = menu.Containers;
			options.TabSelect = tabBar;
			options.Credits = Child(panel, "Credits");
			options.Credits.SetActive(false);
			options.CreditsAnimation = options.Credits.AddComponent<DOTweenAnimation>();
			options.CreditsAnimation.autoPlay = false;
			options.type1Texts = Blanks<GameObject>(panel, "Type1 Text", 1);
			options.type2Texts = Blanks<GameObject>(panel, "Type2 Text", 1);
			string[] rows = { "controllers", "duration", "language", "difficulty", "vhs", "powerups", "music", "sfx", "credits", "tutorial" };
			foreach (string row in rows)
			{
				GameObject line = Child(panel, row);
				MenuField(options, "section_" + row, Fill(line.AddComponent<buttonMenu>()));
				FieldInfo text = typeof(PauseInMenu).GetField((row == "powerups" ? "powerup" : row == "controllers" ? "controller" : row) + "_text");
				if (text != null)
				{
					text.SetValue(options, Child(line, "Value").AddComponent<Text>());
				}
			}
			foreach (string icon in new[] { "joyXbox", "joyPs4", "joySwitch", "keyboard" })
			{
				MenuField(options, icon, Child(panel, icon));
			}
		}

		static T Painted<T>(T renderer) where T : Renderer
		{
			renderer.material = new Material((Shader) null) { name = renderer.name };
			return renderer;
		}

		/// <summary>
		/// Sets an inspector field, public or [SerializeField], by its name.
		/// </summary>
		static void MenuField(object target, string name, object value)
		{
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
		}
	}
}
