/*
 * Drives a melee enemy as a timed state machine on top of BaseAI. Each state method runs once per
 * tick with its tick count, sets the tick length in m_SinapseTime and picks the next state with
 * SetSinapse. From InitialAction the enemy chases the player, goes home or checks again. A chase
 * ends in Attack, Wait or a fresh check, and Wait leads to Attack, BlockAttack or FollowPlayer. A
 * knockdown forces WakeUp, and LateUpdate refreshes m_PlayerDistance every frame for the chase
 * callback.
 */
using UnityEngine;
using Actors;
using System;
using Interfaces;
using Gui;
using Helpers;

namespace Actors.AI
{
	public class DummyEnemy : BaseAI
	{
		[Header ("[IA] DummyEnemy Settings")]
		public float m_SeeRange = 14.0f;
		public float m_AttackRange = 13.0f;
		private float waitTicks = 2;
		public float[] m_SequenceChances;
		private float m_PlayerDistance;
		private bool isFollow;
		private Sequences sequence;
		private int hits;

		public override void PoolAdded ()
		{
			base.PoolAdded ();
			Setup (DataSource.NPC_STATS, 1, Config.PLAYER_LAYER);
			SetSinapse (InitialAction);
		}

		protected override void AIUpdate ()
		{
			// Switching before dispatch makes WakeUp run on this same tick with loop 0. The check
			// against the current state keeps it from restarting on every tick.
			if (IsKnockedDown && m_OnSinapse != WakeUp)
				SetSinapse (WakeUp);
			base.AIUpdate ();
		}

		public override void PoolPicked ()
		{
			base.PoolPicked ();
		}
		
		private void LateUpdate ()
		{
			if (!IsFrozen) {
				if (Game.player==null) return;
				// The distance is kept every frame so the Follow callback can read it without
				// measuring again.
				m_PlayerDistance = Vector3.Distance (transform.position, Game.player.transform.position);
				if (m_OnSinapse == Wait) {
					if (m_PlayerDistance < m_SeeRange) {
						transform.LookAt (Game.player.transform.position);
					}
				}
			}
		}

		private void InitialAction (int loop)
		{
			m_SinapseTime = 0.5f;
			float distance = Vector3.Distance (transform.position, Game.player.transform.position);
			// Inside see range, 60% of ticks start a chase and the rest check again 0.5 s later.
			// Outside it the enemy heads home, and a distance exactly equal to the range does
			// nothing.
			if (distance < m_SeeRange) {
				IsAgressive = true;
				if (UnityEngine.Random.Range (0, 100) < 60)
					SetSinapse (FollowPlayer);
			} else if (distance > m_SeeRange) {
				IsAgressive = false;
				SetSinapse (GoHome);
			}
		}

		private void FollowPlayer (int loop)
		{
			m_SinapseTime = 0.3f;
			// Follow is issued once. The flag blocks it on later 0.3 s ticks until its callback
			// has fired.
			if (isFollow)
				return;
			isFollow = true;
			Follow (Game.player.gameObject, UnityEngine.Random.Range (8f, 10f), 2, (reach) => {
				isFollow = false;
				if (reach) {
					// A timed-out chase reports false and restarts the check; an arrival attacks
					// only when within 1.8 units.
					if (m_PlayerDistance < 1.8f) {
						SetSinapse (Attack);
					} else {
						SetSinapse (Wait);
					}
				} else
					SetSinapse (InitialAction);
			});
		}

		private void Attack (int loop)
		{
			// The sequence is chosen on the first tick, loop 0; the chances are cumulative
			// thresholds, for example 40, 70, 100.
			if (loop == 0) {
				int p = UnityEngine.Random.Range (0, 100);
				// A roll at or above all three thresholds leaves sequence as it was on the last
				// attack.
				if (p < m_SequenceChances [0]) {
					sequence = Sequences.sequence_01;
				} else if (p < m_SequenceChances [1]) {
					sequence = Sequences.sequence_02;
				} else if (p < m_SequenceChances [2]) {
					sequence = Sequences.sequence_03;
				}
				m_SinapseTime = 0.2f;
				hits = 0;
			}
			if (!Game.player.IsKnockedDown)
				PlaySequence (sequence, false);
			hits++;
			// Each tick ends the attack with a 30% chance or at a cap set by level. Below level 10
			// the fourth tick always ends it (hits 4 > 3), below 20 the sixth, otherwise the
			// eleventh.
			if (GetLevel () < 10) {
				if (UnityEngine.Random.Range (0, 100) < 30 || hits > 3)
					SetSinapse (InitialAction);
			} else if (GetLevel () < 20) {
				if (UnityEngine.Random.Range (0, 100) < 30 || hits > 5)
					SetSinapse (InitialAction);
			} else {
				if (UnityEngine.Random.Range (0, 100) < 30 || hits > 10)
					SetSinapse (InitialAction);
			}
		}

		private void Wait (int loop)
		{
			m_SinapseTime = 0.2f;
			// Setting waitTicks to 3 at loop 0 lets it count down 3, 2, 1, so the choice comes on
			// loop 3, about 0.6 s in. The Attack branch returns before the decrement.
			if (loop < 1)
				waitTicks = 3;
			if (waitTicks <= 0) {
				waitTicks = UnityEngine.Random.Range (1f, 2f);

				if (Vector3.Distance (Game.player.transform.position, transform.position) < 3) {
					float p = UnityEngine.Random.Range (0, 100);
					if (p < 80) {
						SetSinapse (Attack);
						return;
					} else
						SetSinapse (BlockAttack);
				} else
					SetSinapse (FollowPlayer);
			}
			waitTicks--;
		}

		private void BlockAttack (int loop)
		{
			m_SinapseTime = 2f;
			// One 2 s tick raises the block, and the next lowers it and goes back to
			// InitialAction. A fighter already blocking on entry lowers it at once.
			if (IsBlocking) {
				IsBlocking = false;
				SetSinapse (InitialAction);
			} else {
				IsBlocking = true;
			}
		}

		private void StayBack (int loop)
		{
			m_SinapseTime = 1;
			// Loops 0 and 1 only log, so the stop and the switch to BlockAttack come on the third
			// 1 s tick.
			if (loop <= 1) {
				Debug.Log ("stayback");
			} else {
				Stop ();
				SetSinapse (BlockAttack);
			}
		}

		private void WakeUp (int loop)
		{
			if (loop == 0) {
				// Writing m_Sinapse replaces the countdown BaseAI has just reset. The enemy stays
				// down 2–3 s, stands, and 1 s later chases again.
				m_Sinapse = UnityEngine.Random.Range (2.0f, 3.0f);
			}
			if (loop == 1) {
				m_Sinapse = 1.0f;
				IsKnockedDown = false;
			}
			if (loop == 2) {
				SetSinapse (FollowPlayer);
			}
		}

		private void GoHome (int loop)
		{
			m_SinapseTime = 2f;
			// InitialAction is set first so the next 2 s tick checks again even if no trip starts.
			// A trip to m_Origin, when it is over 1 unit away, also checks again on arrival or
			// timeout.
			SetSinapse (InitialAction);
			if (Vector3.Distance (transform.position, m_Origin) > 1) {
				Goto (m_Origin, 2, 999, (result) => {
					SetSinapse (InitialAction);
				});
			}
		}

		public override void OnReceiveHit (Fighter source, int hitHeight)
		{
			base.OnReceiveHit (source, hitHeight);
			Stop ();
		}
	}
}
