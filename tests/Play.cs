// Starts the game as the example does, on a fresh stand-in world, and drives it with the example's commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	static System.Collections.Generic.Dictionary<FieldInfo, object> s_Statics;
	public static readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests");

	/// <summary>
	/// As a new process: the stand-ins' world and the game's statics as at load; then the example's start
	/// (clear: the Game object's clear-prefs setting; wipe, by default with clear: an empty data folder).
	/// </summary>
	public static void Start(bool clear = true, string server = null, bool? wipe = null)
	{
		PlayerLoop.Reset();
		Application.persistentDataPath = Data;
		if (s_Statics == null) {
			s_Statics = typeof(Game).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
				.SelectMany(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic); })
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
		}
		foreach (var field in s_Statics) field.Key.SetValue(null, field.Value);
		if ((wipe ?? clear) && Directory.Exists(Data)) Directory.Delete(Data, true);
		WWW.Redirect = server ?? "http://127.0.0.1:1";
		Program.Start(clear);
		PlayerLoop.Run(0.5f);
	}

	/// <summary>
	/// Runs the example's commands; a command that finds no object or method fails the test.
	/// </summary>
	public static void Do(params string[] lines)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			foreach (string line in lines) Program.Command(line);
		} finally {
			Console.SetOut(console);
		}
		Assert.DoesNotContain("? ", output.ToString());
	}

	public static T Find<T>(string name = null) where T : Component
	{
		return Active().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null && (name == null || c.name == name));
	}

	public static System.Collections.Generic.IEnumerable<GameObject> Active()
	{
		return PlayerLoop.Roots.SelectMany(g => Below(g.transform));
	}

	static System.Collections.Generic.IEnumerable<GameObject> Below(Transform t)
	{
		if (!t.gameObject.activeSelf) return Enumerable.Empty<GameObject>();
		return new[] { t.gameObject }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Below(t.GetChild(i))));
	}
}
