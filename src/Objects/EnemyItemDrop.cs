/*
 * Pooled pickup. SpawnDrop takes a copy by prefab name, registers it with the current level,
 * places it and enables its box collider. The first trigger contact returns it to the level and
 * gives the player m_Amount of m_DropabeItems.
 */
using UnityEngine;

namespace Objects {
	public class EnemyItemDrop : BaseBehaviour {

		public string m_DropabeItems;
		private int m_Amount;

		public static void SpawnDrop( Vector3 position, string drop, int amount ) {
			EnemyItemDrop dropper = Interfaces.Pool.PickObject( drop, Game.currentLevel.gameObject ).GetComponent< EnemyItemDrop >();
			Game.currentLevel.AddObject( dropper.gameObject );
			dropper.transform.position = position;
			dropper.Setup( amount );

			dropper.GetComponent< BoxCollider >().enabled = true;
		}

		public void Setup( int amount ) {
			m_Amount = amount;
		}

		private void OnTriggerEnter( Collider collision ) {
			// Disabled first so another overlap cannot hand out the item again; SpawnDrop enables
			// it on reuse.
			GetComponent< BoxCollider >().enabled = false;

            Game.currentLevel.DropObject( this.gameObject );
            Game.player.GiveItem( m_DropabeItems, m_Amount );
		}
	}
}
