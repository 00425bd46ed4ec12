/*
 * Fades the screen on or off over m_Time and advances from the fade's completion callback.
 */
using System;
using UnityEngine;

namespace LevelManager
{
	public class Fade : BaseAction
	{
		private bool m_On;
		
		private float m_Time;
		
		public Fade(bool on, float time)
		{
			this.m_On = on;
			this.m_Time = time;
		}
		
		public override void Run()
		{
			base.Run();
			if (this.m_On)
			{
				Game.gui.FadeOn(this.m_Time, this.Next, false);
			}
			else
			{
				Game.gui.FadeOff(this.m_Time, this.Next, false);
			}
		}
		
		public override void Skip()
		{
			// base.Skip runs Run first, which starts a fade with Next as its callback. The
			// m_Complete guard turns that later callback into a no-op once Next below has run.
			base.Skip();
			if (this.m_On)
			{
				Game.gui.FadeOn(this.m_Time, null, true);
			}
			else
			{
				Game.gui.FadeOff(this.m_Time, null, true);
			}
			this.Next();
		}
	}
}
