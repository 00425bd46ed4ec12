using System;
using System.Collections;
using Facebook.Unity;
using Helpers;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Facebook login and invites, and the arena times of the user and friends kept on the scores
/// server (Config.SCORES_URL).
/// </summary>
public static class FBManager
{
	/// <summary>
	/// Kept object that runs the score requests, made on first use.
	/// </summary>
	private class Host : MonoBehaviour { }

	private static Host m_Host;

	public static bool IsLoggedIn
	{
		get { return FB.IsInitialized && FB.IsLoggedIn; }
	}

	public static void LoginForRead(Action<bool, string> callback)
	{
		if (FB.IsInitialized)
		{
			Login(callback);
		}
		else
		{
			FB.Init(delegate { Login(callback); });
		}
	}

	static void Login(Action<bool, string> callback)
	{
		FB.LogInWithReadPermissions(new[] { "public_profile", "user_friends" }, delegate(ILoginResult login)
		{
			if (Failed(login, callback))
			{
				return;
			}
			FB.API("/me?fields=id,name,friends", HttpMethod.GET, delegate(IGraphResult me)
			{
				if (Failed(me, callback))
				{
					return;
				}
				JSONNode node = JSON.Parse(me.RawResult);
				DSFacebook.Setup(node["id"].Value, node["name"].Value);
				DSFacebook.AddFriends(node["friends"]["data"]);
				DataSource.Commit(true);
				callback(true, me.RawResult);
			});
		});
	}

	static bool Failed(IResult result, Action<bool, string> callback)
	{
		if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
		{
			callback(false, result.Cancelled ? "cancelled" : result.Error);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sends the user's score and asks for the friends' ranking; onDone runs even when the server
	/// fails, so the stored records are shown.
	/// </summary>
	public static void SendFriendList(int levelId, int score, Action onDone)
	{
		StartScores(levelId, score, delegate(bool success)
		{
			if (onDone != null)
			{
				onDone();
			}
		});
	}

	public static void SendTimeScore(int levelId, int time, Action<bool> result)
	{
		StartScores(levelId, time, result);
	}

	public static void GetTimeRanking(int levelId)
	{
		StartScores(levelId, 0, null);
	}

	public static void OnFacebookRecomend(Action<bool, string> callback)
	{
		FB.AppRequest("Venha lutar comigo!", "Convide seus amigos", delegate(IAppRequestResult result)
		{
			if (!Failed(result, callback))
			{
				callback(true, result.RawResult);
			}
		});
	}

	static void StartScores(int levelId, int time, Action<bool> onDone)
	{
		if (m_Host == null)
		{
			GameObject go = new GameObject("_fbManager");
			UnityEngine.Object.DontDestroyOnLoad(go);
			m_Host = go.AddComponent<Host>();
		}
		m_Host.StartCoroutine(Scores(levelId, time, onDone));
	}

	/// <summary>
	/// Posts the user's time (0 stores nothing) and the ids of the user and friends, then replaces
	/// the level's stored ranking with the one answered.
	/// </summary>
	static IEnumerator Scores(int levelId, int time, Action<bool> onDone)
	{
		WWWForm form = new WWWForm();
		form.AddField("level", levelId.ToString());
		form.AddField("id", DSFacebook.FacebookId);
		form.AddField("name", DSFacebook.FacebookName);
		form.AddField("time", time.ToString());
		string ids = DSFacebook.FacebookId;
		foreach (string friendId in DSFacebook.FriendIds())
		{
			ids += "," + friendId;
		}
		form.AddField("ids", ids);

		WWW www = new WWW(Config.SCORES_URL, form);
		yield return www;

		JSONNode answer = www.error == null ? JSON.Parse(www.text) : null;
		if (answer == null)
		{
			Debug.Log("scores: " + (www.error ?? www.text));
		}
		else
		{
			// The user's own record (and its "0" mirror) survives the clearing even when the
			// server has no time for the user.
			TimeArenaRecord mine = DSLevel.UserScore(levelId, "0");
			bool mineListed = false;
			DSLevel.ClearTimeArena(levelId);
			JSONNode data = answer["data"];
			for (int i = 0; i < data.Count; i++)
			{
				DSLevel.SaveTimeArena(levelId, data[i]["ranking"].AsInt, data[i]["id"].Value, data[i]["name"].Value, data[i]["time"].AsInt, true);
				mineListed |= data[i]["id"].Value == DSFacebook.FacebookId;
			}
			if (!mineListed && mine.Time > 0)
			{
				DSLevel.SaveTimeArena(levelId, mine.Ranking, DSFacebook.FacebookId, DSFacebook.FacebookName, mine.Time, true);
			}
			DataSource.Commit(true);
		}
		if (onDone != null)
		{
			onDone(answer != null);
		}
	}
}
