/*
 * Moves the camera focus to a fixed world position and advances from the camera's completion
 * callback. Skip makes the same move with the instant flag forced to true.
 */
using UnityEngine;

namespace LevelManager
{
	public class CameraSetPoint : BaseAction
	{
		private Vector3 m_Target;
		
		private float m_Smoth;
		
		private bool m_Instant;
		
		public CameraSetPoint(Vector3 target, float smoth, bool instant)
		{
			this.m_Target = target;
			this.m_Smoth = smoth;
			this.m_Instant = instant;
		}
		
		public override void Run()
		{
			base.Run();
			Game.cameraMan.SetFocus(this.m_Target, this.m_Smoth, this.m_Instant, delegate
			{
				this.Next();
			});
		}
		
		public override void Skip()
		{
			Game.cameraMan.SetFocus(this.m_Target, this.m_Smoth, true, delegate
			{
				this.Next();
			});
		}
	}
}
