/*
 * Loading screen window that adds nothing to BaseWindow's behaviour.
 */
using UnityEngine;

namespace Gui {
    public class Loading : BaseWindow {
    }
}
