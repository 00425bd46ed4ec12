using System.Collections.Generic;
using UnityEngine;

namespace Interfaces {
	/// <summary>
	/// Object pool: prefab copies wait inactive under the kept "_poolManager" object, keyed by the
	/// last part of their resource path ("gui/MainMenu" gives "MainMenu"), and are handed out and
	/// taken back by that name. Only the root's BaseBehaviours get PoolAdded, PoolPicked and
	/// PoolDrop.
	/// </summary>
	public static class Pool {
		private static GameObject m_PoolManager;
		private static Dictionary< string, GameObject > m_Prefabs;
		private static Dictionary< string, List< GameObject > > m_Free;
		// Handed-out copies by instance id, with their pool name.
		private static Dictionary< int, KeyValuePair< string, GameObject > > m_InUse;
		private static Dictionary< string, Object > m_SimpleObjects;

		public static void Setup() {
			if( m_PoolManager != null ) {
				return;
			}

			m_PoolManager = new GameObject( "_poolManager" );
			Object.DontDestroyOnLoad( m_PoolManager );

			m_Prefabs = new Dictionary< string, GameObject >();
			m_Free = new Dictionary< string, List< GameObject > >();
			m_InUse = new Dictionary< int, KeyValuePair< string, GameObject > >();
			m_SimpleObjects = new Dictionary< string, Object >();
		}

		public static void AddObject( string path, int count ) {
			string name = path.Substring( path.LastIndexOf( '/' ) + 1 );
			GameObject prefab = Resources.Load( path ) as GameObject;

			if( prefab == null ) {
				Debug.Log( "Pool: no prefab at " + path );
				return;
			}

			m_Prefabs[ name ] = prefab;

			if( !m_Free.ContainsKey( name ) ) {
				m_Free.Add( name, new List< GameObject >() );
			}

			for( int i = 0; i < count; i++ ) {
				m_Free[ name ].Add( NewObject( name ) );
			}
		}

		// Skin materials and other plain resources, loaded once.
		public static void AddSimpleObject( string name ) {
			m_SimpleObjects[ name ] = Resources.Load( name );
		}

		public static Object GetSimpleObject( string name ) {
			if( !m_SimpleObjects.ContainsKey( name ) ) {
				AddSimpleObject( name );
			}

			return m_SimpleObjects[ name ];
		}

		// Parent null puts the copy at the scene root.
		public static GameObject PickObject( string name, GameObject parent ) {
			GameObject go = Take( name );

			if( go != null ) {
				go.transform.parent = parent == null ? null : parent.transform;
				go.transform.localPosition = Vector3.zero;
				Activate( name, go );
			}

			return go;
		}

		public static GameObject PickObject( string name, Vector3 position ) {
			GameObject go = Take( name );

			if( go != null ) {
				go.transform.parent = null;
				go.transform.position = position;
				Activate( name, go );
			}

			return go;
		}

		public static void DropObject( GameObject go ) {
			KeyValuePair< string, GameObject > item;

			// Destroyed, never handed out or already back: nothing to take back.
			if( go == null || !m_InUse.TryGetValue( go.GetInstanceID(), out item ) ) {
				return;
			}

			m_InUse.Remove( go.GetInstanceID() );

			foreach( BaseBehaviour behaviour in go.GetComponents< BaseBehaviour >() ) {
				behaviour.PoolDrop();
			}

			go.SetActive( false );
			go.transform.parent = m_PoolManager.transform;
			m_Free[ item.Key ].Add( go );
		}

		public static void DropAll() {
			KeyValuePair< string, GameObject > item;

			foreach( int id in new List< int >( m_InUse.Keys ) ) {
				if( !m_InUse.TryGetValue( id, out item ) ) {
					continue;
				}

				// A copy destroyed while handed out (e.g. left at the scene root on a scene load)
				// is forgotten; the pool makes a new one when it runs short.
				if( item.Value == null ) {
					m_InUse.Remove( id );
				} else {
					DropObject( item.Value );
				}
			}
		}

		private static GameObject NewObject( string name ) {
			GameObject go = (GameObject)Object.Instantiate( m_Prefabs[ name ] );
			go.name = name;
			go.transform.parent = m_PoolManager.transform;

			foreach( BaseBehaviour behaviour in go.GetComponents< BaseBehaviour >() ) {
				behaviour.PoolAdded();
			}

			// Some copies activate themselves in PoolAdded (Mobile); all wait inactive.
			go.SetActive( false );
			return go;
		}

		// A free copy, or a new one when all are in use.
		private static GameObject Take( string name ) {
			if( !m_Prefabs.ContainsKey( name ) ) {
				Debug.Log( "Pool: no object named " + name );
				return null;
			}

			List< GameObject > free = m_Free[ name ];

			while( free.Count > 0 ) {
				GameObject go = free[ free.Count - 1 ];
				free.RemoveAt( free.Count - 1 );

				if( go != null ) {
					return go;
				}
			}

			return NewObject( name );
		}

		private static void Activate( string name, GameObject go ) {
			// A reused copy loses the instance name it was given on its last use.
			go.name = name;
			m_InUse[ go.GetInstanceID() ] = new KeyValuePair< string, GameObject >( name, go );
			go.SetActive( true );

			foreach( BaseBehaviour behaviour in go.GetComponents< BaseBehaviour >() ) {
				behaviour.PoolPicked();
			}
		}
	}
}
