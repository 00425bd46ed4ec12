/*
 * Arena details window. Setup shows the level's title, description and the user's own time, then
 * either requests friends' scores from Facebook or shows only the user's row. Friend results, a
 * successful login and a successful invite all rebuild the score table through FillFriends. Play
 * fades out and closes this window and the main menu. It then sets up and plays the chosen level
 * or, when that level is already loaded, fades back in and resumes.
 */
using System;

using UnityEngine;

namespace Gui
{
    public class ArenaInfo : BaseWindow
    {
        /// <summary>
        /// Holds the value from DSLevel.Id, not the index passed to Setup. This value is sent with
        /// friend requests and compared with the current level.
        /// </summary>
        private int m_LevelIndex;
        public UILabel m_Title;
        public UILabel m_Description;
        public UITable m_ScoreTable;
        public ScoreCell m_ScoreCell;
        public GameObject m_FacebookConnectCell;
        public GameObject m_FacebookInviteButton;

        /// <summary>
        /// Blocks repeated Play clicks until the next Setup.
        /// </summary>
        private bool m_PlayClicked;
        private int m_Score;

        public void Setup(int levelIndex)
        {
            m_LevelIndex = Helpers.DSLevel.Id(levelIndex);
            m_Title.text = Helpers.DSLevel.Title(levelIndex);
            m_Description.text = Helpers.DSLevel.Description(levelIndex);

            m_PlayClicked = false;
            m_ScoreTable.Reposition();

            // The user's own time for this level, sent along with the friend request or shown
            // alone.
            m_Score = Helpers.DSLevel.UserScore(levelIndex, "0").Time;

            if (FBManager.IsLoggedIn)
            {
                m_FacebookInviteButton.SetActive(true);
                m_FacebookConnectCell.SetActive(false);
                FBManager.SendFriendList(m_LevelIndex, m_Score, FillFriends);
            }
            else
            {
                m_FacebookInviteButton.SetActive(false);
                m_FacebookConnectCell.SetActive(true);
                // just fill user score
                m_ScoreCell.Setup(1, Helpers.DSFacebook.FacebookId, Helpers.DSFacebook.FacebookName, m_Score);
            }
        }

        public void OnPlayClick()
        {
            if (m_PlayClicked)
            {
                return;
            }
            m_PlayClicked = true;

            Game.gui.FadeOn(0.5f, delegate()
            {
                Interfaces.Pool.DropObject(gameObject);


                MainMenu.Hide();

                // A level is built only when none is loaded or a different one is; otherwise the
                // loaded level simply resumes.
                if (Game.currentLevel == null || m_LevelIndex != Game.currentLevel.LevelIndex)
                {
                    LevelManager.ActionManager.SetupLevel(m_LevelIndex).Play(false);
                }
                else
                {
                    Game.gui.FadeOff(0.5f, null, false);
                    Game.State = States.playng;
                }
        
            }, false);
        }

        public void OnCloseClick()
        {
            Interfaces.Pool.DropObject(gameObject);
        }

        /// <summary>
        /// Handle connection with facebook
        /// </summary>
        public void OnFacebookConnect()
        {
            FBManager.LoginForRead(LoginResult);
        }

        /// <summary>
        /// On failure the message is only logged and the table stays as it was.
        /// </summary>
        void LoginResult(bool success, string message)
        {
            Debug.Log("login " + success + " - " + message);
            if (success)
            {
                FBManager.SendFriendList(m_LevelIndex, m_Score, FillFriends);
            }
        }

        public void OnFacebookRecomend()
        {
            FBManager.OnFacebookRecomend(InviteResult);
        }

        void InviteResult(bool success, string message)
        {
            Debug.Log("invite " + success + " - " + message);
            if (success)
            {
                // Rebuilds the table from the records already held, without a new friend request.
                FillFriends();
            }
        }

        void FillFriends()
        {
            // The template is shown while it is copied, then hidden again after the rows are
            // added.
            m_ScoreCell.gameObject.SetActive(true);

            // Clean table
            // Walks backwards so destroying children does not shift unvisited indices.
            for (int c = m_ScoreTable.transform.childCount - 1; c >= 0; c--)
            {
                if (m_ScoreTable.transform.GetChild(c).gameObject.name.Contains("(Clone)"))
                {
                    Destroy(m_ScoreTable.transform.GetChild(c).gameObject);
                }
            }

            // One row per stored record, in the order TimeArenaRecords returns them.
            foreach (Helpers.TimeArenaRecord record in Helpers.DSLevel.TimeArenaRecords(m_LevelIndex))
            {
                ScoreCell thisCell = NGUITools.AddChild(m_ScoreTable.gameObject, m_ScoreCell.gameObject).GetComponent<ScoreCell>();
                thisCell.Setup(record.Ranking, record.FacebookId, record.Name, record.Time);
            }

            m_ScoreCell.gameObject.SetActive(false);
            m_ScoreTable.Reposition();
        }
    }
}
