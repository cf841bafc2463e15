// The prefabs that the menu code loads through Resources: the transition videos (transitionVideo with
// its three animators, whose clips TransitionClip stands in for) and the UI sound manager's setup.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>
		/// Registers three builders under Resources paths, passing the methods themselves rather
		/// than built objects. The two transition entries share one builder and differ only in
		/// their timings.
		/// </summary>
		static partial void MenuPrefabs()
		{
			Resources.RegisterPrefab("UI/TransitionVideo", () => TransitionVideo(0.5f, 1f));
			// The fast variant halves both timings: each fade is 0.25 instead of 0.5, and the loop
			// is 0.5 instead of 1.
			Resources.RegisterPrefab("UI/FastTransitionVideo", () => TransitionVideo(0.25f, 0.5f));
			Resources.RegisterPrefab("Sound/UISoundsManager", UISoundsManager);
		}

		/// <summary>
		/// The fade value sets the length of both the transitionA and transitionB clips, and
		/// neither of them loops. The loop value sets the length of the Loop clip, which is the
		/// only one marked as looping.
		/// </summary>
		static GameObject TransitionVideo(float fade, float loop)
		{
			GameObject root = new GameObject("TransitionVideo");
			root.AddComponent<Canvas>();
			transitionVideo video = root.AddComponent<transitionVideo>();
			video.transitionA = TransitionAnimator(root, "transitionA", fade, false);
			video.Loop = TransitionAnimator(root, "Loop", loop, true);
			video.transitionB = TransitionAnimator(root, "transitionB", fade, false);
			video.progressBackground = Child(root, "progressBackground").AddComponent<Image>();
			// The bar is created as a child of its background rather than of the root.
			video.progressBar = Child(video.progressBackground.gameObject, "progressBar").AddComponent<Image>();
			// Hints 1 to 4 are the ones the callers pick at random; 0 is the default.
			video.instructions = Blanks<GameObject>(root, "instructions", 5);
			// Each controller and control-scheme field gets a single blank object.
			video.xboxJoysticks = Blanks<GameObject>(root, "xbox", 1);
			video.psxJoysticks = Blanks<GameObject>(root, "psx", 1);
			video.switchJoysticks = Blanks<GameObject>(root, "switch", 1);
			video.keyboard = Blanks<GameObject>(root, "keyboard", 1);
			video.type1Controls = Blanks<GameObject>(root, "type1", 1);
			video.type2Controls = Blanks<GameObject>(root, "type2", 1);
			return root;
		}

		/// <summary>
		/// Builds one named child holding TransitionAnimation, then a TransitionClip carrying the
		/// length and loop flag, and finally the Animator. Only the Animator is returned, so the
		/// caller sees none of the other components.
		/// </summary>
		static Animator TransitionAnimator(GameObject root, string name, float length, bool loop)
		{
			GameObject child = Child(root, name);
			child.AddComponent<TransitionAnimation>();
			TransitionClip clip = child.AddComponent<TransitionClip>();
			clip.length = length;
			clip.loop = loop;
			return child.AddComponent<Animator>();
		}

		static GameObject UISoundsManager()
		{
			GameObject root = new GameObject("UISoundsManager");
			UISoundManager sounds = root.AddComponent<UISoundManager>();
			// Each ambient clip has 44100 * 60 samples at 44100 Hz, so it lasts 60 seconds, in two
			// channels. The volume array that follows holds one 1f per clip, in the same order.
			sounds.ambientMusic = new[] { AudioClip.Create("ambient0", 44100 * 60, 2, 44100, false), AudioClip.Create("ambient1", 44100 * 60, 2, 44100, false) };
			sounds.ambientMusicVolume = new[] { 1f, 1f };
			sounds.fxSounds = new List<SoundName>();
			// The codes that UISoundManager plays; "name*n" is name1 to namen, the ones it picks at random.
			string codes = "PlayerControlLeft PlayerControlRight cancel confirmPopupAccept confirmPopupAppear confirmPopupCancel confirmPopupChange continentBack countryBack countrySelect lockerAccessories lockerCheers lockerComprado menuPausa next nextContinent nextCountry nextTab nextTeam prevContinent prevCountry prevTab prevTeam previous select start startGame toFormations transitionIn transitionOut tutorialFinish tutorialFinishTalk tutorialTalk QuickMatch*3 america*2 asia*2 credits*2 europe*2 formations*2 groupStage*2 intcupBegins*3 internationalCup*3 letsgo*2 locker*2 lockerBalls*2 lockerEquipado*2 lockerJerseys*2 lockerNoSePuedeComprar*2 lockerSnickers*2 oceania*2 options*2 playOff*2 selectSide*2 tie*2 worldLeague*5 worldRanking*5 voiceNextMatch vs*3 voiceCollectCoins*2";
			// Splits the list on spaces. Each code is either a plain key or a stem followed by *n.
			foreach (string code in codes.Split(' '))
			{
				string[] parts = code.Split('*');
				// The loop runs n times for a starred code and once for a plain one. For example,
				// "worldLeague*5" gives the keys worldLeague1 to worldLeague5, and "cancel" gives
				// just "cancel".
				for (int i = 1; i <= (parts.Length > 1 ? int.Parse(parts[1]) : 1); i++)
				{
					string key = parts.Length > 1 ? parts[0] + i : code;
					// Each effect clip has 22050 samples at 44100 Hz, so it lasts half a second,
					// in one channel.
					sounds.fxSounds.Add(new SoundName { key = key, audioClip = AudioClip.Create(key, 22050, 1, 44100, false) });
				}
			}
			return root;
		}
	}
}
