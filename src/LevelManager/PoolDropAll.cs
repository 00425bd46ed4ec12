/*
 * Calls Pool.DropAll and advances immediately.
 */
using Interfaces;
using UnityEngine;

namespace LevelManager
{
	public class PoolDropAll : BaseAction
	{
		public override void Run()
		{
			base.Run();
			Pool.DropAll();
			this.Next();
		}
	}
}
