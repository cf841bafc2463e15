using System.IO;
using UnityEngine;
using Xunit;

public class PersistenceTests : EngineTest
{
	[Fact]
	public void PrefsValueSavedSurvivesRestart()
	{
		PrefsContainer.Instance.SetInt("sfx", 0);
		PrefsContainer.Instance.SetInt("music", 0, true);
		PrefsContainer.Instance.SetInt("vhs", 0);
		EngineLoop.Reset();

		// A restart reads prefSaver.sav: what the last save held is back, a later unsaved value is not.
		Assert.Equal(0, PrefsContainer.Instance.GetInt("sfx", 1));
		Assert.Equal(0, PrefsContainer.Instance.GetInt("music", 1));
		Assert.Equal(2, PrefsContainer.Instance.GetInt("vhs", 2));
	}

	[Fact]
	public void LockerSaveLoadsBack()
	{
		LockerData saved = new LockerData(2, new[] { 3, 2 });
		saved.type[0].item[1] = 2;
		saved.type[1].item[0] = 1;
		LockerSaverLoader.SaveData(saved);

		LockerData loaded = LockerSaverLoader.LoadData(2, new[] { 3, 2 });

		Assert.Equal(new[] { 0, 2, 0 }, loaded.type[0].item);
		Assert.Equal(new[] { 1, 0 }, loaded.type[1].item);
	}

	[Fact]
	public void LockerSaveFromFewerCategoriesAndItemsIsResized()
	{
		LockerData saved = new LockerData(2, new[] { 3, 2 });
		saved.type[0].item[2] = 2;
		saved.type[1].item[1] = 1;
		LockerSaverLoader.SaveData(saved);

		LockerData loaded = LockerSaverLoader.LoadData(3, new[] { 5, 1, 2 });

		Assert.Equal(new[] { 0, 0, 2, 0, 0 }, loaded.type[0].item);
		Assert.Equal(new[] { 0 }, loaded.type[1].item);
		Assert.Equal(new[] { 0, 0 }, loaded.type[2].item);
		// The resized locker was written back.
		Assert.Equal(3, LockerSaverLoader.LoadData(3, new[] { 5, 1, 2 }).type.Length);
	}

	[Fact]
	public void WorldRankingSaveLoadsBack()
	{
		WorldRankingData saved = new WorldRankingData();
		saved.selectedCountryID = 12;
		saved.numRonda = 4;
		saved.rankingCountries = new[] { new WorldRankingData.RankingCountry { ID = 12, Win = 3, Lose = 1, Draw = 0 } };
		saved.rondas[0] = new WorldRankingData.array1d();
		saved.rondas[0].partido[0] = new WorldRankingData.Partido(19, 3);
		WorldRankingLoaderSaver.SaveData(saved);

		WorldRankingData loaded = WorldRankingLoaderSaver.LoadData();

		Assert.Equal(12, loaded.selectedCountryID);
		Assert.Equal(4, loaded.numRonda);
		Assert.Equal(3, loaded.rankingCountries[0].Win);
		Assert.Equal(19, loaded.rondas[0].partido[0].x);
		Assert.Equal(3, loaded.rondas[0].partido[0].y);
	}

	[Fact]
	public void UnreadableWorldRankingGivesEmptyRanking()
	{
		File.WriteAllText(Path.Combine(DataPath, "ranking.sav"), "{ not json");

		WorldRankingData loaded = WorldRankingLoaderSaver.LoadData();

		Assert.Equal(-1, loaded.selectedCountryID);
		Assert.Equal(0, loaded.numRonda);
	}
}
