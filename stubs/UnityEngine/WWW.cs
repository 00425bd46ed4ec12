// Plain stand-in for Unity's WWW and WWWForm (UnityEngine): a real HTTP request, optionally redirected to a local server.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}

	public sealed class WWW : IDisposable
	{
		// The game's hosts are never asked: requests go to the stand-in server on this machine.
		public static string Redirect = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:8411";
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task m_Task;
		byte[] m_Bytes;
		string m_Error;
		Texture2D m_Texture;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			if (!string.IsNullOrEmpty(Redirect) && Uri.TryCreate(url, UriKind.Absolute, out var u))
				url = Redirect.TrimEnd('/') + u.PathAndQuery;
			m_Task = Fetch(url, form);
		}

		async Task Fetch(string url, WWWForm form)
		{
			try
			{
				var r = form == null ? await s_Client.GetAsync(url).ConfigureAwait(false) : await s_Client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields)).ConfigureAwait(false);
				m_Bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { m_Error = e.GetBaseException().Message; m_Bytes = new byte[0]; }
		}

		// The loop waits for a request that a coroutine waits on, so it ends within a frame of game time.
		internal bool Wait() { m_Task.Wait(); return true; }

		public string url { get; }
		public string error { get { Wait(); return m_Error; } }
		public byte[] bytes { get { Wait(); return m_Bytes; } }
		public string text => System.Text.Encoding.UTF8.GetString(bytes);

		public Texture2D texture
		{
			get
			{
				if (m_Texture == null) { m_Texture = new Texture2D(8, 8); m_Texture.LoadImage(bytes); }
				return m_Texture;
			}
		}

		public void Dispose() { }
	}
}
