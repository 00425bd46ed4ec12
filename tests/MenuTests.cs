/*
 * Covers the main menu and the in-game windows: the welcome window, the audio toggles and whether
 * they persist, map pins and stars, the level briefing and its fade into the level, item buttons
 * with timed expiry, and pausing to the map. ToPlay takes a fresh save through the welcome and the
 * briefing dialogs to the first fight of level 11.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using Gui;
using Helpers;
using SimpleJSON;
using Xunit;

public class MenuTests
{
	static void ToPlay()
	{
		Play.Start();
		Play.Do("click MainMenu OnCloseWellcome", "wait 2", "click Pin OnPinClick", "click LevelInfo OnPlayClick", "wait 3", "click DialogWindow OnContinueClick", "wait 1", "click DialogWindow OnContinueClick", "wait 1");
		Assert.Equal(States.playng, Game.State);
	}

	[Fact]
	public void J3_MapPinsWelcomeAndSavedToggles()
	{
		Play.Start();
		JSONNode levels = DataSource.dbProgress["levels"];
		// Enabling levels 5 and 12 and giving level 11 a minTime of 60 set up the pins and stars
		// that are read after the restart.
		levels[5]["enabled"].AsBool = levels[12]["enabled"].AsBool = true;
		levels[11]["minTime"].AsInt = 60;
		levels[11]["playCount"].AsInt = 1;
		// The sound and fx clicks switch their icons and the described audio; after a restart
		// without clear the music icon is still off, so the setting was saved.
		Play.Do("click MainMenu OnCloseWellcome", "wait 2", "click MainMenu OnSoundClick", "click MainMenu OnFxClick");
		MainMenu menu = Play.Find<MainMenu>();
		Assert.False(menu.m_WellcomeWindow.activeSelf);
		Assert.Equal("ico-fx-off", menu.m_BtFx.spriteName);
		Assert.Equal("DownTheTube 0.00(Music)", MasterAudio.Describe());

		Play.Start(false);
		menu = Play.Find<MainMenu>();
		Assert.Equal("ico-music-off", menu.m_BtSound.spriteName);
		// Only two pins show: level 11, already played, with bt-pin-ok and level 12 with bt-pin,
		// and level 11 has one star of three.
		Pin[] pins = Play.Active().Select(g => g.GetComponent<Pin>()).Where(p => p != null).ToArray();
		Assert.Equal(new[] { "TREINO", "A RUA DOS MASTIFFS" }, pins.Select(p => p.m_Title.text));
		Assert.Equal(new[] { "bt-pin-ok", "bt-pin" }, pins.Select(p => p.m_Pin.spriteName));
		Assert.Equal(new[] { "star-active", "star-inactive", "star-inactive" }, pins[0].m_Stars.Select(s => s.spriteName));
	}

	[Fact]
	public void J5_BriefingPlaysBehindAFadeThenContinues()
	{
		Play.Start();
		DataSource.dbProgress["levels"][11]["minTime"].AsInt = 60;
		Play.Do("click Pin OnPinClick");
		LevelInfo info = Play.Find<LevelInfo>();
		Assert.Equal("TREINO", info.m_Title.text);
		Assert.Equal("TREINE COM OS ALUNOS DO MESTRE KIKAI.", info.m_Description.text);
		// The briefing lists level 11's three goals and, with minTime 60, lights the first star;
		// the button reads Jogar while the level has not been started.
		Assert.Equal(new[] { "Tempo: 01:30", "Inimigos derrotados: 2", "Combos completos: 1" }, info.m_Goals.Select(g => g.text));
		Assert.Equal(new[] { "star-active", "star-inactive", "star-inactive" }, info.m_Stars.Select(s => s.spriteName));
		Assert.Equal("Jogar", info.m_PlayLabel.text);

		// At 0.3 s the fade is more than half opaque and no level is loaded yet; by 3 s level 11
		// is in its cutscene and the fade has cleared.
		Play.Do("click LevelInfo OnPlayClick", "wait 0.3");
		Assert.True(GuiManager.fadeWindow.alpha > 0.5f);
		Assert.Null(Game.currentLevel);
		Play.Do("wait 3");
		Assert.Equal(11, Game.currentLevel.LevelIndex);
		Assert.Equal(States.cutscene, Game.State);
		Assert.Equal(0f, GuiManager.fadeWindow.alpha);

		// After pausing a running level, the same briefing offers Continuar, and clicking it
		// resumes play without the menu.
		Play.Do("click DialogWindow OnContinueClick", "wait 1", "click DialogWindow OnContinueClick", "wait 1", "click InGame OnPauseClick", "wait 0.5", "click Pin OnPinClick");
		Assert.Equal("Continuar", Play.Find<LevelInfo>().m_PlayLabel.text);
		Play.Do("click LevelInfo OnPlayClick", "wait 1.5");
		Assert.Equal(States.playng, Game.State);
		Assert.Null(Play.Find<MainMenu>());
	}

	[Fact]
	public void J9_ItemButtonsSpendOneEquipAndExpire()
	{
		ToPlay();
		// With all AI switched off, only the button clicks change the player's life.
		foreach (Actors.AI.BaseAI ai in Play.Active().Select(g => g.GetComponent<Actors.AI.BaseAI>()).Where(a => a != null)) ai.AIEnable = false;
		Play.Do("wait 1");
		Game.player.AddLife(-50);
		float life = Game.player.GetLifePercent();
		// The second medicine click, made while medicine is still equipped, spends nothing: life
		// rises by 0.25 only once, and 4 of the 5 remain, as the counters also show.
		Play.Do("click InGame OmMedicineClick", "click InGame OmMedicineClick", "click InGame OnEnergyClick");
		Assert.Equal(life + 0.25f, Game.player.GetLifePercent(), 3);
		Assert.Equal(4, DataSource.ItemCount("medicine"));
		Assert.Equal("4", GuiManager.playerStats.m_MedicineCount.text);
		Assert.Equal("4", GuiManager.playerStats.m_EnergeticCount.text);
		// Energetic has expired by 22 s, while medicine lasts until about 32 s; expiry leaves the
		// count at 4.
		Play.Do("wait 22");
		Assert.False(DataSource.IsEquipped("energetic"));
		Assert.True(DataSource.IsEquipped("medicine"));
		Play.Do("wait 10");
		Assert.False(DataSource.IsEquipped("medicine"));
		Assert.Equal(4, DataSource.ItemCount("medicine"));
	}

	[Fact]
	public void J10_PauseShowsTheMapWithControlsAndCloseResumes()
	{
		ToPlay();
		// An attack comes first. The pause then opens the map with its controls, hides the in-game
		// window and switches the music from Gueto01 to CityDrama.
		Play.Do("press 1000 200", "release", "wait 1", "click InGame OnPauseClick", "wait 1.5");
		Assert.Equal(States.mainMenu, Game.State);
		Assert.True(Play.Find<MainMenu>().m_Controls.activeSelf);
		Assert.Null(Play.Find<InGameWindow>());
		Assert.Contains("CityDrama 0.50", MasterAudio.Describe());
		Assert.DoesNotContain("Gueto01", MasterAudio.Describe());
		// Closing the map resumes play and brings Gueto01 back at 1.00.
		Play.Do("click MainMenu OnCloseMap", "wait 1.5");
		Assert.Equal(States.playng, Game.State);
		Assert.Null(Play.Find<MainMenu>());
		Assert.NotNull(Play.Find<InGameWindow>());
		Assert.Contains("Gueto01 1.00", MasterAudio.Describe());
	}
}
