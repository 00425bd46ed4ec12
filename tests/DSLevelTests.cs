/*
 * Checks how DSLevel keeps per-level goal statistics in the progress store and arena records in
 * the arena store, each case starting from a fresh save made by Play.Start.
 */
using Helpers;
using Xunit;

public class DSLevelTests
{
	[Fact]
	public void GoalsKeepTheBestValueAndGiveStarsByMinOrMax()
	{
		Play.Start();
		// Level 11 lists three goals; maxCoinsCollected is not one of them, so Goal refuses it and
		// Score returns -1.
		Assert.Equal(new[] { StatisticItems.minTime, StatisticItems.maxDefeateds, StatisticItems.maxCompleteCombos }, DSLevel.Goals(11));
		Assert.False(DSLevel.Goal(11, StatisticItems.minTime, 100));
		Assert.True(DSLevel.Goal(11, StatisticItems.minTime, 80));
		Assert.True(DSLevel.Goal(11, StatisticItems.minTime, 95));
		// Entries of 100, 80 and 95 keep 80, the lowest, as the score; they add up to 275 in
		// minTimeTotal and leave 95 as minTimeLast. The call with 95 still returns true, which
		// matches the kept best of 80.
		Assert.Equal(80, DSLevel.Score(11, StatisticItems.minTime));
		Assert.Equal(275, DataSource.dbProgress["levels"][11]["minTimeTotal"].AsInt);
		Assert.Equal(95, DataSource.dbProgress["levels"][11]["minTimeLast"].AsInt);
		Assert.False(DSLevel.Goal(11, StatisticItems.maxDefeateds, 1));
		Assert.True(DSLevel.Goal(11, StatisticItems.maxDefeateds, 3));
		Assert.True(DSLevel.Goal(11, StatisticItems.maxDefeateds, 0));
		Assert.Equal(3, DSLevel.Score(11, StatisticItems.maxDefeateds));
		Assert.False(DSLevel.Goal(11, StatisticItems.maxCoinsCollected, 9));
		Assert.Equal(-1, DSLevel.Score(11, StatisticItems.maxCoinsCollected));
		Assert.True(DataSource.dbProgress["levels"][11]["minTimeStar"].AsBool);
	}

	[Fact]
	public void ArenaRecordsKeepTheBetterTimeAndMirrorTheLoggedInPlayerUnderZero()
	{
		Play.Start();
		// The 50.7 s entry is stored as 50 and the later 60 does not replace it; the lower 40
		// does, and 50 moves into previewsTime.
		DSLevel.SaveTimeArena(13, -1, "0", "Me", 50.7f, true);
		DSLevel.SaveTimeArena(13, -1, "0", "Me", 60, true);
		Assert.Equal(50, DSLevel.UserScore(13).Time);
		DSLevel.SaveTimeArena(13, -1, "0", "Me", 40, true);
		Assert.Equal(40, DSLevel.UserScore(13).Time);
		Assert.Equal(50, DataSource.dbArena["scores"]["ARENA13"]["fb0"]["previewsTime"].AsInt);
		// With the last argument false, Bia's later and lower 20 leaves the stored 30 in place.
		DSLevel.SaveTimeArena(13, 2, "9", "Bia", 30, false);
		DSLevel.SaveTimeArena(13, 2, "9", "Bia", 20, false);
		Assert.Equal(30, DSLevel.UserScore(13, "9").Time);
		Assert.Equal(40, DSLevel.UserScore(13).Time);
		// Once DSFacebook knows player 7, a save under that id is marked Me and its time and name
		// also appear in the entry read with no id.
		DSFacebook.Setup("7", "Ana");
		DSLevel.SaveTimeArena(13, 1, "7", "Ana", 35, true);
		Assert.True(DSLevel.UserScore(13, "7").Me);
		Assert.Equal(35, DSLevel.UserScore(13).Time);
		Assert.Equal("Ana", DSLevel.UserScore(13).Name);
	}
}
