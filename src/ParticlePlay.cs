/*
 * Plays this object's particle system and its children when OnPlay is called.
 */
using UnityEngine;

public class ParticlePlay : MonoBehaviour {
	public void OnPlay(){
		GetComponent<ParticleSystem>().Play(true);
	}
}
