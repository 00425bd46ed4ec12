using UnityEngine;

namespace LevelManager
{
	/// <summary>
	/// Turns on the manager's skip permission and advances immediately.
	/// </summary>
	public class SkipEnable : BaseAction
	{
		public override void Run()
		{
			base.Run();
			this.m_ActionManager.SkipEnable = true;
			this.Next();
		}
	}
}
