// Plain stand-in for Unity's MonoBehaviour, coroutines and Invoke (UnityEngine), run by PlayerLoop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Invoke calls and coroutines are queued in PlayerLoop lists and stopped by flagging them dead
	/// or done. A coroutine runs at once up to its first yield, nested enumerators run on its own
	/// stack, and Ready decides when PlayerLoop may step it again.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;
		internal readonly System.Reflection.MethodInfo[] m_Loop;

		public MonoBehaviour() { m_Loop = PlayerLoop.LoopMethods(GetType()); }

		public void Invoke(string methodName, float time) => PlayerLoop.s_Invokes.Add(new PlayerLoop.Invocation(this, methodName, time, -1));
		public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.s_Invokes.Add(new PlayerLoop.Invocation(this, methodName, time, repeatRate));
		public void CancelInvoke() => CancelInvoke(null);

		public void CancelInvoke(string methodName)
		{
			foreach (var i in PlayerLoop.s_Invokes)
				if (i.owner == this && (methodName == null || i.method == methodName)) i.dead = true;
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = PlayerLoop.FindMethod(GetType(), methodName, value != null);
			return m == null ? null : Start((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
		}

		Coroutine Start(IEnumerator routine, string method)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = this, m_Method = method, m_Routine = routine };
			co.m_Stack.Push(routine);
			co.Step();
			if (!co.m_Done) PlayerLoop.s_Coroutines.Add(co);
			return co;
		}

		public void StopCoroutine(IEnumerator routine) => Stop(c => c.m_Routine == routine);
		public void StopCoroutine(string methodName) => Stop(c => c.m_Method == methodName);
		public void StopAllCoroutines() => Stop(c => true);

		void Stop(System.Predicate<Coroutine> which)
		{
			foreach (var c in PlayerLoop.s_Coroutines) if (c.m_Owner == this && which(c)) c.m_Done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_Method;
		internal IEnumerator m_Routine;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal float m_Until;
		internal int m_Frame;
		internal bool m_Done;

		internal bool Ready
		{
			get
			{
				if (m_Frame >= Time.frameCount) return false;
				if (m_Wait is WaitForSeconds) return Time.time + 1e-4f >= m_Until;
				if (m_Wait is WWW w) return w.Wait();
				if (m_Wait is Coroutine c) return c.m_Done;
				return true;
			}
		}

		internal void Step()
		{
			while (!m_Done)
			{
				var top = m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (System.Exception e) { Debug.LogException(e); m_Done = true; return; }
				if (!more)
				{
					m_Stack.Pop();
					m_Done = m_Stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested) { m_Stack.Push(nested); continue; }
				m_Wait = top.Current;
				m_Frame = Time.frameCount;
				if (m_Wait is WaitForSeconds s) m_Until = Time.time + s.m_Seconds;
				return;
			}
		}
	}
}
