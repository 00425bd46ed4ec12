/*
 * Registers its UIPanel with GuiManager as the shared fade panel on Start.
 */
using UnityEngine;

namespace Gui {
    public class FadeWindow : BaseWindow {
        protected override void Start() {
            base.Start();
            GuiManager.fadeWindow = GetComponent<UIPanel>();
        }
    }
}
