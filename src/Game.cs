/*
 * Runs the game's one-time startup. Start sets the state to loading and starts a data download,
 * passing OnDataDownload as its callback; it also schedules a call to OnDataDownload after three
 * seconds. Whichever of the two calls arrives first does the setup: config, animations, tweening,
 * saved data, GUI, object pools and sound muting. It then switches the state to the main menu. The
 * services and the state are static, so every instance shares them. State changes go out through
 * OnChangeState.
 */
using UnityEngine;
using Helpers;
using Gui;
using Actors;

public class Game : MonoBehaviour {
	public delegate void OnChangeStateDelegate(States state);
	#region public vars
	public static Gui.GuiManager gui;
	public static Joystick joystick;
	public static CameraMan cameraMan;
	public static LevelManager.ActionManager currentLevel;
	public static GameMode currentGameMode;
	public static Player player = null;
	/// <summary>
	/// Static, so a second Game instance returns early from Start. It then does not subscribe the
	/// handler again or restart loading.
	/// </summary>
	private static bool isInitiated = false;
    public static OnChangeStateDelegate OnChangeState;
	#endregion
	#region private vars
    private static States m_State;
	#endregion
	#region Unity accessable vars
	public bool m_ClearPlayerPrefs = false;
    /// <summary>
    /// Per instance. It stops the timed call and the download callback from both running setup.
    /// </summary>
    private bool firstRun = true;
	#endregion
    #region Properties
    /// <summary>
    /// Setting the current value does nothing and raises no event. Leaving loading first passes
    /// through loaded, so listeners get two events. For example, loading to mainMenu raises loaded
    /// and then mainMenu.
    /// </summary>
    public static States State
    {
        get { return m_State; }
        set {
            if (m_State == value) return;
            if (m_State == States.loading && value != States.loading) {
                m_State = States.loaded;
                if (OnChangeState != null) OnChangeState(m_State);
            }
            m_State = value;
            if (OnChangeState != null) OnChangeState(m_State);
        }
    }
    #endregion

    void Start() {
		if (isInitiated) return;
		isInitiated = true;
        // Subscribed before the first State assignment, so the local handler sees every change
        // that follows.
        OnChangeState += OnChangeStateLocal;
        currentGameMode = GameMode.none;
        State = States.loading;
	    // After three seconds, Unity calls the parameterless overload by name, which passes false.
	    // This lets startup go ahead even if the download never calls back.
	    Invoke("OnDataDownload", 3);
	    StartCoroutine(ResourceManager.DownloadDataFiles(false, OnDataDownload));
	}

    void OnDataDownload() {
        OnDataDownload(false);
    }

    /// <summary>
    /// success is never read, so setup runs the same way whether or not the download worked.
    /// </summary>
    void OnDataDownload(bool success) {
        if (!firstRun) return;
        firstRun = false;
	    Config.Setup();
	    Animations.Setup();
      DG.Tweening.DOTween.Init();
	    // Runs before DataSource.Setup and the rest of setup, so none of them sees the cleared
	    // player prefs.
	    if (m_ClearPlayerPrefs) {
		    PlayerPrefs.DeleteAll();
	    }
	    DataSource.Setup();
	    GuiManager.Setup();
	    // The pool must be set up before the loading window and LoadPool add entries to it.
	    Interfaces.Pool.Setup();
	    Interfaces.Pool.AddObject("gui/LoadingWindow", 1);
	    LoadPool();
		// Placed after DataSource.Setup because it reads config flags. A channel is muted when its
		// flag is not active.
		Interfaces.Sound.MuteChannel("Fx", !DataSource.IsConfigActive("fx"));
		Interfaces.Sound.MuteChannel("Music", !DataSource.IsConfigActive("music"));
        // Coming from loading, this raises loaded and then mainMenu.
        State = States.mainMenu;
    }

	/// <summary>
	/// Registers pooled resources by path. Skins use AddSimpleObject with no count, while the other
	/// entries pass a number to AddObject.
	/// </summary>
	void LoadPool() {
		// skins
		Interfaces.Pool.AddSimpleObject("black-glove");
		Interfaces.Pool.AddSimpleObject("glove-xtreme-fight");
		Interfaces.Pool.AddSimpleObject("headguard");
		Interfaces.Pool.AddSimpleObject("headguard-super");
		Interfaces.Pool.AddSimpleObject("headguard-xtreme");

		// gui
		Interfaces.Pool.AddObject("gui/Pin", 15);
		Interfaces.Pool.AddObject("gui/MainMenu", 1);
		Interfaces.Pool.AddObject("gui/LevelInfo", 1);
        Interfaces.Pool.AddObject("gui/ArenaInfo", 1);
        Interfaces.Pool.AddObject("gui/ArenaComplete", 1);
		Interfaces.Pool.AddObject("gui/InGame", 1);
		Interfaces.Pool.AddObject("gui/GameOver", 1);
		Interfaces.Pool.AddObject("gui/LevelComplete", 1);
		Interfaces.Pool.AddObject("gui/SkipWindow", 1);
		Interfaces.Pool.AddObject("gui/DialogWindow", 1);
		Interfaces.Pool.AddObject("gui/AreaEnter", 1);
		Interfaces.Pool.AddObject("gui/MiniMapPanel", 1);
		Interfaces.Pool.AddObject("gui/Line", 10);

		// items
		Interfaces.Pool.AddObject("items/coin", 1);
		Interfaces.Pool.AddObject("items/red-coin", 10);
		Interfaces.Pool.AddObject("items/head-guard", 1);
		Interfaces.Pool.AddObject("items/head-guard-super", 1);

		// mobiles
		Interfaces.Pool.AddObject("mobiles/aluno_boxe_01", 8);
		Interfaces.Pool.AddObject("mobiles/aluno_boxe_02", 8);
		Interfaces.Pool.AddObject("mobiles/aluno_muay_01", 8);
		Interfaces.Pool.AddObject("mobiles/aluno_muay_02", 8);
		Interfaces.Pool.AddObject("mobiles/aluno-jj_01", 8);
		Interfaces.Pool.AddObject("mobiles/aluno-karate", 8);
		Interfaces.Pool.AddObject("mobiles/bigblack", 8);
		Interfaces.Pool.AddObject("mobiles/brother", 8);
		Interfaces.Pool.AddObject("mobiles/fighter", 8);
		Interfaces.Pool.AddObject("mobiles/hot", 8);
		Interfaces.Pool.AddObject("mobiles/houndwar_01", 8);
		Interfaces.Pool.AddObject("mobiles/houndwar_02", 8);
		Interfaces.Pool.AddObject("mobiles/kelly", 8);
		Interfaces.Pool.AddObject("mobiles/kikai", 8);
		Interfaces.Pool.AddObject("mobiles/mastiff_01", 8);
		Interfaces.Pool.AddObject("mobiles/mastiff_02", 8);
		Interfaces.Pool.AddObject("mobiles/mastiff_03", 8);
		Interfaces.Pool.AddObject("mobiles/mastiff_04", 8);
		Interfaces.Pool.AddObject("mobiles/mastiff_05", 8);
		Interfaces.Pool.AddObject("mobiles/mastiff_06", 8);
		Interfaces.Pool.AddObject("mobiles/mastiff-boss-01", 8);
		Interfaces.Pool.AddObject("mobiles/suaz", 8);
		Interfaces.Pool.AddObject("mobiles/red", 1);

		// particles
		Interfaces.Pool.AddObject("particles/ParticleBlood", 8);
		Interfaces.Pool.AddObject("particles/ParticleHit", 8);
		Interfaces.Pool.AddObject("particles/SparksHit", 8);
		Interfaces.Pool.AddObject("particles/LevelUp", 1);
		Interfaces.Pool.AddObject("particles/SuperHit", 1);
		// objects
		Interfaces.Pool.AddObject("objects/Barrier", 5);
		Interfaces.Pool.AddObject("objects/Gate", 8);
		Interfaces.Pool.AddObject("objects/Trigger", 5);
    }

    /// <summary>
    /// Only levelComplete matters here: it commits DataSource with true. All other states are
    /// ignored.
    /// </summary>
    void OnChangeStateLocal(States state) {
        if (state == States.levelComplete) {
            DataSource.Commit(true);
        }
    }
}
