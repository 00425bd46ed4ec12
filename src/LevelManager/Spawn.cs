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
		
		private Vector3 m_lookAt;
		
		private bool m_AIEnable;
		
		private string m_InstanceName;
		
		private string m_ScreenName;
		
		private int m_ExtraLevels;
		
		public Spawn(string objectName, Vector3 position, Vector3 lookAt, bool aiEnable, string instanceName = null, string screenName = null, int extraLevels = 0)
		{
			this.m_ObjectName = objectName;
			this.m_Position = position;
			this.m_lookAt = lookAt;
			this.m_AIEnable = aiEnable;
			this.m_InstanceName = instanceName;
			// Screen name stored upper-cased; null stays null.
			this.m_ScreenName = (screenName != null) ? screenName.ToUpper() : null;
			this.m_ExtraLevels = extraLevels;
		}
		
		public override void Run()
		{
			base.Run();
			GameObject gameObject = Pool.PickObject(this.m_ObjectName, this.m_ActionManager.gameObject);
			// Registered before renaming, so the instance name is set on the already registered
			// object.
			this.m_ActionManager.AddObject(gameObject);
			if (this.m_InstanceName != null)
			{
				gameObject.name = this.m_InstanceName;
			}
			BaseAI component = gameObject.GetComponent<BaseAI>();
			// Level is user level plus extra, clamped to 1..40; user level 38 with extra 5 gives
			// 40.
			int num = Helpers.DataSource.UserLevel() + this.m_ExtraLevels;
			if (num < 1)
			{
				num = 1;
			}
			else if (num > 40)
			{
				num = 40;
			}
			component.Setup(Helpers.DataSource.NPC_STATS, num, Config.PLAYER_LAYER);
			component.Reset();
			component.Warp(this.m_Position);
			component.AIEnable = this.m_AIEnable;
			component.ScreenName = this.m_ScreenName;
			// A zero look-at means face the player, when one exists.
			Vector3 lookAt = this.m_lookAt;
			if (lookAt == Vector3.zero && Game.player != null)
			{
				lookAt = Game.player.transform.position;
			}
			component.transform.LookAt(lookAt);
			this.Next();
		}
	}
}
