/*
 * Level details popup opened from a map pin. Setup fills the title, the description, up to three
 * goal stars with their target scores, and a play label that differs when this level is already
 * loaded. OnPlayClick then either sets up and plays the level or resumes the loaded one, behind a
 * fade.
 */
using Helpers;
using Interfaces;
using UnityEngine;

namespace Gui {
    public class LevelInfo : BaseWindow {
        private int m_LevelIndex;
        public UILabel m_Title;
        public UILabel m_Description;
        public UILabel m_PlayLabel;
        public UISprite [] m_Stars;
        public UILabel [] m_Goals;
        
        private bool m_PlayClicked;

        public void Setup(int levelIndex) {
            // The stored value is the level's Id, used for goals, the loaded-level check and
            // SetupLevel, while title and description are read by the index passed in.
            m_LevelIndex = DSLevel.Id(levelIndex);
            m_Title.text = DSLevel.Title(levelIndex);
            m_Description.text = DSLevel.Description(levelIndex);

            int j = 0;
            foreach (StatisticItems goal in DSLevel.Goals(m_LevelIndex))
            {
                m_Stars[j].spriteName = DSLevel.Goal(m_LevelIndex, goal) ? "star-active" : "star-inactive";
                int score = DSLevel.ScoreGoal(m_LevelIndex, goal);
                if (goal==StatisticItems.minTime) {
                    // Time goals are shown as mm:ss, so 90 seconds appears as 01:30.
                    m_Goals[j].text = string.Format(Localization.Get(goal.ToString()), System.TimeSpan.FromSeconds(score).ToString().Substring(3, 5));
                } else {
                    m_Goals[j].text = string.Format(Localization.Get(goal.ToString()), score);
                }
                
                j++;
                if (j >= 3) {
                    break;
                }
            }

            if (Game.currentLevel == null || m_LevelIndex!=Game.currentLevel.LevelIndex) {
                m_PlayLabel.text = "Jogar";
            } else {
                m_PlayLabel.text = "Continuar";
            }

            // Cleared here so the play button works once per Setup; OnPlayClick sets it to block
            // repeat clicks during the fade.
            m_PlayClicked = false;
        }

        public void OnPlayClick() {
            if (m_PlayClicked) {
                return;
            }
            m_PlayClicked = true;

            Game.gui.FadeOn(0.5f, () => {
                Pool.DropObject(gameObject);
                MainMenu.Hide();
                if (Game.currentLevel == null || m_LevelIndex != Game.currentLevel.LevelIndex) {
                    LevelManager.ActionManager.SetupLevel(m_LevelIndex).Play(false);
                } else {
                    Game.gui.FadeOff(0.5f);
                    Game.State = States.playng;
                }
            });
        }

        public void OnCloseClick() {
            Pool.DropObject(gameObject);
        }
    }
}
