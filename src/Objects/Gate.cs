/*
 * Pooled gate that moves the player to a destination. Setup picks a Gate under owner, names and
 * places it, and stores its title, description, destination and required items. Entering its
 * trigger asks AreaEnter to confirm with those items. A yes fades the screen out, warps the
 * player, snaps the camera and fades back in.
 */
using UnityEngine;
using Actors;
using Gui;

namespace Objects {
	public struct GateRequiredItem {
		public string ItemId;
		public int Amount;
		public bool Destroy;

		public GateRequiredItem( string itemId, int amount, bool destroy ) {
			ItemId = itemId;
			Amount = amount;
			Destroy = destroy;
		}
	}

	public class Gate : BaseBehaviour {

		private string m_Title, m_Description;		
		private Vector3 m_Destination;
		private GateRequiredItem[] m_RequiredItems;

		public static GameObject Setup( string title, string description, GameObject owner, string instanceName, Vector3 position, Vector3 destination, GateRequiredItem[] requiredItems ) {
			Gate gate = Interfaces.Pool.PickObject( "Gate", owner ).GetComponent< Gate >();
			gate.name = instanceName;
			gate.transform.position = position;

			gate.SetupManager( title, description, destination, requiredItems );

			// The map item shows unless the instance name is exactly "none".
			gate.GetComponent< NJGMapItem >().enabled = instanceName != "none";

			return gate.gameObject;
		}

        public void SetupManager( string title, string description, Vector3 destination, GateRequiredItem[] requiredItems ) {
			m_Title = title;
			m_Description = description;
        	m_Destination = destination;
        	m_RequiredItems = requiredItems;
        }

        /// <summary>
        /// Every entry asks again, because the gate is never removed here.
        /// </summary>
        private void OnTriggerEnter( Collider collision ) {
            AreaEnter.AskToEnter( m_Title, m_Description, m_RequiredItems, OnResult );
        }

        private void OnResult( bool yes ) {
			if( !yes ) {
				return;
			}

			// The warp and camera snap run in the fade callback, so the move happens while the
			// screen is covered.
			Game.gui.FadeOn( 0.5f, delegate() {
                Game.player.Warp( m_Destination );
                Game.cameraMan.SetFocusInstant();
				Game.gui.FadeOff( 0.5f, null, false );
			}, false );
        }
	}
}
