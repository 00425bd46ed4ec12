/*
 * Activates the "spawnManager" instance and advances immediately.
 */
using Interfaces;
using UnityEngine;

namespace LevelManager
{
	public class SpawnManagerEnable : BaseAction
	{
		public override void Run()
		{
			base.Run();
			SpawnManager.SetActive("spawnManager", true);
			this.Next();
		}
	}
}
