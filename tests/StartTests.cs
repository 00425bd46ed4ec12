/*
 * Starts the game and checks the opening screen, the level data and which clips MasterAudio
 * reports through play, pause and mute toggles.
 */
using DarkTonic.MasterAudio;
using Xunit;

public class StartTests
{
	[Fact]
	public void J1_StartShowsTheMapWithWelcomeAndIntroMusic()
	{
		Play.Start();
		Assert.Equal(States.mainMenu, Game.State);
		Gui.MainMenu menu = Play.Find<Gui.MainMenu>();
		Assert.True(menu.m_WellcomeWindow.activeSelf);
		Assert.Equal(14, Helpers.DataSource.LEVELS["data"].Count);
		Assert.Contains("DownTheTube", DarkTonic.MasterAudio.MasterAudio.Describe());
	}

	[Fact]
	public void J19_LevelMusicMenuCrossfadeEffectsVolumeAndMutes()
	{
		Play.Start();
		// Seeding Random keeps random choices repeatable, so the expected clip list stays stable.
		UnityEngine.Random.InitState(1);
		Play.Do("click MainMenu OnCloseWellcome", "wait 2", "click Pin OnPinClick", "wait 0.5", "click LevelInfo OnPlayClick", "wait 3");
		Assert.Equal("Gueto01 1.00(Music)", MasterAudio.Describe());
		Play.Do("click DialogWindow OnContinueClick", "wait 1", "click DialogWindow OnContinueClick", "wait 2", "press 1100 200", "release", "wait 0.3");
		Assert.Contains("Impact 1.00(Fx)", MasterAudio.Describe());
		Play.Do("click InGame OnPauseClick", "wait 1.5");
		Assert.Contains("CityDrama 0.50(Music)", MasterAudio.Describe());
		Play.Do("click MainMenu OnSoundClick");
		Assert.Contains("CityDrama 0.00(Music)", MasterAudio.Describe());
		// Sound is switched back on but effects off, so returning to the level plays music at full
		// volume while any hit clip reports 0.00.
		Play.Do("click MainMenu OnSoundClick", "click MainMenu OnFxClick", "click MainMenu OnCloseMap", "wait 1.5", "press 1100 200", "release", "wait 0.3");
		Assert.Matches("^Gueto01 1.00\\(Music\\) \\w+ 0.00\\(Fx\\)$", MasterAudio.Describe());
	}
}
