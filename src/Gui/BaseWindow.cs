/*
 * Base for pooled GUI windows, adding an empty Setup that windows can override.
 */
using UnityEngine;

namespace Gui
{
    public class BaseWindow : BaseBehaviour
    {
        public virtual void Setup()
        { 
            // do nothing
        }
    }
}
