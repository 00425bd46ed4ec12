/*
 * Runs a level as an ordered list of actions built from a JSON data file, one action at a time.
 * SetupLevel parses the file, creates a persistent GameObject carrying this component and adds one
 * action per JSON entry. Play then starts the action at the current index, and each call to Next
 * runs the following one until the list is exhausted and the manager kills itself. Objects that
 * actions place in the scene are registered here so Restart and Kill can return them to the pool.
 * While alive, the manager also adds level time and kill counts to the DSLevel stats.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

namespace LevelManager {
	public class ActionManager : MonoBehaviour {
		public int LevelIndex;
		/// <summary>
		/// Holds the GameObject made by the most recent Setup call; every call overwrites it.
		/// </summary>
		static GameObject m_ActionManager;
		List<BaseAction> m_Actions;
		List<GameObject> m_ActionObjects;
		/// <summary>
		/// Index into m_Actions of the action now running; Play starts from it without resetting
		/// it, so only Awake, Restart and Kill set it back to 0.
		/// </summary>
		int m_ActionIndex;
		bool m_IsContinuing;
		bool m_IsSkipping;
		bool m_SkipEnable;

		public Interfaces.SoundClips CurrentMusic;

		BaseAction CurrentAction { get { return m_Actions [m_ActionIndex]; } }

		/// <summary>
		/// Setting true also skips the action now running, and Run checks this flag, so every
		/// action reached through Next is skipped too until it is set false again, as Play does.
		/// </summary>
		public bool IsSkipping {
			get { return m_IsSkipping; }
			set {
				m_IsSkipping = value;
				if (value) {
					m_Actions [m_ActionIndex].Skip ();
				}
			}
		}

		/// <summary>
		/// The SkipWindow GUI window is shown or hidden on every set, even when the value does not
		/// change.
		/// </summary>
		public bool SkipEnable {
			get {return m_SkipEnable; }
			set {
				if (value) {
					Game.gui.ShowWindow ("SkipWindow");
				} else {
					Game.gui.HideWindow ("SkipWindow");
				}
				m_SkipEnable = value;
			}
		}

		/// <summary>
		/// Unity calls Awake inside AddComponent for an active object, so by the time Setup
		/// returns, the lists exist and Game.currentLevel points at this manager.
		/// </summary>
		public void Awake () {
			Game.currentLevel = this;
			DontDestroyOnLoad (gameObject);
			m_Actions = new List<BaseAction> ();
			m_ActionObjects = new List<GameObject> ();
			m_ActionIndex = 0;
		}

		/// <summary>
		/// Gives the action a back-reference to this manager before appending it; actions run in
		/// the order they were added.
		/// </summary>
		public void Add (BaseAction action) {
			action.SetActionManager (this);
			m_Actions.Add (action);
		}

		/// <summary>
		/// Needs an action at m_ActionIndex, since Run indexes the list directly. Skip state, music
		/// and stats are reset before that action runs.
		/// </summary>
		public void Play (bool isContinuing) {
			m_IsContinuing = isContinuing;
			IsSkipping = false;
			SkipEnable = false;
			CurrentMusic = Interfaces.SoundClips.None;
			Helpers.DSLevel.ResetStats ();
			Run ();
		}

		void Run () {
			if (IsSkipping) {
				m_Actions [m_ActionIndex].Skip ();
			} else {
				m_Actions[m_ActionIndex].Run ();
			}
		}

		/// <summary>
		/// Past the last action the whole level is torn down: with 3 actions starting at index 0,
		/// the third call moves the index to 3, which equals Count, so Kill runs instead of Run.
		/// </summary>
		public void Next () {
			m_ActionIndex++;
			if (m_ActionIndex >= m_Actions.Count) {
				Kill ();
			} else {
				Run ();
			}
		}

		/// <summary>
		/// Unity's string-based Invoke calls the parameterless InvokeAction below after time
		/// seconds, and it forwards to whichever action is current at that moment, not the one
		/// current when scheduled.
		/// </summary>
		public void InvokeAction (float time) {
			Invoke ("InvokeAction", time);
		}

		void InvokeAction () {
			m_Actions [m_ActionIndex].Invoke ();
		}

		/// <summary>
		/// Objects registered here are owned by the manager: DropObject, Restart and Kill return
		/// them to the pool.
		/// </summary>
		public void AddObject (GameObject obj) {
			m_ActionObjects.Add (obj);
		}

		/// <summary>
		/// Matches by instance ID, so only that exact object is affected; it is returned to the
		/// pool and unregistered, and false means it was not registered.
		/// </summary>
		public bool DropObject (GameObject obj) {
			for (int i = 0; i < m_ActionObjects.Count; i++) {
				if (m_ActionObjects [i].GetInstanceID () == obj.GetInstanceID ()) {
					Interfaces.Pool.DropObject (m_ActionObjects[i]);
					m_ActionObjects.RemoveAt (i);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first registered object with this name, or null; if two share a name, the
		/// earlier-added one wins.
		/// </summary>
		public GameObject GetObject (string name) {
			for (int i = 0; i < m_ActionObjects.Count; i++) {
				if (m_ActionObjects [i].name == name) {
					return m_ActionObjects [i];
				}
			}
			return null;
		}

		public bool IsContinuing () {
			return m_IsContinuing;
		}

		/// <summary>
		/// Clears every action and returns all registered objects to the pool, then replays the
		/// same action list from the first action with isContinuing false.
		/// </summary>
		public void Restart () {
			for (int i = 0; i < m_Actions.Count; i++) {
				m_Actions [i].Clear ();
			}
			while (m_ActionObjects.Count > 0) {
				Interfaces.Pool.DropObject (m_ActionObjects[0]);
				m_ActionObjects.RemoveAt (0);
			}
			m_ActionObjects.Clear ();
			m_Actions[m_ActionIndex].Clear ();
			m_ActionIndex = 0;
			Play (false);
		}

		/// <summary>
		/// Unlike Restart, this also empties the action list and destroys the GameObject, so the
		/// manager cannot be played again; Next calls it after the last action.
		/// </summary>
		public void Kill () {
			for (int i = 0; i < m_Actions.Count; i++) {
				m_Actions [i].Clear ();
			}
			while (m_ActionObjects.Count > 0) {
				Interfaces.Pool.DropObject (m_ActionObjects [0]);
				m_ActionObjects.RemoveAt (0);
			}
			m_ActionObjects.Clear ();
			m_Actions.Clear ();
			m_ActionIndex = 0;
			Destroy (gameObject);
		}

		/// <summary>
		/// Level time grows only while the game state is playng, so time spent in other states is
		/// not counted.
		/// </summary>
		void Update () {
			if (Game.State == States.playng) {
				Helpers.DSLevel.LevelTime += Time.deltaTime;
			}
		}

		/// <summary>
		/// Pairing this subscription with the removal in OnDisable stops the static event from
		/// reaching a disabled or destroyed manager.
		/// </summary>
		void OnEnable () {
			Actors.Fighter.OnFighterDie += OnFighterDie;
		}

		void OnDisable () {
			Actors.Fighter.OnFighterDie -= OnFighterDie;
		}

		/// <summary>
		/// Each fighter death while this manager is enabled counts as a defeat, with houndwars
		/// counted apart from all other fighters, which go to mastiffs.
		/// </summary>
		void OnFighterDie (Actors.Fighter fighter) {
			if (fighter.IsHoundwar) {
				Helpers.DSLevel.DefeatedHoundwars++;
			} else {
				Helpers.DSLevel.DefeatedMastiffs++;
			}
		}

		/// <summary>
		/// DontDestroyOnLoad keeps the manager and its action sequence alive across scene loads.
		/// </summary>
		static public ActionManager Setup (string name) {
			m_ActionManager = new GameObject (name);
			DontDestroyOnLoad (m_ActionManager);
			return m_ActionManager.AddComponent<ActionManager>();
		}

		/// <summary>
		/// Any level already running is killed first, even if the file then fails to parse and null
		/// is returned. For levelIndex 3 the data file is level_3, and the level's title names the
		/// new GameObject.
		/// </summary>
		static public ActionManager SetupLevel (int levelIndex) {
			if (Game.currentLevel != null) {
				Game.currentLevel.Kill ();
			}
			string fileName = "level_" + levelIndex.ToString ();
			JSONNode rootNode = JSON.Parse (ResourceManager.LoadDataFile (fileName));
			if (rootNode == null) {
				return null;
			}
			ActionManager actionManager = Setup (rootNode ["title"].Value);
			actionManager.LevelIndex = levelIndex;
			for (int i = 0; i < rootNode ["actions"].Count; i++) {
				JSONNode node = rootNode ["actions"] [i];
				// Each entry's type picks the action class; unknown types are only logged and
				// skipped, so later entries still load.
				switch (node ["type"].Value) {
				case "aiEnable":
					actionManager.Add (
	                    new AIEnable (node ["mobiles"].Value, node ["enable"].AsBool)
					);
					break;
				case "barrierDrop":
					actionManager.Add (new BarrierDrop ());
					break;
				case "barrierSetup":
					actionManager.Add (new BarrierSetup (node));
					break;
				case "cameraSetFocus":
					actionManager.Add (
	                    new CameraSetFocus (node ["target"].Value, node ["smothFactor"].AsFloat, node ["instant"].AsBool)
					);
					break;
				case "cameraSetPoint":
					// The point is read from a nested position object, while most other actions
					// read x, y and z straight from the entry.
					actionManager.Add (
	                    new CameraSetPoint (new Vector3 (node ["position"] ["x"].AsFloat, node ["position"] ["y"].AsFloat, node ["position"] ["z"].AsFloat),
		                                    node ["smothFactor"].AsFloat,
		                                    node ["instant"].AsBool)
					);
					break;
				case "cameraZoom":
					actionManager.Add (
	                    new CameraZoom (node ["zoom"].AsFloat, node ["instant"].AsBool)
					);
					break;
				case "dialogWindowSetup":
					// Enum.Parse ignores case here but throws for a name not in the enum, which
					// stops SetupLevel before the remaining entries are added.
					actionManager.Add (
	                    new DialogWindowSetup (
		                    (Gui.DialogWindowCharacters)System.Enum.Parse (typeof(Gui.DialogWindowCharacters), node ["avatar"].Value, true),
		                    node ["message"].Value, true
		                )
					);
					break;
				case "fade":
					actionManager.Add (
	                    new Fade (node ["on"].AsBool, node ["time"].AsFloat)
					);
					break;
				case "gateSetup":
					actionManager.Add (new GateSetup (node));
					break;
				case "levelEnd":
					actionManager.Add (new LevelEnd ());
					break;
		
				case "levelPlay":
					actionManager.Add (
	                    new LevelPlay (node ["levelId"].AsInt)
					);
					break;

				case "levelSetup":
					actionManager.Add (
	                    new LevelSetup ((GameMode)System.Enum.Parse (typeof(GameMode), node ["gameMode"].Value, true))
					);
					break;

				case "levelUnlock":
					actionManager.Add (
	                    new LevelUnlock (node ["levelId"].AsInt)
					);
					break;

				case "miniMapSetup":
					actionManager.Add (new MiniMapSetup (node));
					break;
				case "mobileLookAt":
					actionManager.Add (
	                    new MobileLookAt (node ["instanceName"].Value,
									new Vector3 (node ["x"].AsFloat, node ["y"].AsFloat, node ["z"].AsFloat))
					);
					break;
				case "mobileMoveTo":
					actionManager.Add (
	                    new MobileMoveTo (node ["instanceName"].Value,
									new Vector3 (node ["x"].AsFloat, node ["y"].AsFloat, node ["z"].AsFloat),
									node ["speed"].AsFloat, node ["wait"].AsBool)
					);
					break;
				case "playerSetup":
					actionManager.Add (new PlayerSetup (
	                    node ["visible"].AsBool,
	                    new Vector3 (node ["x"].AsFloat, node ["y"].AsFloat, node ["z"].AsFloat),
	                    node ["forceWarp"].AsBool)
					);
					break;

				case "poolDropAll":
					actionManager.Add (new PoolDropAll (
					));
					break;

				case "sceneLoad":
					actionManager.Add (new SceneLoad (
	                    (Scenes)System.Enum.Parse (typeof(Scenes), node ["scene"].Value, true)
	                ));
					break;

				case "sequenceSet":
					actionManager.Add (new SequenceSet (
	                    node ["sequenceId"].AsInt
	                ));
					break;

				case "skipDisable":
					actionManager.Add (
	                    new SkipDisable ()
					);
					break;

				case "skipEnable":
					actionManager.Add (
	                    new SkipEnable ()
					);
					break;

				case "skipStop":
					actionManager.Add (
	                    new SkipStop ()
					);
					break;

				case "soundPlay":
					actionManager.Add (
	                    new SoundPlay (node ["sound"].Value)
					);
					break;

				case "soundStop":
					actionManager.Add (
	                    new SoundStop (node ["sound"].Value)
					);
					break;

				// The spawn position comes from x, y and z on the entry itself, and the point to
				// face comes from a nested lookAt object.
				case "spawn":
					actionManager.Add (new Spawn (
	                    node ["objectName"].Value,
	                    new Vector3 (
		                    node ["x"].AsFloat,
		                    node ["y"].AsFloat,
		                    node ["z"].AsFloat),
	                    new Vector3 (
		                    node ["lookAt"] ["x"].AsFloat,
		                    node ["lookAt"] ["y"].AsFloat,
		                    node ["lookAt"] ["z"].AsFloat
		                ),
	                    node ["aiEnable"].AsBool,
	                    node ["instanceName"].Value,
	                    node ["screenName"].Value,
	                    node ["extraLevels"].AsInt
	                ));
					break;

				case "spawnManagerDisable":
					actionManager.Add (
	                    new SpawnManagerDisable (node ["dropSpawns"].AsBool)
					);
					break;

				case "spawnManagerEnable":
					actionManager.Add (
	                    new SpawnManagerEnable ()
					);
					break;

				case "spawnManagerSetup":
					actionManager.Add (new SpawnManagerSetup (
	                    node ["maxEnemies"].AsInt,
	                    node ["spawnRadius"].AsFloat,
	                    node ["checkInterval"].AsFloat,
	                    node ["distanceToDrop"].AsFloat,
	                    node ["enemies"].Value)
	                );
					break;

				case "spawnPointSetup":
					actionManager.Add (new SpawnPointSetup (
	                    new Vector3 (
		                    node ["x"].AsFloat,
		                    node ["y"].AsFloat,
		                    node ["z"].AsFloat),
	                    node ["amount"].AsInt,
	                    node ["enemies"].Value,
	                    node ["interval"].AsFloat,
	                    node ["instanceName"].Value
	                ));
					break;

				case "stateChange":
					actionManager.Add (
	                    new StateChange ((States)System.Enum.Parse (typeof(States), node ["state"].Value, true))
	                );
					break;		

				case "wait":
					actionManager.Add (
	                    new Wait (node ["time"].AsFloat)
					);
					break;

				// Both kill-wait types build a WaitForKill, one from a count and the other from a
				// string of enemy names.
				case "waitForKillCount":
					actionManager.Add (
	                    new WaitForKill (node ["amount"].AsInt)
					);
					break;
				case "waitForKillNames":
					actionManager.Add (new WaitForKill (node ["enemies"].Value));
					break;
				case "waitForTrigger":
					actionManager.Add (new WaitForTrigger (
	                    new Vector3 (
		                    node ["x"].AsFloat,
		                    node ["y"].AsFloat,
		                    node ["z"].AsFloat),
	                    node ["radius"].AsFloat));
					break;
				case "waitForState":
					actionManager.Add (
	                    new WaitForState ((States)System.Enum.Parse (typeof(States), node ["state"].Value, true))
					);
					break;
				default:
					Debug.Log ("UNKNOW TYPE: " + node ["type"].Value);
					break;
				}
			}
			return actionManager;
		}
	}
}
