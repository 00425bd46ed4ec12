/*
 * Player HUD registered with GuiManager on Awake. The setters write life, XP, level and item
 * counts directly. Balance is stored as a target that Update eases the bar toward each frame, and
 * a knockdown snaps the bar to zero so it visibly refills from empty.
 */
using Helpers;
using UnityEngine;

namespace Gui {
    public class PlayerStats : BaseWindow {
        public UIProgressBar m_LifeBar;    
        public UIProgressBar m_BalanceBar; 
        public UILabel m_LevelLabel;
        public UILabel m_XpLabel;
        public TweenAlpha m_BtMedicine;
        public TweenAlpha m_BtEnergetic;
        public UILabel m_MedicineCount;
        public UILabel m_EnergeticCount;

        private float m_TargetBalance;

        private void Awake() {            
            GuiManager.playerStats = this;        
        }

        public void SetPowerups(bool medicineEnable, bool energeticEnable) {
            m_EnergeticCount.text = DataSource.ItemCount(GameItems.energetic.ToString()).ToString();
            m_MedicineCount.text = DataSource.ItemCount(GameItems.medicine.ToString()).ToString();

            m_BtMedicine.enabled = medicineEnable;
            m_BtEnergetic.enabled = energeticEnable;

            // When a button is disabled, its alpha tween is stopped and its value is fixed at 1.
            if (!medicineEnable) {
                m_BtMedicine.value = 1f;
            }
            if (!energeticEnable) {
                m_BtEnergetic.value = 1f;
            }   
        }

        public void SetXp(int xp, int next) {
            // The NGUI colour codes paint only the slash red, giving text like XP 40/100 with the
            // rest in white.
            m_XpLabel.text = string.Format("XP {0}[FF0000]/[FFFFFF]{1}", xp.ToString(), next.ToString());
        }

        public void SetLevel(int level) {
            m_LevelLabel.text = string.Format("LEVEL [FF0000]{0}[FFFFFF]", level.ToString());
        }

        public void SetLife(float life) {
            m_LifeBar.value = life;
        }

        public void SetBalance(float balance, bool isKnockedDown) {
            m_TargetBalance = balance;
            if (isKnockedDown) {
                m_BalanceBar.value = 0;
            }
        }

        protected override void Update() {
            base.Update();

            // The lerp factor is deltaTime, half the rate of the enemy bar, so at 60 fps each
            // frame closes about 1/60 of the gap.
            m_BalanceBar.value = Mathf.Lerp(m_BalanceBar.value, m_TargetBalance, Time.deltaTime);
        }
    }
}
