using UnityEngine;
using Actors;

/// <summary>
/// On-screen controls of the InGame HUD. A press left of the touch area is a stick that walks the
/// player; in the touch area a tap plays the next attack of the combo (a super hit when held) and a
/// swipe blocks until release.
/// </summary>
public class Joystick : MonoBehaviour {
	#region private vars
	private enum Press { none, stick, touch, block }
	// The stick reaches full speed at three swipe distances from the press point.
	private const float STICK_RADIUS = 3f;
	// A pause this long between taps starts the combo again.
	private const float COMBO_PAUSE = 1.5f;
	private Press m_Press = Press.none;
	private Vector3 m_PressPosition;
	private float m_PressTime;
	private int m_Combo;
	private float m_LastTapTime;
	#endregion

	void Awake() {
		Game.joystick = this;
	}

	void OnDisable() {
		Cancel();
	}

	void Update() {
		if (Game.State != States.playng || Game.player == null || Game.player.IsDead) {
			Cancel();
			return;
		}
		Player player = Game.player;
		Vector3 drag = Input.mousePosition - m_PressPosition;

		if (Input.GetMouseButtonDown(0)) {
			m_PressPosition = Input.mousePosition;
			m_PressTime = Time.time;
			drag = Vector3.zero;
			if (m_PressPosition.x < Config.TOUCH_START_X) {
				m_Press = Press.stick;
			} else if (m_PressPosition.y <= Config.TOUCH_START_Y) {
				m_Press = Press.touch;
			}
		}

		if (Input.GetMouseButton(0)) {
			if (m_Press == Press.stick) {
				Vector3 velocity = new Vector3(drag.x, 0f, drag.y) / (Config.MIN_SWAP_DISTANCE * STICK_RADIUS);
				player.Velocity = velocity.magnitude > 1f ? velocity.normalized : velocity;
			} else if (m_Press == Press.touch && drag.magnitude > Config.MIN_SWAP_DISTANCE) {
				m_Press = Press.block;
				player.StartBlock();
			}
		}

		if (Input.GetMouseButtonUp(0)) {
			if (m_Press == Press.touch) {
				Tap(player, Time.time - m_PressTime >= Config.SUPER_HIT_TIME);
			}
			Cancel();
		}
	}

	void Tap(Player player, bool superHit) {
		// A running sequence ignores new ones, so the tap is not counted.
		if (player.SequenceId > 0) {
			return;
		}
		if (m_Combo >= 5 || Time.time - m_LastTapTime > COMBO_PAUSE) {
			m_Combo = 0;
		}
		m_Combo++;
		m_LastTapTime = Time.time;
		player.PlaySequence((Sequences)m_Combo, superHit);
	}

	// Ends the stick or the block in progress.
	void Cancel() {
		if (Game.player != null) {
			if (m_Press == Press.stick) {
				Game.player.Velocity = Vector3.zero;
			} else if (m_Press == Press.block) {
				Game.player.EndBlock();
			}
		}
		m_Press = Press.none;
	}
}
