/*
 * Sends the actor named through the action manager, or the player for "red", to a position at a
 * given speed. With m_Wait the sequence advances from the move callback; without it, it advances
 * at once. Skip stops the actor and warps it to the target.
 */
using Actors;
using UnityEngine;

namespace LevelManager
{
	public class MobileMoveTo : BaseAction
	{
		private string m_ActorName;
		
		private Vector3 m_Position;
		
		private float m_Speed;
		
		private bool m_Wait;
		
		private Mobile m_Mobile;
		
		public MobileMoveTo(string instanceName, Vector3 position, float speed, bool wait)
		{
			this.m_ActorName = instanceName;
			this.m_Position = position;
			this.m_Speed = speed;
			this.m_Wait = wait;
		}
		
		private void SetMobile()
		{
			if (this.m_ActorName == "red")
			{
				this.m_Mobile = Game.player.GetComponent<Mobile>();
			}
			else
			{
				this.m_Mobile = this.m_ActionManager.GetObject(this.m_ActorName).GetComponent<Mobile>();
			}
		}
		
		public override void Run()
		{
			base.Run();
			this.SetMobile();
			// The callback ignores its result, so a successful or a failed move both advance when
			// waiting. The path is reset before advancing.
			this.m_Mobile.Goto(this.m_Position, this.m_Speed, 999f, delegate(bool result)
			{
				if (this.m_Wait)
				{
					this.m_Mobile.ResetPath();
					this.Next();
				}
			});
			// Without waiting, Next runs here, and the m_Complete guard makes any later Next call
			// a no-op.
			if (!this.m_Wait)
			{
				this.Next();
			}
		}
		
		public override void Skip()
		{
			this.SetMobile();
			this.m_Mobile.Stop();
			this.m_Mobile.Warp(this.m_Position);
			this.Next();
		}
	}
}
