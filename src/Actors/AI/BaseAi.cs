using UnityEngine;
using Actors;
using Interfaces;
using Gui;
using Helpers;

namespace Actors.AI
{
	public class BaseAI : Enemy
	{
		protected delegate void OnSinapseDelegate (int loop);

		protected OnSinapseDelegate m_OnSinapse;
		protected float m_SinapseTime;
		protected float m_Sinapse;
		private int m_Loop;
		private bool m_AIEnable;

		public bool AIEnable {
			get {
				return m_AIEnable;
			}
			set {
				m_AIEnable = value;
				if (!m_AIEnable)
					IsAgressive = false;
			}
		}

		protected override void Update ()
		{
			base.Update ();
			if (!AIEnable)
				return;
			// The AI stalls while it or the player is dead, or the player is missing.
			if (IsDead || Game.player == null || Game.player.IsDead)
				return;
			if (m_OnSinapse == null)
				return;
			if (Game.State != States.playng)
				return;
			// AIUpdate runs only once the countdown has gone below zero, so the first tick fires
			// on the frame after m_Sinapse goes negative.
			if (m_Sinapse < 0) {
				m_Sinapse = m_SinapseTime;
				// m_Loop counts ticks since the last SetSinapse and advances as the state is called,
				// so a state set during a tick also sees loop 0 on its first tick.
				AIUpdate ();
			}
			m_Sinapse -= Time.deltaTime;
		}

		public override void OnReceiveHit (Fighter source, int hitHeight)
		{
			// With the AI off the fighter ignores hits completely.
			if (AIEnable)
				base.OnReceiveHit (source, hitHeight);
		}

		protected void SetSinapse (OnSinapseDelegate sinapse)
		{
			// Switching state resets the loop counter, so each state sees loop 0 on its first
			// tick.
			m_Loop = 0;
			
			m_OnSinapse = sinapse;
		}

		protected virtual void AIUpdate ()
		{
			m_OnSinapse (m_Loop++);
		}
	}
}
