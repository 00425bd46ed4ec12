// Plain stand-in for Unity's NavMeshAgent (UnityEngine): the ground is one flat walkable plane.
namespace UnityEngine
{
	/// <summary>
	/// Agents walk straight toward the destination over a flat plane with no obstacles,
	/// acceleration or turning speed, and every path calculation succeeds while the agent is active
	/// and enabled.
	/// </summary>
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public sealed class NavMeshPath
	{
		public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance;
		Vector3 m_Destination, m_Velocity, m_SetVelocity;
		bool m_HasPath, m_ByVelocity, m_Stopped;

		public Vector3 destination
		{
			get { return m_HasPath ? m_Destination : transform.position; }
			set { m_Destination = value; m_HasPath = true; m_ByVelocity = m_Stopped = false; }
		}

		public Vector3 velocity
		{
			get { return isActiveAndEnabled ? m_Velocity : Vector3.zero; }
			set { m_SetVelocity = value; m_ByVelocity = true; m_Stopped = false; }
		}

		public void Stop() { m_Stopped = true; m_ByVelocity = false; m_Velocity = Vector3.zero; }
		public void ResetPath() { m_HasPath = m_ByVelocity = false; m_Velocity = Vector3.zero; }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; ResetPath(); return true; }

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			path.status = isActiveAndEnabled ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
			return isActiveAndEnabled;
		}

		internal void Move()
		{
			Vector3 step = Vector3.zero;
			if (m_Stopped) { }
			else if (m_ByVelocity) step = m_SetVelocity * Time.deltaTime;
			else if (m_HasPath)
			{
				Vector3 to = m_Destination - transform.position;
				to.y = 0;
				// Ends a little inside the stopping distance, as Unity's agent does, so float error never leaves it outside.
				float left = to.magnitude - stoppingDistance * 0.99f;
				if (left > 0) step = to.normalized * Mathf.Min(speed * Time.deltaTime, left);
			}
			m_Velocity = Time.deltaTime > 0 ? step / Time.deltaTime : Vector3.zero;
			if (step == Vector3.zero) return;
			transform.position += step;
			step.y = 0;
			if (step != Vector3.zero) transform.rotation = Quaternion.LookRotation(step);
		}
	}
}
