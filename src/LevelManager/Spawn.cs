/*
 * Takes an object from the pool with the action manager's game object as the parent argument,
 * hands it to the manager and renames it when an instance name is given. It then sets up its AI at
 * a clamped level, warps it into place and turns it before advancing.
 */
using Actors.AI;
using Interfaces;
using System;
using UnityEngine;

namespace LevelManager
{
	public class Spawn : BaseAction
	{
		private string m_ObjectName;
		
		private Vector3 m_Position;
		
		private Vector3 m_LookAt;
		
		private bool m_AIEnable;
		
		private string m_InstanceName;
		
		private string m_ScreenName;
		
		private int m_ExtraLevels;
		
		public Spawn(string objectName, Vector3 position, Vector3 lookAt, bool aiEnable, string instanceName = null, string screenName = null, int extraLevels = 0)
		{
			this.m_ObjectName = objectName;
			this.m_Position = position;
			this.m_LookAt = lookAt;
			this.m_AIEnable = aiEnable;
			this.m_InstanceName = instanceName;
			// The screen name is stored upper-cased; a null screen name stays null.
			this.m_ScreenName = (screenName != null) ? screenName.ToUpper() : null;
			this.m_ExtraLevels = extraLevels;
		}
		
		public override void Run()
		{
			base.Run();
			GameObject go = Pool.PickObject(this.m_ObjectName, this.m_ActionManager.gameObject);
			this.m_ActionManager.AddObject(go);
			if (this.m_InstanceName != null)
			{
				go.name = this.m_InstanceName;
			}
			BaseAI ai = go.GetComponent<BaseAI>();
			// The level is the user level plus m_ExtraLevels, clamped to the range 1 to
			// Config.ENEMY_MAX_LEVEL. For example, user level 2 with extraLevels -3 gives -1,
			// which is raised to 1.
			int level = Helpers.DataSource.UserLevel() + this.m_ExtraLevels;
			if (level < 1)
			{
				level = 1;
			}
			else if (level > Config.ENEMY_MAX_LEVEL)
			{
				level = Config.ENEMY_MAX_LEVEL;
			}
			ai.Setup(Helpers.DataSource.NPC_STATS, level, Config.PLAYER_LAYER);
			ai.Reset();
			ai.Warp(this.m_Position);
			ai.AIEnable = this.m_AIEnable;
			ai.ScreenName = this.m_ScreenName;
			Vector3 lookAt = this.m_LookAt;
			// A zero lookAt means face the player when one exists. With no player it stays zero,
			// and the AI turns toward the world origin.
			if (lookAt == Vector3.zero && Game.player != null)
			{
				lookAt = Game.player.transform.position;
			}
			ai.transform.LookAt(lookAt);
			this.Next();
		}
	}
}
