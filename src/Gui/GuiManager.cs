using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Gui {
	/// <summary>
	/// Kept GUI root: shows pooled windows under itself, follows the game state and fades the
	/// screen with the overlay panel.
	/// </summary>
	public class GuiManager : MonoBehaviour {
		#region public vars
		public static EnemyStats enemyStats;
		public static PlayerStats playerStats;
		public static UIPanel fadeWindow;
		public static MiniMapPanel miniMap;
		#endregion
		#region private vars
		private Dictionary<string, GameObject> m_Windows = new Dictionary<string, GameObject>();
		// Only the latest fade sets the alpha; an earlier one still calls back when it ends.
		private int m_FadeId;
		#endregion

		public static void Setup() {
			GameObject root = new GameObject("_gui");
			DontDestroyOnLoad(root);
			Game.gui = root.AddComponent<GuiManager>();

			GameObject fade = new GameObject("FadeWindow");
			fade.transform.parent = root.transform;
			fadeWindow = fade.AddComponent<UIPanel>();
			fadeWindow.alpha = 0f;
			fade.AddComponent<FadeWindow>();
		}

		private void Awake() {
			Game.OnChangeState += OnChangeState;
		}

		private void OnDestroy() {
			Game.OnChangeState -= OnChangeState;
		}

		/// <summary>
		/// Returns the window already shown under that name, or picks one from the pool.
		/// </summary>
		public GameObject ShowWindow(string name) {
			GameObject window;
			if (m_Windows.TryGetValue(name, out window) && IsShown(window)) {
				return window;
			}
			window = Interfaces.Pool.PickObject(name, gameObject);
			m_Windows[name] = window;
			return window;
		}

		public void HideWindow(string name) {
			GameObject window;
			if (m_Windows.TryGetValue(name, out window)) {
				m_Windows.Remove(name);
				if (IsShown(window)) {
					Interfaces.Pool.DropObject(window);
				}
			}
		}

		// A window that dropped itself is back in the pool, inactive and under another parent.
		private bool IsShown(GameObject window) {
			return window != null && window.activeSelf && window.transform.parent == transform;
		}

		public void FadeOn(float time, Action onDone = null, bool instant = false) {
			Fade(1f, time, onDone, instant);
		}

		public void FadeOff(float time, Action onDone = null, bool instant = false) {
			Fade(0f, time, onDone, instant);
		}

		private void Fade(float alpha, float time, Action onDone, bool instant) {
			int fadeId = ++m_FadeId;
			if (instant) {
				fadeWindow.alpha = alpha;
				if (onDone != null) {
					onDone();
				}
				return;
			}
			DOTween.To(() => fadeWindow.alpha, x => {
				if (fadeId == m_FadeId) {
					fadeWindow.alpha = x;
				}
			}, alpha, time).OnComplete(() => {
				if (onDone != null) {
					onDone();
				}
			});
		}

		private void OnChangeState(States state) {
			switch (state) {
			case States.loading:
				ShowWindow("LoadingWindow");
				break;
			case States.loaded:
				HideWindow("LoadingWindow");
				break;
			case States.mainMenu:
				HideWindow("InGame");
				MainMenu.Show();
				break;
			case States.playng:
				ShowWindow("InGame");
				break;
			case States.dead:
			case States.levelComplete:
				HideWindow("InGame");
				break;
			}
		}
	}
}
