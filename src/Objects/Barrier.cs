/*
 * Builds a barrier from points collected by AddLink. Draw places a column at each point and joins
 * each pair of neighbours with a stretched hologram and a row of obstacle clones, then tweens the
 * barrier down from 12 units up. Drop shrinks the clones named Barrier and sinks the columns one
 * after another. Clear, also run by PoolDrop, destroys every created column and clone and forgets
 * the points, so the object can be drawn again.
 */
using UnityEngine;
using System.Collections.Generic;
using Gui;
using DG.Tweening;

namespace Objects {
	public class Barrier : BaseBehaviour {
		public Transform m_TweenItems;
		public GameObject m_Column, m_Hologram, m_Obstacle;

		private List< Vector2 > m_Links = new List< Vector2 >();
		private List< GameObject > m_Columns = new List< GameObject >();
		private List< GameObject > m_Clones = new List< GameObject >();

		protected override void Start() {
			base.Start();

			// The templates stay hidden; Draw and Link make active copies of them.
			m_Column.SetActive( false );
			m_Hologram.SetActive( false );
		}

		public void Clear() {
			for( int i = m_Columns.Count -1; i >= 0; i-- ) {
				Destroy( m_Columns[ i ] );
			}

			for( int i = m_Clones.Count -1; i >= 0; i-- ) {
				Destroy( m_Clones[ i ] );
			}

			m_Links.Clear();
			m_Columns.Clear();
			m_Clones.Clear();
		}

		/// <summary>
		/// x becomes the column's world X and y its world Z.
		/// </summary>
		public void AddLink( float x, float y ) {
			m_Links.Add( new Vector2( x, y ) );
		}

		public void Draw( TweenCallback OnDraw, bool linkLast = false ) {
			// Fewer than two points cannot form a link, so nothing is drawn and OnDraw is never
			// called.
			if( m_Links.Count < 2 ) {
				return;
			}

			// Raised 12 units so the DOMoveY below drops it to y = 1 in 0.5 s. Draw expects a
			// cleared barrier, because columns are appended to m_Columns.
			transform.position += Vector3.up * 12;

			// Draw existing columns
			foreach( Vector2 point in m_Links ) {
				// Each column keeps the template's height and is parented to m_TweenItems, not to
				// the barrier.
				GameObject column = (GameObject)Instantiate( m_Column, new Vector3( point.x, m_Column.transform.position.y, point.y ), Quaternion.identity );
				column.transform.parent = m_TweenItems;
				column.SetActive( true );

				m_Columns.Add( column );

				// Link up between next item
				if( m_Columns.Count > 1 ) {
					// Each new column links to the one before it, so n points give n - 1 links,
					// plus one from the last column to the first when linkLast is set.
					Link( m_Columns[ m_Columns.Count - 2 ].transform, m_Columns[ m_Columns.Count - 1 ].transform );
				}
			}

			// Make loop?
			if( linkLast ) {
				Link( m_Columns[ m_Columns.Count - 1 ].transform, m_Columns[ 0 ].transform );
			}

			// Drop barrier
			transform.DOMoveY( 1, 0.5f ).SetEase( Ease.OutQuad ).OnComplete( OnDraw );

			for( int i = 0; i < m_Clones.Count; i++ ) {
				// These clones are flattened to X scale 0, then grow back to their width in 0.2 s
				// after a 1 s delay, which starts once the 0.5 s drop has ended.
				if( m_Clones[ i ].name.Contains( "Barrier" ) ) {
					float scale = m_Clones[ i ].transform.localScale.x;
					m_Clones[ i ].transform.localScale = new Vector3( 0, m_Clones[ i ].transform.localScale.y, m_Clones[ i ].transform.localScale.z );

					m_Clones[ i ].transform.DOScaleX( scale, 0.2f ).SetDelay( 1f );
				}
			}
		}


		public void Drop( TweenCallback OnDrop ) {
			for( int i = 0; i < m_Clones.Count; i++ ) {
				if( m_Clones[ i ].name.Contains( "Barrier" ) ) {					
					m_Clones[ i ].transform.DOScaleX( 0, 0.2f );
				}
			}

			for( int i = 0; i < m_Columns.Count; i++ ) {
				// Column i sinks 8 units after i * 0.3 s, and only the last one calls OnDrop. With
				// 3 columns, OnDrop runs at 0.6 + 0.5 = 1.1 s. With no columns, it never runs.
				if( i < m_Columns.Count -1 ) {
					m_Columns[ i ].transform.DOMoveY( m_Columns[ i ].transform.position.y - 8, 0.5f ).SetDelay( i * 0.3f ).SetEase( Ease.InBack );

				} else {
					m_Columns[ i ].transform.DOMoveY( m_Columns[ i ].transform.position.y - 8, 0.5f ).SetDelay( i * 0.3f ).SetEase( Ease.InBack ).OnComplete( () => {
						if( OnDrop != null ) {
							OnDrop();
						}
					});
				}
			}
		}

		private void Link( Transform from, Transform to ) {
			// The hologram sits at the XZ midpoint and faces the target. The 90° turn lays its X
			// axis along the link, and its X scale is set to the link length.
			GameObject hologram = (GameObject)Instantiate( m_Hologram, new Vector3( (from.position.x + to.position.x) / 2f, m_Hologram.transform.position.y, (from.position.z + to.position.z) / 2f ), Quaternion.identity );

			hologram.transform.parent = m_TweenItems;
			hologram.SetActive( true );
			hologram.transform.LookAt( to.position );
			hologram.transform.Rotate( 0, 90, 0 );
			hologram.transform.localScale = new Vector3( Vector3.Distance( from.position, to.position ), hologram.transform.localScale.y, 1 );
			m_Clones.Add( hologram );


			// Obstacles are parented to the barrier, so they move with its drop. Each clone steps
			// 3 units toward to from the previous point, and the one that passes the link length
			// or stops getting farther is destroyed. Example: a 10-unit link keeps clones at 3, 6
			// and 9 and destroys the one at 12.
			Vector3 nextPoint = from.position;
			float distance = -1000;

			while( true ) {
				GameObject clone = (GameObject)Instantiate( m_Obstacle, nextPoint, Quaternion.identity );
				clone.transform.parent = transform;
				clone.transform.LookAt( to );
				clone.transform.position += clone.transform.forward * 3;
				nextPoint = clone.transform.position;

				if( Vector3.Distance( nextPoint, from.position ) > distance ) {
					distance = Vector3.Distance( nextPoint, from.position );
					if( Vector3.Distance( from.position, to.position ) < distance ) {
						Destroy( clone );
						break;

					} else {
						m_Clones.Add( clone );
					}
				} else {
					Destroy( clone );
					break;
				}
			}
		}

		/// <summary>
		/// Returning to the pool destroys all generated columns and clones.
		/// </summary>
		public override void PoolDrop() {
			base.PoolDrop();

			Clear();
		}
	}
}
