/*
 * Drives the first fight of level 11 through simulated touches and timed waits, checking movement,
 * combos, blocking, damage and knockdown rules, death, experience and item drops. Fight opens the
 * level from the map and fixes Unity's random seed so that AI choices and drops repeat; with
 * stopAi it puts the game in the cutscene state before returning the player. Foe and Drops look up
 * named enemies and live drop objects among the active scene objects.
 */
using System.Linq;
using Actors;
using Gui;
using Helpers;
using UnityEngine;
using Xunit;

public class FightTests
{
	// Level 11 from the map to its first fight (playng); chance fixed by the seed.
	static Player Fight(int seed = 1, bool stopAi = false)
	{
		Play.Start();
		Random.InitState(seed);
		Play.Do("wait 1", "click MainMenu OnCloseWellcome", "click Pin OnPinClick", "click LevelInfo OnPlayClick", "wait 3",
			"click DialogWindow OnContinueClick", "wait 1", "click DialogWindow OnContinueClick", "wait 1");
		Assert.Equal(States.playng, Game.State);
		if (stopAi) Game.State = States.cutscene;
		return Game.player;
	}

	static Enemy Foe(string name) => Play.Find<Enemy>(name);

	static Objects.EnemyItemDrop[] Drops() => Play.Active().Select(g => g.GetComponent<Objects.EnemyItemDrop>()).Where(d => d != null).ToArray();

	[Fact]
	public void J7_StickMovesTapsComboSwipeBlocks_EnemiesFightBackUntilGameOver()
	{
		Player p = Fight();
		// Pressing at (200,300) and dragging to (200,200) moves the player past z -2 within 0.3 s,
		// and releasing stops it dead.
		Play.Do("press 200 300", "drag 200 200", "wait 0.3");
		Assert.True(p.transform.position.z < -2);
		Play.Do("release");
		Assert.Equal(Vector3.zero, p.Velocity);
		// A tap at (1000,600) starts no combo, while each tap at (1000,200), spaced 0.5 s apart,
		// raises SequenceId by one up to 5 and hurts the enemy.
		Play.Do("press 1000 600", "release");
		Assert.Equal(0, p.SequenceId);
		for (int i = 1; i <= 5; i++) {
			Play.Do("press 1000 200", "release");
			Assert.Equal(i, p.SequenceId);
			Play.Do("wait 0.5");
		}
		Assert.True(GuiManager.enemyStats.gameObject.activeSelf);
		Assert.True(GuiManager.enemyStats.m_LifeBar.value < 1);
		// A horizontal swipe on the right side holds the block only while the finger stays down.
		Play.Do("press 1000 200", "drag 1100 200");
		Assert.True(p.IsBlocking);
		Play.Do("release");
		Assert.False(p.IsBlocking);
		// Left alone, the enemies hurt the player within 10 s and the HUD bar mirrors the life
		// fraction; within 60 more seconds the state is dead and a GameOver window is shown.
		Play.Do("wait 10");
		Assert.True(p.GetLifePercent() < 1);
		Assert.Equal(p.GetLifePercent(), GuiManager.playerStats.m_LifeBar.value);
		Play.Do("wait 60");
		Assert.Equal(States.dead, Game.State);
		Assert.NotNull(Play.Find<GameOver>());
	}

	[Fact]
	public void J8_SuperHitKillDropsXpToThePlayerAndPickupsCollectedByWalkingOver()
	{
		Player p = Fight(5);
		// Holding the attack area for 1.6 s gives the super hit, sequence 101, which with seed 5
		// kills aluno1 and leaves a red coin.
		Play.Do("press 1000 200", "wait 1.6", "release");
		Assert.Equal(101, p.SequenceId);
		Play.Do("wait 0.6");
		Assert.True(Foe("aluno1").IsDead);
		Assert.InRange(DataSource.ItemCount("xp"), 20, 30);
		Assert.Contains(Drops(), d => d.m_DropabeItems == "red-coin");
		Play.Do("press 200 300", "drag 180 348", "wait 0.3", "release");
		Assert.Equal(1, DataSource.ItemCount("red-coin"));
		Assert.Empty(Drops());
		// Walking away and back over the same spot leaves the count at 1, because the drop is gone
		// once collected.
		Play.Do("press 200 300", "drag 220 252", "wait 0.3", "release", "press 200 300", "drag 180 348", "wait 0.3", "release");
		Assert.Equal(1, DataSource.ItemCount("red-coin"));
	}

	[Fact]
	public void Damage_IsAttackMinusHalfDefenceAfterExtras_BlockingAddsDefenceWithoutKnockdown()
	{
		Player p = Fight(stopAi: true);
		Enemy e = Foe("aluno1");
		// Life is read on a 60-point scale: the bare hit costs 10, the hit with black-glove costs
		// 11.2, and the hit on a blocking enemy costs 10.95 without knocking it down.
		e.OnReceiveHit(p, 1);
		Assert.Equal(50, e.GetLifePercent() * 60, 3);
		DataSource.EquipItem("black-glove");
		e.OnReceiveHit(p, 1);
		Assert.Equal(38.8f, e.GetLifePercent() * 60, 3);
		e.IsBlocking = true;
		e.OnReceiveHit(p, 1);
		Assert.Equal(27.85f, e.GetLifePercent() * 60, 3);
		Assert.False(e.IsKnockedDown);
		DataSource.EquipItem("headguard");
		// With headguard equipped, the enemy's hit costs the player 4.7 of 100.
		p.OnReceiveHit(e, 1);
		Assert.Equal(95.3f, p.GetLifePercent() * 100, 3);
	}

	[Fact]
	public void Knockdown_WhenBalanceRunsOut_FrozenUntilStandingUp_AndAHitCancelsThePendingAttack()
	{
		Player p = Fight(stopAi: true);
		Enemy e = Foe("aluno1");
		e.Warp(p.transform.position + p.transform.forward * 1.5f);
		// A hit that lands while sequence_01 is pending cancels that attack, so the enemy in reach
		// is still at full life after 0.5 s.
		p.PlaySequence(Sequences.sequence_01, false);
		p.OnReceiveHit(e, 1);
		Play.Do("wait 0.5");
		Assert.Equal(1, e.GetLifePercent());
		// A super hit knocks the player down and freezes it; a further hit still costs half the
		// life, and 4 s later the player is up again.
		e.IsSuperHit = true;
		p.OnReceiveHit(e, 1);
		Assert.True(p.IsKnockedDown && p.IsFrozen);
		p.OnReceiveHit(e, 1);
		Assert.Equal(0.5f, p.GetLifePercent(), 3);
		Play.Do("wait 4");
		Assert.False(p.IsKnockedDown || p.IsFrozen);
		Game.State = States.playng;
		// Four hits use up the enemy's balance; it is still down at 1.9 s and back up by 4.4 s.
		for (int i = 0; i < 4; i++) e.OnReceiveHit(p, 1);
		Assert.True(e.IsKnockedDown && e.IsFrozen);
		Play.Do("wait 1.9");
		Assert.True(e.IsKnockedDown);
		Play.Do("wait 2.5");
		Assert.False(e.IsKnockedDown || e.IsFrozen);
	}

	[Fact]
	public void Goto_AGoalSetWhenTheLastIsReachedIsWalkedToo()
	{
		Fight(stopAi: true);
		Enemy e = Foe("aluno1");
		Vector3 second = e.transform.position + new Vector3(4, 0, 6);
		bool reached = false;
		// The second Goto is issued from the first one's callback and is still walked; the enemy
		// stops 1.5 to 2 units short of that goal.
		e.Goto(e.transform.position + Vector3.right * 4, 5, 10, r => e.Goto(second, 5, 10, r2 => reached = r2));
		Play.Do("wait 5");
		Assert.True(reached);
		Assert.InRange(Vector3.Distance(second, e.transform.position), 1.5f, 2);
	}

	[Fact]
	public void Death_FreezesAndFiresTheDieEventAfterTheCorpseTime()
	{
		Player p = Fight(stopAi: true);
		Enemy e = Foe("aluno1");
		Fighter died = null;
		// The die event fires later than 2.5 s and by 3.5 s after the killing super hit.
		Fighter.OnFighterDie += f => died = f;
		p.IsSuperHit = true;
		e.OnReceiveHit(p, 1);
		Assert.True(e.IsDead && e.IsFrozen);
		Play.Do("wait 2.5");
		Assert.Null(died);
		Play.Do("wait 1");
		Assert.Same(e, died);
	}

	[Fact]
	public void GiveXp_LevelsUpOverSeveralThresholds_StatsFromPcStats_CapKeepsLevel30()
	{
		Player p = Fight(stopAi: true);
		// 300 xp raises the player from level 1 to level 3 with 40 xp left over, gives a MaxLife
		// of 130 and adds a LevelUp child object.
		p.GiveItem("xp", 300);
		Assert.Equal(3, p.GetLevel());
		Assert.Equal(3, DataSource.UserLevel());
		Assert.Equal(40, DataSource.ItemCount("xp"));
		Assert.Equal(130, p.MaxLife);
		Assert.NotNull(p.transform.FindChild("LevelUp"));
		// At level 30, twice the last threshold neither raises the level nor changes the stored 40
		// xp.
		p.Setup(DataSource.PC_STATS, 30, Config.ENEMY_LAYER);
		p.GiveItem("xp", 2 * DataSource.PC_STATS["data"][29]["xpToUpgrade"].AsInt);
		Assert.Equal(30, p.GetLevel());
		Assert.Equal(40, DataSource.ItemCount("xp"));
	}

	[Fact]
	public void Drop_ChanceOf100AlwaysDrops_BelowZeroNever()
	{
		Player p = Fight(stopAi: true);
		// Row 0 now drops coins and xp at chance 100 and red coins at -1. Two kills yielding 14 xp
		// and 6 coins mean each kill gave the minimums, 7 and 3.
		DataSource.NPC_STATS["data"][0]["drops"] = SimpleJSON.JSON.Parse("[{'item':'coin','chances':100,'min':3,'max':4},{'item':'red-coin','chances':-1,'min':1,'max':2},{'item':'xp','chances':100,'min':7,'max':8}]".Replace('\'', '"'));
		int coins = DataSource.ItemCount("coin");
		p.IsSuperHit = true;
		Foe("aluno1").OnReceiveHit(p, 1);
		Foe("aluno2").OnReceiveHit(p, 1);
		Assert.Equal(14, DataSource.ItemCount("xp"));
		Assert.All(Drops(), d => Assert.Equal("coin", d.m_DropabeItems));
		foreach (var d in Drops()) {
			// Warping onto each drop and waiting 0.1 s collects it.
			p.Warp(d.transform.position);
			Play.Do("wait 0.1");
		}
		Assert.Equal(coins + 6, DataSource.ItemCount("coin"));
	}
}
