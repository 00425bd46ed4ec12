/*
 * Stores the game mode in Game.currentGameMode, sets the state to loading, then advances at once.
 */
using UnityEngine;

namespace LevelManager
{
	public class LevelSetup : BaseAction
	{
		private GameMode m_Mode;
		
		public LevelSetup(GameMode mode)
		{
			this.m_Mode = mode;
		}
		
		public override void Run()
		{
			base.Run();
			Game.currentGameMode = this.m_Mode;
			Game.State = States.loading;
			this.Next();
		}
	}
}
