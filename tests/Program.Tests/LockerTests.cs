using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The locker tab of "Main Menu" (lockerMenu): buying with the coins the first start grants (1000;
/// item i costs (i + 1) * 300 in the host's menu), being refused, equipping; coins, locker.sav and
/// matchData follow.
/// </summary>
public class LockerTests : GameTest
{
	// Main Menu → the locker tab (fourth) → the category that many steps right of Jerseys, opened.
	void OpenCategory(int stepsRight)
	{
		Start();
		Input("press Next", "press Next", "press Next");
		for (int i = 0; i < stepsRight; i++)
		{
			Input("press UIRight");
		}
		Input("press Select");
	}

	static LockerData Saved()
	{
		return LockerSaverLoader.LoadData(5, Object.FindObjectOfType<lockerMenu>().TypesLenght());
	}

	[Fact]
	public void BuyingABallSpendsTheCoinsSavesItAndEquipsIt()
	{
		OpenCategory(1);
		// The first ball, Select, then Accept on the confirmation once its input delay is over.
		Input("press UIRight", "press Select", "wait 0.8", "press UILeft", "press Select");

		Assert.Equal(700, PrefsContainer.Instance.GetInt("Coins"));
		Assert.Equal("700", Object.FindObjectOfType<userStats>().coins.text);
		Assert.Equal(2, Saved().type[2].item[0]);
		Assert.Equal(1, Singleton<matchData>.Instance.Ball);
	}

	[Fact]
	public void AnItemThatCostsMoreThanTheCoinsIsRefused()
	{
		OpenCategory(1);
		// The fourth ball costs 1200.
		Input("press UIRight", "press UIRight", "press UIRight", "press UIRight", "press Select");

		Assert.False(Object.FindObjectOfType<lockerMenu>().buyConfirmation.gameObject.activeSelf);
		Assert.Equal(1000, PrefsContainer.Instance.GetInt("Coins"));
		Assert.False(File.Exists(Path.Combine(DataPath, "locker.sav")));
		Assert.Equal(0, Singleton<matchData>.Instance.Ball);
	}

	[Fact]
	public void AnOwnedCheerIsEquippedAgainAfterTheDefaultOne()
	{
		OpenCategory(3);
		Input("press UIRight", "press Select", "wait 0.8", "press UILeft", "press Select");
		// The default cheer, then the bought one again.
		Input("press UILeft", "press Select");
		Assert.Equal(0, Singleton<matchData>.Instance.Cheer);
		Assert.Equal(1, Saved().type[3].item[0]);

		Input("press UIRight", "press Select");
		Assert.Equal(1, Singleton<matchData>.Instance.Cheer);
		Assert.Equal(2, Saved().type[3].item[0]);
		Assert.Equal(700, PrefsContainer.Instance.GetInt("Coins"));
	}

	[Fact]
	public void TheSavedBallAndSneakersAreEquippedWhenTheMenuStarts()
	{
		LockerData saved = new LockerData(5, new[] { 6, 35, 6, 6, 15 });
		saved.type[0].item[2] = 2;
		saved.type[2].item[1] = 2;
		LockerSaverLoader.SaveData(saved);

		Start();
		Input("press Next", "press Next", "press Next", "wait 0.1");

		Assert.Equal(2, Singleton<matchData>.Instance.Ball);
		Assert.Equal(3, Singleton<matchData>.Instance.Snickers);
	}
}
