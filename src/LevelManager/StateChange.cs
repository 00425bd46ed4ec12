/*
 * Sets the game state as one step of the level's action sequence and moves straight on; entering
 * play also turns skipping off.
 */
using UnityEngine;
using Interfaces;

namespace LevelManager
{
	public class StateChange : BaseAction
	{
		private States m_State;
		
		public StateChange (States state)
		{
			m_State = state;
		}

		public override void Run ()
		{
			base.Run ();
			//turn skipping false on start playing
			if (m_State == States.playng) {
				m_ActionManager.IsSkipping = false;
				m_ActionManager.SkipEnable = false;
			}
			Game.State = m_State;
			Next ();
		}
	}
}
