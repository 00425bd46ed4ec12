using System;
using UnityEngine;

/// <summary>
/// Camera rig on the scene's camera: looks at a target or a point from a fixed offset scaled by
/// the zoom, moving there smoothly or at once, and keeps following a target.
/// </summary>
public class CameraMan : MonoBehaviour {
	#region Unity accessable vars
	public Vector3 m_Offset = new Vector3(0f, 10f, -8f);
	public float m_Zoom = 1f;
	#endregion
	#region private vars
	private const float DEFAULT_SMOOTH = 5f;
	private const float ARRIVE_DISTANCE = 0.1f;
	private bool m_HasFocus;
	private GameObject m_Target;
	private Vector3 m_Point;
	private float m_Smooth = DEFAULT_SMOOTH;
	private Action m_OnEnd;
	#endregion

	void Awake() {
		Game.cameraMan = this;
	}

	public void SetFocus(GameObject target, float smooth, bool instant, Action onEnd) {
		// A missing target keeps the point already looked at.
		Focus(target, target != null ? target.transform.position : m_Point, smooth, instant, onEnd);
	}

	public void SetFocus(Vector3 point, float smooth, bool instant, Action onEnd) {
		Focus(null, point, smooth, instant, onEnd);
	}

	void Focus(GameObject target, Vector3 point, float smooth, bool instant, Action onEnd) {
		m_Target = target;
		m_Point = point;
		m_HasFocus = true;
		// A smooth factor of 0 would never arrive, so the default is used.
		m_Smooth = smooth > 0 ? smooth : DEFAULT_SMOOTH;
		m_OnEnd = onEnd;
		if (instant) {
			SetFocusInstant();
		}
	}

	public void SetZoom(float zoom, bool instant) {
		m_Zoom = zoom;
		// Otherwise LateUpdate eases to the new distance.
		if (instant && m_HasFocus) {
			SetFocusInstant();
		}
	}

	public void SetFocusInstant() {
		if (!m_HasFocus) {
			return;
		}
		if (m_Target != null) {
			m_Point = m_Target.transform.position;
		}
		transform.position = m_Point + m_Offset * m_Zoom;
		transform.LookAt(m_Point);
		Arrive();
	}

	void LateUpdate() {
		if (!m_HasFocus) {
			return;
		}
		if (m_Target != null) {
			m_Point = m_Target.transform.position;
		}
		Vector3 goal = m_Point + m_Offset * m_Zoom;
		transform.position = Vector3.Lerp(transform.position, goal, m_Smooth * Time.deltaTime);
		transform.LookAt(m_Point);
		if (Vector3.Distance(transform.position, goal) <= ARRIVE_DISTANCE) {
			Arrive();
		}
	}

	// The end callback runs once; it may set a new focus.
	void Arrive() {
		if (m_OnEnd != null) {
			Action onEnd = m_OnEnd;
			m_OnEnd = null;
			onEnd();
		}
	}
}
