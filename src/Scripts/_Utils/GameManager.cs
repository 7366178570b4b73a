/*
 * Tracks the game's phase as a State value and keeps one listener list per phase change: loading a
 * map, entering the dungeon, starting play, ending the game and completing a level. Each Invoke
 * method does nothing unless the current state is one it accepts. Otherwise it runs its listeners
 * in order and only then records the new state, so listeners still see the previous state. Play
 * time is read from and written to the save data through SaveManager listeners. It grows by the
 * time from entering Game to each end or completion.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    [Header("Programmer variables")]
    public GameObject warningPanelAlpha;
    private bool _warningAlphaHasShown;
    [SerializeField] private State _state;
    
    private float playTime;

    [SerializeField] private List<ListenerFunction> _onEnterDungeonList;
    private List<ListenerFunction> _onLoadingMapList;
    private List<ListenerFunction> _onGameList;
    private List<ListenerFunction> _onEndGameList;
    private List<ListenerFunction> _onLevelCompletedList;
    private float _initTime;
    private float _endTime;
    
    [Header("Game designer variables")]
    public int coinsForGem = 100;
    
    void Awake()
    {
        base.Awake();
        Application.targetFrameRate = 60;

        _onEnterDungeonList = new List<ListenerFunction>();
        _onLoadingMapList = new List<ListenerFunction>();
        _onGameList = new List<ListenerFunction>();
        _onEndGameList = new List<ListenerFunction>();
        _onLevelCompletedList = new List<ListenerFunction>();
        
        // The listeners are registered before LoadLocal is called, so they are in place for this
        // first load.
        SaveManager.Instance.AddOnLoadListener(OnLoad);
        SaveManager.Instance.AddOnSaveListener(OnSave);
        SaveManager.Instance.LoadLocal();

        // A Spanish system language gets Spanish text; every other language falls back to English.
        var currentLanguage = Application.systemLanguage.ToString();
        if (currentLanguage.Equals("Spanish"))
        {
            LocalizationManager.Instance.LoadLocalizedText(currentLanguage);
        }
        else
        {
            LocalizationManager.Instance.LoadLocalizedText("English");
        }
        
    }

    private void OnLoad()
    {
        var data = SaveManager.Instance.saveData;
        playTime = data.PlayTime;
    }

    private void OnSave()
    {
        var data = SaveManager.Instance.saveData;
        // Besides play time, each save records whether this is the release version.
        data.ReleaseVersion = SaveManager.Instance.GetIsReleaseVersion();
        data.PlayTime = playTime;
    }
    
    public void AddOnLoadingMapFunction(ListenerFunction function)
    {
        _onLoadingMapList.Add(function);
    }
    
    public void RemoveOnLoadingMapFunction(ListenerFunction function)
    {
        _onLoadingMapList.Remove(function);
    }

    public void InvokeOnLoadingMap()
    {
        // Allowed only from Menu, LevelCompleted or Game. From any other state the call is ignored
        // and no listener runs.
        if (_state != State.Menu && _state != State.LevelCompleted && _state != State.Game)
            return;
        
        for (int i = 0; i < _onLoadingMapList.Count; ++i)
        {
            _onLoadingMapList[i].Invoke();
        }
        _state = State.LoadingMap;
    }
    
    public void AddOnEnterDungeonFunction(ListenerFunction function)
    {
        _onEnterDungeonList.Add(function);
    }
    
    public void RemoveOnEnterDungeonFunction(ListenerFunction function)
    {
        _onEnterDungeonList.Remove(function);
    }

    public void InvokeOnEnterDungeon()
    {
        // Valid only straight after a map load; LoadingMap reaches this call at the end of its
        // closing fade.
        if (_state != State.LoadingMap)
            return;
        
        for (int i = 0; i < _onEnterDungeonList.Count; ++i)
        {
            _onEnterDungeonList[i].Invoke();
        }
        _state = State.EnterDungeon;
    }
    
    public void AddOnGameFunction(ListenerFunction function)
    {
        _onGameList.Add(function);
    }
    
    public void RemoveOnGameFunction(ListenerFunction function)
    {
        _onGameList.Remove(function);
    }

    public void InvokeOnGame()
    {
        if (_state != State.LoadingMap && _state != State.EnterDungeon && _state != State.EndGame && _state != State.LevelCompleted)
            return;
        
        for (int i = 0; i < _onGameList.Count; ++i)
        {
            _onGameList[i].Invoke();
        }
        _state = State.Game;

        // Marks where timing starts, so time spent before play began is never added to playTime.
        _initTime = Time.timeSinceLevelLoad;
    }
    
    public void AddOnEndGameFunction(ListenerFunction function)
    {
        _onEndGameList.Add(function);
    }
    
    public void RemoveOnEndGameFunction(ListenerFunction function)
    {
        _onEndGameList.Remove(function);
    }

    public void InvokeOnEndGame()
    {
        // Repeated end-game calls are accepted, and each one adds only the time since the previous
        // call.
        if (_state != State.Game && _state != State.EndGame)
            return;

        AddTimePlayed();
        
        for (int i = 0; i < _onEndGameList.Count; ++i)
        {
            _onEndGameList[i].Invoke();
        }
        _state = State.EndGame;
    }
    
    public void AddOnLevelCompletedFunction(ListenerFunction function)
    {
        _onLevelCompletedList.Add(function);
    }
    
    public void RemoveOnLevelCompletedFunction(ListenerFunction function)
    {
        _onLevelCompletedList.Remove(function);
    }

    public void InvokeOnLevelCompleted()
    {
        // As with end game, completing a level again from LevelCompleted is allowed and adds only
        // the newly elapsed time.
        if (_state != State.Game && _state != State.LevelCompleted)
            return;

        AddTimePlayed();
        
        for (int i = 0; i < _onLevelCompletedList.Count; ++i)
        {
            _onLevelCompletedList[i].Invoke();
        }
        _state = State.LevelCompleted;
    }

    /// <summary>
    /// Adds the time since _initTime, then moves _initTime forward so no span is counted twice. For
    /// example, play starting at 10 s and ending at 70 s adds 60; a second call at 75 s adds 5.
    /// </summary>
    private void AddTimePlayed()
    {
        _endTime = Time.timeSinceLevelLoad;
        playTime += (_endTime - _initTime);
        _initTime = _endTime;
    }

    public void ShowWaringAlpha(Transform parent)
    {
        // The warning panel is created at most once during this manager's lifetime.
        if (!_warningAlphaHasShown)
        {
            _warningAlphaHasShown = true;
            Instantiate(warningPanelAlpha, parent);
        }
    }
    
    public State GetState()
    {
        return _state;
    }

    /// <summary>
    /// Sets the state directly, bypassing both the transition checks and the listeners.
    /// </summary>
    public void SetState(State newState)
    {
        _state = newState;
    }

    public float GetPlayedTime()
    {
        return playTime;
    }
}
