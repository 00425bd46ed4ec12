/*
 * Moves the camera focus to an object named through the action manager, or to the player when the
 * name is "red". The sequence advances only when the camera's end callback fires.
 */
using System;
using UnityEngine;

namespace LevelManager
{
	public class CameraSetFocus : BaseAction
	{
		private string m_Target;
		
		private float m_Smoth;
		
		private bool m_Instant;
		
		public CameraSetFocus(string target, float smoth, bool instant)
		{
			this.m_Target = target;
			this.m_Smoth = smoth;
			this.m_Instant = instant;
		}
		
		public override void Run()
		{
			base.Run();
			Game.cameraMan.SetFocus((this.m_Target != "red") ? this.m_ActionManager.GetObject(this.m_Target) : Game.player.gameObject, this.m_Smoth, this.m_Instant, this.OnEnd);
		}
		
		public override void Skip()
		{
			// Picks the target the same way as Run, but always passes true for the instant flag;
			// Next still comes only from the camera's end callback.
			Game.cameraMan.SetFocus((this.m_Target != "red") ? this.m_ActionManager.GetObject(this.m_Target) : Game.player.gameObject, this.m_Smoth, true, this.OnEnd);
		}
		
		private void OnEnd()
		{
			this.Next();
		}
	}
}
