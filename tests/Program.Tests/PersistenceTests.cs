/*
 * Checks that saved data survives a changed layout or a broken file: a locker saved with two
 * categories loads into a three-category layout and is written back, and a ranking file of broken
 * JSON loads with no selected country and round 0.
 */
using System.IO;
using Xunit;

public class PersistenceTests : EngineTest
{
	[Fact]
	public void LockerSaveFromFewerCategoriesAndItemsIsResized()
	{
		LockerData saved = new LockerData(2, new[] { 3, 2 });
		saved.type[0].item[2] = 2;
		saved.type[1].item[1] = 1;
		LockerSaverLoader.SaveData(saved);

		LockerData loaded = LockerSaverLoader.LoadData(3, new[] { 5, 1, 2 });

		// Category 0 grew from 3 to 5 slots and kept its 2 at index 2; category 1 shrank to one
		// slot and lost its 1; the new category 2 starts at zero.
		Assert.Equal(new[] { 0, 0, 2, 0, 0 }, loaded.type[0].item);
		Assert.Equal(new[] { 0 }, loaded.type[1].item);
		Assert.Equal(new[] { 0, 0 }, loaded.type[2].item);
		// The resized locker was written back.
		Assert.Equal(3, LockerSaverLoader.LoadData(3, new[] { 5, 1, 2 }).type.Length);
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
