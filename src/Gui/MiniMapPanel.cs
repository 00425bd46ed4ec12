/*
 * Static helpers around one shared minimap window. Show creates the window only when GuiManager
 * holds none. It then sets manual bounds, loads the texture named mapName from the Resources maps
 * folder, resets panning and applies the zoom. Hide removes the window and clears the reference so
 * the next Show builds it again; SetTarget needs an earlier Show.
 */
using UnityEngine;

namespace Gui {
    public class MiniMapPanel : BaseWindow {
        public NJGMap m_Map;

        public static void Show(string mapName, float zoom, Vector3 customBounds, Vector3 custonBoundsCenter) {
            if (GuiManager.miniMap == null) {
                GuiManager.miniMap = Game.gui.ShowWindow("MiniMapPanel").GetComponent<MiniMapPanel>();
            }
            GuiManager.miniMap.m_Map.showBounds = false;
            GuiManager.miniMap.m_Map.setBoundsManually = true;
            GuiManager.miniMap.m_Map.customBounds = customBounds;
            GuiManager.miniMap.m_Map.customBoundsCenter = custonBoundsCenter;
            GuiManager.miniMap.m_Map.SetTexture(Resources.Load("maps/" + mapName) as Texture2D);
            GuiManager.miniMap.m_Map.worldName = mapName;
            GuiManager.miniMap.m_Map.UpdateBounds();
            GuiManager.miniMap.m_Map.miniMap.ResetPanning();
            GuiManager.miniMap.m_Map.miniMap.zoom = zoom;
        }

        public static void Hide() {
            Game.gui.HideWindow("MiniMapPanel");
            GuiManager.miniMap = null;
        }

        public static void SetTarget(Transform target) {
            GuiManager.miniMap.m_Map.miniMap.target = target;
        }
    }
}
