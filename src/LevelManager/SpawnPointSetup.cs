/*
 * Sets up a spawn point under its instance name with a position, amount, enemy list and interval,
 * activates it and advances at once. Clear removes it by the same name.
 */
using Interfaces;
using System;
using UnityEngine;

namespace LevelManager
{
	public class SpawnPointSetup : BaseAction
	{
		private Vector3 m_Position;
		
		private int m_Amount;
		
		private string[] m_Enemies;
		
		private float m_Interval;
		
		private string m_InstanceName;
		
		public SpawnPointSetup(Vector3 position, int amount, string enemies, float interval, string instanceName)
		{
			this.m_Position = position;
			this.m_Amount = amount;
			// The comma-separated enemies string is split into names; an empty string yields one
			// empty name.
			this.m_Enemies = enemies.Split(',');
			this.m_Interval = interval;
			this.m_InstanceName = instanceName;
		}
		
		public override void Run()
		{
			base.Run();
			SpawnManager.Setup(this.m_InstanceName, this.m_Position, this.m_Amount, this.m_Enemies, this.m_Interval);
			SpawnManager.SetActive(this.m_InstanceName, true);
			this.Next();
		}
		
		public override void Clear()
		{
			base.Clear();
			SpawnManager.Remove(this.m_InstanceName);
		}
	}
}
