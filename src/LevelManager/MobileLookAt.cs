/*
 * Turns the actor named through the action manager, or the player when the name is "red", toward a
 * point, then advances immediately.
 */
using Actors;
using UnityEngine;

namespace LevelManager
{
	public class MobileLookAt : BaseAction
	{
		private string m_ActorName;
		
		private Vector3 m_Direction;
		
		private Mobile m_Mobile;
		
		public MobileLookAt(string instanceName, Vector3 direction)
		{
			this.m_ActorName = instanceName;
			this.m_Direction = direction;
		}
		
		private void SetMobile()
		{
		}
		
		public override void Run()
		{
			base.Run();
			if (this.m_ActorName == "red")
			{
				this.m_Mobile = Game.player.GetComponent<Mobile>();
			}
			else
			{
				this.m_Mobile = this.m_ActionManager.GetObject(this.m_ActorName).GetComponent<Mobile>();
			}
			// m_Direction goes to Transform.LookAt as a world position to face, not as a direction
			// vector.
			this.m_Mobile.transform.LookAt(this.m_Direction);
			this.Next();
		}
	}
}
