/*
 * Map menu shown over a running level or before one starts. The static Show fetches the window,
 * sets it up, swaps lighting and music, and saves; Hide reverses this and returns the window to
 * the pool, so Hide relies on an earlier Show having set the static instance. Setup schedules
 * PosSetup, which sizes the map to its ruler and lays out one pooled pin per enabled, undeleted
 * level. The buttons toggle sound settings, open the store and close the welcome screen or the
 * map.
 */
using System.Collections.Generic;
using Actors;
using DG.Tweening;
using DG.Tweening.Core;
using Helpers;
using Interfaces;
using UnityEngine;

namespace Gui {
    public class MainMenu : BaseWindow {
        /// <summary>
        /// Ambient light saved by Show and put back by Hide, so the menu can render under plain
        /// white light.
        /// </summary>
        private static Color m_DefaultColor;
        private static SoundClips gameClip;

        public GameObject m_WellcomeWindow;
        public UIScrollView m_ScrollView;
        public UIWidget m_Map;
        public UIWidget m_MapRuler;
        public GameObject m_Controls;
        public Store.StorePanel m_StorePanel;
        public UISprite m_BtSound;
        public UISprite m_BtFx;

        private List<GameObject> m_Pins = new List<GameObject>();
        private List<GameObject> m_Lines = new List<GameObject>();

        private bool closeClick = false;

        /// <summary>
        /// Instance opened by Show; Hide uses it and then clears it.
        /// </summary>
        private static MainMenu m_MainMenu = null;
        public static void Show() {
            m_MainMenu = Game.gui.ShowWindow("MainMenu").GetComponent<MainMenu>();
            m_MainMenu.Setup();

            m_DefaultColor = RenderSettings.ambientLight;
            RenderSettings.ambientLight = Color.white;

            Sound.SetVolume(0.5f);
            // The welcome screen loops its own track; otherwise the current clip is recorded and
            // the menu music fades in over one second.
            if (m_MainMenu.m_WellcomeWindow.activeSelf) {
                Sound.Play(SoundClips.DownTheTube, true);
            } else {
                // With a level loaded, the clip faded out is its music, not the last effect played.
                if (Game.currentLevel != null) {
                    Sound.CurrentClip = Game.currentLevel.CurrentMusic;
                }
                gameClip = Sound.CurrentClip;
                Sound.CrossFade(SoundClips.CityDrama, 1f);
            }
            DataSource.Commit(true);
        }

        public static void Hide() {
            m_MainMenu.DropAllPins();
            Pool.DropObject(m_MainMenu.gameObject);
            m_MainMenu = null;


            RenderSettings.ambientLight = m_DefaultColor;
            // Level music is restored only when a level is loaded, after all menu sound is
            // stopped.
            if (Game.currentLevel != null) {
                Sound.StopAll();
                Sound.CrossFade(Game.currentLevel.CurrentMusic, 1f);
            }
            Sound.SetVolume(1f);
        }

        protected override void Start() {
            base.Start();

        }

        public override void PoolAdded() {
            base.PoolAdded();
            // Runs when the instance enters the pool, so a fresh menu opens on the welcome screen
            // with the store shut.
            m_WellcomeWindow.SetActive(true);
            m_StorePanel.gameObject.SetActive(false);
        }

        private void OnEnable() {
            // A missing ruler skips both the map reset and the store close.
            if (m_MapRuler==null) {
                return;
            }

            m_MapRuler.transform.position = Vector3.zero;
            m_Map.transform.position = Vector3.zero;

            m_StorePanel.Close();
        }

        public override void Setup() {
            base.Setup();

            m_Controls.SetActive(Game.currentLevel != null);

            m_ScrollView.ResetPosition();
            // Pin layout runs a tenth of a second later, after the scroll view has been reset.
            Invoke("PosSetup", 0.1f);

            m_BtSound.spriteName = DataSource.IsConfigActive("music") ? "ico-music-on" : "ico-music-off";
            m_BtFx.spriteName = DataSource.IsConfigActive("fx") ? "ico-fx-on" : "ico-fx-off";
        }

        private void PosSetup() {
            m_MapRuler.transform.localPosition = Vector3.zero;
            m_Map.transform.localPosition = Vector3.zero;

            m_Map.width = m_MapRuler.width;
            m_Map.height = m_MapRuler.height;

            m_ScrollView.ResetPosition();

            for (int i = 0; i < m_Pins.Count; i++) {
                Pool.DropObject(m_Pins[i]);
            }
            m_Pins.Clear();

            // Pins are keyed by the row's index in the progress levels list; disabled or deleted
            // rows get no pin.
            for (int i = 0; i < DataSource.dbProgress["levels"].Count; i++) {
                if (DataSource.dbProgress["levels"][i]["enabled"].AsBool && !DataSource.dbProgress["levels"][i]["isDeleted"].AsBool) {
                    AddPin(i);
                }
            }
        }

        private void AddPin(int levelIndex) {
            GameObject pin = Pool.PickObject("Pin", m_Map.gameObject);
            pin.GetComponent<Pin>().Setup(levelIndex);
            m_Pins.Add(pin);
        }

        /// <summary>
        /// Draws a line sprite from pin index-1 to pin index, placed at their midpoint, turned
        /// toward the later pin and as long as the distance between them. Pins at (0,0) and (30,40)
        /// give a 50-unit line centred at (15,20). The index must be at least 1.
        /// </summary>
        private void AddLine(int index) {
            UISprite line = Pool.PickObject("Line", m_Map.gameObject).GetComponent<UISprite>();

            line.transform.localScale = Vector3.one;
            line.transform.localPosition = new Vector3((m_Pins[index-1].transform.localPosition.x + m_Pins[index].transform.localPosition.x)/2, (m_Pins[index - 1].transform.localPosition.y + m_Pins[index].transform.localPosition.y) / 2, 0);
            line.transform.LookAt(m_Pins[index].transform, Vector3.forward);
            line.transform.Rotate(new Vector3(90, 0, 90));
            line.SetDimensions(Mathf.RoundToInt(Vector3.Distance(m_Pins[index - 1].transform.localPosition, m_Pins[index].transform.localPosition)),5);

            m_Lines.Add(line.gameObject);
        }

        private void DropAllPins() {
            while (m_Pins.Count>0) {
                Pool.DropObject(m_Pins[0]);
                m_Pins.RemoveAt(0);
            }
            while (m_Lines.Count > 0) {
                Pool.DropObject(m_Lines[0]);
                m_Lines.RemoveAt(0);
            }
        }

        public void ScrollTo(float x, float y) {
            m_ScrollView.transform.DOLocalMove(new Vector3(x, y, 0), 0.5f);
        }

        public void OnCloseWellcome() {
            // The flag blocks repeat clicks, and nothing here clears it, so later clicks on this
            // instance are ignored.
            if (this.closeClick) {
                return;
            }
            this.closeClick = true;
            Game.gui.FadeOn(0.8f, () => {
                this.m_WellcomeWindow.SetActive(false);
                Game.gui.FadeOff(0.8f);
            });
        }

        public void OnCloseMap() {
            Hide();
            Game.State = States.playng;
        }

        public void OnShopClick() {
            m_StorePanel.Open();
        }

        public void OnFxClick() {
            // ToggleConfig returns the new state, which picks the icon; the channel is muted
            // whenever the setting is off.
            m_BtFx.spriteName = DataSource.ToggleConfig("fx") ? "ico-fx-on" : "ico-fx-off";
            Sound.MuteChannel("Fx", !DataSource.IsConfigActive("fx"));
        }
        public void OnSoundClick() {
            m_BtSound.spriteName = DataSource.ToggleConfig("music") ? "ico-music-on" : "ico-music-off";
            Sound.MuteChannel("Music", !DataSource.IsConfigActive("music"));
        }
    }
}
