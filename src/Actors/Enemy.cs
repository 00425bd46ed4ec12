/*
 * Adds enemy reactions to a Fighter: every hit that gets through shows the life fraction in the
 * enemy stats GUI, and death rolls the drop table for the enemy's level.
 */
using System;
using Gui;
using Interfaces;
using Objects;
using UnityEngine;

namespace Actors
{
	public class Enemy : Fighter
	{
		private void Drop ()
		{
			SimpleJSON.JSONNode drops = Helpers.DataSource.NPC_STATS ["data"] [m_Level - 1] ["drops"];
			for (int i = 0; i < drops.Count; i++) {
				// Each entry rolls on its own from 0 to 99, so chances 30 wins on 31 rolls in 100.
				// The amount runs from min up to max minus one. xp goes straight to the player,
				// and other items spawn as pickups here.
				if (drops [i] ["chances"].AsInt >= UnityEngine.Random.Range (0, 100)) {
					string item=drops [i] ["item"].Value;
					if (item == "xp") {
						Game.player.GiveItem (item, UnityEngine.Random.Range (drops [i] ["min"].AsInt, drops [i] ["max"].AsInt));
					} else {
						EnemyItemDrop.SpawnDrop (transform.position, item, UnityEngine.Random.Range (drops [i] ["min"].AsInt, drops [i] ["max"].AsInt));
					}
				}
			}
		}

		public override void OnReceiveHit (Fighter source, int hitHeight)
		{
			base.OnReceiveHit (source, hitHeight);
			GuiManager.enemyStats.Show (this, GetLifePercent ());
		}

		public override void Die (bool removeBody)
		{
			base.Die (removeBody);
			Drop ();
		}
	}
}
