// Codigo gerado em tempo de execução, não altere.

public delegate void JumpDelegate();

/// <summary>
/// none comes first, so a States field defaults to it.
/// </summary>
public enum States {
    none,
    loading,
    loaded,
    mainMenu,
    playng,
    pause,
    cutscene,
    levelComplete,
    dead,
}

public enum Scenes {
    menu,
    main,
}

public enum GameMode {
    none,
    history,
    arena,
}
