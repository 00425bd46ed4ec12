/*
 * Sets up the given level through ActionManager.SetupLevel, starts it playing, then advances this
 * sequence right away.
 */
using UnityEngine;

namespace LevelManager
{
	public class LevelPlay : BaseAction
	{
		private int m_LevelId;
		
		public LevelPlay(int levelId)
		{
			this.m_LevelId = levelId;
		}
		
		public override void Run()
		{
			base.Run();
			ActionManager.SetupLevel(this.m_LevelId).Play(true);
			this.Next();
		}
	}
}
