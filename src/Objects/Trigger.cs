/*
 * One-shot pooled sphere trigger. Setup picks it from the pool, registers it with the current
 * level and sets its name, position, radius and callback. The first collider to enter runs the
 * callback, then the trigger returns to the level.
 */
using UnityEngine;
using Gui;

namespace Objects {
	public class Trigger : BaseBehaviour {

		private float m_Radius;
		private System.Action m_OnEnter;

		public static GameObject Setup( string instanceName, Vector3 position, float radius, System.Action onEnter ) {
			Trigger trigger = Interfaces.Pool.PickObject( "Trigger", Game.currentLevel.gameObject ).GetComponent< Trigger >();
			Game.currentLevel.AddObject( trigger.gameObject );

			trigger.name = instanceName;
			trigger.transform.position = position;

			trigger.SetupManager( onEnter, radius );

			return trigger.gameObject;
		}

		public void SetupManager( System.Action onEnter, float radius ) {
			m_OnEnter = onEnter;
			m_Radius = radius;
			GetComponent< SphereCollider >().radius = m_Radius;
		}

		private void OnTriggerEnter( Collider collision ) {
			m_OnEnter();
			// Cleared after the call so the delegate isn't held. Setup must pass a non-null
			// action, because it is called without a check.
			m_OnEnter = null;

			Game.currentLevel.DropObject( this.gameObject );
		}

		private void OnDrawGizmos() {
			Gizmos.DrawWireSphere( transform.position, m_Radius );
		}
	}
}
