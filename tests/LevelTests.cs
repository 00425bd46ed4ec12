/*
 * Plays whole levels end to end with a scripted player. T3 restarts with a fixed seed, opens map
 * pins, steers with the stick, finds enemies and keeps playing until a condition holds, reading
 * the level's action index by reflection to know how far the level has got. The cases follow story
 * levels 11 and 12 and the arena through every action type, check first-clear rewards and saving,
 * check restart and exit after game over, run a gate from a level file written on the spot, and
 * check how the minimap is set up for each level.
 */
using System;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using Gui;
using Helpers;
using UnityEngine;
using Xunit;

static class T3
{
	// A fresh start with the welcome window closed; chance fixed by the seed.
	public static void Start()
	{
		Play.Start();
		UnityEngine.Random.InitState(1);
		Play.Do("click MainMenu OnCloseWellcome", "wait 2");
	}

	/// <summary>
	/// Reads the level's private action index by reflection, giving -1 when no level is loaded.
	/// </summary>
	public static int Idx() => Game.currentLevel == null ? -1 : (int)typeof(LevelManager.ActionManager).GetField("m_ActionIndex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.currentLevel);

	/// <summary>
	/// k picks the pin by its index suffix; info names the briefing window whose play button is
	/// clicked next, LevelInfo for story levels and ArenaInfo for the arena.
	/// </summary>
	public static void Pin(int k, string info = "LevelInfo") => Play.Do("click Pin#" + k + " OnPinClick", "click " + info + " OnPlayClick", "wait 2");

	public static void Walk(Vector3 d, float t)
	{
		// The drag runs 60 pixels from (400,300) in the world direction, with x mapped to screen x
		// and z to screen y, and is held for t seconds.
		d = d.normalized * 60;
		Play.Do("press 400 300", "drag " + (int)(400 + d.x) + " " + (int)(300 + d.z), "wait " + t, "release");
	}

	/// <summary>
	/// Given a name, returns that AI even if it is dead or idle; otherwise returns the nearest
	/// enabled, living AI within range of the player, or null.
	/// </summary>
	public static Actors.AI.BaseAI Enemy(string name = null, float range = 15) => Play.Active().Select(o => o.GetComponent<Actors.AI.BaseAI>())
		.Where(a => a != null && (name != null ? a.name == name : a.AIEnable && !a.IsDead && Vector3.Distance(a.transform.position, Game.player.transform.position) < range))
		.OrderBy(a => Vector3.Distance(a.transform.position, Game.player.transform.position)).FirstOrDefault();

	// Plays as a player would until done: continues dialogs, walks to the goal or the nearest fighting enemy, super-hits it when near.
	public static void Drive(Func<bool> done, Func<Vector3?> goal = null)
	{
		// Runs at most 400 steps. Each step continues a dialog, waits out a state other than
		// playing, or acts, so a level that stops advancing ends at the assertion below, which
		// reports the action index and the state.
		for (int i = 0; i < 400 && !done(); i++) {
			if (Play.Find<DialogWindow>() != null) {
				Play.Do("click DialogWindow OnContinueClick", "wait 0.2");
			} else if (Game.State != States.playng || Game.player == null) {
				Play.Do("wait 0.5");
			} else {
				Actors.AI.BaseAI e = Enemy();
				Vector3 d = e == null ? Game.player.transform.forward : e.transform.position - Game.player.transform.position;
				Vector3? g = goal == null ? null : goal();
				// Below half life, medicine is used, but not again while it is still equipped.
				if (Game.player.GetLifePercent() < 0.5f && !DataSource.IsEquipped("medicine")) Play.Do("click InGame OmMedicineClick");
				// Within 3 units of an enemy it super-hits; otherwise it walks for one second
				// toward the goal if one is given, else toward the enemy, else straight ahead.
				if (e != null && d.magnitude < 3) Play.Do("press 1000 200", "wait 1.6", "release", "wait 1");
				else Walk(g.HasValue ? g.Value - Game.player.transform.position : d, 1);
			}
		}
		Assert.True(done(), "stuck at " + Idx() + " " + Game.State);
	}
}

public class LevelTests
{
	static bool Near(Vector3 a, float x, float z, float r = 0.5f) => Vector3.Distance(a, new Vector3(x, 0, z)) < r;

	[Fact]
	public void J6_StoryAndArenaLevelsRunEveryActionType()
	{
		T3.Start();
		T3.Pin(1);
		// Action 8 of level 11 is the opening cutscene: the camera sits at its offset from the
		// player, Gueto01 plays, mestre's AI is off, the fade is cleared and the welcome message
		// is shown.
		T3.Drive(() => T3.Idx() == 8);
		Assert.Equal(GameMode.history, Game.currentGameMode);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(Game.player.transform.position + Game.cameraMan.m_Offset, Game.cameraMan.transform.position);
		Assert.Contains("Gueto01", MasterAudio.Describe());
		Assert.False(T3.Enemy("mestre").AIEnable);
		Assert.Equal(States.cutscene, Game.State);
		Assert.Equal(0f, GuiManager.fadeWindow.alpha);
		Assert.StartsWith("BEM-VINDO", Play.Find<UILabel>("m_Message").text);
		T3.Drive(() => T3.Idx() == 17);
		Assert.Null(T3.Enemy("aluno1"));
		Play.Do("click InGame OnPauseClick", "wait 1", "click MainMenu OnCloseMap");
		T3.Drive(() => Play.Find<LevelComplete>() != null);
		// Finishing level 11 sets sequence 1 and unlocks level 12.
		Assert.Equal(1, DataSource.SequenceId);
		Assert.True(DataSource.dbProgress["levels"][12]["enabled"].AsBool);
		Play.Do("click LevelComplete OnOkClick");
		// OK goes straight into level 12. At action 16 it offers a skip window, switches the
		// minimap to ExtremeTown, places capanga at (0,8) with the player facing +z, and zooms the
		// camera to 0.7.
		T3.Drive(() => T3.Idx() == 16);
		Assert.Equal(12, Game.currentLevel.LevelIndex);
		Assert.NotNull(Play.Find<SkipWindow>());
		Assert.Equal("ExtremeTown", GuiManager.miniMap.m_Map.worldName);
		Assert.True(Near(T3.Enemy("capanga").transform.position, 0, 8) && Game.player.transform.forward.z > 0.99f);
		Assert.Equal(0.7f, Game.cameraMan.m_Zoom);
		// By action 26 the skip window is gone, the zoom is back to 1 and capanga's AI is on.
		T3.Drive(() => T3.Idx() == 26);
		Assert.Null(Play.Find<SkipWindow>());
		Assert.Equal(1f, Game.cameraMan.m_Zoom);
		Assert.True(T3.Enemy("capanga").AIEnable);
		Play.Do("wait 1");
		// Two mastiffs spawn near (34,46) and the spawn manager is disabled.
		Assert.Equal(2, Play.Active().Count(o => o.name.StartsWith("mastiff_0") && Near(o.transform.position, 34, 46, 3.6f)));
		Assert.False(PlayerLoop.Roots.Single(o => o.name == "_spawnManager_spawnManager").GetComponent<Interfaces.SpawnManager>().enabled);
		T3.Drive(() => T3.Idx() == 39);
		Assert.DoesNotContain(Play.Active(), o => o.name == "mastiff_01" || o.name == "mastiff_02");
		Assert.True(Near(Play.Find<Objects.Gate>("portao").transform.position, 0, 30));
		// The goal steers the walk to the gate at (0,30) until the AreaEnter prompt appears.
		T3.Drive(() => Play.Find<AreaEnter>() != null, () => new Vector3(0, 0, 30));
		Play.Do("click AreaEnter OnYesClick");
		T3.Drive(() => T3.Idx() == 43);
		// Action 43 puts the player at (30,38) and chefe at (26,46) and raises a barrier; action
		// 49 starts the boss track.
		Assert.True(Near(Game.player.transform.position, 30, 38) && Near(T3.Enemy("chefe").transform.position, 26, 46));
		Assert.NotNull(Play.Find<Objects.Barrier>());
		T3.Drive(() => T3.Idx() == 49);
		Assert.Contains("YourTimeHasCome", MasterAudio.Describe());
		// The win removes the barrier, stops that track and sets sequence 2. OK then clears the
		// player, the minimap and the drops and returns to the map.
		T3.Drive(() => Play.Find<LevelComplete>() != null);
		Assert.Null(Play.Find<Objects.Barrier>());
		Assert.DoesNotContain("YourTimeHasCome", MasterAudio.Describe());
		Assert.Equal(2, DataSource.SequenceId);
		Play.Do("click LevelComplete OnOkClick");
		T3.Drive(() => Game.currentLevel == null);
		Assert.True(Game.player == null && GuiManager.miniMap == null && Play.Find<Objects.EnemyItemDrop>() == null);
		Assert.Equal(States.mainMenu, Game.State);
		T3.Pin(3, "ArenaInfo");
		// On arena pin 3 the goal is the nearest enemy within 99 units, so the player seeks out
		// foes anywhere until ArenaComplete appears.
		T3.Drive(() => Play.Find<ArenaComplete>() != null, () => T3.Enemy(null, 99)?.transform.position);
		Assert.Equal(GameMode.arena, Game.currentGameMode);
		Assert.Equal("Arena", GuiManager.miniMap.m_Map.worldName);
		Play.Do("click ArenaComplete OnOkClick");
		T3.Drive(() => Game.currentLevel == null);
		Assert.NotNull(Play.Find<MainMenu>());
	}

	[Fact]
	public void J11_LevelCompleteSavesGoalsAndRewardsOnlyTheFirstTime()
	{
		T3.Start();
		// The same clear is played twice so the first and the repeat rewards can be compared.
		for (int run = 1; run <= 2; run++) {
			T3.Pin(1);
			T3.Drive(() => T3.Idx() == 17);
			Play.Do("click InGame OnPauseClick", "wait 1", "click MainMenu OnCloseMap");
			int coins = DataSource.ItemCount("coin");
			T3.Drive(() => Play.Find<LevelComplete>() != null);
			LevelComplete window = Play.Find<LevelComplete>();
			// Two of three stars light on both runs, while the reward sprite and the 100 coins
			// come only on the first run.
			Assert.Equal(new[] { "star-active", "star-active", "star-inactive" }, window.m_Stars.Select(s => s.spriteName));
			Assert.Equal(run == 1, window.m_RewardSprites[0].gameObject.activeSelf);
			Assert.Equal(coins + (run == 1 ? 100 : 0), DataSource.ItemCount("coin"));
			// By the time the window appears the game has saved: the user prefs equal the
			// in-memory user, and the database counts one play per run.
			Assert.Equal(DataSource.dbUser.SaveToBase64(), PlayerPrefs.GetString("user"));
			Assert.Equal(run, Interfaces.Database.GetNode("progress")["levels"][11]["playCount"].AsInt);
			Assert.Equal(2, DSLevel.Score(11, StatisticItems.maxDefeateds));
			// OK leads into level 12; skipping and then pausing there leaves the map open for the
			// next run's pin click.
			Play.Do("click LevelComplete OnOkClick", "wait 3", "click SkipWindow OnSkipClick");
			Assert.Equal(12, Game.currentLevel.LevelIndex);
			Play.Do("click InGame OnPauseClick", "wait 1");
		}
	}

	[Fact]
	public void J12_GameOverRestartsTheLevelOrClosesToTheMap()
	{
		T3.Start();
		T3.Pin(1);
		T3.Drive(() => T3.Idx() == 13);
		Game.player.Die(true);
		Assert.Equal(States.dead, Game.State);
		// Restart goes back to action 8 at full life with a single enemy; closing from game over
		// instead unloads the level and removes the enemies.
		Play.Do("click GameOver OnRestartClick", "wait 2");
		Assert.True(T3.Idx() == 8 && Play.Find<GameOver>() == null && Game.player.GetLifePercent() == 1);
		Assert.Single(Play.Active(), o => o.GetComponent<Actors.Enemy>() != null);
		T3.Drive(() => T3.Idx() == 13);
		Game.player.Die(true);
		Play.Do("click GameOver OnCloseClick", "wait 1");
		Assert.True(Game.currentLevel == null);
		Assert.NotNull(Play.Find<MainMenu>());
		Assert.Null(Play.Find<Actors.Enemy>());
	}

	[Fact]
	public void J13_GateAsksForItemsPaysAndWarps()
	{
		T3.Start();
		// The written level sets up a gate at z 6 that needs one red-coin and warps to (20,20),
		// where a trigger sets sequence 7.
		System.IO.File.WriteAllText(Config.PATH_DATAFILES + "level_91", "{\"actions\":[{\"type\":\"playerSetup\",\"visible\":true}," +
			"{\"type\":\"gateSetup\",\"description\":\"D\",\"position\":{\"z\":6},\"destination\":{\"x\":20,\"z\":20},\"required\":[{\"itemId\":\"red-coin\",\"amount\":1}]}," +
			"{\"type\":\"stateChange\",\"state\":\"playng\"},{\"type\":\"waitForTrigger\",\"x\":20,\"z\":20,\"radius\":2},{\"type\":\"sequenceSet\",\"sequenceId\":7}]}");
		MainMenu.Hide();
		LevelManager.ActionManager.SetupLevel(91).Play(false);
		T3.Walk(Vector3.forward, 1);
		Play.Do("click AreaEnter OnYesClick", "wait 2.1");
		Assert.Equal(States.cutscene, Game.State);
		// Without the coin, accepting keeps the game in cutscene and shows the missing-items
		// message; refusing resumes play in front of the gate.
		Assert.Equal("VOCÊ NÃO TEM TODOS OS ITENS NECESSÁRIOS", Play.Find<AreaEnter>().m_Description.text);
		Play.Do("click AreaEnter OnNoClick", "wait 1");
		Assert.True(Game.State == States.playng && Game.player.transform.position.z < 6);
		Game.player.GiveItem("red-coin", 1);
		// Stepping back and then forward again re-enters the gate area so the prompt appears once
		// more.
		T3.Walk(Vector3.back, 0.5f);
		T3.Walk(Vector3.forward, 1);
		Play.Do("click AreaEnter OnYesClick", "wait 0.1");
		// With the coin, accepting starts a fade before any warp; a second later the coin is
		// spent, the player is at (20,20) and the trigger has set sequence 7.
		Assert.True(GuiManager.fadeWindow.alpha > 0 && Game.player.transform.position.z < 6);
		Play.Do("wait 1");
		Assert.Equal(0, DataSource.ItemCount("red-coin"));
		Assert.True(Near(Game.player.transform.position, 20, 20) && DataSource.SequenceId == 7);
	}

	[Fact]
	public void J15_MiniMapShowsTheLevelMapFollowsAndHidesWithThePlayer()
	{
		T3.Start();
		T3.Pin(1);
		T3.Drive(() => T3.Idx() == 8);
		NJGMap map = GuiManager.miniMap.m_Map;
		// Level 11's minimap uses ExtremeTown at zoom 6 with bounds of 300 by 360.
		Assert.True(map.worldName == "ExtremeTown" && map.miniMap.zoom == 6 && map.boundsSize == new Vector3(300, 20, 360));
		Play.Do("click DialogWindow OnContinueClick", "click DialogWindow OnContinueClick", "wait 1", "click InGame OnPauseClick", "wait 1");
		// Unlocking level 13 and showing the menu again makes arena pin 2 playable.
		DSLevel.Unlock(13);
		MainMenu.Show();
		Play.Do("wait 1");
		T3.Pin(2, "ArenaInfo");
		T3.Drive(() => T3.Idx() == 12);
		// The same map object is set up again for the arena: zoom 4, 50 by 50 bounds centred on
		// the origin, the Arena texture, and the player as target.
		Assert.Same(map, GuiManager.miniMap.m_Map);
		Assert.True(map.worldName == "Arena" && map.miniMap.zoom == 4 && map.boundsSize == new Vector3(50, 20, 50) && map.boundsCenter == Vector3.zero);
		Assert.Same(Resources.Load("maps/Arena"), map.mapTexture);
		Assert.Same(Game.player.transform, map.miniMap.target);
		Play.Do("wait 2");
		// Killing every enemy ends the arena; after OK the minimap, its panel and the player are
		// all gone.
		foreach (Actors.Enemy e in Play.Active().Select(o => o.GetComponent<Actors.Enemy>()).Where(e => e != null).ToList()) e.Die(true);
		T3.Drive(() => Play.Find<ArenaComplete>() != null);
		Play.Do("click ArenaComplete OnOkClick", "wait 2");
		Assert.True(GuiManager.miniMap == null && Play.Find<MiniMapPanel>() == null && Game.player == null);
	}
}
