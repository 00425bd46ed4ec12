// Plain stand-in for small Unity types (UnityEngine): Time, Debug, Screen, Input, Application, attributes, Camera, layers.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Small static services hold fixed or test-set values: the screen is a fixed 1280 by 720,
	/// layers come from a fixed name table, and OpenURL and gizmo drawing only log or do nothing.
	/// </summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogException(Exception e) => Log(e);
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public static class Input
	{
		static bool s_Held, s_Down, s_Up;
		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only button 0 ever reads as pressed; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && s_Held;
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;

		public static void SetMouse(Vector3 position, bool down)
		{
			mousePosition = position;
			if (down == s_Held) return;
			s_Held = down;
			if (down) s_Down = true; else s_Up = true;
		}

		internal static void EndFrame() { s_Down = s_Up = false; }
	}

	public static class Application
	{
		public static string persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
		public static Action<int> SceneBuilder;
		public static int loadedLevel { get; internal set; }
		public static bool isLoadingLevel { get; internal set; }
		public static void LoadLevel(int index) => PlayerLoop.LoadLevel(index);
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	public static class LayerMask
	{
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Player", "Enemy", "Item", "Trigger" };
		public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (var c in PlayerLoop.s_Scene) if (c is Camera cam && cam.isActiveAndEnabled) return cam;
				return null;
			}
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f);
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
}
