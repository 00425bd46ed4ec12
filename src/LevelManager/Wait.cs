/*
 * Pauses the level sequence for m_Time: Run schedules an invoke, and that invoke or a skip moves
 * to the next step.
 */
using UnityEngine;

namespace LevelManager
{
	public class Wait : BaseAction
	{
		private float m_Time;

		public Wait (float time)
		{
			m_Time = time;
		}

		public override void Run ()
		{
			base.Run ();
			m_ActionManager.InvokeAction (m_Time);
		}

		public override void Skip ()
		{
			base.Skip ();
			Next ();
		}

		public override void Invoke ()
		{
			base.Invoke ();
			Next ();
		}
	}
}
