/*
 * Moves an actor on the nav mesh and pins it in place when idle. Follow chases a target sampled
 * every frame, and Goto heads for a fixed point. Both store a callback that FollowUpdate fires
 * once: true on arrival within the stopping distance, false on timeout. A zero Velocity stops the
 * agent and saves the position, and Update warps the idle actor back there each frame. Freezing
 * zeroes velocity and turns the agent off; Warp places the actor and saves its first spot as
 * m_Origin.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Gui;
using Actors.AI;

namespace Actors
{
	[RequireComponent (typeof(UnityEngine.NavMeshAgent))]
	public class Mobile : BaseBehaviour
	{
		[Header ("Mobile Settings")]
		public string m_MobileName;
		public EnemySprites guiSprite;
		string m_ScreenName;
		protected Animator m_Animator;
		protected UnityEngine.NavMeshAgent m_NavMeshAgent;
		private GameObject m_FollowTarget;
		private float m_FollowSpeed;
		private float m_FollowTimeOut;
		private Action<bool> m_PositionReach;
		private bool m_IsFrozen;
		private bool m_IsMoving;
		private Vector3 m_Velocity;
		private Vector3 m_LastPosition;
		protected Vector3 m_Origin = Vector3.zero;

		public override void PoolAdded ()
		{
			base.PoolAdded ();
			m_Animator = GetComponent<Animator> ();
			m_NavMeshAgent = GetComponent<UnityEngine.NavMeshAgent> ();
			// A Follow or Goto goal counts as reached within these 2 units. The agent stays off
			// until Warp places the actor.
			m_NavMeshAgent.stoppingDistance = 2.0f;
			SetNavMeshEnable (false);
			gameObject.SetActive (true);
		}

		public override void PoolDrop ()
		{
			base.PoolDrop ();
			SetNavMeshEnable (false);
			m_Origin = Vector3.zero;
		}

		private void OnAnimatorMove ()
		{
			if (m_Animator == null)
				return;
			// The speed parameter is the agent's speed as a fraction of Config.MAX_VELOCITY.
			m_Animator.SetFloat (Animations.speedFloat, m_NavMeshAgent.velocity.magnitude / Config.MAX_VELOCITY);
		}

		protected override void Update ()
		{
			base.Update ();
			FollowUpdate ();
			if (m_NavMeshAgent == null)
				return;
			// With no move and no goal pending, the actor is put back each frame where it last
			// stopped, so tweens or pushes don't leave it elsewhere.
			if (!IsMoving && m_PositionReach == null && m_NavMeshAgent.isActiveAndEnabled) {
				m_NavMeshAgent.Warp (m_LastPosition);
			}
		}

		public Vector3 Velocity {
			get {
				return m_Velocity;
			}
			set {
				// A frozen mobile only takes zero velocity. A non-zero value is scaled by
				// Config.MAX_VELOCITY onto the agent.
				if (IsFrozen)
					m_Velocity = Vector3.zero;
				else
					m_Velocity = value;
				if (m_Velocity.magnitude == 0) {
					if (m_NavMeshAgent.isActiveAndEnabled)
						m_NavMeshAgent.Stop ();
					m_LastPosition = transform.position;
				} else {
					m_NavMeshAgent.velocity = m_Velocity * Config.MAX_VELOCITY;
				}
				IsMoving = m_Velocity.magnitude > 0;
			}
		}

		public bool IsFrozen {
			get {
				return m_IsFrozen;
			}
			set {
				m_IsFrozen = value;
				if (m_IsFrozen) {
					Velocity = Vector3.zero;
				}
				// Unfreezing turns the agent back on.
				SetNavMeshEnable (!m_IsFrozen);
			}
		}

		public bool IsMoving {
			get {
				return m_IsMoving;
			}
			set {
				// Both starting and stopping save the current position as the spot to hold.
				if (!m_IsMoving && value) {
					m_LastPosition = transform.position;
				}
				if (m_IsMoving && !value) {
					m_LastPosition = transform.position;
				}
				m_IsMoving = value;
			}
		}

		public string ScreenName {
			get {
				// A null or empty screen name falls back to m_MobileName.
				if (m_ScreenName != null && m_ScreenName.Length > 0) {
					return m_ScreenName;
				}
				return m_MobileName;
			}
			set {
				m_ScreenName = value;
			}
		}

		public void Follow (GameObject target, float speed, float timeOut, Action<bool> positionReach)
		{
			m_FollowSpeed = speed;
			m_FollowTimeOut = timeOut;
			m_FollowTarget = target;
			m_PositionReach = positionReach;
		}

		public void Goto (Vector3 position, float speed, float timeOut, Action<bool> positionReach)
		{
			SetDestination (position, speed);
			m_FollowTimeOut = timeOut;
			m_PositionReach = positionReach;
		}

		private void SetDestination (Vector3 destination, float speed)
		{
			try {
				// A disabled agent ignores the call, and an exception is caught and dropped,
				// leaving the old destination.
				if (m_NavMeshAgent.isActiveAndEnabled) {
					m_NavMeshAgent.destination = destination;
					m_NavMeshAgent.speed = speed;
				}
			} catch {
			}
		}

		private void FollowUpdate ()
		{
			if (m_PositionReach != null) {
				// se for para seguir alvo
				if (m_FollowTarget != null) {
					// The target is sampled again every frame, so the destination tracks it as it
					// moves.
					SetDestination (m_FollowTarget.transform.position, m_FollowSpeed);
				}
				// se chegar ao destino ou atingir o timeout
				m_FollowTimeOut -= UnityEngine.Time.deltaTime;
				// An arrival reports true, a timeout false.
				bool reach = Vector3.Distance (transform.position, m_NavMeshAgent.destination) <= m_NavMeshAgent.stoppingDistance;
				if (reach || m_FollowTimeOut <= 0) {
					Stop ();
					m_FollowTarget = null;
					// The callback may set a new goal, so it is cleared before it runs.
					if (m_PositionReach != null) {
						Action<bool> positionReach = m_PositionReach;
						m_PositionReach = null;
						positionReach (reach);
					}
				}
			}
		}

		public void Warp (Vector3 position)
		{
			if (!m_NavMeshAgent.isActiveAndEnabled) {
				transform.position = position;
				SetNavMeshEnable (true);
			} else {
				m_NavMeshAgent.Warp (position);
			}
			// The first warp after spawning sets the home point. PoolDrop puts m_Origin back to
			// zero, so the next spawn saves a new one.
			m_LastPosition = position;
			if (m_Origin == Vector3.zero)
				m_Origin = position;
		}

		public bool HasPath (Vector3 target)
		{
			if (m_NavMeshAgent.isActiveAndEnabled) {
				UnityEngine.NavMeshPath path = new UnityEngine.NavMeshPath ();
				m_NavMeshAgent.CalculatePath (target, path);
				// Only a complete path counts, and a disabled agent gives false.
				return path.status == NavMeshPathStatus.PathComplete;
			}
			return false;
		}

		public void ResetPath ()
		{
			if (m_NavMeshAgent.isActiveAndEnabled) {
				m_NavMeshAgent.ResetPath ();
			}
		}

		public void Stop ()
		{
			Velocity = Vector3.zero;
		}

		public void SetNavMeshEnable (bool enabled)
		{
			try {
				if (enabled)
					m_NavMeshAgent.enabled = true;
				else {
					// Stopping first saves the position and halts the agent before it is turned
					// off.
					Stop ();
					m_NavMeshAgent.enabled = false;
				}
			} catch {
			}
		}
	}
}
