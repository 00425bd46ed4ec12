/*
 * Holds the level sequence until fighters die, either a comma-separated set of names or a count of
 * any deaths. Run rebuilds the list or counter from the constructor values, so the step can run
 * again, and subscribes to Fighter.OnFighterDie. Clear unsubscribes before the sequence moves on.
 */
using System;
using Actors;
using System.Collections.Generic;
using UnityEngine;

namespace LevelManager
{
	public class WaitForKill : BaseAction
	{
		private int m_OriginalAmount;
		private int m_Amount;
		private string m_OriginalNames;
		private List<string> m_Names;
		
		public WaitForKill (string names)
		{
			m_OriginalAmount = -1;
			m_OriginalNames = names;
		}

		public WaitForKill (int amount)
		{
			m_OriginalAmount = amount;
			m_OriginalNames = null;
		}

		public override void Run ()
		{
			base.Run ();
			if (m_OriginalNames != null) {
				m_Names = new List<string> (m_OriginalNames.Split (','));
			} else {
				m_Amount = m_OriginalAmount;
			}
			Fighter.OnFighterDie += OnMobileDie;
		}

		public override void Clear ()
		{
			base.Clear ();
			Fighter.OnFighterDie -= OnMobileDie;
		}

		public void OnMobileDie (Fighter mobile)
		{
			if (m_OriginalNames != null) {
				// Names are matched against the GameObject name, and each match's body is dropped
				// through the action manager.
				if (m_Names.Contains (mobile.name)) {
					m_Names.Remove (mobile.name);
					m_ActionManager.DropObject (mobile.gameObject);
					if (m_Names.Count == 0) {
						Clear ();
						Next ();
					}
				}
			} else {
				// Count mode counts every death of any name and leaves the body alone.
				m_Amount--;
				if (m_Amount <= 0) {
					Clear ();
					Next ();
				}
			}
		}
	}
}
