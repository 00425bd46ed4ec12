/*
 * Drives the game through scripted clicks, commits the data store, restarts it and checks which
 * progress comes back: coins, equipped gear, unlocked pins, arena times and sound settings. The
 * stored values are written by DataSource.Commit(true) before each restart.
 */
using DarkTonic.MasterAudio;
using Helpers;
using UnityEngine;
using Xunit;

public class SaveTests
{
	/// <summary>
	/// Counts active objects carrying a Gui.Pin; the tests expect 1 by default and 2 once level 12
	/// is unlocked.
	/// </summary>
	static int Pins()
	{
		return System.Linq.Enumerable.Count(Play.Active(), g => g.GetComponent<Gui.Pin>() != null);
	}

	[Fact]
	public void J18_SaveSurvivesARestart_ClearPrefsStartsEmpty()
	{
		Play.Start();
		Play.Do("click MainMenu OnShopClick", "wait 0.5", "click ItemCell(Clone) OnBuyClick", "click Store Close", "click MainMenu OnFxClick");
		DSLevel.Unlock(12);
		DSLevel.SaveTimeArena(13, 1, "0", "Me", 30, true);
		DataSource.Commit(true);
		Play.Start(false);
		// 700 is the starting 1000 minus the 300 the black glove cost.
		Assert.Equal(700, DataSource.ItemCount("coin"));
		Assert.True(DataSource.IsEquipped("black-glove"));
		Assert.Equal(2, Pins());
		Assert.Equal(30, DSLevel.UserScore(13).Time);
		Interfaces.Sound.Play(Interfaces.SoundClips.Impact);
		Assert.Contains("DownTheTube 0.50(Music) Impact 0.00(Fx)", MasterAudio.Describe());
		Assert.Equal("ico-fx-off", Play.Find<Gui.MainMenu>().m_BtFx.spriteName);
		Play.Start(true, null, false);
		Assert.Equal(1000, DataSource.ItemCount("coin"));
		Assert.False(DataSource.IsEquipped("black-glove"));
		Assert.Equal(1, Pins());
		Assert.Equal(0, DSLevel.UserScore(13).Time);
		Assert.True(DataSource.IsConfigActive("fx"));
	}

	[Fact]
	public void Database_UnreadableNodeStartsFreshOthersKept()
	{
		Play.Start();
		DSLevel.Unlock(12);
		DataSource.IncItems("coin", 6);
		DataSource.Commit(true);
		// Corrupts only the user node: the coin gain of 6 is lost (back to 1000) while the
		// unlocked level, stored elsewhere, still gives 2 pins.
		PlayerPrefs.SetString("user", "not base64");
		PlayerPrefs.Save();
		Play.Start(false);
		Assert.Equal(1000, DataSource.ItemCount("coin"));
		Assert.Equal(2, Pins());
	}
}
