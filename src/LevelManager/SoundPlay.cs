/*
 * Stops all sounds, parses the name case-insensitively into a SoundClips value, stores it as the
 * manager's current music and plays it with the true flag. An unknown name makes Enum.Parse throw
 * after the sounds are stopped.
 */
using Interfaces;
using System;

namespace LevelManager
{
	public class SoundPlay : BaseAction
	{
		private string m_Sound;
		
		public SoundPlay(string sound)
		{
			this.m_Sound = sound;
		}
		
		public override void Run()
		{
			base.Run();
			Sound.StopAll();
			this.m_ActionManager.CurrentMusic = (SoundClips)Enum.Parse(typeof(SoundClips), this.m_Sound, true);
			Sound.Play(this.m_ActionManager.CurrentMusic, true);
			this.Next();
		}
	}
}
