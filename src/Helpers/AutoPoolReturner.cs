/*
 * Restarts the child particle system each time the object is enabled, checks it twice a second,
 * and drops the object back to the pool once the particles stop.
 */
using UnityEngine;
using System.Collections;

namespace Helpers
{
	public class AutoPoolReturner : BaseBehaviour
	{
		ParticleSystem ps;

		void OnEnable()
		{
			ps = GetComponentInChildren<ParticleSystem>();
			ps.Stop(true);
			ps.Play(true);
			StartCoroutine("CheckIfAlive");
		}

		IEnumerator CheckIfAlive ()
		{
			while(ps != null) {
				yield return new WaitForSeconds(0.5f);
				if(!ps.isPlaying) {
					Interfaces.Pool.DropObject(gameObject);
				}
			}
		}
	}
}
