// Plain stand-in for the game's servers (data files, arena scores, profile pictures), HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

public class Server
{
	// The last parts of the paths of Config.DATAFILES_URL and Config.SCORES_URL.
	const string DATAFILES_FILE = "prefs.php";
	const string SCORES_FILE = "scores.php";
	// A 1x1 white PNG.
	static readonly byte[] PICTURE = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mP4DwQACfsD/Wj6HMwAAAAASUVORK5CYII=");
	static readonly JsonSerializerOptions JSON = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<(int, string), int> times = new Dictionary<(int, string), int>();
	readonly Dictionary<string, string> names = new Dictionary<string, string>();
	string folder, scoresFile;

	public int Port { get; private set; }

	static void Main(string[] args)
	{
		if (args.Length < 1) {
			Console.Error.WriteLine("usage: Server <port> [datafiles folder] [scores file]");
			Environment.Exit(2);
		}
		Start(int.Parse(args[0]), args.Length > 1 ? args[1] : null, args.Length > 2 ? args[2] : null);
		Console.WriteLine("listening on " + args[0]);
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>
	/// Serves on 127.0.0.1:port until Stop. folder (datafiles) and scoresFile (kept scores) may be null.
	/// </summary>
	public static Server Start(int port, string folder, string scoresFile = null)
	{
		Server s = new Server { Port = port, folder = folder, scoresFile = scoresFile };
		if (scoresFile != null && File.Exists(scoresFile)) {
			foreach (string line in File.ReadAllLines(scoresFile)) {
				string[] f = line.Split('\t');
				s.times[(int.Parse(f[0]), f[1])] = int.Parse(f[2]);
				s.names[f[1]] = f[3];
			}
		}
		s.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		s.listener.Start();
		s.Loop();
		return s;
	}

	public void Stop()
	{
		listener.Close();
	}

	async void Loop()
	{
		while (listener.IsListening) {
			HttpListenerContext c;
			try {
				c = await listener.GetContextAsync();
			} catch {
				return;
			}
			ThreadPool.QueueUserWorkItem(_ => Handle(c));
		}
	}

	void Handle(HttpListenerContext c)
	{
		try {
			string path = c.Request.Url.AbsolutePath;
			string[] parts = path.Trim('/').Split('/');
			byte[] body = null;
			if (parts[parts.Length - 1] == DATAFILES_FILE) {
				body = Encoding.UTF8.GetBytes(DataFiles(c.Request.QueryString["session"] ?? ""));
			} else if (parts[parts.Length - 1] == SCORES_FILE) {
				body = Encoding.UTF8.GetBytes(Scores(Form(c.Request)));
				c.Response.ContentType = "application/json";
			} else if (parts.Length == 2 && parts[1] == "picture") {
				body = PICTURE;
				c.Response.ContentType = "image/png";
			} else {
				c.Response.StatusCode = 404;
				body = Encoding.UTF8.GetBytes("not found");
			}
			c.Response.ContentLength64 = body.Length;
			c.Response.OutputStream.Write(body, 0, body.Length);
		} catch (Exception e) {
			Console.Error.WriteLine(e.Message);
			try { c.Response.StatusCode = 500; } catch { }
		}
		try { c.Response.Close(); } catch { }
	}

	/// <summary>
	/// version[+]name1[+]content1... when the folder's newest file is newer than session, else empty.
	/// </summary>
	string DataFiles(string session)
	{
		if (folder == null || !Directory.Exists(folder)) return "";
		// Empty files are left out: the client drops empty entries, which would shift the pairs.
		string[] files = Directory.GetFiles(folder).Where(f => new FileInfo(f).Length > 0).OrderBy(f => f, StringComparer.Ordinal).ToArray();
		if (files.Length == 0) return "";
		string version = files.Max(f => File.GetLastWriteTimeUtc(f)).ToString("yyyyMMddHHmmss");
		if (string.CompareOrdinal(version, session) <= 0) return "";
		StringBuilder sb = new StringBuilder(version);
		foreach (string f in files) sb.Append("[+]").Append(Path.GetFileName(f)).Append("[+]").Append(File.ReadAllText(f));
		return sb.ToString();
	}

	/// <summary>
	/// Stores the time of (level, id) when it is the lowest yet, then ranks the asked ids.
	/// </summary>
	string Scores(NameValueCollection form)
	{
		int level = int.Parse(form["level"] ?? "0");
		int time = int.Parse(form["time"] ?? "0");
		string id = form["id"] ?? "";
		lock (times) {
			if (id != "") {
				if (form["name"] != null) names[id] = form["name"];
				int old;
				if (time > 0 && (!times.TryGetValue((level, id), out old) || time < old)) {
					times[(level, id)] = time;
					if (scoresFile != null) File.WriteAllLines(scoresFile, times.Select(t => t.Key.Item1 + "\t" + t.Key.Item2 + "\t" + t.Value + "\t" + names.GetValueOrDefault(t.Key.Item2, "")));
				}
			}
			var data = (form["ids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct()
				.Where(i => times.ContainsKey((level, i))).OrderBy(i => times[(level, i)])
				.Select((i, n) => new { id = i, name = names.GetValueOrDefault(i, ""), time = times[(level, i)], ranking = n + 1 });
			return JsonSerializer.Serialize(new { data }, JSON);
		}
	}

	static NameValueCollection Form(HttpListenerRequest r)
	{
		NameValueCollection form = HttpUtility.ParseQueryString(r.Url.Query);
		using (StreamReader sr = new StreamReader(r.InputStream, Encoding.UTF8)) form.Add(HttpUtility.ParseQueryString(sr.ReadToEnd()));
		return form;
	}
}
