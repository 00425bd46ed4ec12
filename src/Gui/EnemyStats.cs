/*
 * Shows a timed panel with the targeted enemy's icon, name, life and balance. Show fills the
 * panel, sizes it by enemy level and restarts a four-second hide timer, so each new call keeps it
 * on screen. SetLife writes the life bar directly, while Update eases the balance bar toward the
 * enemy's live balance each frame.
 */
using UnityEngine;

namespace Gui {  
    public class EnemyStats : BaseWindow {
        public UIProgressBar m_LifeBar;
        public UIProgressBar m_BalanceBar;

        public UILabel m_EnemyName;
        public UISprite m_EnemyIcon;

        private Actors.Enemy m_Enemy;
        private float m_TargetBalance;

        private void Awake() {
            GuiManager.enemyStats = this;
            gameObject.SetActive(false);
        }

        public void Show(Actors.Enemy enemy, float lifePercent) {
            m_Enemy = enemy;
            m_EnemyIcon.spriteName = "avatar-" + enemy.guiSprite.ToString();
            m_EnemyName.text = m_Enemy.ScreenName;
            SetLife(lifePercent);
            gameObject.SetActive(true);

            GetComponent<UIWidget>().ResetAndUpdateAnchors();

            // Width steps by level, so level 15 gives 205; levels above 30 keep whatever width the
            // widget already had.
            if (enemy.GetLevel() <= 10) {
                GetComponent<UIWidget>().width = 190;
            } else if (enemy.GetLevel() <= 20) {
                GetComponent<UIWidget>().width = 205;
            } else if (enemy.GetLevel() <= 30) {
                GetComponent<UIWidget>().width = 250;
            }

            // Cancelling first drops any pending hide, so the countdown restarts from each Show.
            CancelInvoke("HideStatus");
            Invoke("HideStatus", 4f);
        }

        public void SetLife(float life) {
            m_LifeBar.value = life;
        }

        private void HideStatus() {
            gameObject.SetActive(false);
        }

        protected override void Update() {
            base.Update();

            if (gameObject.activeSelf && !m_Enemy.IsDead) {
                if (m_Enemy.IsKnockedDown) {
                    m_TargetBalance = 0f;
                } else {
                    m_TargetBalance = m_Enemy.GetBalancePercent();
                }
                m_BalanceBar.value = Mathf.Lerp(m_BalanceBar.value, m_TargetBalance, 2f * Time.deltaTime);
            }
        }
    }
}
