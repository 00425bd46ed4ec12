/*
 * When visible, shows a fixed minimap, picks the player from the pool if there is none, sets it up
 * and resets it, and may warp it. When hidden, returns the player to the pool, clears Game.player
 * and hides the minimap. Both branches advance immediately.
 */
using Actors;
using Gui;
using Helpers;
using Interfaces;
using UnityEngine;

namespace LevelManager
{
	public class PlayerSetup : BaseAction
	{
		private bool m_Visible;
		
		private Vector3 m_Position;
		
		private bool m_ForceWarp;
		
		public PlayerSetup(bool visible)
		{
			this.m_Visible = visible;
			this.m_Position = Vector3.zero;
		}
		
		public PlayerSetup(bool visible, Vector3 position, bool forceWarp)
		{
			this.m_Visible = visible;
			this.m_Position = position;
			this.m_ForceWarp = forceWarp;
		}
		
		public override void Run()
		{
			base.Run();
			if (this.m_Visible)
			{
				MiniMapPanel.Show("ExtremeTown", 6f, new Vector3(300f, 20f, 360f), new Vector3(-15f, 0f, 25f));
				if (Game.player == null)
				{
					Pool.PickObject("red", null);
				}
				Game.player.Setup(DataSource.PC_STATS, DataSource.UserLevel(), Config.ENEMY_LAYER);
				Game.player.Reset();
				MiniMapPanel.SetTarget(Game.player.transform);
				// The warp happens on a run that is not continuing, or whenever m_ForceWarp is
				// set. The one-argument constructor leaves m_ForceWarp false and the position at
				// the origin.
				if (!this.m_ActionManager.IsContinuing() || this.m_ForceWarp)
				{
					Game.player.Warp(this.m_Position);
				}
			}
			else
			{
				if (Game.player != null)
				{
					Pool.DropObject(Game.player.gameObject);
					Game.player = null;
				}
				MiniMapPanel.Hide();
			}
			this.Next();
		}
	}
}
