/*
 * Finishes a level: commits statistics, and for arena levels also saves the level time with the
 * Facebook id and name and requests a ranking update. It then sets the level-complete state and
 * opens the arena or normal completion window. Next is never called, so the sequence stops here.
 */
using Helpers;
using UnityEngine;

namespace LevelManager
{
	public class LevelEnd : BaseAction
	{
		public override void Run()
		{
			base.Run();
			DSLevel.CommitStatistics(this.m_ActionManager.LevelIndex);
			if (DSLevel.IsArena(this.m_ActionManager.LevelIndex))
			{
				DSLevel.SaveTimeArena(this.m_ActionManager.LevelIndex, -1, DSFacebook.FacebookId, DSFacebook.FacebookName, DSLevel.LevelTime, true);
				DSFacebook.UpdateRanking(this.m_ActionManager.LevelIndex, delegate(bool result)
				{
				});
			}
			Game.State = States.levelComplete;
			if (DSLevel.IsArena(this.m_ActionManager.LevelIndex))
			{
				Game.gui.ShowWindow("ArenaComplete");
			}
			else
			{
				Game.gui.ShowWindow("LevelComplete");
			}
		}
	}
}
