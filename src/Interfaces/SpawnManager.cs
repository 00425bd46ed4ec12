using System;
using System.Collections.Generic;
using Actors;
using Actors.AI;
using Helpers;
using UnityEngine;

namespace Interfaces {
	/// <summary>
	/// Static registry of named spawners, each on its own GameObject. Mode 0 spawns ahead of the
	/// moving player; mode 1 spawns a fixed count around a source.
	/// </summary>
	public class SpawnManager : BaseBehaviour {
		private static Dictionary< string, SpawnManager > m_Managers;
		private int m_WorkMode;

		// Mode On Front
		private int m_MaxEnemies;
		private float m_SpawnRadius;
		private float m_CheckInterval;
		private float m_DistanceToDrop;
		
		// Mode Recursive
		private Vector3 m_Source;
		private int m_Amount;
		private float m_Interval;

		// Common
		private string[] m_Enemies;
		private int m_Total;
		private List< GameObject > m_ManagerObjects;
		private float m_Time;
		private float m_RandomCircle;
		private int m_EnemyIdx;

 		/// Setup the manager and instantiate a manager object.
		private static void Setup( string managerId ) {
			if( m_Managers == null ) {
				m_Managers = new Dictionary< string, SpawnManager >();
			}

			// Instantiate the manager object
			GameObject go = new GameObject( "_spawnManager_" + managerId );
			// Dictionary.Add throws on a duplicate managerId, so an id must be removed before it
			// is set up again.
			m_Managers.Add( managerId, go.AddComponent< SpawnManager >() );
		}

		// Workmode: On Front
		// Setup the manager and instantiate a manager object.
		// Start the spawn dynamics.
		public static void Setup( string managerId, int maxEnemies, float spawnRadius, float checkInterval, float distanceToDrop, string[] enemies ) {
			Setup( managerId );

			m_Managers[ managerId ].SetupManager( maxEnemies, spawnRadius, checkInterval, distanceToDrop, enemies );
		}

		// Workmode: Recursive
		public static void Setup( string managerId, Vector3 source, int amount, string[] enemies, float interval ) {
			Setup( managerId );

			m_Managers[ managerId ].SetupManager( source, amount, enemies, interval );
		}


		// Pauses or resumes the spawn of active manager.
		/// @param Manager identifier.
		/// @param Toggle.
		public static void SetActive( string managerId, bool active = true ) {
			if( m_Managers == null ) {
				return;
			}

			// Validate manager
			if( m_Managers.ContainsKey( managerId ) ) {
				m_Managers[ managerId ].enabled = active;
			}
		}

		// Remove all mobiles spawned from all managers.
		public static void DropSpawns() {
			// Needs at least one earlier Setup, because m_Managers stays null until then.
			foreach( string managerId in m_Managers.Keys ) {
				DropSpawns( managerId );
			}
		}

		// Remove all mobiles spawned from a manager.
		/// @param Manager identifier.
		public static void DropSpawns( string managerId ) {
			m_Managers[ managerId ].DropManagerObjects();
		}

		// Remove a manager.
		/// @param Manager identifier.
		public static void Remove( string managerId ) {
			SetActive( managerId, false );

			DropSpawns( managerId );

			UnityEngine.Object.Destroy( m_Managers[ managerId ].gameObject );
			m_Managers.Remove( managerId );
		}

		private void Awake() {
			// The timer starts high, and SetupManager resets it to 0 so the first spawn comes on
			// the first Update after enabling.
			m_Time = 9999;
		}

		protected override void Update() {
			base.Update();

			// Without a player the timer keeps counting down, so spawning starts on the first
			// frame a player exists.
			if( m_Time <= 0 ) {
				if( Game.player == null ) {
					return;
				}

				switch( m_WorkMode ) {
				case 0: // On Front
					SpawnOnFront();
					break;
				case 1: // Recursive
					SpawnRecursive();
					break;
				}

				// Restart time
				m_Time = m_CheckInterval;
			}

			m_Time -= Time.deltaTime;
		}

		#region Mode On Front

		public void SetupManager( int maxEnemies, float spawnRadius, float checkInterval, float distanceToDrop, string[] enemies ) {
			// Disable Update
			enabled = false;

			// Setup and reset manager
			m_WorkMode = 0; // On Front
			// Both SetupManager overloads leave the manager disabled; SetActive(id) must be called
			// to start spawning.
			m_MaxEnemies = maxEnemies;
			m_SpawnRadius = spawnRadius;
			m_CheckInterval = checkInterval;
			m_DistanceToDrop = distanceToDrop;
			m_Enemies = enemies;
			m_EnemyIdx = 0;
			m_ManagerObjects = new List< GameObject >();

			// Start
			m_Time = 0;

			DropManagerObjects();
		}


		// Make spawns while player is move.
		// Molde spawn path and check it not to spawn enemies behind the player.
		// Remove spawn when far away from player.
		private void SpawnOnFront() {
			// Walks backward because DropManagerObject removes by index.
			for( int i = m_ManagerObjects.Count - 1; i >= 0; i-- ) {
				if( Vector3.Distance( m_ManagerObjects[ i ].transform.position, Game.player.transform.position ) > m_DistanceToDrop ) {
					DropManagerObject( i );
				}
			}

			if( Game.player.IsMoving && m_ManagerObjects.Count < m_MaxEnemies ) {
				Vector3 circlePoint = Game.player.transform.position + Game.player.transform.forward * m_SpawnRadius;
				// The int overload excludes the maximum, so amount is 1 to 3.
				int amount = UnityEngine.Random.Range( 1, 4 ); // up to 3 enemies

				if( Game.player.HasPath( circlePoint ) ) {
					if( amount == 1 ) {
						Spawn( circlePoint, Game.player.transform.position );
					} else {
						// Mount a circle in front of player and add n points
						// from left and right. 0 will be the player position
						float randomCircle = 360 + UnityEngine.Random.Range( -45f, 45f );

						for( int i = 0; i < amount; i++ ) {
							Vector3 pointFront = CirclePoint( circlePoint, UnityEngine.Random.Range( 2.5f, 3.5f ), randomCircle / amount * i );

							if( Game.player.HasPath( pointFront ) ) {
								Spawn( pointFront, circlePoint );
							}
						}
					}
				}
			}
		}

		#endregion

		# region Mode Recursive

		public void SetupManager( Vector3 source, int amount, string[] enemies, float interval ) {
			// Disable Update
			enabled = false;

			// Setup and reset manager
			m_WorkMode = 1; // Recursive
			m_Source = source;
			m_Amount = amount;
			m_Enemies = enemies;
			m_CheckInterval = interval;

			// The arc is fixed at setup. For example, 360 with m_Amount 4 gives 0, 90, 180 and 270
			// degrees.
			m_RandomCircle = 360 + UnityEngine.Random.Range( -45f, 45f );
			m_EnemyIdx = 0;

			// Start
			m_Total = 0;
			m_Time = 0;
			m_ManagerObjects = new List< GameObject >();

			DropManagerObjects();
		}

		// Returns a 2D point on the circle center.
		private Vector3 CirclePoint( Vector3 center, float radius, float ang ) {
			return new Vector3( center.x + (radius * Mathf.Sin( ang * Mathf.Deg2Rad )), // X
								center.y,											  	// Y
								center.z + (radius * Mathf.Cos( ang * Mathf.Deg2Rad )) 	// Z
								);
		}

		// Spawn minions from a source.
		private void SpawnRecursive() {
			// Spawns one per interval until m_Amount is reached. Deaths do not lower m_Total, so
			// nothing respawns.
			if( m_Total < m_Amount ) {
				Spawn( CirclePoint( m_Source, UnityEngine.Random.Range( 2.5f, 3.5f ), m_RandomCircle / m_Amount * m_Total ), m_Source );
				m_Total++;
			}
		}

		#endregion

		// Spawn the minion on a position facing the lookAt point.
		// Keep a minion reference to remove him latter.
		private void Spawn( Vector3 position, Vector3 lookAt ) {
			// Enemy names are used round robin, and the index wraps at the array end. An empty
			// array throws here.
			BaseAI enemy = Pool.PickObject( m_Enemies[ m_EnemyIdx ], gameObject ).GetComponent< BaseAI >();
			m_EnemyIdx++;

			if( m_EnemyIdx >= m_Enemies.Length ) {
				m_EnemyIdx = 0;
			}

			enemy.Setup( DataSource.NPC_STATS, DataSource.UserLevel(), Config.PLAYER_LAYER );
			
			enemy.Reset();
			enemy.Warp( position );

			enemy.AIEnable = true;

			// Vector3.zero means no facing, so a target exactly at the origin is also skipped.
			if( lookAt != Vector3.zero ) {
				enemy.transform.LookAt( lookAt );
			}

			m_ManagerObjects.Add( enemy.gameObject );
		}

		// Destroy all enemies of this manager.
		public void DropManagerObjects() {
			for( int i = m_ManagerObjects.Count - 1; i >= 0; i-- ) {
				Pool.DropObject( m_ManagerObjects[ i ] );
			}

			m_ManagerObjects.Clear();
		}

		// Destroy one enemy of this manager.
		public void DropManagerObject( int i ) {
			Pool.DropObject( m_ManagerObjects[ i ] );
			m_ManagerObjects.RemoveAt( i );
		}

		private void OnEnable() {
			// Subscribed only while enabled, so a death while paused leaves its entry in the list
			// until a drop.
			Fighter.OnFighterDie += OnMobileDie;
		}

		private void OnDisable() {
			Fighter.OnFighterDie -= OnMobileDie;
		}

		private void OnMobileDie( Fighter mobile ) {
			for( int i = 0; i < m_ManagerObjects.Count; i++ ) {
				if( m_ManagerObjects[ i ].GetInstanceID() == mobile.gameObject.GetInstanceID() ) {
					// The break right after removal means the shifted indices are never visited.
					DropManagerObject( i );
					break;
				}
			}
		}
	}
}
