/*
 * One leaderboard row. Setup fills the ranking, name and time, colours the local user's row white
 * and other rows grey, and loads the profile picture from a PNG cache kept per id. A missing cache
 * file, or one older than 12 hours, starts a download coroutine that rewrites the file and reloads
 * it through SetPicture.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;

public class ScoreCell : MonoBehaviour
{
    public UITexture m_UserPicture;
    public UILabel m_UserName;
    public UILabel m_Score;
    public UILabel m_Ranking;

    private string picturePath;

    /// <summary>
    /// Ranks of 0 or below show as ---. The time is in seconds and formatted by TimeSpan, so 95
    /// gives 00:01:35.
    /// </summary>
    public void Setup(int ranking, string facebookId, string user, int time)
    {
        // Load ranking
        m_Ranking.text = ranking > 0 ? ranking.ToString() : "---";

        // Load user name
        m_UserName.text = user.ToUpper();

        // Load score
        m_Score.text = TimeSpan.FromSeconds(time).ToString();

        // Load picture
        picturePath = Config.PATH_PROFILE_PICS + facebookId + ".png";
        if (File.Exists(picturePath))
        {
            SetPicture();

            FileInfo f = new FileInfo(picturePath);

            // A cached picture is shown at once; if it was written more than 12 hours ago, a fresh
            // copy is also fetched and replaces it.
            if ((DateTime.UtcNow - f.LastWriteTimeUtc).TotalHours > 12)
            {
                StartCoroutine(DownloadProfilePic(facebookId));
            }
        }
        else
        {
            StartCoroutine(DownloadProfilePic(facebookId));
        }

        if (facebookId == Helpers.DSFacebook.FacebookId)
        {
            m_UserName.color = Color.white;
            m_Score.color = Color.white;
        }
        else
        {
            m_UserName.color = new Color(0.5f, 0.5f, 0.5f);
            m_Score.color = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    IEnumerator DownloadProfilePic(string facebookId)
    {
        var request = string.Format("http://graph.facebook.com/{0}/picture", facebookId);
        var loader = new WWW(request);

        yield return loader;

        // On error only the message is logged, so any cached picture stays in place.
        if (loader.error == null)
        {
            // Overwrites the cache file, then reloads the picture from disk. Config.Setup does
            // not create the pictures folder, so it is created here.
            Directory.CreateDirectory(Config.PATH_PROFILE_PICS);
            File.WriteAllBytes(picturePath, loader.texture.EncodeToPNG());
            SetPicture();
        }
        else
        {
            Debug.Log(loader.error);
        }
    }

    /// <summary>
    /// With no texture given, reads the cached file into a new texture; LoadImage replaces the 80 x
    /// 80 starting size with the image's own.
    /// </summary>
    void SetPicture(Texture2D texture = null)
    {
        if (texture)
        {
            m_UserPicture.mainTexture = texture;
        }
        else
        {
            Texture2D t = new Texture2D(80, 80);
            t.LoadImage(File.ReadAllBytes(picturePath));
            m_UserPicture.mainTexture = t;
        }
    }
}
