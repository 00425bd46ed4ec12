// Plain stand-in for Unity's GameObject (UnityEngine), enough for the game's scripts to run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Game objects keep their components in a list and register with PlayerLoop unless created
	/// while PlayerLoop.s_Building is set, which marks them as assets that never count as active in
	/// the hierarchy. Activation changes, added components and messages go to PlayerLoop, which
	/// runs the callbacks.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true, m_Kept;
		internal readonly bool m_Asset;
		public int layer;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Asset = PlayerLoop.s_Building;
			if (!m_Asset) PlayerLoop.s_Objects.Add(this);
			transform = (Transform)Attach(new Transform());
		}

		public bool activeSelf => m_Active;
		public bool activeInHierarchy => m_Active && !m_Asset && (transform.m_Parent == null || transform.m_Parent.m_GameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			if (was != activeInHierarchy) PlayerLoop.SetTreeActive(this, !was);
		}

		internal Component Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			if (!m_Asset) PlayerLoop.s_Scene.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = Attach((Component)Activator.CreateInstance(type, true));
			if (activeInHierarchy) PlayerLoop.Wake(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in m_Components) if (!c.m_Destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list, bool inactive)
		{
			if (!inactive && !go.activeInHierarchy && !go.m_Asset) return;
			foreach (var c in go.m_Components) if (!c.m_Destroyed && c is T t) list.Add(t);
			foreach (var child in go.transform.m_Children) Collect(child.m_GameObject, list, inactive);
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.m_Parent)
			{
				var c = t.m_GameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool found = false;
			foreach (var c in m_Components.ToArray())
				if (!c.m_Destroyed) found |= PlayerLoop.Send(c, methodName, value, value != null);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (var child in transform.m_Children.ToArray()) child.m_GameObject.BroadcastMessage(methodName, parameter, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
	}
}
