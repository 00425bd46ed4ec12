/*
 * Holds a combatant's stats, combat state and hit resolution on top of Mobile's movement. Setup
 * loads base stats for a level from a JSON table, and the stat getters add percent bonuses that
 * ExtraStats gathers from equipped items. PlaySequence starts an attack by setting the animator's
 * sequence id. OnAnimationPlay then clears the id and calls Hit, which runs OnReceiveHit on
 * fighters in a forward cone. Damage lowers life and balance: balance below zero knocks down, life
 * at zero kills, and Die can sink the body.
 */
using UnityEngine;
using Actors;
using Objects;
using DG.Tweening;
using Interfaces;
using Helpers;
using Gui;

namespace Actors
{
	public class Fighter : Mobile
	{
		public delegate void OnFighterDieDelegate (Fighter fighter);

		[Header ("Fighter settings")]
		public float m_CorpseTime = 0;
		public GameObject m_Head;
		public bool IsHoundwar;
		private float m_LastHitTime;
		private int m_TargetHitLayer;
		private bool m_IsDead;
		private bool m_IsKnockedDown;
		private bool m_IsBlocking;
		private bool m_IsAttacking;
		private bool m_IsAgressive;
		private bool m_IsIdle;
		private int m_SequenceId;
		private float m_LastAttack;
		protected int m_Level;
		private float m_MaxLife = 0f;
		private float m_MaxBalance = 0f;
		private float m_BalanceRecoveryRate = 0f;
		private float m_PAttak = 0f;
		private float m_PDef = 0f;
		private float m_Life = 0f;
		private float m_Balance = 0f;
		// extras
		private float m_ExtraPAttack = 0f;
		private float m_ExtraPDef = 0f;
		private float m_ExtraMaxBalance = 0f;
		private float m_ExtraBalanceRecoveryRate = 0f;
		private float m_ExtraMaxLife = 0f;
		private Tweener m_MoveTweener;
		private Vector3 m_LastValidPosition;

		public static OnFighterDieDelegate OnFighterDie;
		public bool IsSuperHit;

		protected override void Update ()
		{
			base.Update ();
			if (IsDead)
				return;
			// Balance refills at BalanceRecoveryRate per second up to MaxBalance, and stops while
			// dead.
			if (m_Balance < MaxBalance) {
				m_Balance += BalanceRecoveryRate * Time.deltaTime;
				if (m_Balance >= MaxBalance)
					m_Balance = MaxBalance;
			}
		}

		public float PDef {
			get {
				// Extras are percents of the base value, and blocking adds half the level. Base
				// 10, extra 20, level 4, blocking gives 10 + 2 + 2 = 14.
				return  m_PDef + (IsBlocking ? m_Level * 0.5f : 0f) + (m_PDef / 100 * m_ExtraPDef);
			}
			set {
				m_PDef = value;
			}
		}

		public float PAttack {
			get {
				// A super hit adds five times the base, so with no extras the attack is six times
				// base.
				return m_PAttak + (m_PAttak / 100 * m_ExtraPAttack) + (IsSuperHit ? m_PAttak * 5 : 0f);
			}
			set {
				m_PAttak = value;
			}
		}

		public float BalanceRecoveryRate {
			get {
				return m_BalanceRecoveryRate + (m_BalanceRecoveryRate / 100 * m_ExtraBalanceRecoveryRate);
			}
			set {
				m_BalanceRecoveryRate = value;
			}
		}

		public float MaxBalance {
			get {
				return m_MaxBalance + (m_MaxBalance / 100 * m_ExtraMaxBalance);
			}
			set {
				m_MaxBalance = value;
			}
		}

		public float MaxLife {
			get {
				return m_MaxLife + (m_MaxLife / 100 * m_ExtraMaxLife);
			}
			set {
				m_MaxLife = value;
			}
		}

		public bool IsDead {
			get {
				return m_IsDead;
			}
			set {
				m_IsDead = value;
				if (m_Animator.isActiveAndEnabled)
					m_Animator.SetBool (Animations.isDeadBool, m_IsDead);
				// Death and knockdown both freeze, which zeroes velocity and turns off the nav
				// agent. Clearing either flag does not unfreeze.
				if (m_IsDead)
					IsFrozen = true;
			}
		}

		public bool IsKnockedDown {
			get {
				return m_IsKnockedDown;
			}
			set {
				m_IsKnockedDown = value;
				if (m_Animator.isActiveAndEnabled)
					m_Animator.SetBool (Animations.IsKnockedDownBool, m_IsKnockedDown);
				if (m_IsKnockedDown)
					IsFrozen = true;
			}
		}

		public bool IsBlocking {
			get {
				return m_IsBlocking;
			}
			set {
				m_IsBlocking = value;
				if (m_Animator.isActiveAndEnabled)
					m_Animator.SetBool (Animations.isBlockingBool, m_IsBlocking);
			}
		}

		public bool IsAttacking {
			get {
				// True for 0.8 s after a sequence id above zero was set while the animator was
				// active.
				return (Time.time - m_LastAttack < 0.8f);
			}
		}

		public bool IsAgressive {
			get {
				return m_IsAgressive;
			}
			set {
				m_IsAgressive = value;
				if (m_Animator.isActiveAndEnabled)
					m_Animator.SetBool (Animations.isAgressiveBool, m_IsAgressive);
			}
		}

		public int SequenceId {
			get {
				return m_SequenceId;
			}
			set {
				m_SequenceId = value;
				if (m_Animator.isActiveAndEnabled) {
					if (m_SequenceId > 0)
						m_LastAttack = UnityEngine.Time.time;
					// When a sequence starts, this tells the animator whether a hit landed in the
					// last second.
					m_Animator.SetBool (Animations.SequenceHitTargetBool, UnityEngine.Time.time - m_LastHitTime < 1.0f && m_SequenceId > 0);
					m_Animator.SetInteger (Animations.sequenceIdInt, m_SequenceId);
				}
			}
		}

		public virtual void Setup (SimpleJSON.JSONNode stats, int level, int targetHitLayer)
		{
			m_TargetHitLayer = targetHitLayer;
			m_Level = level;
			// Level counts from 1 into the data array. The setters store base values without
			// extras, and Reset then refills life and balance from them.
			MaxLife = stats ["data"] [level - 1] ["maxLife"].AsFloat;
			MaxBalance = stats ["data"] [level - 1] ["maxBalance"].AsFloat;
			BalanceRecoveryRate = stats ["data"] [level - 1] ["balanceRecoveryRate"].AsFloat;
			PAttack = stats ["data"] [level - 1] ["pAttak"].AsFloat;
			PDef = stats ["data"] [level - 1] ["pDef"].AsFloat;
			Reset ();
		}

		public override void Reset ()
		{
			base.Reset ();
			IsDead = false;
			IsKnockedDown = false;
			IsBlocking = false;
			IsFrozen = false;
			m_Life = MaxLife;
			m_Balance = MaxBalance;
			m_LastHitTime = 0;
			m_Balance = MaxBalance;
		}

		public void AddLife (float percent)
		{
			// The percent is of MaxLife: MaxLife 200 and percent 25 add 50, capped at MaxLife.
			m_Life += MaxLife / 100 * percent;
			if (m_Life > MaxLife)
				m_Life = MaxLife;
		}

		public bool InPool ()
		{
			return transform.parent != null && (transform.parent.name == "_poolManager");
		}
		
		public int GetLevel(){
			return m_Level;
		}
		
		public void Move (Vector3 direction, float multiply, float time, Ease ease = Ease.Linear)
		{
			// Direction is in the fighter's own facing; Stop at the end holds it where the push lands
			// (an idle Mobile is warped back to its last held position).
			if (m_MoveTweener != null)
				m_MoveTweener.Kill ();
			m_MoveTweener = transform.DOMove (transform.position + transform.TransformDirection (direction) * multiply, time).SetEase (ease).OnComplete (Stop);
		}

		public virtual void PlaySequence (Sequences sequence, bool superHit = false)
		{
			// A running sequence blocks a new one until OnAnimationPlay or CancelSequence clears
			// the id.
			if (SequenceId > 0)
				return;
			
			Stop ();
			IsSuperHit = superHit;
			int seq = (int)sequence;
			// Super hits use ids offset by 100, so sequence 3 becomes 103; each attack then lunges
			// 0.7 units forward over 0.2 s.
			if (superHit)
				SequenceId = seq + 100;
			else
				SequenceId = seq;
			Move (Vector3.forward, 0.7f, 0.2f, Ease.OutQuad);
		}

		public void CancelSequence ()
		{
			if (SequenceId > 0)
				SequenceId = 0;
		}

		public virtual Fighter Hit (int hitHeight)
		{
			if (IsFrozen) {
				return null;
			}
			// Only colliders on the layer given to Setup are found.
			Collider[] c = Physics.OverlapSphere (transform.position, Config.HIT_AREA, m_TargetHitLayer);
			Fighter f;
			Fighter hit = null;
			for (int i = 0; i < c.Length; i++) {
				f = c [i].GetComponent<Fighter> ();
				if (f != null) {
					if (f.IsFrozen)
						continue;
					// A target nearer than 1 unit is moved 1.5 units straight ahead, which puts it
					// at 0° and inside the 45° cone.
					if (Vector3.Distance (f.transform.position, transform.position) < 1) {
						f.transform.position = transform.forward * 1.5f + transform.position;
					}
					Vector3 b = f.transform.position - transform.position;
					if (Vector3.Angle (b, transform.forward) < 45 || Vector3.Distance (f.transform.position, transform.position) < 1) {
						// Every target in the cone is hit, but only the first living one is
						// returned.
						if (hit == null && !f.IsDead)
							hit = f;
						f.OnReceiveHit (this, hitHeight);
					}
				}
			}
			if (hit != null) {
				// The time of a landed hit feeds the SequenceHitTarget flag for the next sequence.
				m_LastHitTime = UnityEngine.Time.time;
			} else {
				Sound.Play (SoundClips.Whoosh, true);
			}
			return hit;
		}

		protected virtual void OnAnimationPlay (int hitHeight)
		{
			// Clearing the id before the hit lets the next PlaySequence through.
			if (SequenceId > 0) {
				SequenceId = 0;
			}
			Hit (hitHeight);
		}

		private void OnStandUp ()
		{
			// Undoes both the knockdown flag and the freeze that setting it caused.
			IsKnockedDown = false;
			IsFrozen = false;
		}
		
		public virtual void OnReceiveHit (Fighter source, int hitHeight)
		{
			// Frozen fighters, dead and knocked-down ones included, ignore hits.
			if (IsFrozen) {
				return;
			}else if(source.IsSuperHit){
				Sound.Play(SoundClips.SuperHit, true);
			}else{
				Sound.Play(SoundClips.Impact, true);
			}
			transform.LookAt (source.transform.position);
			// The force comes off life and balance alike: attack 20 against defence 10 takes 15
			// from each.
			float impactForce = source.PAttack - (PDef / 2);
			m_Life -= impactForce;
			m_Balance -= impactForce;
			if (m_Life <= 0) {
				//particle
				Interfaces.Pool.PickObject("ParticleHit", m_Head.transform.position).SetActive(true);
				Interfaces.Pool.PickObject("SparksHit", m_Head.transform.position).SetActive(true);
				Move (Vector3.back, 0.7f, 0.2f, Ease.OutQuart);
				Die (true);
				m_Animator.Play (Animations.high_hitState);
			} else if (IsBlocking) {
				// A blocker still loses life and balance but never staggers or falls here; it gets
				// only the light pushback.
				Interfaces.Pool.PickObject("ParticleHit", m_Head.transform.position).SetActive(true);
				Move (Vector3.back, 0.7f, 0.2f, Ease.OutQuart);
			} else {
				Interfaces.Pool.PickObject("SparksHit", m_Head.transform.position).SetActive(true);
				// Balance below zero knocks down with a 2.5-unit push over 0.4 s and refills
				// balance. The next knockdown needs the full bar drained again.
				if (m_Balance < 0) {
					IsKnockedDown = true;
					Move (Vector3.back, 2.5f, 0.4f, Ease.OutQuart);
					m_Balance = MaxBalance;
				} else {
					m_Animator.Play (Animations.high_hitState);
					Move (Vector3.back, 0.7f, 0.2f, Ease.OutQuart);
				}
			}
			// Any hit that passes the frozen check interrupts the victim's own attack.
			CancelSequence ();
		}

		public float GetLifePercent ()
		{
			// Gives a fraction of MaxLife, not a percent: 50 of 200 gives 0.25.
			return m_Life / MaxLife;
		}

		public float GetBalancePercent ()
		{
			return m_Balance / MaxBalance;
		}

		public virtual void Die (bool removeBody)
		{
			IsBlocking = false;
			IsDead = true;
			Sound.Play (SoundClips.Hurt, true);
			// The body sinks and leaves only when asked to and m_CorpseTime is above zero;
			// otherwise it stays where it fell.
			if (removeBody && m_CorpseTime > 0) {
				DropBody ();
			}
		}

		private void DropBody ()
		{
			// The nav agent is turned off and running tweens are killed. Then the body sinks 2
			// units over 1 s, starting m_CorpseTime seconds later.
			SetNavMeshEnable (false);
			transform.DOKill (false);
			transform.DOMove (transform.position + Vector3.down * 2, 1).SetDelay (m_CorpseTime).OnComplete (RemoveBody);
		}

		private void RemoveBody ()
		{
			// With no OnFighterDie subscriber the body goes back to the pool; otherwise the
			// subscribers receive it.
			if (OnFighterDie == null) {
				Interfaces.Pool.DropObject (gameObject);
			} else
				OnFighterDie (this);
		}

		public void ExtraStats ()
		{
			// Extras are zeroed first so a repeat call recomputes them instead of adding up.
			m_ExtraPAttack = 0;
			m_ExtraPDef = 0;
			m_ExtraBalanceRecoveryRate = 0;
			m_ExtraMaxBalance = 0;
			m_ExtraMaxLife = 0;
			for (int j = 0; j < DataSource.dbUser ["inventory"].Count; j++) {
				string item = DataSource.dbUser ["inventory"] [j] ["id"].Value;
				if (item == string.Empty)
					continue;
				// The id read by position is used as a key to check the equipped flag. Prop names
				// other than the five below are skipped.
				if (DataSource.dbUser ["inventory"] [item] ["equipped"].AsBool) {
					for (int i = 0; i < DataSource.ITEMS ["data"] [item] ["props"].Count; i++) {
						string prop = DataSource.ITEMS ["data"] [item] ["props"] [i] ["name"].Value;
						float value = DataSource.ITEMS ["data"] [item] ["props"] [i] ["value"].AsFloat;
						switch (prop) {
						case "pAtk":
							m_ExtraPAttack += value;
							break;
						case "pDef":
							m_ExtraPDef += value;
							break;
						case "brr":
							m_ExtraBalanceRecoveryRate += value;
							break;
						case "mBal":
							m_ExtraMaxBalance += value;
							break;
						case "mLife":
							m_ExtraMaxLife += value;
							break;
						}
					}
				}
			}
		}
	}
}
