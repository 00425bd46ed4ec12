/*
 * Sets the loading state and loads the scene unless it is already the loaded level, in which case
 * it advances at once.
 */
using UnityEngine;

namespace LevelManager
{
	public class SceneLoad : BaseAction
	{
		private Scenes m_Scene;
		
		public SceneLoad(Scenes scene)
		{
			this.m_Scene = scene;
		}
		
		public override void Run()
		{
			base.Run();
			Game.State = States.loading;
			if (Application.loadedLevel == (int)this.m_Scene)
			{
				this.Next();
			}
			else
			{
				Application.LoadLevel((int)this.m_Scene);
				this.Invoke();
			}
		}
		
		/// <summary>
		/// While loading is still in progress, re-schedules itself through the manager's
		/// InvokeAction with 0.3; it advances once loading has ended.
		/// </summary>
		public override void Invoke()
		{
			base.Invoke();
			if (Application.isLoadingLevel)
			{
				this.m_ActionManager.InvokeAction(0.3f);
			}
			else
			{
				this.Next();
			}
		}
	}
}
