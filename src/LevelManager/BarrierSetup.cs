/*
 * Builds a barrier from points in the level JSON: Run takes a Barrier from the pool, registers it
 * with the manager for later cleanup, adds each point as a link and moves on once drawing
 * finishes.
 */
using UnityEngine;
using SimpleJSON;

namespace LevelManager {
	public class BarrierSetup : BaseAction {
		Vector2[] m_Points;
		bool m_LinkLast;

		public BarrierSetup(JSONNode node) {
			m_Points = new Vector2[node ["points"].Count];
			for (int i = 0; i < m_Points.Length; i++) {
				// The JSON z value is stored in the Vector2's y, which Run passes as AddLink's
				// second coordinate.
				m_Points [i] = new Vector2 (node ["points"] [i] ["x"].AsFloat,
				                            node ["points"] [i] ["z"].AsFloat);
			}
			m_LinkLast = node ["linkLast"].AsBool;
		}

		public override void Run () {
			base.Run ();
			GameObject obj = Interfaces.Pool.PickObject ("Barrier", m_ActionManager.gameObject);
			m_ActionManager.AddObject (obj);
			Objects.Barrier barrier = obj.GetComponent<Objects.Barrier>();
			for (int i = 0; i < m_Points.Length; i++) {
				barrier.AddLink (m_Points [i].x, m_Points [i].y);
			}
			barrier.Draw (delegate {
				Next ();
			}, m_LinkLast);
		}
	}
}
