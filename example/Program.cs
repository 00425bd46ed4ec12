// The start: Unity's part (settings, the scenes' objects, the player loop), driven by commands typed one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using DarkTonic.MasterAudio;
using Facebook.Unity;

public static class Program
{
	/// <summary>
	/// Sound groups named here go on the Music bus in Start; every other sound clip goes on Fx.
	/// </summary>
	static readonly string[] MUSIC = { "YourTimeHasCome", "PulseOfTheFuture", "CityDrama", "DownTheTube", "MainMenuMusic", "AmbienceLava", "ExtremeTown", "Gueto01", "Gueto02", "Gueto03" };
	static bool clear;

	static void Main(string[] args)
	{
		// Invariant culture makes float.Parse read typed numbers such as 0.5 the same on every
		// machine, and makes the printed numbers use a dot.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Each option but --clear takes the next argument as its value; the i++ at the end of the
		// loop steps over that value, and --clear skips the i++ with continue.
		for (int i = 0; i < args.Length; i++) {
			// An option given as the last argument has no value, so it gets null.
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i]) {
				case "--clear": clear = true; continue;
				case "--data": Application.persistentDataPath = value; break;
				case "--server": WWW.Redirect = value; break;
				case "--fb-user": FB.User = value; break;
				case "--fb-friends": FB.Friends = value; break;
				// An unknown option prints the usage and ends the program before anything starts.
				default: Console.Error.WriteLine("usage: Example [--data dir] [--server url] [--fb-user id:Name] [--fb-friends id:Name,...] [--clear] < commands"); return;
			}
			i++;
		}
		Start(clear);

		string line;
		// Commands are read one a line until the input ends or a quit line comes.
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			// Blank lines and lines starting with # are skipped without being echoed.
			if (line == "" || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			Command(line);
		}
	}

	/// <summary>
	/// Unity's part of starting: the scene's MasterAudio groups, the scene builder and scene 0.
	/// </summary>
	public static void Start(bool clearPrefs)
	{
		// Kept for BuildScene, which hands it to each Game it makes.
		clear = clearPrefs;
		// As the scene's MasterAudio object: every sound group of the game on its bus.
		foreach (Interfaces.SoundClips clip in Enum.GetValues(typeof(Interfaces.SoundClips))) {
			if (clip != Interfaces.SoundClips.None) MasterAudio.GroupBus[clip.ToString()] = MUSIC.Contains(clip.ToString()) ? "Music" : "Fx";
		}
		// BuildScene also runs for scenes loaded later; only scene 0 is built here.
		Application.SceneBuilder = BuildScene;
		BuildScene(0);
	}

	/// <summary>
	/// Runs one typed command (wait, click, press, drag, release, show).
	/// </summary>
	public static void Command(string line)
	{
		try {
			// The line splits into at most four words, and the fourth keeps its spaces, so click
			// can pass a whole sentence as the message argument.
			Run(line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries));
		} catch (Exception e) {
			// A missing word or a bad number throws; the message is printed after ? and the next
			// command still runs.
			Console.WriteLine("? " + e.Message);
		}
	}

	/// <summary>
	/// Scenes 0 (menu) and 1 (main) hold the Game object and the camera.
	/// </summary>
	static void BuildScene(int index)
	{
		if (index > 1) return;
		new GameObject("Game").AddComponent<Game>().m_ClearPlayerPrefs = clear;
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraMan>();
	}

	static void Run(string[] w)
	{
		switch (w[0]) {
			case "wait":
				PlayerLoop.Run(float.Parse(w[1]));
				return;
			case "click":
				// name#k picks the k-th active object with that name in hierarchy order: Button#2
				// gives the second, and a plain Button gives the first.
				string[] nk = w[1].Split('#');
				int k = nk.Length > 1 ? int.Parse(nk[1]) : 1;
				GameObject go = Active().Where(o => o.name == nk[0]).Skip(k - 1).FirstOrDefault();
				// A missing object is reported, and so is a method found on none of the object's
				// MonoBehaviours, public or not, so no message is sent without a receiver.
				if (go == null) {
					Console.WriteLine("? no active " + w[1]);
				} else if (!go.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethod(w[2], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)) {
					Console.WriteLine("? no " + w[2] + " on " + w[1]);
				} else {
					// A fourth word goes to the method as one string argument.
					if (w.Length > 3) go.SendMessage(w[2], w[3]); else go.SendMessage(w[2]);
					// One frame runs after the message so that its effects show to the next
					// command.
					PlayerLoop.Frame();
				}
				return;
			case "press":
			case "drag":
				// press and drag both hold the button down at the given x and y and run one frame.
				Input.SetMouse(new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0), true);
				PlayerLoop.Frame();
				return;
			case "release":
				// The button is let go where the last press or drag left the mouse.
				Input.SetMouse(Input.mousePosition, false);
				PlayerLoop.Frame();
				return;
			case "show":
				Show();
				return;
		}
		// An unknown command prints a lone ?.
		Console.WriteLine("?");
	}

	static IEnumerable<Transform> Roots()
	{
		return PlayerLoop.Roots.Select(g => g.transform);
	}

	/// <summary>
	/// Every active object, in hierarchy order over all scene roots.
	/// </summary>
	static IEnumerable<GameObject> Active()
	{
		return Roots().SelectMany(Below);
	}

	static IEnumerable<GameObject> Below(Transform t)
	{
		// An inactive object hides its whole subtree, even children that are active themselves.
		if (!t.gameObject.activeSelf) return Enumerable.Empty<GameObject>();
		return new[] { t.gameObject }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Below(t.GetChild(i))));
	}

	static void Show()
	{
		Console.WriteLine("state " + Game.State);
		foreach (Transform root in Roots()) {
			// Only roots with a UI widget or panel somewhere below them are printed as a tree.
			if (root.GetComponentInChildren<UIWidget>() != null || root.GetComponentInChildren<UIPanel>() != null) Tree(root, 0);
		}
		if (Game.player != null) {
			Console.WriteLine("player " + Pos(Game.player.transform) + " life " + Percent(Game.player.GetLifePercent()) + " level " + Game.player.GetLevel());
		}
		foreach (GameObject go in Active()) {
			Actors.Enemy enemy = go.GetComponent<Actors.Enemy>();
			if (enemy != null) Console.WriteLine("enemy " + go.name + " " + Pos(go.transform) + " life " + Percent(enemy.GetLifePercent()));
		}
		Console.WriteLine("audio " + MasterAudio.Describe());
	}

	/// <summary>
	/// Prints the active objects that carry a game script (a window, a button's target) or a widget value,
	/// indented under the printed ones above them.
	/// </summary>
	static void Tree(Transform t, int depth)
	{
		if (!t.gameObject.activeSelf) return;
		StringBuilder sb = new StringBuilder();
		// Only scripts from the game's own assembly are listed, so library components such as
		// labels show up through their values instead.
		string scripts = string.Join(",", t.GetComponents<MonoBehaviour>().Where(c => c.GetType().Assembly == typeof(Game).Assembly).Select(c => c.GetType().Name));
		UILabel label = t.GetComponent<UILabel>();
		UISprite sprite = t.GetComponent<UISprite>();
		UIProgressBar bar = t.GetComponent<UIProgressBar>();
		UIPanel panel = t.GetComponent<UIPanel>();
		if (scripts != "") sb.Append(" [" + scripts + "]");
		if (label != null) sb.Append(" \"" + (label.text ?? "").Replace("\n", "\\n") + "\"");
		if (sprite != null) sb.Append(" sprite=" + sprite.spriteName);
		if (bar != null) sb.Append(" value=" + bar.value.ToString("0.##"));
		if (panel != null) sb.Append(" alpha=" + panel.alpha.ToString("0.##"));
		// depth grows only when this object prints, so the children of an unprinted object line up
		// with it: a printed root sits at 0, and a printed grandchild under an unprinted child
		// sits at two spaces.
		if (sb.Length > 0) Console.WriteLine(new string(' ', 2 * depth++) + t.name + sb);
		for (int i = 0; i < t.childCount; i++) Tree(t.GetChild(i), depth);
	}

	static string Pos(Transform t)
	{
		// Each axis gets one decimal, as in (1.0, 0.0, -2.5).
		return string.Format("({0:0.0}, {1:0.0}, {2:0.0})", t.position.x, t.position.y, t.position.z);
	}

	static string Percent(float fraction)
	{
		// A fraction of 0.456 prints as 46%.
		return Mathf.RoundToInt(fraction * 100) + "%";
	}
}
