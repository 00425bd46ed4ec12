// Plain stand-in for Unity's PlayerPrefs (UnityEngine): kept in memory, saved to prefs.txt under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> s_Values;
		static string s_File;
		static bool s_Dirty;

		// Reads the file on first use (and again when persistentDataPath changed).
		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "prefs.txt");
				if (s_Values != null && file == s_File) return s_Values;
				s_File = file;
				s_Values = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (var line in File.ReadAllLines(file))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return s_Values;
			}
		}

		static string Escape(string s) => Uri.EscapeDataString(s);
		static string Unescape(string s) => Uri.UnescapeDataString(s);

		static void Put(string key, string value) { Values[key] = value; s_Dirty = true; }
		public static void SetString(string key, string value) => Put(key, value ?? "");
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
		public static void DeleteAll() { Values.Clear(); s_Dirty = true; }

		/// <summary>
		/// In this stub, values reach the disk only through this call; Unity also writes them when
		/// the application quits.
		/// </summary>
		public static void Save()
		{
			var values = Values;
			if (!s_Dirty) return;
			var sb = new StringBuilder();
			foreach (var kv in values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			Directory.CreateDirectory(Path.GetDirectoryName(s_File));
			File.WriteAllText(s_File, sb.ToString());
			s_Dirty = false;
		}
	}
}
