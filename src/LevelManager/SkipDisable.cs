using UnityEngine;

namespace LevelManager
{
	/// <summary>
	/// Turns off the manager's skip permission and advances immediately.
	/// </summary>
	public class SkipDisable : BaseAction
	{
		public override void Run()
		{
			base.Run();
			this.m_ActionManager.SkipEnable = false;
			this.Next();
		}
	}
}
