// "playerSelect": the pads are moved to a side (playerSelectMenu), then formationsANDplayerslct slides
// the camera to one formation picker (one team with players) or two pickers side by side
// (formacionesPlayerSelect starts the match when both are ready).
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>
		/// One controllersManager is created here and handed to the side select, the flow and the
		/// two-player picker, so all three share it.
		/// </summary>
		static partial void PlayerSelect()
		{
			GameObject camera = Camera();
			GameObject root = new GameObject("PlayerSelect");
			controllersManager controllers = Child(root, "ControllersManager").AddComponent<controllersManager>();

			GameObject sides = Child(root, "SideSelect");
			playerSelectMenu sideSelect = sides.AddComponent<playerSelectMenu>();
			SetSerialized(sideSelect, "controllersMan", controllers);
			SetSerialized(sideSelect, "defaultHome", LoadCountry(2));
			SetSerialized(sideSelect, "defaultAway", LoadCountry(0));
			SetSerialized(sideSelect, "joysticks", Blanks<MeshRenderer>(sides, "joystick", 4));
			SetSerialized(sideSelect, "joysticksDisabled", Blanks<MeshRenderer>(sides, "joystickDisabled", 4));
			SetSerialized(sideSelect, "joystickEmpty", Blanks<MeshRenderer>(sides, "joystickEmpty", 4));
			SetSerialized(sideSelect, "joystickSide", Blanks<MeshRenderer>(sides, "joystickSide", 8));
			foreach (string texture in new[] { "xboxTexture", "ps4Texture", "keyTexture", "switchTexture" })
			{
				// Each texture set goes into the field that has the same name as its string, with
				// four textures per set.
				SetSerialized(sideSelect, texture, FootballerTextures(texture, 4));
			}
			string[] places = { "leftPosition", "centerPosition", "rightPosition" };
			// Builds three columns of four slots each: left, center and right.
			for (int side = 0; side < places.Length; side++)
			{
				GameObject[] slots = Blanks<GameObject>(sides, places[side], 4);
				for (int i = 0; i < slots.Length; i++)
				{
					// The x position is (side - 1) * 4, giving -4, 0 and 4 for the three columns,
					// and the y position is -i. For example, the fourth right-hand slot ends up at
					// (4, -3, 0).
					slots[i].transform.localPosition = new Vector3((side - 1) * 4f, -i, 0f);
				}
				SetSerialized(sideSelect, places[side], slots);
			}
			Fill(sideSelect);

			formationsANDplayerslct flow = root.AddComponent<formationsANDplayerslct>();
			flow.playerSelectMan = sideSelect;
			flow.controllersMan = controllers;
			flow.MainCamera = camera.GetComponent<Camera>();
			// The single picker uses the false flag and index 0. The two side-by-side pickers
			// below use the true flag with indices 0 and 1.
			flow.formacionesP1 = FormationPicker(root, "FormacionesP1", controllers, false, 0);
			flow.formacionesBothPlayersP1 = FormationPicker(root, "FormacionesBothP1", controllers, true, 0);
			flow.formacionesBothPlayersP2 = FormationPicker(root, "FormacionesBothP2", controllers, true, 1);
			flow.canvasFormacionesP1 = Child(root, "CanvasFormacionesP1").AddComponent<CanvasGroup>();
			flow.canvasFormacionesBoth = Child(root, "CanvasFormacionesBoth").AddComponent<CanvasGroup>();
			flow.formacionesBothPlayersMain = Child(root, "FormacionesBoth").AddComponent<formacionesPlayerSelect>();
			SetSerialized(flow.formacionesBothPlayersMain, "controllersMan", controllers);
			// The two-player picker is given the same two pickers as the flow, as p1 and p2.
			SetSerialized(flow.formacionesBothPlayersMain, "p1", flow.formacionesBothPlayersP1);
			SetSerialized(flow.formacionesBothPlayersMain, "p2", flow.formacionesBothPlayersP2);
			Fill(flow);
			// These position objects are not assigned anywhere above, and they are only read after
			// Fill(flow) has run. The single picker is placed at x = 30 and the pair at x = 60.
			flow.formacionesP1Position.transform.position = new Vector3(30f, 0f, 0f);
			flow.formacionesBothPosition.transform.position = new Vector3(60f, 0f, 0f);
		}
	}
}
