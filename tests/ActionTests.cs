/*
 * Tests how level action scripts run: in order, one at a time, through skipping, restart and kill,
 * and the spawns of level 12. Level writes a ten-action script as level 90 and starts it. Each
 * test then moves game time on with Play.Do commands, presses the skip window's button or sets
 * Game.State, and checks between steps the sequence id, the spawned object and the level's state.
 */
using System.Linq;
using Gui;
using Helpers;
using LevelManager;
using UnityEngine;
using Xunit;

public class ActionTests
{
	// A level file in the datafiles folder: set 1, spawn "k", an unknown type, skippable wait, set 2, skipStop, cutscene, wait for playng, set 3.
	static ActionManager Level()
	{
		System.IO.File.WriteAllText(Config.PATH_DATAFILES + "level_90", "{\"actions\":[{\"type\":\"sequenceSet\",\"sequenceId\":1}," +
			"{\"type\":\"spawn\",\"objectName\":\"kikai\",\"instanceName\":\"k\"},{\"type\":\"nope\"},{\"type\":\"skipEnable\"}," +
			"{\"type\":\"wait\",\"time\":5},{\"type\":\"sequenceSet\",\"sequenceId\":2},{\"type\":\"skipStop\"},{\"type\":\"stateChange\",\"state\":\"cutscene\"},{\"type\":\"waitForState\",\"state\":\"playng\"},{\"type\":\"sequenceSet\",\"sequenceId\":3}]}");
		ActionManager level = ActionManager.SetupLevel(90);
		level.Play(false);
		return level;
	}

	static void Level12()
	{
		T3.Start();
		DSLevel.Unlock(12);
		MainMenu.Show();
		Play.Do("wait 1");
		T3.Pin(2);
		T3.Drive(() => Play.Find<SkipWindow>() != null);
	}

	[Fact]
	public void ActionsRunInOrderOneAtATimeSkippingUpToSkipStop()
	{
		T3.Start();
		ActionManager level = Level();
		GameObject k = level.GetObject("k");
		Play.Do("wait 4");
		// After 4 seconds the script is still held in its 5-second wait, so k is active and only
		// sequence 1 has been set.
		Assert.True(k.activeSelf && DataSource.SequenceId == 1 && T3.Idx() == 3);
		Play.Do("click SkipWindow OnSkipClick");
		// The skip jumps past the wait to skipStop, so sequence 2 is set and skipping has ended
		// there.
		Assert.True(DataSource.SequenceId == 2 && !level.IsSkipping && T3.Idx() == 7);
		Play.Do("wait 6");
		// Six more seconds still leave sequence 2, because waitForState holds the script until the
		// state is playng.
		Assert.Equal(2, DataSource.SequenceId);
		Game.State = States.playng;
		// Once the state is set, 0.6 seconds is enough for the last sequenceSet to run.
		Play.Do("wait 0.6");
		Assert.Equal(3, DataSource.SequenceId);
		// After the last action the level clears Game.currentLevel, and its spawned k is no longer
		// active.
		Assert.True(Game.currentLevel == null && !k.activeSelf);
	}

	[Fact]
	public void RestartRunsFromTheStartAndKillDropsEverything()
	{
		T3.Start();
		ActionManager level = Level();
		level.IsSkipping = true;
		level.Restart();
		Assert.True(!level.IsSkipping && T3.Idx() == 3 && level.GetObject("k").activeSelf && Play.Find<SkipWindow>() != null);
		// Restart must not leave a second k behind.
		Assert.Single(Play.Active(), o => o.name == "k");
		level.Kill();
		Play.Do("wait 6");
		// After Kill the level is gone, its k is dropped and the fighter death handler is cleared.
		Assert.True(Game.currentLevel == null && DataSource.SequenceId == 2);
		Assert.DoesNotContain(Play.Active(), o => o.name == "k");
		Assert.Null(Actors.Fighter.OnFighterDie);
	}

	[Fact]
	public void J14_SkipRunsTheCutsceneAtOnceUpToSkipStop()
	{
		Level12();
		Play.Do("click SkipWindow OnSkipClick");
		// The skip plays the whole cutscene at once: the state is playng, capanga stands at (0, 0,
		// 6), the camera zoom is 1 and the player faces +z.
		Assert.True(Game.State == States.playng && T3.Idx() == 26 && !Game.currentLevel.IsSkipping);
		Assert.True(Play.Find<SkipWindow>() == null && Play.Find<DialogWindow>() == null);
		Assert.Equal(new Vector3(0, 0, 6), T3.Enemy("capanga").transform.position);
		Assert.Equal(1f, Game.cameraMan.m_Zoom);
		Assert.True(Game.player.transform.forward.z > 0.99f);
	}

	[Fact]
	public void J20_SpawnersPlaceEnemiesAndDropFarOnesAndKills()
	{
		Level12();
		Play.Do("click SkipWindow OnSkipClick");
		System.Func<GameObject[]> guards = () => Play.Active().Where(o => o.name == "mastiff_03" || o.name == "mastiff_04").ToArray();
		// Just after the skip, only one of the two guards exists; the second one appears within
		// four more seconds.
		Assert.Single(guards());
		Play.Do("wait 1");
		// Each guard is placed between 2.5 and 3.5 units from (34, 0, 46).
		Assert.All(guards(), g => Assert.InRange(Vector3.Distance(g.transform.position, new Vector3(34, 0, 46)), 2.5f, 3.5f));
		Play.Do("wait 3");
		Assert.Equal(2, guards().Length);
		T3.Enemy("capanga").Die(true);
		Play.Do("wait 4", "click DialogWindow OnContinueClick", "wait 3");
		System.Func<GameObject[]> spawns = () => Play.Active().Where(o => o.name == "mastiff_01" || o.name == "mastiff_02").ToArray();
		Assert.Empty(spawns());
		while (spawns().Length == 0) T3.Walk(Vector3.forward, 0.1f);
		GameObject[] first = spawns();
		Assert.InRange(first.Length, 1, 3);
		// Each spawn appears 5 to 15 units ahead of the player along z.
		Assert.All(first, s => Assert.InRange(s.transform.position.z - Game.player.transform.position.z, 5, 15));
		System.Func<bool> kept = () => first.Any(s => s.activeInHierarchy && s.transform.parent.name.StartsWith("_spawnManager"));
		// At full stick the player outruns the spawns' chase.
		for (int i = 0; i < 20 && kept(); i++) Play.Do("press 400 300", "drag 400 150", "wait 2", "release");
		Assert.False(kept());
		GameObject guard = guards()[0];
		guard.GetComponent<Actors.Fighter>().Die(true);
		Play.Do("wait 3.1");
		// A guard that has died is deactivated within 3.1 seconds.
		Assert.False(guard.activeSelf);
	}
}
