/// <summary>
/// Game phases, from menu to level completed, and a parameterless void callback type.
/// </summary>
public enum State
{
    Menu,
    LoadingMap,
    EnterDungeon,
    Game,
    EndGame,
    LevelCompleted
}

public delegate void ListenerFunction();
