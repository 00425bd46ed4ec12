using Interfaces;
using UnityEngine;

namespace LevelManager
{
	public class SpawnManagerDisable : BaseAction
	{
		private bool m_DropSpawns;
		
		public SpawnManagerDisable(bool dropSpawns)
		{
			this.m_DropSpawns = dropSpawns;
		}
		
		public override void Run()
		{
			base.Run();
			// Disables and drops only the "default" spawn manager.
			SpawnManager.SetActive("default", false);
			if (this.m_DropSpawns)
			{
				SpawnManager.DropSpawns("default");
			}
			this.Next();
		}
	}
}
