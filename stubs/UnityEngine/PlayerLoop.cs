// Plain stand-in for Unity's player loop: runs the frames, messages, Invoke, coroutines, destroy and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public static float FixedStep = 1f / 30f;
		public static event Action OnFrame;

		internal static bool s_Building;
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Component> s_Scene = new List<Component>();
		internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float time)> s_Destroy = new List<(Object, float)>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static int s_PendingLevel = -1, s_PendingFrame;

		internal class Invocation
		{
			public MonoBehaviour owner; public string method; public float due, rate; public int frame; public bool dead;
			public Invocation(MonoBehaviour o, string m, float time, float repeat) { owner = o; method = m; due = Time.time + time; rate = repeat; frame = Time.frameCount; }
		}

		// The scene's root objects (active or not), in creation order.
		public static IEnumerable<GameObject> Roots => s_Objects.Where(g => !g.m_Destroyed && g.transform.m_Parent == null).ToArray();

		public static void Run(float seconds)
		{
			float end = Time.time + seconds - FixedStep / 2;
			while (Time.time < end) Frame();
		}

		public static void Frame()
		{
			Time.frameCount++;
			// Each frame moves game time on by exactly FixedStep in this stub, unlike Unity, where
			// deltaTime follows the real time that has passed.
			Time.deltaTime = FixedStep;
			Time.time += FixedStep;
			var all = s_Scene.ToArray();
			foreach (var c in all)
				if (c is MonoBehaviour m && !m.m_Started && m.isActiveAndEnabled) { m.m_Started = true; Call(m, m.m_Loop[0], null); }
			Pass(all, 1);
			Pass(all, 2);
			foreach (var c in all)
				if (c is Animator a && a.isActiveAndEnabled)
					foreach (var m in a.m_GameObject.m_Components.ToArray()) if (m is MonoBehaviour b && b.isActiveAndEnabled) Call(b, b.m_Loop[3], null);
			foreach (var i in s_Invokes.ToArray())
			{
				if (i.dead) continue;
				if (i.owner.m_Destroyed) { i.dead = true; continue; }
				if (i.frame >= Time.frameCount || Time.time + 1e-4f < i.due) continue;
				if (i.rate < 0) i.dead = true; else i.due += Math.Max(i.rate, FixedStep);
				Send(i.owner, i.method);
			}
			s_Invokes.RemoveAll(i => i.dead);
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Owner.m_Destroyed) co.m_Done = true;
				if (!co.m_Done && co.Ready) co.Step();
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
			foreach (var c in all) if (c is NavMeshAgent n && n.isActiveAndEnabled) Safe(n.Move);
			Physics.CheckTriggers(all);
			Animator.FireEvents();
			foreach (var c in all) if (c is ParticleSystem p && !p.m_Destroyed) p.Tick();
			if (OnFrame != null) foreach (Action d in OnFrame.GetInvocationList()) Safe(d);
			var due = s_Destroy.Where(d => d.time <= Time.time + 1e-4f).ToArray();
			s_Destroy.RemoveAll(d => d.time <= Time.time + 1e-4f);
			foreach (var d in due) DestroyNow(d.obj);
			s_Scene.RemoveAll(c => c.m_Destroyed);
			s_Objects.RemoveAll(g => g.m_Destroyed);
			if (s_PendingLevel >= 0 && Time.frameCount > s_PendingFrame)
			{
				int level = s_PendingLevel;
				s_PendingLevel = -1;
				Application.loadedLevel = level;
				if (Application.SceneBuilder != null) Safe(() => Application.SceneBuilder(level));
				Application.isLoadingLevel = false;
			}
			Input.EndFrame();
		}

		static void Pass(Component[] all, int message)
		{
			foreach (var c in all)
				if (c is MonoBehaviour m && m.m_Loop[message] != null && m.m_Started && m.isActiveAndEnabled) Call(m, m.m_Loop[message], null);
		}

		static readonly Dictionary<Type, MethodInfo[]> s_Loop = new Dictionary<Type, MethodInfo[]>();

		// Start, Update, LateUpdate and OnAnimatorMove of a type (null where it has none).
		internal static MethodInfo[] LoopMethods(Type t)
		{
			if (!s_Loop.TryGetValue(t, out var found))
				s_Loop[t] = found = Array.ConvertAll(new[] { "Start", "Update", "LateUpdate", "OnAnimatorMove" }, n => FindMethod(t, n, false));
			return found;
		}

		public static void Reset()
		{
			foreach (var g in s_Objects.ToArray()) if (g.transform.m_Parent == null) DestroyNow(g);
			s_Objects.Clear(); s_Scene.Clear(); s_Invokes.Clear(); s_Coroutines.Clear(); s_Destroy.Clear();
			Physics.s_Touching.Clear();
			Animator.s_Pending.Clear();
			s_PendingLevel = -1;
			Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0;
			Application.loadedLevel = 0;
			Application.isLoadingLevel = false;
			Input.SetMouse(Vector3.zero, false);
			Input.EndFrame();
			// As a new process: the plug-ins' state and the prefs read again from their file.
			PlayerPrefs.s_Values = null;
			DarkTonic.MasterAudio.MasterAudio.Clear();
			DG.Tweening.DOTween.Clear();
			Facebook.Unity.AccessToken.CurrentAccessToken = null;
		}

		internal static void Safe(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			if (s_Methods.TryGetValue((type, name, withArg), out var found)) return found;
			MethodInfo best = null;
			for (var t = type; t != null && best == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name != name || n > 1) continue;
					if (n == (withArg ? 1 : 0)) { best = m; break; }
					found = found ?? m;
				}
			return s_Methods[(type, name, withArg)] = best ?? found;
		}

		// Calls a message by name on a component; false when it has no such method.
		internal static bool Send(Component c, string name, object arg = null, bool hasArg = false)
		{
			var m = FindMethod(c.GetType(), name, hasArg);
			if (m == null) return false;
			Call(c, m, arg, hasArg);
			return true;
		}

		static void Call(Component c, MethodInfo m, object arg, bool hasArg = false)
		{
			if (m == null) return;
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { hasArg ? arg : ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
			try
			{
				if (m.Invoke(c, args) is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Wake(Component c)
		{
			if (!c.m_Awake) { c.m_Awake = true; Send(c, "Awake"); }
			if (c is Behaviour b && b.m_Enabled && !c.m_Destroyed && c.m_GameObject.activeInHierarchy) Send(c, "OnEnable");
		}

		// Awake/OnEnable or OnDisable for the objects under go whose activeInHierarchy became 'on'.
		internal static void SetTreeActive(GameObject go, bool on)
		{
			if (go.activeInHierarchy != on || go.m_Destroyed) return;
			foreach (var c in go.m_Components.ToArray())
			{
				if (c.m_Destroyed) continue;
				if (on) Wake(c);
				else
				{
					if (c is Behaviour b && b.m_Enabled && c.m_Awake) Send(c, "OnDisable");
					if (c is MonoBehaviour m) m.StopAllCoroutines();
				}
			}
			foreach (var t in go.transform.m_Children.ToArray()) if (t.m_GameObject.m_Active) SetTreeActive(t.m_GameObject, on);
		}

		internal static void Destroy(Object obj, float t = 0)
		{
			if (obj != null) s_Destroy.Add((obj, Time.time + t));
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject go)
			{
				bool active = go.activeInHierarchy;
				foreach (var t in go.transform.m_Children.ToArray()) DestroyNow(t.m_GameObject);
				foreach (var c in go.m_Components.ToArray()) Kill(c, active);
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
			}
			else if (o is Component c && !(c is Transform))
			{
				Kill(c, c.m_GameObject.activeInHierarchy);
				c.m_GameObject.m_Components.Remove(c);
			}
			o.m_Destroyed = true;
		}

		static void Kill(Component c, bool active)
		{
			if (c.m_Destroyed) return;
			if (!c.m_GameObject.m_Asset && c.m_Awake)
			{
				if (active && c is Behaviour b && b.m_Enabled) Send(c, "OnDisable");
				Send(c, "OnDestroy");
			}
			c.m_Destroyed = true;
		}

		internal static void LoadLevel(int index)
		{
			foreach (var g in Roots) if (!g.m_Kept) DestroyNow(g);
			s_PendingLevel = index;
			s_PendingFrame = Time.frameCount;
			Application.isLoadingLevel = true;
		}
	}
}
