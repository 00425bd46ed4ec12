/*
 * Calls one action each time more than the set interval has passed, with the timer reset.
 * SetAction starts the object inactive and keeps it across scene loads.
 */
using UnityEngine;

namespace Helpers
{
	public class HostBehaviour : MonoBehaviour {
		System.Action m_Action;
		float m_Interval = 0.0f;
		
		float m_Time = 0.0f;
	
		public void SetAction(System.Action action, float updateInterval){
			m_Action = action;
			m_Interval = updateInterval;
	
			m_Time = 0.0f;

			gameObject.SetActive(false);
			DontDestroyOnLoad(this);
		}
	
		void Update () {
			m_Time += Time.deltaTime;
			if (m_Time > m_Interval){
				m_Action();
				m_Time = 0.0f;
			}
		}
	}
}
