/*
 * Stops every sound when the name is "all". Otherwise parses the name case-insensitively as a
 * SoundClips value, stops that clip with a zero argument, then advances.
 */
using Interfaces;
using System;

namespace LevelManager
{
	public class SoundStop : BaseAction
	{
		private string m_Sound;
		
		public SoundStop(string sound)
		{
			this.m_Sound = sound;
		}
		
		public override void Run()
		{
			base.Run();
			if (this.m_Sound == "all")
			{
				Sound.StopAll();
			}
			else
			{
				Sound.Stop((SoundClips)Enum.Parse(typeof(SoundClips), this.m_Sound, true), 0f);
			}
			this.Next();
		}
	}
}
