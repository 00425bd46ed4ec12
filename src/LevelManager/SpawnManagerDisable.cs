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
			// Disables and drops only the "spawnManager" instance that SpawnManagerSetup creates.
			SpawnManager.SetActive("spawnManager", false);
			if (this.m_DropSpawns)
			{
				SpawnManager.DropSpawns("spawnManager");
			}
			this.Next();
		}
	}
}
