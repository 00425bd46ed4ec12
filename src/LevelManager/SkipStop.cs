using UnityEngine;

namespace LevelManager
{
	/// <summary>
	/// Clears the manager's skipping flag and advances immediately.
	/// </summary>
	public class SkipStop : BaseAction
	{
		public override void Run()
		{
			base.Run();
			this.m_ActionManager.IsSkipping = false;
			this.Next();
		}
	}
}
