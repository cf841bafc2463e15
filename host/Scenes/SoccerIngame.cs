// "Soccer Ingame": the match. The pitch (x from -70 to 70, touchlines at z = ±38, goals at x = ±70
// between z = ±4) with the triggers on the layers GameManagerState_PlayOn tests, the spots the
// manager finds by tag, the ball, the broadcast camera, and "Managers": SimpleGameManager with its
// states, the AI manager, the HUD, the fade, the pause menu and the match sounds. Match() is shared
// with "Soccer Tutorial" and "Soccer Ingame Online".
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>
		/// What a match scene's builder gives back to the scenes that share it.
		/// </summary>
		public class MatchContext
		{
			public GameObject Managers;
			public SimpleGameManager Game;
			public GameObject Canvas;
			public Ball Ball;
			public GameCamera1 Camera;
			public controllersManager Controllers;
			public pauseGame Pause;
			public GameObject Tutorial;
		}

		/// <summary>
		/// The names of the effects and voices that the match's sound manager plays (its fxSounds).
		/// </summary>
		const string MatchSoundNames = "ambiente,oleole,ambienteAbucheando,ambienteAtacando,ambienteMurmurando,alonePlayer,ball recover,ballbounce,catch,center,changeteamside,clear,coins,dtin,dtout,"
			+ "goal,goalPost,goalkeeperImpossible,goalkeeperPass,goalkeeperclear,goalkick,great,hattrick,hurryUpVoice,lateral,lobbing,match start,matchIncredible,mustWin,nearGoal,onlyOne,"
			+ "pase fuerte,pase medio,pase suave,pass,personajeCae,playerHeader1,playerHeader2,playerJump1,playerJump2,playerJumpTry,postSavedThem,powerUpDoubleGoal1,powerUpPowerBar1,"
			+ "powerUpSpeed1,powerUpTackle1,powerup,pushTry,relator2goal,relatorMatch,shoot,shoot high,shoot low,shoot mid,shootOnomatopeya2,tackle,tutorialJump1,tutorialJump2,tutorialMove1,"
			+ "tutorialMove2,tutorialPass1,tutorialPass2,tutorialRun1,tutorialRun2,tutorialShoot1,tutorialShoot2,tutorialSlideTackle,tutorialSpin1,tutorialSpin2,voice,voiceCenter,voiceCorner,"
			+ "voiceEndMatch,voiceExit,voiceFormations,voiceGoal,voiceGoalKick,voiceHalfTime,voiceHeader,voiceKickOff,voiceNearGoal,voicePause,voicePenaltyKick,voiceReplay,voiceSecondHalf,"
			+ "voiceShoot,voiceSuperBSave,voiceTackle,voiceThrowIn,voiceTimesUp,vs,weatherAfternoon,weatherNight,weatherRain,weatherSnow,weatherSunny,welcome,whistle,whistle2,whistle3,"
			+ "fast run,run,walk";

		/// <summary>
		/// The names that the code builds from a stem and a number: the score read out at the end
		/// (voice0 to voice9), the push, the post's line, the corner and the goal's commentary.
		/// </summary>
		static IEnumerable<string> NumberedSoundNames()
		{
			return Enumerable.Range(0, 10).Select(i => "voice" + i)
				.Concat(Enumerable.Range(1, 3).Select(i => "empuja" + i))
				.Concat(Enumerable.Range(1, 2).Select(i => "postSavedThem" + i))
				.Concat(Enumerable.Range(1, 4).Select(i => "voiceCorner" + i))
				.Concat(Enumerable.Range(1, 21).Select(i => "relator2goal" + i));
		}

		static partial void SoccerIngame()
		{
			CountryArt();
			Match(false);
		}

		/// <summary>
		/// Builds a whole match under a root named "Managers" (or parentName for the online
		/// scene's "Host" and "Guest"), its ball named ballName.
		/// </summary>
		public static MatchContext Match(bool tutorial, string parentName = "Managers", string ballName = "Ball")
		{
			MatchContext match = new MatchContext();
			match.Managers = new GameObject(parentName);
			match.Managers.tag = "Managers";
			GameObject manager = Child(match.Managers, "GameManager");
			match.Game = manager.AddComponent<SimpleGameManager>();
			match.Game.tutorial = tutorial;
			match.Game.customTime = false;
			match.Game.debugMode = false;
			match.Game.gamePlayerY = 0f;
			match.Game.homeDefault = Resources.Load<ScriptableCountry>("Countries/Country 0");
			match.Game.awayDefault = Resources.Load<ScriptableCountry>("Countries/Country 1");
			match.Game.stadium = Resources.Load<ScriptableStadium>("Stadiums/EstadioMediodia");
			match.Game.prefabPlayer = Resources.Load<GamePlayer>(PlayerPrefab);
			match.Game.prefabGoalie = Resources.Load<GamePlayer>(GoalkeeperPrefab);
			match.Game.prefabReferee = Resources.Load<Referee>(RefereePrefab);
			match.Game.goalieBallBounceMultiplier = new[] { 1f, 1f, 1f };
			match.Game.goalieBallBounceMultiplierMax = new[] { 1f, 1f, 1f };
			match.Game.runningBarColorsByPlayer = new[] { Color.red, Color.blue, Color.green, Color.white };

			// The tutorial's part of the scene; the game manager drops it from a match.
			match.Tutorial = Child(match.Managers, "Tutorial");
			match.Game.tutorialManager = match.Tutorial.AddComponent<TutorialManager>();
			match.Game.tutorialStaff = new[] { match.Tutorial };
			match.Controllers = Child(match.Managers, "Controllers").AddComponent<controllersManager>();
			match.Camera = MatchCamera(match);
			match.Canvas = Hud(match);
			match.Pause = Child(match.Managers, "Pause").AddComponent<pauseGame>();
			Set(match.Pause, "gameCanvas", match.Canvas);
			Set(match.Pause, "opciones", Blanks<buttonMenu>(match.Pause.gameObject, "option", 5));

			GameObject video = Child(match.Managers, "VideoPlayer");
			video.AddComponent<VideoPlayer>();
			video.AddComponent<VideoPlayerInstance>().videos = Enumerable.Range(0, 9).Select(i => new VideoClip { name = "video" + i }).ToArray();
			Child(match.Managers, "IAManager").AddComponent<IAManager>();
			Child(match.Managers, "NetworkSync").AddComponent<NetworkSync>();
			Child(match.Managers, "Replay").AddComponent<replayManager>().cameraTag = new[] { "MainCamera" };
			GameSoundManager sounds = Child(match.Managers, "Sounds").AddComponent<GameSoundManager>();
			sounds.gameObject.AddComponent<AudioSource>();
			sounds.music = new[] { AudioClip.Create("music", 44100, 1, 44100, false) };
			sounds.musicVolume = new[] { 1f };
			sounds.music_tutorial = sounds.music;
			sounds.music_tutorialVolume = sounds.musicVolume;
			sounds.onomatopeyas = sounds.music;
			sounds.fxSounds = MatchSoundNames.Split(',').Concat(NumberedSoundNames()).Select(n => new SoundName { key = n, audioClip = AudioClip.Create(n, 44100, 1, 44100, false) }).ToList();
			Child(match.Managers, "Stadium").AddComponent<stadiumManager>().stadium = match.Game.stadium;

			Pitch(match);
			match.Ball = MatchBall(match, ballName);

			// The scene's one-of-a-kind parts: every reference of those types points at them, the
			// other references get blanks.
			Component[] parts = match.Managers.GetComponentsInChildren<MonoBehaviour>(true).Concat(match.Camera.GetComponents<MonoBehaviour>()).Concat(match.Ball.GetComponents<MonoBehaviour>()).Cast<Component>().ToArray();
			foreach (Component part in parts)
			{
				Fill(Link(part, parts), 0);
			}

			GameObject states = Child(manager, "States");
			foreach (Type type in typeof(GameManagerState).Assembly.GetTypes().Where(t => typeof(GameManagerState).IsAssignableFrom(t) && !t.IsAbstract).OrderBy(t => t.Name, StringComparer.Ordinal))
			{
				Component state = states.AddComponent(type);
				Wire(state, match);
				Inspector(Fill(Link(state, parts), 0));
			}
			PauseMenus(match);
			return match;
		}

		/// <summary>
		/// Points every empty reference of component whose type is one of parts at that part.
		/// </summary>
		static Component Link(Component component, Component[] parts)
		{
			for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (System.Reflection.FieldInfo field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					if (field.GetValue(component) as UnityEngine.Object != null)
					{
						continue;
					}
					Component part = parts.FirstOrDefault(p => p != component && field.FieldType.IsInstanceOfType(p) && (p is MonoBehaviour) && p.GetType().Assembly == typeof(matchData).Assembly);
					if (part != null)
					{
						field.SetValue(component, part);
					}
				}
			}
			return component;
		}

		/// <summary>
		/// The inspector references of the manager's states that point at the scene's own parts.
		/// </summary>
		static void Wire(Component state, MatchContext match)
		{
			Set(state, "managers", match.Managers);
			Set(state, "IntroUI", match.Managers.transform.Find("IntroUI").gameObject);
			Set(state, "Canvas", match.Canvas);
			Set(state, "CanvasUI", match.Canvas);
			Set(state, "Hud", match.Canvas.GetComponent<CanvasGroup>());
			Set(state, "hud", match.Canvas.GetComponent<CanvasGroup>());
			Set(state, "prefabEnd", Resources.Load<GameObject>(EndScreenPrefab));
			Set(state, "menuCoinsPrefab", Resources.Load<GameObject>(CoinsPrefab));
			Set(state, "confirmPenaltiesPrefab", Resources.Load<GameObject>(PenaltiesConfirmPrefab));
			// The end's voice lines (a win, an elimination), one blank clip each.
			Set(state, "winClips", new[] { AudioClip.Create("win", 44100, 1, 44100, false) });
			Set(state, "isEliminatedClips", new[] { AudioClip.Create("eliminated", 44100, 1, 44100, false) });
		}

		/// <summary>
		/// Sets a field (public or serialized) of a component when it has one of that name and type.
		/// </summary>
		static void Set(Component component, string name, object value)
		{
			for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				System.Reflection.FieldInfo field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
				if (field != null && value != null && field.FieldType.IsInstanceOfType(value))
				{
					field.SetValue(component, value);
					return;
				}
			}
		}

		static GameCamera1 MatchCamera(MatchContext match)
		{
			GameObject camera = Camera();
			camera.transform.position = new Vector3(0f, 30f, -60f);
			GameCamera1 gameCamera = camera.AddComponent<GameCamera1>();
			gameCamera.manager = match.Game;
			gameCamera.controllersMan = match.Controllers;
			gameCamera.bottomLeftPosition = new Vector3(-50f, 25f, -77f);
			gameCamera.topLeftPosition = new Vector3(-50f, 35f, -50f);
			gameCamera.timeToEnableInput = 0.05f;
			Filters(camera, Child(camera, "OldTV"));
			CameraManager cameras = camera.AddComponent<CameraManager>();
			Set(cameras, "CamerasTags", new[] { "MainCamera", "GameCamera3" });
			Set(cameras, "NavegableCameras", new[] { true, true });
			Set(cameras, "controlMan", match.Controllers);
			GameObject intro = Child(camera, "GameCamera3");
			intro.tag = "GameCamera3";
			intro.AddComponent<Camera>();
			Filters(intro, intro);
			foreach (string tag in new[] { "cameraPenalRight", "cameraPenalLeft" })
			{
				GameObject penal = Child(camera, tag);
				penal.tag = tag;
				penal.AddComponent<Camera>().enabled = false;
			}
			return gameCamera;
		}

		/// <summary>
		/// A camera's image effects: the post-processing profile holder, and the VHS and arcade
		/// filters (on the camera or, for the main one, on its first child) that SetFilters switches.
		/// </summary>
		static void Filters(GameObject camera, GameObject filters)
		{
			camera.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
			filters.AddComponent<postVHSPro>();
			filters.AddComponent<postVHSPro>();
			filters.AddComponent<OLDTVFilter3>();
		}

		/// <summary>
		/// The match canvas: the HUD (scores, clock, names), the running bars, the fade, the
		/// penalties board and shot bar, the power-up boards and the intro's UI.
		/// </summary>
		static GameObject Hud(MatchContext match)
		{
			GameObject canvas = Child(match.Managers, "Canvas");
			canvas.AddComponent<Canvas>();
			canvas.AddComponent<CanvasGroup>();
			canvas.AddComponent<HUDManager>();
			match.Game.UiNumbers = Blanks<Text>(canvas, "number", 8);
			match.Game.UiNames = Blanks<Text>(canvas, "name", 8);
			match.Game.runningBar = new RectTransform[8];
			for (int i = 0; i < 8; i++)
			{
				GameObject slot = Child(canvas, "runningBarSlot" + i);
				GameObject bar = Child(slot, "runningBar");
				Child(slot, "empty");
				Child(slot, "full");
				match.Game.runningBar[i] = bar.AddComponent<RectTransform>();
				bar.AddComponent<Image>();
			}
			match.Game.tiempos = Child(canvas, "tiempos").transform;
			Child(match.Game.tiempos.gameObject, "firstHalf");
			Child(match.Game.tiempos.gameObject, "secondHalf");
			Child(Child(match.Game.tiempos.gameObject, "added"), "text").AddComponent<Text>();

			GameObject fade = Child(match.Managers, "Fade");
			fade.AddComponent<Image>();
			fade.AddComponent<Fade>();

			GameObject penalties = Child(canvas, "BottomCenter");
			penaltiesUI shootOut = Child(penalties, "Penalties").AddComponent<penaltiesUI>();
			Set(shootOut, "homeGoalsSprites", Blanks<Image>(shootOut.gameObject, "homeGoal", 5));
			Set(shootOut, "awayGoalsSprites", Blanks<Image>(shootOut.gameObject, "awayGoal", 5));
			shootOut.gameObject.SetActive(false);
			GameObject penaltyCanvas = Child(match.Managers, "PenaltyCanvas");
			Tagged(penaltyCanvas, "penaltyShotBar").AddComponent<Image>();
			Tagged(penaltyCanvas, "penaltyShotBarBackground").AddComponent<RawImage>();
			Child(Tagged(penaltyCanvas, "penaltyIndicator"), "indicator");
			// The keeper's first-penalty tip: its animator, image and text.
			match.Game.penaltyTutorial = Child(penaltyCanvas, "penaltyTutorial");
			match.Game.penaltyTutorial.AddComponent<Animator>();
			match.Game.penaltyTutorial.AddComponent<Image>();
			Child(match.Game.penaltyTutorial, "text").AddComponent<Text>();
			foreach (string tag in new[] { "PowerUpContainerLeft", "PowerUpContainerRight" })
			{
				GameObject board = Tagged(canvas, tag);
				board.AddComponent<VerticalLayoutGroup>();
				GameObject slot = Child(board, "slot");
				Child(slot, "icon");
				Child(slot, "counter").AddComponent<Text>();
			}

			// The intro's UI, beside the HUD (the intro hides the HUD and shows this): flags, short
			// names, the coaches and their names, the friendly title (the cup's starts hidden).
			introGameUI intro = Child(match.Managers, "IntroUI").AddComponent<introGameUI>();
			intro.controlMan = match.Controllers;
			Fill(intro, 0).intCupTitle.gameObject.SetActive(false);
			intro.gameObject.SetActive(false);
			return canvas;
		}

		static GameObject Tagged(GameObject parent, string tag)
		{
			GameObject child = Child(parent, tag);
			child.tag = tag;
			return child;
		}

		static GameObject Spot(GameObject parent, string tag, Vector3 position)
		{
			GameObject spot = Tagged(parent, tag);
			spot.transform.position = position;
			return spot;
		}

		/// <summary>
		/// A collider box on a layer (a trigger unless solid), as the pitch's bounds and goals are.
		/// </summary>
		static GameObject Box(GameObject parent, string name, string layer, Vector3 position, Vector3 size, bool trigger = true)
		{
			GameObject box = Child(parent, name);
			box.layer = LayerMask.NameToLayer(layer);
			box.transform.position = position;
			BoxCollider collider = box.AddComponent<BoxCollider>();
			collider.size = size;
			collider.isTrigger = trigger;
			return box;
		}

		/// <summary>
		/// The pitch: ground, goals with posts, nets and goal triggers, byline and touchline
		/// triggers, the areas (scaled boxes IsOnArea reads), the restart spots, the corner layout
		/// and the other objects the match code finds by tag.
		/// </summary>
		static void Pitch(MatchContext match)
		{
			GameObject pitch = new GameObject("Pitch");
			Box(pitch, "Ground", "Default", new Vector3(0f, -0.5f, 0f), new Vector3(200f, 1f, 140f), false).tag = "Ground";
			foreach (int side in new[] { 1, -1 })
			{
				string right = side > 0 ? "Right" : "Left";
				Box(pitch, "Goal" + right, "Goal" + right, new Vector3(side * 71.5f, 1.2f, 0f), new Vector3(2f, 2.4f, 8f));
				Box(pitch, "GoalSide" + right + "Up", "GoalSide" + right, new Vector3(side * 71.5f, 5f, 23f), new Vector3(2f, 20f, 38f));
				Box(pitch, "GoalSide" + right + "Down", "GoalSide" + right, new Vector3(side * 71.5f, 5f, -23f), new Vector3(2f, 20f, 38f));
				Box(pitch, "GoalSide" + right + "Over", "GoalSide" + right, new Vector3(side * 71.5f, 13f, 0f), new Vector3(2f, 20f, 8f));
				// The touchline trigger lies outside its line, where the thrower stands: a ball thrown
				// from there is not inside it, and is seen again if it leaves over that line.
				Box(pitch, "Lateral" + (side > 0 ? "Up" : "Down"), "Lateral", new Vector3(0f, 5f, side * 39.6f), new Vector3(160f, 20f, 3.2f)).GetComponent<BoxCollider>().center = new Vector3(0f, 0f, side * 1.8f);
				// The stand at the ground's edge sends a ball that crossed the touchline unseen back
				// through it.
				Box(pitch, "Stand" + (side > 0 ? "Up" : "Down"), "Default", new Vector3(0f, 20f, side * 71f), new Vector3(200f, 40f, 2f), false);
				Box(pitch, "Net" + right, "Net", new Vector3(side * 73f, 1.2f, 0f), new Vector3(1f, 2.4f, 8f));
				foreach (int post in new[] { 1, -1 })
				{
					GameObject goalPost = Box(pitch, "Post" + right + post, "Default", new Vector3(side * 70f, 1.2f, post * 4.1f), new Vector3(0.2f, 2.4f, 0.2f), false);
					goalPost.tag = "Post";
					goalPost.AddComponent<GoalPost>();
				}
				Spot(pitch, side > 0 ? "rightgoal" : "leftgoal", new Vector3(side * 70f, 0f, 0f));
				GameObject area = Spot(pitch, "Area" + right, new Vector3(side * 62f, 0f, 0f));
				area.transform.localScale = new Vector3(16f, 1f, 30f);
				GameObject center = Spot(pitch, "CenterArea" + right, new Vector3(side * 50f, 0f, 0f));
				center.transform.localScale = new Vector3(40f, 1f, 60f);
				GameObject doubleArea = Spot(pitch, "DoubleGoalArea" + right, new Vector3(side * 66f, 0f, 0f));
				doubleArea.transform.localScale = new Vector3(8f, 1f, 14f);
				doubleArea.AddComponent<MeshRenderer>();
				Spot(pitch, "GoalKickUp" + right, new Vector3(side * 58f, 0f, 6f));
				Spot(pitch, "GoalKickDown" + right, new Vector3(side * 58f, 0f, -6f));
				Spot(pitch, "CornerKickUp" + right, new Vector3(side * 67.5f, 0f, 35.5f));
				Spot(pitch, "CornerKickDown" + right, new Vector3(side * 67.5f, 0f, -35.5f));
				Spot(pitch, "Penalty" + right, new Vector3(side * 58f, 0f, 0f));
			}
			match.Game.areaCollider1 = Child(pitch, "areaCollider1");
			match.Game.areaCollider2 = Child(pitch, "areaCollider2");
			match.Game.courtBoundsBottomLeft = Child(pitch, "courtBoundsBottomLeft").transform;
			match.Game.courtBoundsBottomLeft.position = new Vector3(-70f, 0f, -38f);
			match.Game.courtBoundsTopRight = Child(pitch, "courtBoundsTopRight").transform;
			match.Game.courtBoundsTopRight.position = new Vector3(70f, 0f, 38f);
			Spot(pitch, "shootingreference0", new Vector3(70f, 0f, 0f));
			Spot(pitch, "shootingreference1", new Vector3(-70f, 0f, 0f));
			Tagged(pitch, "freekickdistance");

			// Corner layout: child 0 the attacking side, child 1 the defending side (keeper first) for
			// a corner taken on the right: six attacking spots, as the taker (player 6) stays at the
			// flag, and seven defending spots.
			GameObject corner = Tagged(pitch, "CornerPositions");
			GameObject attack = Child(corner, "attack");
			GameObject defence = Child(corner, "defence");
			for (int i = 0; i < 7; i++)
			{
				if (i < 6)
				{
					Child(attack, "spot" + i).transform.position = i == 0 ? new Vector3(-60f, 0f, 0f) : new Vector3(50f + i * 2f, 0f, -9f + i * 3f);
				}
				Child(defence, "spot" + i).transform.position = i == 0 ? new Vector3(68f, 0f, 0f) : new Vector3(55f + i * 1.5f, 0f, -8f + i * 3f);
			}
			GameObject penalty = Tagged(pitch, "PenaltyPositions");
			for (int i = 0; i < 2; i++)
			{
				Child(penalty, "spot" + i).transform.position = new Vector3(50f, 0f, i * 4f - 2f);
			}

			GameObject powerUp = Tagged(match.Managers, "PowerUp");
			powerUp.AddComponent<powerUpSettings>();
			foreach (Type type in typeof(PowerUp).Assembly.GetTypes().Where(t => typeof(PowerUp).IsAssignableFrom(t) && !t.IsAbstract && typeof(Component).IsAssignableFrom(t)).OrderBy(t => t.Name, StringComparer.Ordinal))
			{
				powerUp.AddComponent(type);
			}
			BallPhysics physics = Child(match.Managers, "BallPhysics").AddComponent<BallPhysics>();
			physics.BallBounciness = 0.5f;
			physics.FloorBounciness = 0.5f;
		}

		static Ball MatchBall(MatchContext match, string name)
		{
			GameObject root = new GameObject(name);
			root.tag = "Ball";
			root.transform.position = new Vector3(0f, 0.11f, 0f);
			root.AddComponent<Rigidbody>();
			root.AddComponent<SphereCollider>().radius = 0.11f;
			root.AddComponent<TrailRenderer>();
			Child(root, "SuperShootTrail").AddComponent<TrailRenderer>();
			Ball ball = root.AddComponent<Ball>();
			// The model, with the equipped ball's texture (matchData.Ball) over the locker's balls.
			GameObject model = Child(root, "model");
			model.AddComponent<MeshRenderer>();
			MenuField(model.AddComponent<ballTextureLoader>(), "ballTextures", FootballerTextures("Ball", LockerBalls + 1));
			ball.model = model.transform;
			ball.superShootTrail = root.transform.Find("SuperShootTrail").GetComponent<TrailRenderer>();
			ball.speedDribblingCorrection = 10f;
			ball.dragOnGround = 0.5f;
			ball.angularDragOnGround = 0.5f;
			GameObject states = Child(root, "BallStates");
			foreach (Type type in typeof(BallState).Assembly.GetTypes().Where(t => typeof(BallState).IsAssignableFrom(t) && !t.IsAbstract).OrderBy(t => t.Name, StringComparer.Ordinal))
			{
				Inspector(Fill(states.AddComponent(type), 0));
			}
			// The shot's own gravity, a velocity change each fixed step (-0.2 is -10 m/s²).
			foreach (BallState_Loose loose in states.GetComponents<BallState_Loose>())
			{
				loose.shootingGravity = new[] { -0.2f, -0.2f, -0.2f, -0.2f };
			}
			Child(match.Managers, "BallEffects").AddComponent<BallEffects>();
			return ball;
		}
	}
}
