// Plain stand-in for Unity's Animator (UnityEngine): parameters, played state, and animation events given as data.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
		internal static readonly List<(float time, Animator animator, string method, int arg, int id, string value)> s_Pending = new List<(float, Animator, string, int, int, string)>();

		// Events as "param=value:Method(arg)@delay;..." (set from the prefab).
		public string events = "";
		[NonSerialized] Dictionary<int, object> m_Params = new Dictionary<int, object>();
		public int playedState { get; private set; }

		public static int StringToHash(string name)
		{
			int h = 17;
			foreach (char c in name) h = unchecked(h * 31 + c);
			s_Names[h] = name;
			return h;
		}

		public void SetFloat(int id, float value) => Set(id, value);
		public void SetBool(int id, bool value) => Set(id, value);
		public void SetInteger(int id, int value) => Set(id, value);
		/// <summary>
		/// Unity's Play starts the state; this stub only records the hash, so no state machine runs
		/// and no clip or clip event plays from this call.
		/// </summary>
		public void Play(int stateNameHash) { playedState = stateNameHash; }
		public void Play(string stateName) => Play(StringToHash(stateName));

		void Set(int id, object value)
		{
			string before = m_Params.TryGetValue(id, out var old) ? Convert.ToString(old, CultureInfo.InvariantCulture) : null;
			m_Params[id] = value;
			if (string.IsNullOrEmpty(events) || !s_Names.TryGetValue(id, out var param)) return;
			string text = Convert.ToString(value, CultureInfo.InvariantCulture);
			// Leaving a clip cancels its pending events: those of this parameter at another value.
			s_Pending.RemoveAll(p => p.animator == this && p.id == id && !string.Equals(p.value, text, StringComparison.OrdinalIgnoreCase));
			foreach (var e in events.Split(';'))
			{
				// param=value:Method(arg)@delay, or param=from>to:... only when the value changes from one to the other
				int eq = e.IndexOf('='), colon = e.IndexOf(':'), open = e.IndexOf('('), close = e.IndexOf(')'), at = e.IndexOf('@');
				if (eq < 0 || colon < eq || open < colon || close < open || e.Substring(0, eq).Trim() != param) continue;
				string[] when = e.Substring(eq + 1, colon - eq - 1).Trim().Split('>');
				if (when.Length > 1 && !string.Equals(when[0], before, StringComparison.OrdinalIgnoreCase)) continue;
				if (!string.Equals(when[when.Length - 1], text, StringComparison.OrdinalIgnoreCase)) continue;
				float delay = at > close ? float.Parse(e.Substring(at + 1), CultureInfo.InvariantCulture) : 0;
				s_Pending.Add((Time.time + delay, this, e.Substring(colon + 1, open - colon - 1).Trim(), int.Parse(e.Substring(open + 1, close - open - 1), CultureInfo.InvariantCulture), id, text));
			}
		}

		internal static void FireEvents()
		{
			foreach (var p in s_Pending.ToArray())
			{
				if (p.time > Time.time + 1e-4f) continue;
				s_Pending.Remove(p);
				if (p.animator != null && p.animator.gameObject != null) p.animator.gameObject.SendMessage(p.method, p.arg, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
