/*
 * Unlocks the given level through DSLevel and advances immediately.
 */
using Helpers;
using UnityEngine;

namespace LevelManager
{
	public class LevelUnlock : BaseAction
	{
		private int m_LevelId;
		
		public LevelUnlock(int levelId)
		{
			this.m_LevelId = levelId;
		}
		
		public override void Run()
		{
			base.Run();
			DSLevel.Unlock(this.m_LevelId);
			this.Next();
		}
	}
}
