// Plain stand-in for the DOTween plug-in (DG.Tweening): tweens with ease, delay and OnComplete, advanced by the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	using DG.Tweening.Core;

	public delegate void TweenCallback();

	/// <summary>
	/// Only four eases exist in this stub; DOTween offers many more.
	/// </summary>
	public enum Ease { Linear, OutQuad, OutQuart, InBack }

	public static class DOTween
	{
		static readonly List<Tweener> s_Tweens = new List<Tweener>();

		/// <summary>
		/// Tweens advance only when the player loop runs a frame, by Time.deltaTime; DOTween runs
		/// them from its own update.
		/// </summary>
		static DOTween() { PlayerLoop.OnFrame += Update; }

		/// <summary>
		/// Does nothing in this stub, whereas DOTween's Init sets up its engine.
		/// </summary>
		public static void Init() { }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add(new Tweener(null, duration, () => {
				float from = getter();
				return e => setter(from + (endValue - from) * e);
			}));
		}

		internal static Tweener Add(Tweener t) { s_Tweens.Add(t); return t; }
		internal static void Clear() { s_Tweens.Clear(); }

		internal static int Kill(UnityEngine.Object target, bool complete)
		{
			int n = 0;
			foreach (Tweener t in s_Tweens.ToArray())
				if (ReferenceEquals(t.m_Target, target) && t.IsActive) { t.Kill(complete); n++; }
			return n;
		}

		static void Update()
		{
			float dt = Time.deltaTime;
			foreach (Tweener t in s_Tweens.ToArray()) t.Step(dt);
			s_Tweens.RemoveAll(t => !t.IsActive);
		}
	}

	public class Tweener
	{
		internal readonly UnityEngine.Object m_Target;
		readonly float m_Duration;
		// Called when the tween starts (after its delay): takes the start value and gives the setter of eased progress.
		readonly Func<Action<float>> m_Startup;
		Action<float> m_Apply;
		float m_Delay, m_Elapsed;
		Ease m_Ease = Ease.OutQuad;
		TweenCallback m_OnComplete;
		bool m_Killed;

		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
		{
			m_Target = target;
			m_Duration = duration;
			m_Startup = startup;
		}

		internal bool IsActive => !m_Killed;

		public Tweener OnComplete(TweenCallback action) { m_OnComplete = action; return this; }
		public Tweener SetDelay(float delay) { m_Delay = delay; return this; }
		public Tweener SetEase(Ease ease) { m_Ease = ease; return this; }

		public void Kill(bool complete = false)
		{
			if (m_Killed) return;
			if (complete) Finish();
			m_Killed = true;
		}

		internal void Step(float dt)
		{
			if (m_Killed) return;
			if ((object)m_Target != null && !m_Target) { m_Killed = true; return; }
			m_Elapsed += dt;
			if (m_Elapsed < m_Delay) return;
			if (m_Apply == null) m_Apply = m_Startup();
			float t = m_Duration > 0f ? Math.Min(1f, (m_Elapsed - m_Delay) / m_Duration) : 1f;
			if (t < 1f) m_Apply(Evaluate(m_Ease, t));
			else Finish();
		}

		void Finish()
		{
			if (m_Apply == null) m_Apply = m_Startup();
			m_Apply(1f);
			m_Killed = true;
			if (m_OnComplete != null) m_OnComplete();
		}

		static float Evaluate(Ease ease, float t)
		{
			switch (ease) {
			case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
			case Ease.OutQuart: return 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);
			case Ease.InBack: const float s = 1.70158f; return t * t * ((s + 1f) * t - s);
			default: return t;
			}
		}
	}

	public static class ShortcutExtensions
	{
		static Tweener Vector(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
		{
			return DOTween.Add(new Tweener(target, duration, () => {
				Vector3 from = get();
				return e => set(from + (end - from) * e);
			}));
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, duration, () => target.position, v => target.position = v, endValue);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.Add(new Tweener(target, duration, () => {
				float from = target.position.y;
				return e => { Vector3 p = target.position; p.y = from + (endValue - from) * e; target.position = p; };
			}));
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return DOTween.Add(new Tweener(target, duration, () => {
				float from = target.localScale.x;
				return e => { Vector3 s = target.localScale; s.x = from + (endValue - from) * e; target.localScale = s; };
			}));
		}

		// Kills the tweens of this transform (complete: jumps them to their end and calls OnComplete).
		public static int DOKill(this Transform target, bool complete = false) { return DOTween.Kill(target, complete); }
	}
}
