// Plain stand-in for Unity's Resources (UnityEngine): loads text assets, blank materials/textures and prefab descriptions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		public static string Root = AppContext.BaseDirectory + "Resources";
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		public static T Load<T>(string path) where T : Object => Load(path) as T;

		public static Object Load(string path)
		{
			if (s_Cache.TryGetValue(path, out var cached)) return cached;
			string file = Path.Combine(Root, path), name = Path.GetFileName(path);
			Object asset = null;
			// This stub builds a prefab from its own indented text description, not from Unity's
			// serialized prefab files.
			if (File.Exists(file + ".prefab")) asset = Prefab(File.ReadAllLines(file + ".prefab"), name);
			else
			{
				foreach (var ext in new[] { ".txt", ".json", ".csv", "" })
					if (File.Exists(file + ext)) { asset = new TextAsset(File.ReadAllText(file + ext)) { name = name }; break; }
				// A .mat file gives a blank, named Material and its contents are never read,
				// unlike Unity, which loads the material's shader and properties.
				if (asset == null && File.Exists(file + ".mat")) asset = new Material { name = name };
				if (asset == null && File.Exists(file + ".png"))
				{
					var t = new Texture2D(2, 2) { name = name };
					t.LoadImage(File.ReadAllBytes(file + ".png"));
					asset = t;
				}
			}
			if (asset != null) s_Cache[path] = asset;
			return asset;
		}

		static Type FindType(string name)
		{
			if (s_Types.TryGetValue(name, out var t)) return t;
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) if ((t = a.GetType(name)) != null) break;
			if (t == null) try { t = Assembly.Load("Game").GetType(name); } catch (Exception) { }
			if (t == null) throw new Exception("prefab: no type " + name);
			return s_Types[name] = t;
		}

		// Reads a prefab description (see the team contract) into a GameObject asset.
		static GameObject Prefab(string[] lines, string name)
		{
			var stack = new List<(int indent, GameObject go)>();
			var sets = new List<(Component c, string member, string value)>();
			GameObject root = null;
			PlayerLoop.s_Building = true;
			try
			{
				foreach (var line in lines)
				{
					string text = line.Trim();
					if (text.Length == 0 || text[0] == '#') continue;
					int indent = line.Length - line.TrimStart().Length;
					var tokens = Tokens(text.StartsWith("+") ? text.Substring(1).Trim() : text);
					if (text.StartsWith("+"))
					{
						var owner = stack.FindLast(s => s.indent == indent - 2).go ?? throw new Exception("prefab " + name + ": component without object: " + text);
						var c = owner.AddComponent(FindType(tokens[0]));
						for (int i = 1; i < tokens.Count; i++)
						{
							int eq = tokens[i].IndexOf('=');
							sets.Add((c, tokens[i].Substring(0, eq), tokens[i].Substring(eq + 1)));
						}
						continue;
					}
					stack.RemoveAll(s => s.indent >= indent);
					var go = new GameObject(Unquote(tokens[0]));
					if (stack.Count > 0) go.transform.SetParent(stack[stack.Count - 1].go.transform, false);
					else root = go;
					foreach (var opt in tokens.GetRange(1, tokens.Count - 1))
						if (opt == "inactive") go.m_Active = false;
						else if (opt.StartsWith("layer=")) go.layer = LayerMask.NameToLayer(Unquote(opt.Substring(6)));
					stack.Add((indent, go));
				}
				root.name = name;
				foreach (var (c, member, value) in sets)
				{
					var m = Member(c.GetType(), member) ?? throw new Exception("prefab " + name + ": no member " + member);
					if (m is FieldInfo f) f.SetValue(c, Value(value, f.FieldType, root));
					else ((PropertyInfo)m).SetValue(c, Value(value, ((PropertyInfo)m).PropertyType, root));
				}
				var queue = new Queue<Component>(root.GetComponentsInChildren<Component>(true));
				while (queue.Count > 0) Placeholders(queue.Dequeue(), queue);
			}
			finally { PlayerLoop.s_Building = false; }
			return root;
		}

		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MemberInfo Member(Type t, string n)
		{
			for (; t != null; t = t.BaseType) { var m = (MemberInfo)t.GetField(n, All) ?? t.GetProperty(n, All); if (m != null) return m; }
			return null;
		}

		static List<string> Tokens(string s, char sep = ' ')
		{
			var list = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false;
			int depth = 0;
			foreach (char ch in s)
			{
				if (ch == '"') quoted = !quoted;
				else if (!quoted && ch == '[') depth++;
				else if (!quoted && ch == ']') depth--;
				if (ch == sep && !quoted && depth == 0) { if (sb.Length > 0) list.Add(sb.ToString()); sb.Clear(); }
				else sb.Append(ch);
			}
			if (sb.Length > 0) list.Add(sb.ToString());
			return list;
		}

		static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

		static object Value(string raw, Type type, GameObject root)
		{
			raw = raw.Trim();
			if (type.IsArray)
			{
				if (raw.StartsWith("count:")) return Array.CreateInstance(type.GetElementType(), int.Parse(raw.Substring(6)));
				var parts = Tokens(raw.Substring(1, raw.Length - 2), ',');
				var a = Array.CreateInstance(type.GetElementType(), parts.Count);
				for (int i = 0; i < parts.Count; i++) a.SetValue(Value(parts[i], type.GetElementType(), root), i);
				return a;
			}
			if (raw.StartsWith("@"))
			{
				var t = raw.Length == 1 ? root.transform : root.transform.Find(raw.Substring(1)) ?? throw new Exception("prefab: no object " + raw);
				return type == typeof(GameObject) ? t.gameObject : type == typeof(Transform) ? t : (object)t.GetComponent(type);
			}
			raw = Unquote(raw);
			if (type == typeof(string)) return raw;
			if (type.IsEnum) return Enum.Parse(type, raw);
			return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
		}

		// Fills the public fields a description left null (see the team contract).
		static void Placeholders(Component c, Queue<Component> queue)
		{
			if (c.GetType().Assembly == typeof(Object).Assembly) return;
			foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsInitOnly || f.IsNotSerialized || f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
				Type t = f.FieldType;
				object v = f.GetValue(c);
				if (t == typeof(string)) { if (v == null) f.SetValue(c, ""); }
				else if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
				{
					var a = (Array)v ?? Array.CreateInstance(t.GetElementType(), 0);
					for (int i = 0; i < a.Length; i++) if (a.GetValue(i) == null) a.SetValue(Blank(c, t.GetElementType(), f.Name + i, queue), i);
					f.SetValue(c, a);
				}
				else if (t.IsArray) { if (v == null) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0)); }
				else if (v == null && typeof(Object).IsAssignableFrom(t)) f.SetValue(c, Blank(c, t, f.Name, queue));
			}
		}

		static Object Blank(Component c, Type t, string name, Queue<Component> queue)
		{
			if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
			if (t == typeof(Material)) return new Material { name = name };
			if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) return null;
			if (t != typeof(GameObject) && t != typeof(Transform))
				for (var p = c.transform; p != null; p = p.m_Parent)
				{
					var found = p.m_GameObject.GetComponent(t);
					if (found != null) return found;
				}
			var go = new GameObject(name);
			go.transform.SetParent(c.transform, false);
			if (t == typeof(GameObject)) return go;
			if (t == typeof(Transform)) return go.transform;
			var added = go.AddComponent(t);
			foreach (var n in go.m_Components) if (!(n is Transform)) queue.Enqueue(n);
			return added;
		}
	}
}
