/*
 * Sets the camera zoom, instantly or not, and advances at once without waiting for the zoom to
 * finish.
 */
using UnityEngine;

namespace LevelManager
{
	public class CameraZoom : BaseAction
	{
		private float m_Zoom;
		
		private bool m_Instant;
		
		public CameraZoom(float zoom, bool instant)
		{
			this.m_Zoom = zoom;
			this.m_Instant = instant;
		}
		
		public override void Run()
		{
			base.Run();
			Game.cameraMan.SetZoom(this.m_Zoom, this.m_Instant);
			this.Next();
		}
	}
}
