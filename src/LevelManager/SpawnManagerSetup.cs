/*
 * Sets up the spawn manager named "spawnManager" with an enemy limit, spawn radius, check
 * interval, drop distance and enemy list, then advances at once. Clear removes that same instance.
 */
using Interfaces;
using System;
using UnityEngine;

namespace LevelManager
{
	public class SpawnManagerSetup : BaseAction
	{
		private int m_MaxEnemies;
		
		private float m_SpawnRadius;
		
		private float m_CheckInterval;
		
		private float m_DistanceToDrop;
		
		private string[] m_Enemies;
		
		public SpawnManagerSetup(int maxEnemies, float spawnRadius, float checkInterval, float distanceToDrop, string enemies)
		{
			this.m_MaxEnemies = maxEnemies;
			this.m_SpawnRadius = spawnRadius;
			this.m_CheckInterval = checkInterval;
			this.m_DistanceToDrop = distanceToDrop;
			// Enemies arrive as one comma-separated string: "a,b" becomes two names, and
			// surrounding spaces are kept.
			this.m_Enemies = enemies.Split(',');
		}
		
		public override void Run()
		{
			base.Run();
			SpawnManager.Setup("spawnManager", this.m_MaxEnemies, this.m_SpawnRadius, this.m_CheckInterval, this.m_DistanceToDrop, this.m_Enemies);
			this.Next();
		}
		
		public override void Clear()
		{
			base.Clear();
			SpawnManager.Remove("spawnManager");
		}
	}
}
