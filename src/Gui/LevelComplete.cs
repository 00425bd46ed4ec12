/*
 * Results window filled when it is taken from the pool. It marks up to three goal stars for the
 * current level and writes each goal's score text. On the level's first play it also shows the
 * coin and XP rewards, grants every listed reward to the player and saves.
 */
using Helpers;
using Interfaces;
using System.Collections.Generic;
using UnityEngine;

namespace Gui {
    public class LevelComplete : BaseWindow {
        public UISprite[] m_Stars;
        public UILabel[] m_Goals;
        public UITable m_RewardsTable;
        public UISprite[] m_RewardSprites;
        public UILabel[] m_RewardLabels;

        public override void PoolPicked() {
            base.PoolPicked();

            // The loop stops after three goals because the window has three star and goal slots.
            int j = 0;
            foreach (StatisticItems goal in DSLevel.Goals(Game.currentLevel.LevelIndex))
            {
                m_Stars[j].spriteName = DSLevel.Goal(Game.currentLevel.LevelIndex, goal) ? "star-active" : "star-inactive";
                m_Goals[j].text = string.Format(Localization.Get(goal.ToString()), DSLevel.Score(Game.currentLevel.LevelIndex, goal));
                
                j++;
                if (j>=3) {
                    break;
                }
            }

            // Both reward icons start hidden and are shown only when a matching coin or xp reward
            // exists.
            m_RewardSprites[0].gameObject.SetActive(false);
            m_RewardSprites[1].gameObject.SetActive(false);

            // A play count of exactly one means this completion is the first, so replays grant
            // nothing.
            if (DSLevel.PlayCount(Game.currentLevel.LevelIndex)==1) {
                foreach (KeyValuePair<string, int> reward in DSLevel.Rewards(Game.currentLevel.LevelIndex)) {
                    if (reward.Key=="coin") {
                        m_RewardSprites[0].gameObject.SetActive(true);
                        m_RewardLabels[0].text = reward.Value.ToString();
                    } else if (reward.Key=="xp"){
                        m_RewardSprites[1].gameObject.SetActive(true);
                        m_RewardLabels[1].text = reward.Value.ToString();
                    }
                    if (Game.player!=null) {
                        Game.player.GiveItem(reward.Key, reward.Value);
                    }
                }
                // The rewards come after the level's forced save, so they are saved here.
                DataSource.Commit(true);
            }

            m_RewardsTable.Reposition();
            m_RewardsTable.padding.x = 5f;
        }

        public void OnOkClick() {
            Pool.DropObject(this.gameObject);
            Game.currentLevel.Next();
        }
    }
}
