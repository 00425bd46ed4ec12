// Plain stand-in for the MasterAudio plug-in (DarkTonic.MasterAudio): keeps what plays and the group, bus and master volumes; fades over game time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class AudioEventGroup { }

	public static class MasterAudio
	{
		class Fade { public float From, To, Time, Elapsed; public Action Done; }

		// Group -> bus name, as the scene's MasterAudio object would set them up.
		public static Dictionary<string, string> GroupBus = new Dictionary<string, string>();
		public static float MasterVolumeLevel = 1f;

		static readonly Dictionary<string, float> s_GroupVolume = new Dictionary<string, float>();
		static readonly Dictionary<string, float> s_BusVolume = new Dictionary<string, float>();
		// Group -> game time left to play (a group on the Music bus plays until stopped).
		static readonly Dictionary<string, float> s_Playing = new Dictionary<string, float>();
		static readonly Dictionary<string, Fade> s_Fades = new Dictionary<string, Fade>();

		static MasterAudio() { PlayerLoop.OnFrame += Tick; }

		public static float GetGroupVolume(string group) { float v; return s_GroupVolume.TryGetValue(group, out v) ? v : 1f; }
		public static void SetGroupVolume(string group, float volume) { s_GroupVolume[group] = volume; }
		public static void SetBusVolumeByName(string bus, float volume) { s_BusVolume[bus] = volume; }

		public static void PlaySound(string group) { s_Playing[group] = Bus(group) == "Music" ? float.PositiveInfinity : 1f; }
		public static void PlaySoundAndForget(string group) { PlaySound(group); }
		public static void StopAllOfSound(string group) { s_Playing.Remove(group); }
		public static void StopEverything() { s_Playing.Clear(); }
		internal static void Clear() { s_GroupVolume.Clear(); s_BusVolume.Clear(); s_Playing.Clear(); s_Fades.Clear(); MasterVolumeLevel = 1f; }

		// A new fade of a group replaces the one running; the callback is called when the volume is reached.
		public static void FadeSoundGroupToVolume(string group, float volume, float time, Action callback = null)
		{
			s_Fades.Remove(group);
			if (time <= 0f) {
				SetGroupVolume(group, volume);
				if (callback != null) callback();
				return;
			}
			s_Fades[group] = new Fade { From = GetGroupVolume(group), To = volume, Time = time, Done = callback };
		}

		// What plays with its effective volume (group x bus x master), e.g. "CityDrama 0.50(Music)".
		public static string Describe()
		{
			StringBuilder sb = new StringBuilder();
			foreach (string group in s_Playing.Keys) {
				string bus = Bus(group);
				float v = GetGroupVolume(group) * BusVolume(bus) * MasterVolumeLevel;
				sb.Append(sb.Length > 0 ? " " : "").Append(group).Append(' ').Append(v.ToString("0.00", CultureInfo.InvariantCulture));
				if (bus != null) sb.Append('(').Append(bus).Append(')');
			}
			return sb.Length > 0 ? sb.ToString() : "(silence)";
		}

		static string Bus(string group) { string b; return GroupBus.TryGetValue(group, out b) ? b : null; }
		static float BusVolume(string bus) { float v; return bus != null && s_BusVolume.TryGetValue(bus, out v) ? v : 1f; }

		static void Tick()
		{
			float dt = Time.deltaTime;
			foreach (string group in new List<string>(s_Playing.Keys)) {
				s_Playing[group] -= dt;
				if (s_Playing[group] <= 0f) s_Playing.Remove(group);
			}
			foreach (KeyValuePair<string, Fade> kv in new List<KeyValuePair<string, Fade>>(s_Fades)) {
				Fade f = kv.Value, cur;
				// Skip a fade that an earlier callback of this frame replaced.
				if (!s_Fades.TryGetValue(kv.Key, out cur) || cur != f) continue;
				f.Elapsed += dt;
				float t = Math.Min(1f, f.Elapsed / f.Time);
				SetGroupVolume(kv.Key, f.From + (f.To - f.From) * t);
				if (t < 1f) continue;
				s_Fades.Remove(kv.Key);
				if (f.Done != null) f.Done();
			}
		}
	}
}
