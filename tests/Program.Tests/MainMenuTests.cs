/*
 * Drives the "Main Menu" scene with GameTest's scripted presses and waits, then checks the prefs
 * in PrefsContainer, matchData, the loaded localization culture and which menu objects are active.
 * Restart boots the menu a second time inside one test, and the persistence checks rely on the
 * prefs still holding what the first run saved. Found looks objects up by name under "Menu",
 * inactive ones included, so a test can assert that a tab is hidden. Most tests wait briefly after
 * Start, so the intro is over before the first press or assert.
 */
using GameHost;
using Rewired;
using SmartLocalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The Main Menu's core from the start: the saved settings and the first coins, the mode tabs, the
/// options and the pads.
/// </summary>
public class MainMenuTests : GameTest
{
	/// <summary>
	/// Reset clears the engine loop and RegisterAll registers the scenes again before Start, so the
	/// second boot reads its settings only from the saved prefs.
	/// </summary>
	void Restart()
	{
		EngineLoop.Reset();
		Scenes.RegisterAll();
		Start();
	}

	/// <summary>
	/// GetComponentsInChildren(true) includes inactive children and returns the first name match;
	/// with no match the result is null, and the caller's activeSelf then throws.
	/// </summary>
	static GameObject Found(string name)
	{
		foreach (Transform t in GameObject.Find("Menu").GetComponentsInChildren<Transform>(true))
		{
			if (t.name == name)
			{
				return t.gameObject;
			}
		}
		return null;
	}

	[Fact]
	public void StartAppliesTheSavedLanguageGrantsTheCoinsOnceAndShowsTheMenuAfterTheIntro()
	{
		// Saving language 1 before the boot must make it apply Spanish; the pref holds an index,
		// not a culture code.
		Singleton<PrefsContainer>.Instance.SetInt("language", 1, true);
		Restart();
		Input("wait 0.1");

		Assert.Equal(matchData.Language.es, matchData.Instance.language);
		Assert.Equal("es", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
		Assert.Equal(1000, Singleton<PrefsContainer>.Instance.GetInt("Coins"));
		Assert.True(Found("Scenery").activeInHierarchy);
		Assert.False(Found("Video Purple").activeSelf);

		// The second boot still shows 1000 coins, so the first-start grant is paid once, not on
		// every start.
		Restart();
		Input("wait 0.1");
		Assert.Equal(1000, Singleton<PrefsContainer>.Instance.GetInt("Coins"));
	}

	[Fact]
	public void NextAndPreviousMoveBetweenTheModes()
	{
		Start();
		Input("wait 0.5", "press Next");
		Assert.Equal(matchData.GameMode.intCup, matchData.Instance.gameMode);
		Input("press Next");
		Assert.Equal(matchData.GameMode.wRanking, matchData.Instance.gameMode);
		Assert.True(Found("WRanking").activeSelf);
		Assert.False(Found("IntCup").activeSelf);
		Input("press Previous", "press Previous", "press Previous");
		Assert.Equal(matchData.GameMode.quickMatch, matchData.Instance.gameMode);
		Assert.True(Found("QuickMatch").activeSelf);
	}

	[Fact]
	public void OptionsChangeSaveAndApplyEachValueAndKeepItAfterARestart()
	{
		Start();
		// Options opens on the duration row: language (English -> French), the filter (off -> VHS), the music, the difficulty.
		Input("wait 0.5", "press Options", "press UIDown", "press Select", "press UIRight", "press Back");
		Assert.Equal(matchData.Language.fr, matchData.Instance.language);
		Assert.Equal("fr", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
		// French is stored as 4, while Spanish was 1 above.
		Assert.Equal(4, Singleton<PrefsContainer>.Instance.GetInt("language"));
		Input("press UIDown", "press UIDown", "press Select", "press UIRight", "press Back");
		Assert.Equal(matchData.Filter.vhs, matchData.Instance.VHSFilter);
		Assert.True(GameObject.FindWithTag("MainCamera").GetComponents<postVHSPro>()[0].enabled);
		Input("press UIDown", "press UIDown", "press Select", "press UIRight", "press Back");
		Assert.False(matchData.Instance.music);
		Assert.False(Singleton<UISoundManager>.Instance.ambientSource.isPlaying);
		// Three rows up from the music row reach the difficulty; the second Back leaves options
		// for the tab bar.
		Input("press UIUp", "press UIUp", "press UIUp", "press Select", "press UIRight", "press Back", "press Back");
		Assert.Equal(matchData.Difficulty.medium, matchData.Instance.difficulty);
		Assert.True(Found("TabSelect").activeSelf);

		Restart();
		Input("wait 0.1");
		Assert.Equal(matchData.Language.fr, matchData.Instance.language);
		Assert.Equal(matchData.Filter.vhs, matchData.Instance.VHSFilter);
		Assert.False(matchData.Instance.music);
		Assert.Equal(matchData.Difficulty.medium, matchData.Instance.difficulty);
	}

	[Fact]
	public void APadConnectingOrLeavingIsCountedAndTheIconsSwitch()
	{
		Start();
		Input("wait 0.1");
		controllersManager controllers = Object.FindObjectOfType<controllersManager>();
		// With no pad connected the keyboard alone counts as one.
		Assert.Equal(1, controllers.connectedCount);
		Assert.True(Found("Keyboard0").activeSelf);

		Joystick pad = ReInput.ConnectJoystick("XInput Gamepad");
		// The short wait lets the manager see the new pad before the count and icons are checked.
		Input("wait 0.1");
		Assert.Equal(2, controllers.connectedCount);
		Assert.True(Found("Xbox0").activeSelf);
		Assert.False(Found("Keyboard0").activeSelf);
		Assert.True(Found("joyXbox").activeSelf);

		ReInput.DisconnectJoystick(pad);
		Input("wait 0.1");
		Assert.Equal(1, controllers.connectedCount);
		Assert.True(Found("Keyboard0").activeSelf);
		Assert.False(Found("Xbox0").activeSelf);
	}

	[Fact]
	public void TheTutorialRowGoesThroughTheTransitionAndTheEmptySceneToTheTutorial()
	{
		System.Collections.Generic.List<string> loaded = new System.Collections.Generic.List<string>();
		// The handler is added before Start, so the menu's own load is the first name recorded.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
		Start();
		Input("wait 0.5", "press Options");
		// Eight rows down from the duration row reach the tutorial row.
		for (int i = 0; i < 8; i++)
		{
			Input("press UIDown");
		}
		Input("press Select");
		// The transition video is already playing right after Select, before any other scene has
		// loaded.
		Assert.True(Singleton<transitionVideoManager>.Instance.playing);
		Input("wait 3");
		Assert.Equal(new[] { "Main Menu", "Empty Scene", "Soccer Tutorial" }, loaded);
		Assert.False(Singleton<transitionVideoManager>.Instance.playing);
	}
}
