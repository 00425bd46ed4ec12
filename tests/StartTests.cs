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
}
