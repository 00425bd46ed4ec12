/*
 * Skip button window that closes itself and marks the current level as skipping.
 */
using Interfaces;
using UnityEngine;

namespace Gui {
    public class SkipWindow : BaseWindow {
        public void OnSkipClick() {
            Pool.DropObject(this.gameObject);
            Game.currentLevel.IsSkipping = true;
        }
    }
}
