/*
 * Runs the game against a local server to check downloading, caching and fallback of data files,
 * and arena rankings with and without Facebook. Serve fills a temporary folder with data files and
 * scores and starts a server on a random port. StartArena enables the arena in a fresh save,
 * restarts against that server and opens the arena briefing. PlayArena fights until the state
 * leaves playng, and Rows reads each ranking cell as a name followed by a score text.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Helpers;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	static readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests-srv");

	// A new server on a random port; files: name, content pairs for its datafiles folder.
	static Server Serve(string scores, params string[] files)
	{
		if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
		Directory.CreateDirectory(Dir + "/files");
		// files holds name and content pairs, so the loop steps by 2; the scores file is written
		// only when scores is given.
		for (int i = 0; i < files.Length; i += 2) File.WriteAllText(Path.Combine(Dir, "files", files[i]), files[i + 1]);
		if (scores != null) File.WriteAllText(Path.Combine(Dir, "scores"), scores);
		return Server.Start(new System.Random().Next(20000, 60000), Path.Combine(Dir, "files"), Path.Combine(Dir, "scores"));
	}

	// A fresh save with the arena enabled, restarted against a new server, the arena briefing open.
	static Server StartArena(string scores = null)
	{
		Play.Start();
		DataSource.dbProgress["levels"][13]["enabled"].AsBool = true;
		DataSource.Commit(true);
		Server s = Serve(scores);
		// The second start keeps the save, since clear is false, and sends web requests to the
		// server.
		Play.Start(false, "http://127.0.0.1:" + s.Port);
		UnityEngine.Random.InitState(3);
		Play.Do("click Pin#2 OnPinClick", "wait 1");
		return s;
	}

	// Plays the arena: super hits on an enemy in reach, else the stick towards the nearest one.
	static void PlayArena()
	{
		Play.Do("click ArenaInfo OnPlayClick", "click ArenaInfo OnPlayClick", "wait 3", "click DialogWindow OnContinueClick", "wait 1");
		// Runs at most 80 steps while playng: within 2 units it super-hits, otherwise it drags the
		// stick 20 pixels per world unit toward the nearest living enemy.
		for (int i = 0; i < 80 && Game.State == States.playng; i++) {
			Vector3 p = Game.player.transform.position;
			Actors.Enemy e = Play.Active().Select(g => g.GetComponent<Actors.Enemy>()).Where(x => x != null && !x.IsDead).OrderBy(x => (x.transform.position - p).magnitude).FirstOrDefault();
			Vector3 d = e == null ? Vector3.zero : e.transform.position - p;
			if (d.magnitude < 2f) Play.Do("press 1100 200", "wait 1.6", "release", "wait 0.5");
			else Play.Do("press 400 300", "drag " + (int)(400 + d.x * 20) + " " + (int)(300 + d.z * 20), "wait 0.2", "release");
		}
		Play.Do("wait 1");
	}

	static string Rows()
	{
		// Each row is the user name followed by the score text from its seventh character on.
		return string.Join(",", Play.Active().Select(g => g.GetComponent<ScoreCell>()).Where(c => c != null).Select(c => c.m_UserName.text + c.m_Score.text.Substring(6)));
	}

	[Fact]
	public void J2_ServerDataFilesAreWrittenAndUsed()
	{
		Play.Start();
		// The server's levels file renames level 11 and its shop file is padded with spaces; the
		// pin shows the new title in upper case, and the shop file is saved locally trimmed and
		// without .txt.
		Server s = Serve(null, "levels.txt", ResourceManager.LoadDataFile("levels").Replace("Treino\"", "Treino Novo\""), "shop.txt", " {\"data\":[]} ");
		try {
			Play.Start(false, "http://127.0.0.1:" + s.Port);
			Assert.Equal("TREINO NOVO", Play.Find<Gui.Pin>().m_Title.text);
			Assert.Equal("{\"data\":[]}", File.ReadAllText(Config.PATH_DATAFILES + "shop"));
		} finally {
			s.Stop();
		}
	}

	[Fact]
	public void DataFiles_VersionRemembered_EmptyAnswerKeepsThem_ServerDownGivesBundled()
	{
		Play.Start();
		Server s = Serve(null, "levels.txt", ResourceManager.LoadDataFile("levels"));
		string url = "http://127.0.0.1:" + s.Port;
		try {
			Play.Start(false, url);
			// The remembered data file version is the server file's write time in yyyyMMddHHmmss
			// form.
			Assert.Equal(File.GetLastWriteTimeUtc(Dir + "/files/levels.txt").ToString("yyyyMMddHHmmss"), PlayerPrefs.GetString(Config.KEY_LAST_DATAFILE_UPDATE));
			// A local edit survives the next start against the unchanged server; once the server
			// is stopped and the data folder deleted, the bundled title comes back.
			File.WriteAllText(Config.PATH_DATAFILES + "levels", ResourceManager.LoadDataFile("levels").Replace("Treino\"", "Local\""));
			Play.Start(false, url);
			Assert.Equal("LOCAL", DSLevel.Title(11));
		} finally {
			s.Stop();
		}
		Directory.Delete(Config.PATH_DATAFILES, true);
		Play.Start(false, url);
		Assert.Equal("TREINO", DSLevel.Title(11));
	}

	[Fact]
	public void J16_ArenaTimeIsTheRecordAndOkGoesOn()
	{
		Server s = StartArena();
		try {
			// Before any score, the only row is the player's own, showing 00.
			Assert.Equal("ME00", Rows());
			// A record of 999 at position 1 is beaten by the real run, whose floored LevelTime
			// becomes the record; a later, worse save at position -1 does not replace it, and the
			// reopened briefing lists that time.
			DSLevel.SaveTimeArena(13, 1, "0", "Me", 999, true);
			PlayArena();
			Assert.Equal(States.levelComplete, Game.State);
			Assert.NotNull(Play.Find<Gui.ArenaComplete>());
			int time = Mathf.FloorToInt(DSLevel.LevelTime);
			Assert.Equal(time, DSLevel.UserScore(13).Time);
			DSLevel.SaveTimeArena(13, -1, "0", "Me", time + 5, true);
			Play.Do("click ArenaComplete OnOkClick", "wait 3", "click Pin#2 OnPinClick", "wait 1");
			Assert.Equal(States.mainMenu, Game.State);
			Assert.Equal("ME" + time.ToString("00"), Rows());
		} finally {
			s.Stop();
		}
	}

	[Fact]
	public void J17_FacebookRankingUploadInviteAndPictures()
	{
		// Each scores line holds level, player id, time and name, separated by tabs.
		Server s = StartArena("13\t2\t41\tBia\n13\t3\t55\tCaio\n");
		TextWriter err = Console.Error;
		StringWriter log = new StringWriter();
		try {
			// FB.User and FB.Friends supply the logged-in player and the friends as id:name lists;
			// stderr is captured so the invite log can be read.
			FB.User = "1:Ana";
			FB.Friends = "2:Bia,3:Caio";
			Console.SetError(log);
			Play.Do("click ArenaInfo OnFacebookConnect", "wait 0.5");
			Assert.Equal("BIA41,CAIO55", Rows());
			Play.Do("click ArenaInfo OnFacebookRecomend", "wait 0.5");
			Assert.Contains("invite True", log.ToString());
			PlayArena();
			int time = Mathf.FloorToInt(DSLevel.LevelTime);
			// After the run the server file holds Ana's line with id 1 and her floored time, and
			// the reopened ranking lists Ana first, then Bia and Caio.
			Assert.Contains("13\t1\t" + time + "\tAna", File.ReadAllText(Dir + "/scores"));
			Play.Do("click ArenaComplete OnOkClick", "wait 3", "click Pin#2 OnPinClick", "wait 1");
			Assert.Equal("ANA" + time.ToString("00") + ",BIA41,CAIO55", Rows());
			// Every cell receives a picture, and friend 3's picture is cached as a png.
			Assert.All(Play.Active().Select(g => g.GetComponent<ScoreCell>()).Where(c => c != null), c => Assert.NotNull(c.m_UserPicture.mainTexture));
			Assert.True(File.Exists(Config.PATH_PROFILE_PICS + "3.png"));
		} finally {
			// The console, the Facebook user data and the server are restored even when an
			// assertion fails.
			Console.SetError(err);
			FB.User = FB.Friends = null;
			s.Stop();
		}
	}
}
