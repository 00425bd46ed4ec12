/*
 * Places a trigger of the given radius at a position. When it fires, the sequence moves on and the
 * trigger object goes back to the action manager to drop.
 */
using UnityEngine;
using Objects;

namespace LevelManager
{
	public class WaitForTrigger : BaseAction
	{
		private Vector3 m_Position;
		private float m_Radius;
		private GameObject m_Trigger;

		public WaitForTrigger (Vector3 position, float radius)
		{
			m_Position = position;
			m_Radius = radius;
		}

		public override void Run ()
		{
			base.Run ();
			m_Trigger = Objects.Trigger.Setup ("trigger", m_Position, m_Radius, () => {
				Next ();
				m_ActionManager.DropObject (m_Trigger);
			});
		}
	}
}
