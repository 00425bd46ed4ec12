/*
 * World-map pin for one level. Setup places it using percentage coordinates from the level data,
 * sets its title and styles it: arena pins get a static done sprite, and other pins show up to
 * three goal stars and pulse until the level is first played. Clicking opens the arena or level
 * info window for that index.
 */
using Helpers;
using Interfaces;
using UnityEngine;

namespace Gui {
    public class Pin : BaseBehaviour {
        public UILabel m_Title;
        public UISprite m_Pin;
        public UISprite[] m_Stars;
        public TweenScale m_Tween;

        private int m_LevelIndex;
        private bool m_IsArena;

        public void Setup(int levelIndex) {
            m_LevelIndex = levelIndex;

            var parentWidth = transform.parent.GetComponent<UIWidget>();

           // pinX and pinY are percentages of the parent widget's size, so pinX 25 on an 800-wide
           // map gives x = 200.
           transform.localPosition = new Vector3(parentWidth.width / 100f * DataSource.LEVELS["data"][levelIndex]["pinX"].AsFloat,
                                                 parentWidth.height / 100f * DataSource.LEVELS["data"][levelIndex]["pinY"].AsFloat, 
                                                 0);

            transform.localScale = Vector3.one;

            m_Title.text = DSLevel.Title(levelIndex).ToUpper();
            m_IsArena = DSLevel.IsArena(levelIndex);

            // Arena pins leave their stars as they were.
            if (m_IsArena) {
                m_Tween.enabled = false;
                m_Pin.spriteName = "bt-pin-ok";
            } else {

                int j = 0;
                foreach (StatisticItems goal in DSLevel.Goals(m_LevelIndex))
                {
                    m_Stars[j].spriteName = DSLevel.Goal(m_LevelIndex, goal) ? "star-active" : "star-inactive";
                    j++;
                    if (j >= 3) {
                        break;
                    }
                }

                // A played level shows the done sprite with the pulse tween off; an unplayed one
                // pulses.
                if (DSLevel.PlayCount(levelIndex)>0) {
                    m_Tween.enabled = false;
                    m_Pin.spriteName = "bt-pin-ok";
                } else {
                    m_Tween.enabled = true;
                    m_Pin.spriteName = "bt-pin";
                }
            }
        }

        public void OnPinClick() {
            if (m_IsArena) {
                Game.gui.ShowWindow("ArenaInfo").GetComponent<ArenaInfo>().Setup(m_LevelIndex);
            } else {
                Game.gui.ShowWindow("LevelInfo").GetComponent<LevelInfo>().Setup(m_LevelIndex);
            }
        }
    }
}
