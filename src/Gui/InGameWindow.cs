/*
 * In-game HUD that maps pause and item buttons onto game calls and shows the level time.
 */
using System;
using UnityEngine;
using Helpers;
using Interfaces;

namespace Gui {
    public class InGameWindow : BaseWindow {
        public UILabel m_Time;

        public void OnPauseClick() {
            Game.State = States.mainMenu;
        }

        public void OmMedicineClick() {
            Game.player.UseItem(GameItems.medicine);
        }

        public void OnEnergyClick() {
            Game.player.UseItem(GameItems.energetic);
        }

        protected override void Update() {
            base.Update();
            // Keeps the mm:ss part of hh:mm:ss, so 75 seconds gives "00:01:15" and shows "01:15".
            m_Time.text = TimeSpan.FromSeconds(DSLevel.LevelTime).ToString().Substring(3, 5);
        }
    }
}
