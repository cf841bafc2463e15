// "Main Menu", the locker tab: lockerMenu with its category buttons, the item strip, the previews
// (a menu footballer and a ball, held as prefab assets), the buy confirmation and the
// menu's LockerDataContainer, which reads the saved locker by this menu's item counts.
using System.Linq;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		// Items per category as the inspector lists them; price of item i is (i + 1) * 300 coins.
		const int LockerSnickers = 6, LockerBalls = 6, LockerCheers = 6, LockerAccessories = 15;
		// The countries whose kits the locker sells, in the order of LockerDataContainer.CheckJersey
		// (home kit then away kit; country 7 has one).
		static readonly int[] LockerJerseyCountries = { 0, 2, 5, 12, 13, 38, 36, 17, 19, 20, 23, 24, 6, 7, 9, 14, 25, 31 };

		static partial void LockerSection(MenuContext menu)
		{
			GameObject container = menu.Containers[(int) matchData.GameMode.locker];
			GameObject root = Child(container, "Locker");
			lockerMenu locker = root.AddComponent<lockerMenu>();
			locker.controllersMan = menu.Controllers;
			locker.userStatsProfile = menu.Canvas.GetComponentInChildren<userStats>(true);

			locker.PrincipalContainer = Child(root, "Principal");
			buttonMenu[] buttons = Blanks<buttonMenu>(locker.PrincipalContainer, "Button", 6);
			foreach (buttonMenu button in buttons)
			{
				button.state = button_state.active;
			}
			locker.JerseysButton = buttons[0];
			locker.SnickersButton = buttons[1];
			locker.BallsButton = buttons[2];
			locker.CheersButton = buttons[3];
			locker.AccessoriesButton = buttons[4];
			locker.GetSomeButton = buttons[5];
			// The menu's one exit button, which every tab shares.
			locker.ExitButton = GetSerialized<buttonMenu>(menu.Tabs, "exitButton");

			ScriptableCountry[] all = Resources.LoadAll<ScriptableCountry>("Countries").OrderBy(c => c.ID).ToArray();
			locker.countries = LockerJerseyCountries.SelectMany(id => Enumerable.Repeat(all[id], id == 7 ? 1 : 2)).ToArray();
			LockerCategory(locker.countries.Length, "Jersey", out locker.JerseysTexts, out locker.JerseysPrices, out locker.JerseysImages);
			LockerCategory(LockerSnickers, "Sneaker", out locker.SnickersTexts, out locker.SnickersPrices, out locker.SnickersImages);
			LockerCategory(LockerBalls, "Ball", out locker.BallsTexts, out locker.BallsPrices, out locker.BallsImages);
			LockerCategory(LockerCheers, "Cheer", out locker.CheersTexts, out locker.CheersPrices, out locker.CheersImages);
			LockerCategory(LockerAccessories, "Accessory", out locker.AccessoriesTexts, out locker.AccessoriesPrices, out locker.AccessoriesImages);
			locker.CheerAnimation = Enumerable.Range(0, LockerCheers + 1).Select(i => "Cheer " + i).ToArray();
			locker.AccessoryAnimation = Enumerable.Range(0, LockerAccessories + 1).Select(i => "Pose " + i).ToArray();

			// The strip: five item slots, and five preview holders and masks per category.
			locker.itemsContainers = Blanks<lockerItem>(root, "Item", 5);
			foreach (lockerItem item in locker.itemsContainers)
			{
				item.gameObject.AddComponent<buttonMenu>().state = button_state.active;
				foreach (TextMesh text in new[] { item.texto, item.precio, item.equipadoTexto })
				{
					text.font = new Font { name = "Menu" };
					text.gameObject.AddComponent<MeshRenderer>();
				}
				item.gameObject.SetActive(false);
			}
			locker.playersContainersJerseys = Blanks<GameObject>(root, "Jerseys", 5);
			locker.playersContainersSnickers = Blanks<GameObject>(root, "Snickers", 5);
			locker.playersContainersCheers = Blanks<GameObject>(root, "Cheers", 5);
			locker.playersContainersAccesories = Blanks<GameObject>(root, "Accessories", 5);
			locker.ballContainers = Blanks<GameObject>(root, "Balls", 5);
			locker.jerseysMasks = Blanks<GameObject>(root, "JerseysMask", 5);
			locker.snickersMasks = Blanks<GameObject>(root, "SnickersMask", 5);
			locker.cheersMasks = Blanks<GameObject>(root, "CheersMask", 5);
			locker.accessoriesMasks = Blanks<GameObject>(root, "AccessoriesMask", 5);

			// The previews of the main screen: instances of the same prefabs the strip instantiates.
			Resources.RegisterPrefab("Locker/Player", LockerPlayer);
			Resources.RegisterPrefab("Locker/Ball", LockerBall);
			locker.playerPrefab = Resources.Load<GameObject>("Locker/Player");
			locker.ballPrefab = Resources.Load<GameObject>("Locker/Ball");
			locker.playerJerseysPpal = Object.Instantiate(locker.playerPrefab, root.transform);
			locker.playerSnickersPpal = Object.Instantiate(locker.playerPrefab, root.transform);
			locker.playerCheersPpal = Object.Instantiate(locker.playerPrefab, root.transform);
			locker.playerAccessoriesPpal = Object.Instantiate(locker.playerPrefab, root.transform);
			locker.ballPpal = Object.Instantiate(locker.ballPrefab, root.transform);

			// The buy confirmation hides the locker while it is open; Accept calls lockerMenu.Buy.
			menumessage confirm = Child(container, "Buy Confirmation").AddComponent<menumessage>();
			confirm.controllersMan = menu.Controllers;
			confirm.Menus = new[] { root };
			confirm.Cancel = Child(confirm.gameObject, "Cancel").AddComponent<buttonMenu>();
			confirm.Accept = Child(confirm.gameObject, "Accept").AddComponent<buttonMenu>();
			confirm.Accept.ButtonAction.AddPersistentListener(locker, "Buy");
			confirm.gameObject.SetActive(false);
			locker.buyConfirmation = confirm;

			// The menu's LockerDataContainer sizes the saved locker by this menu's item counts.
			menu.LockerData.lockerMenu = locker;
			locker.lockerDataContainer = menu.LockerData;
			Fill(locker);
		}

		static void LockerCategory(int count, string name, out string[] texts, out string[] prices, out Texture[] images)
		{
			texts = Enumerable.Range(0, count).Select(i => name + " " + (i + 1)).ToArray();
			prices = Enumerable.Range(0, count).Select(i => ((i + 1) * 300).ToString()).ToArray();
			images = FootballerTextures(name, count);
		}

		// The menu footballer (Formaciones.cs's) as the locker's prefab, with the body and pose it needs.
		static GameObject LockerPlayer()
		{
			GameObject player = MenuFootballer(null, "Player", 0, null).gameObject;
			player.GetComponent<InstantiateTPose>().TPose = FootballerModel(player);
			player.AddComponent<Rigidbody>();
			player.AddComponent<forceAnimation>().animation = "Idle";
			return player;
		}

		static GameObject LockerBall()
		{
			GameObject ball = new GameObject("Ball");
			GameObject mesh = Child(ball, "Mesh");
			mesh.AddComponent<MeshRenderer>();
			MenuField(mesh.AddComponent<ballTextureLoader>(), "ballTextures", FootballerTextures("Ball", LockerBalls + 1));
			return ball;
		}
	}
}
