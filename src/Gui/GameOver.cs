/*
 * Game-over window that shows the history or arena sub-panel matching the current game mode each
 * time it is enabled. Restart reruns the level and returns the window to the pool. Close fades
 * out, tears the level down, opens the main menu and fades back in.
 */
using Interfaces;
using UnityEngine;

namespace Gui {
    public class GameOver : BaseWindow {
        public GameObject m_HistoryWindow;
        public GameObject m_ArenaWindow;

        protected override void Start() {
            base.Start();
        }

        private void OnEnable() {
            m_HistoryWindow.SetActive( Game.currentGameMode == GameMode.history );
            m_ArenaWindow.SetActive(Game.currentGameMode == GameMode.arena);
        }

        public void OnContinueClick() {
        }

        public void OnRestartClick() {
            Game.currentLevel.Restart();
            Pool.DropObject(this.gameObject);
        }

        public void OnMapClick() { 
        }

        public void OnCloseClick() {
            Game.gui.FadeOn(0.5f, () => {
                Game.currentLevel.Kill();
                Pool.DropObject(this.gameObject);
                MainMenu.Show();
                Game.gui.FadeOff(0.5f);
            });
        }
    }
}
