/*
 * Drops registered objects named Barrier one by one: each finished drop calls DropBarrier again,
 * which pools the previous barrier and finds the next, moving on when none remain.
 */
using UnityEngine;
using DG.Tweening;

namespace LevelManager {
	public class BarrierDrop : BaseAction {
		GameObject go;

		public BarrierDrop() {
		}

		public override void Run () {
			base.Run ();
			DropBarrier ();
		}
		
		void DropBarrier () {
			if (go != null) {
				m_ActionManager.DropObject (go);
			}
			go = m_ActionManager.GetObject ("Barrier");
			if (go != null) {
				go.GetComponent<Objects.Barrier> ().Drop (DropBarrier);
			} else {
				Next ();
			}
		}
	}
}
