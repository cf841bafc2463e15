// The prefabs that the match loads: the players', goalkeepers' and referee's state sets, the four
// formations, the outfield player and the goalkeeper with their model (the colliders, areas and
// bones that GamePlayer.Init looks up), the referee, the power-up effects and the end-of-match
// pop-ups (end screen, coins, penalties confirmation).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		public const string PlayerPrefab = "Match/Player";
		public const string GoalkeeperPrefab = "Match/Goalkeeper";
		public const string RefereePrefab = "Match/Referee";
		public const string EndScreenPrefab = "Match/EndScreen";
		public const string CoinsPrefab = "Match/Coins";
		public const string PenaltiesConfirmPrefab = "Match/PenaltiesConfirm";

		static partial void MatchPrefabs()
		{
			Resources.RegisterPrefab("PlayerStates/PlayerStates", () => States("PlayerStates", typeof(GamePlayerState), false));
			Resources.RegisterPrefab("PlayerStates/GoalKeeperStates", () => States("GoalKeeperStates", typeof(GamePlayerState), false));
			Resources.RegisterPrefab("PlayerStates/NetworkPlayerStates", () => States("NetworkPlayerStates", typeof(GamePlayerState), true));
			Resources.RegisterPrefab("PlayerStates/RefereeStates", () => States("RefereeStates", typeof(RefereeState), true));
			for (int i = 0; i < 4; i++)
			{
				int formation = i;
				Resources.RegisterPrefab("Formation/formation" + i, () => Formation(formation));
			}
			Resources.RegisterPrefab("PowerUpFxs/playerTrail1", () => Effect("playerTrail1", true));
			Resources.RegisterPrefab("PowerUpFxs/super_tackle_fx", () => Effect("super_tackle_fx", false));
			Resources.RegisterPrefab("PowerUpFxs/super_shoot_fx", () => Effect("super_shoot_fx", false));
			Resources.RegisterPrefab("Match/PlayerModel", PlayerModel);
			Resources.RegisterPrefab(PlayerPrefab, () => Player("Player"));
			Resources.RegisterPrefab(GoalkeeperPrefab, () => Player("Goalkeeper"));
			Resources.RegisterPrefab(RefereePrefab, Referee);
			Resources.RegisterPrefab(EndScreenPrefab, EndScreen);
			Resources.RegisterPrefab(CoinsPrefab, Coins);
			Resources.RegisterPrefab(PenaltiesConfirmPrefab, PenaltiesConfirm);
		}

		/// <summary>
		/// One object holding every state of the family (each type once, in name order, so that every
		/// copy numbers them alike); the network family adds the network states.
		/// </summary>
		static GameObject States(string name, Type family, bool network)
		{
			GameObject root = new GameObject(name);
			foreach (Type type in family.Assembly.GetTypes().Where(t => family.IsAssignableFrom(t) && !t.IsAbstract && (network || !t.Name.StartsWith("GamePlayerNetworkState"))).OrderBy(t => t.Name, StringComparer.Ordinal))
			{
				Tune(Inspector(Fill(root.AddComponent(type), 0)));
			}
			return root;
		}

		/// <summary>
		/// The kicks' strengths (ball speeds): passes 8 to 25, lobs 8 to 20, shots 25 to 40 lifted at
		/// 3 to 6 m/s (so that a shot reaches the goal in the air: a fast ball that lands short is
		/// braked by half), goalkeeper clearances 20 to 30.
		/// </summary>
		static Component Tune(Component component)
		{
			GamePlayerState_Kicking kick = component as GamePlayerState_Kicking;
			if (kick != null)
			{
				kick.minStrength = kick is GamePlayerState_GoalKeeperClear ? 20f : 8f;
				kick.maxStrength = kick is GamePlayerState_Lobbing ? 20f : (kick is GamePlayerState_GoalKeeperClear ? 30f : 25f);
			}
			GamePlayerState_Shooting shot = component as GamePlayerState_Shooting;
			if (shot != null)
			{
				shot.strRange = Enumerable.Repeat(new Vector2(25f, 40f), 4).ToArray();
				shot.curve = Enumerable.Range(0, 4).Select(i => new AnimationCurve(new Keyframe(0f, 3f), new Keyframe(1f, 6f))).ToArray();
			}
			return component;
		}

		/// <summary>
		/// The inspector values a state or manager would hold that the code indexes: animation name
		/// lists get one name, the tuning arrays one value each.
		/// </summary>
		static Component Inspector(Component component)
		{
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Array value = field.GetValue(component) as Array;
				if (value == null || value.Length > 0)
				{
					continue;
				}
				if (field.FieldType == typeof(string[]))
				{
					field.SetValue(component, new[] { "Walk", "Jog Forward", "Run", "Sprint" });
				}
				else if (field.FieldType == typeof(float[]))
				{
					field.SetValue(component, new[] { 1f, 1f, 1f, 1f });
				}
				else if (field.FieldType == typeof(Vector2[]))
				{
					field.SetValue(component, new[] { new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f) });
				}
				else if (field.FieldType == typeof(AnimationCurve[]))
				{
					field.SetValue(component, Enumerable.Range(0, 4).Select(i => new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f))).ToArray());
				}
			}
			return component;
		}

		/// <summary>
		/// Formation n: seven spots for the home side (x below 0, the keeper first), each with its
		/// attack and defence spots; 3, 4, 3 or 2 defenders as CreateNewPlayer counts them. Formation
		/// 0's three others stand one behind two, formation 2's two behind one.
		/// </summary>
		static GameObject Formation(int n)
		{
			int defenders = n == 1 ? 4 : (n == 3 ? 2 : 3);
			GameObject root = new GameObject("formation" + n);
			Spot(root, 0, new Vector3(-64f, 0f, 0f));
			for (int i = 1; i < 7; i++)
			{
				bool defender = i <= defenders;
				int line = defender ? defenders : 6 - defenders;
				int place = defender ? i - 1 : i - defenders - 1;
				float z = (place - (line - 1) * 0.5f) * (60f / line);
				float x = n == 2 ? -24f + (place % 2) * 16f : -12f - (place % 2) * 8f;
				Spot(root, i, new Vector3(defender ? -40f : x, 0f, z));
			}
			return root;
		}

		static void Spot(GameObject formation, int index, Vector3 position)
		{
			GameObject spot = Child(formation, "player" + index);
			spot.transform.localPosition = position;
			Child(spot, "atk").transform.localPosition = new Vector3(25f, 0f, 0f);
			Child(spot, "def").transform.localPosition = new Vector3(-8f, 0f, 0f);
		}

		static GameObject Effect(string name, bool trail)
		{
			GameObject root = new GameObject(name);
			if (trail)
			{
				root.AddComponent<TrailRenderer>();
			}
			Child(root, "fxlines");
			return root;
		}

		/// <summary>
		/// The player's animator controller: the tags of the states the code waits for, the trigger
		/// that starts a shot, the stand-up that each fall ends in, and the idle state that a tagged
		/// state ends in.
		/// </summary>
		static RuntimeAnimatorController PlayerController()
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "PlayerController", exitState = "idle" };
			foreach (string state in new[] { "Shoot", "centra con derecha", "centra con izquierda", "Soccer Pass", "Pass", "Pass back", "Pass right", "Pass left", "Pass 0", "Pass back 0", "Pass right 0", "Pass left 0", "kick_01", "kick_01 0", "Strike Foward Jog (1)", "Strike Foward Jog (1) 0", "Throw In", "Clear With Hands" })
			{
				controller.tags[state] = "kick";
			}
			foreach (string state in new[] { "Dodge", "Dodge Air", "Dodge Air Run" })
			{
				controller.tags[state] = "dodge";
			}
			controller.tags["Soccer Tackle"] = "tackle";
			controller.tags["Small Tackle"] = "tackle";
			controller.tags["Release Ball"] = "release";
			foreach (string state in new[] { "ReceiveFeet", "ReceiveFeet2", "ReceiveChest", "ReceiveChestSpeed", "ReceiveHead", "ReceiveHeadSpeed", "ReceiveHandsDown", "ReceiveHandsMiddle", "ReceiveHandsUp" })
			{
				controller.tags[state] = "receive";
			}
			controller.triggers["ShootPush"] = "Shoot";
			controller.tags["Standing Up floor 1"] = "standup";
			controller.tags["Standing Up 2"] = "standup";
			controller.ends["Fall Flat 0"] = "Standing Up floor 1";
			controller.ends["Hit To The Legs"] = "Standing Up floor 1";
			controller.ends["Hit On Legs 0"] = "Standing Up 2";
			controller.ends["Kick To The Groin 0"] = "Standing Up 2";
			return controller;
		}

		/// <summary>
		/// The model (TPose) that GamePlayer.Init instantiates: the animator, the ball point, the
		/// reach areas (CollideDetect by body part), the tackle and damage colliders, the hand and
		/// the goalkeeper's blocking limbs.
		/// </summary>
		static GameObject PlayerModel()
		{
			GameObject model = new GameObject("Model");
			model.AddComponent<Animator>().runtimeAnimatorController = PlayerController();
			Child(model, "finalBall").transform.localPosition = new Vector3(0f, 0.11f, 0.7f);

			GameObject areas = Child(model, "Areas");
			Area(areas, "Feet", new Vector3(0f, 0.3f, 0.6f), new Vector3(1.6f, 0.6f, 1.6f));
			Area(areas, "Chest", new Vector3(0f, 1.3f, 0.4f), new Vector3(1.2f, 0.8f, 1f));
			Area(areas, "Head", new Vector3(0f, 2f, 0.3f), new Vector3(1f, 0.6f, 1f));
			Area(areas, "HandsMiddle", new Vector3(0f, 1.2f, 0.6f), new Vector3(2.4f, 1.6f, 1.2f));

			GameObject foot = Child(model, "Foot");
			foot.AddComponent<BoxCollider>().isTrigger = true;
			foot.AddComponent<DisableColliderOnDribbling>();

			foreach (string name in new[] { "TackleSlideCollider", "TackleCollider", "ReceiveDamage" })
			{
				GameObject part = Child(model, name);
				part.tag = name == "ReceiveDamage" ? "ReceiveDamage" : "Untagged";
				BoxCollider box = part.AddComponent<BoxCollider>();
				box.isTrigger = true;
				box.center = new Vector3(0f, 1f, name == "ReceiveDamage" ? 0f : 0.8f);
				box.size = new Vector3(1f, 2f, 1f);
				part.AddComponent<GamePlayerCollider>();
			}

			GameObject hips = Child(model, "mixamorig:Hips");
			GameObject leftUpLeg = Child(hips, "mixamorig:LeftUpLeg");
			GameObject rightUpLeg = Child(hips, "mixamorig:RightUpLeg");
			Child(leftUpLeg, "BlockLegsLeft");
			Child(rightUpLeg, "BlockLegsRight");
			Child(Child(leftUpLeg, "mixamorig:LeftLeg"), "BlockLegsLeft");
			Child(Child(rightUpLeg, "mixamorig:RightLeg"), "BlockLegsRight");
			GameObject spine2 = Child(Child(Child(hips, "mixamorig:Spine"), "mixamorig:Spine1"), "mixamorig:Spine2");
			GameObject leftForeArm = Child(Child(Child(spine2, "mixamorig:LeftShoulder"), "mixamorig:LeftArm"), "mixamorig:LeftForeArm");
			Child(Child(leftForeArm, "mixamorig:LeftHand"), "BlockingArmLeft");
			GameObject rightForeArm = Child(Child(Child(spine2, "mixamorig:RightShoulder"), "mixamorig:RightArm"), "mixamorig:RightForeArm");
			Child(rightForeArm, "BlockingArmRight");
			Child(Child(rightForeArm, "mixamorig:RightHand"), "colliderManoDer");
			return model;
		}

		static void Area(GameObject areas, string where, Vector3 center, Vector3 size)
		{
			GameObject area = Child(areas, where);
			BoxCollider box = area.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = center;
			box.size = size;
			area.AddComponent<CollideDetect>().Where = where;
		}

		/// <summary>
		/// The outfield player or the goalkeeper: body, controlled indicator, shooting bar, trail and
		/// tackle effect; the model and the states are added at run time.
		/// </summary>
		static GameObject Player(string name)
		{
			GameObject root = new GameObject(name);
			root.tag = "Player";
			Rigidbody body = root.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
			BoxCollider box = root.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 1f, 0f);
			box.size = new Vector3(0.8f, 2f, 0.8f);
			root.AddComponent<NetworkInfo>();
			GamePlayer player = root.AddComponent<GamePlayer>();
			root.AddComponent<GamePlayerCollider>().player = player;
			player.TPose = Resources.Load<GameObject>("Match/PlayerModel");
			player.speed = 8f;
			player.dribblingSpeed = 7f;
			player.runFactor = 1.3f;
			player.shootingBarBackground = Child(root, "shootingBarBackground");
			player.shootingBar = Child(player.shootingBarBackground, "shootingBar").transform;
			player.debugText = Child(root, "debugText").AddComponent<TextMesh>();

			GameObject indicator = Child(root, "PlayerControlledIndicator");
			Child(indicator, "pointer").AddComponent<SpriteRenderer>();
			Fill(indicator.AddComponent<PlayerControlledIndicator>()).colors = new[] { Color.red, Color.blue, Color.green, Color.white, Color.white };
			Child(root, "Trail").AddComponent<InstantiateTrail>();
			Child(root, "SuperTackle").AddComponent<InstantiateSuperTackleFx>();
			Child(root, "team color");
			return root;
		}

		static GameObject Referee()
		{
			GameObject root = new GameObject("Referee");
			Rigidbody body = root.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
			Referee referee = root.AddComponent<Referee>();
			referee.speed = 8f;
			GameObject model = Child(root, "Model");
			model.AddComponent<Animator>();
			Child(model, "Areas");
			referee.modelTransform = model.transform;
			return root;
		}

		static GameObject EndScreen()
		{
			GameObject root = new GameObject("EndScreen");
			FillPrefab(root.AddComponent<endGameUI>());
			return root;
		}

		static GameObject Coins()
		{
			GameObject root = new GameObject("Coins");
			FillPrefab(root.AddComponent<menumessage>());
			Child(Child(Child(root, "Canvas"), "Animate"), "moneditas").AddComponent<Animator>();
			return root;
		}

		static GameObject PenaltiesConfirm()
		{
			GameObject root = new GameObject("PenaltiesConfirm");
			FillPrefab(root.AddComponent<goToPenaltiesConfirm>());
			return root;
		}

		/// <summary>
		/// Fills a pop-up prefab's own references; those to the scene's managers stay empty, as a
		/// prefab cannot hold them (the code that instantiates it sets them).
		/// </summary>
		static void FillPrefab(Component component)
		{
			Type[] sceneParts = { typeof(controllersManager), typeof(pauseGame), typeof(SimpleGameManager), typeof(GameSoundManager), typeof(CameraManager), typeof(TutorialManager) };
			Fill(component, 0);
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				Component blank = field.GetValue(component) as Component;
				if (blank != null && sceneParts.Contains(field.FieldType))
				{
					UnityEngine.Object.DestroyImmediate(blank.gameObject);
					field.SetValue(component, null);
				}
			}
		}
	}
}
