// Plain stand-in for the Facebook SDK (Facebook.Unity): login, graph query and invites answered from local settings.
using System;
using System.Collections.Generic;
using System.Text;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { }
	public interface IAppRequestResult : IResult { IEnumerable<string> To { get; } }

	public enum HttpMethod { GET, POST }

	public class AccessToken
	{
		public string UserId { get; private set; }
		public static AccessToken CurrentAccessToken { get; internal set; }
		internal AccessToken(string userId) { UserId = userId; }
	}

	class Result : ILoginResult, IGraphResult, IAppRequestResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public AccessToken AccessToken { get; set; }
		public IEnumerable<string> To { get; set; }
	}

	public static class FB
	{
		// The logged-in user as "id:Name" (none: login is cancelled) and their friends as "id:Name,id:Name".
		public static string User = Environment.GetEnvironmentVariable("GAME_FB_USER");
		public static string Friends = Environment.GetEnvironmentVariable("GAME_FB_FRIENDS");

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>
		/// Calls back at once in this stub, whereas the SDK's Init first sets up the SDK.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>
		/// Permissions are ignored and no dialog shows: a set User logs in and an unset one
		/// cancels, where the SDK asks the person.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Result r = new Result();
			string[] user = Split(User);
			if (user == null) {
				AccessToken.CurrentAccessToken = null;
				r.Cancelled = true;
				r.RawResult = "{\"cancelled\":true}";
			} else {
				r.AccessToken = AccessToken.CurrentAccessToken = new AccessToken(user[0]);
				r.RawResult = "{\"user_id\":" + Quote(user[0]) + "}";
			}
			if (callback != null) callback(r);
		}

		// Answers "/me" with the fields asked among id, name and friends (default id,name).
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			Result r = new Result();
			string[] user = Split(User);
			// Only /me is answered and the HTTP method is ignored; the SDK sends the query to the
			// Graph API.
			string path = query.Split('?')[0];
			if (!IsLoggedIn || user == null) {
				r.Error = "Not logged in";
			} else if (path != "/me") {
				r.Error = "Unknown query " + query;
			} else {
				int f = query.IndexOf("fields=", StringComparison.Ordinal);
				string fields = f < 0 ? "id,name" : query.Substring(f + 7).Split('&')[0];
				StringBuilder sb = new StringBuilder();
				foreach (string field in fields.Split(',')) {
					string value = field == "id" ? Quote(user[0]) : field == "name" ? Quote(user[1]) : field == "friends" ? "{\"data\":[" + string.Join(",", FriendEntries().ConvertAll(e => "{\"id\":" + Quote(e[0]) + ",\"name\":" + Quote(e[1]) + "}")) + "]}" : null;
					if (value != null) sb.Append(sb.Length > 0 ? "," : "").Append(Quote(field)).Append(':').Append(value);
				}
				r.RawResult = "{" + sb + "}";
			}
			if (callback != null) callback(r);
		}

		/// <summary>
		/// Nothing is sent and no one is asked: every friend in Friends is listed as a recipient,
		/// unlike the SDK's request dialog.
		/// </summary>
		public static void AppRequest(string message, string title, FacebookDelegate<IAppRequestResult> callback = null)
		{
			Result r = new Result();
			if (!IsLoggedIn) {
				r.Error = "Not logged in";
			} else {
				List<string> to = new List<string>();
				foreach (string[] f in FriendEntries()) to.Add(f[0]);
				r.To = to;
				r.RawResult = "{\"request\":\"1\",\"to\":[" + string.Join(",", to.ConvertAll(Quote)) + "]}";
			}
			if (callback != null) callback(r);
		}

		static string[] Split(string entry)
		{
			if (string.IsNullOrWhiteSpace(entry)) return null;
			string[] parts = entry.Trim().Split(':', 2);
			return new string[] { parts[0], parts.Length > 1 ? parts[1] : parts[0] };
		}

		static List<string[]> FriendEntries()
		{
			List<string[]> list = new List<string[]>();
			foreach (string friend in (Friends ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
				if (Split(friend) != null) list.Add(Split(friend));
			return list;
		}

		static string Quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }
	}
}
