/*
 * Tracks a dungeon run's place as a stage and level number and moves the run through its levels,
 * its stages and a final boss level. Start subscribes InitRun and EndRun to GameManager, charges
 * the entry cost or restores position from a saved run, then loads the map; before the tutorial is
 * played it starts the game directly. InitRun moves saved run values into the player, inventory
 * and stats. LevelCompleted advances the counters and hands off to LevelBossCompleted, which pays
 * the boss rewards. OnDestroy removes both subscriptions.
 */
using UnityEngine;

public class GamePlayManager : SemiSingleton<GamePlayManager>
{
    #region Variables

    private bool _hasUsedRevive;
    private bool _needToChangeSprites;
    /// <summary>
    /// Becomes true when the final stage passes its last regular level, and is restored in Start
    /// from a saved level number.
    /// </summary>
    private bool _isBoosLvl;

    /// <summary>
    /// When true, Start skips InvokeOnLoadingMap.
    /// </summary>
    public bool testing;

    #region Easy

    [SerializeField] private int _numStage = 1;
    [SerializeField] private int _numLvl = 1;
    /// <summary>
    /// With 3 levels per stage and 3 stages, a run has 9 regular levels, then a boss level numbered
    /// 4 on stage 3.
    /// </summary>
    private int _maxLvlPerStage = 3;
    private int _maxStagesForBoss = 3;

    #endregion

    private SaveManager _saveManager;
    private PlayerManager _player;

    public string actualRoom = string.Empty;

    public int goldForKillBoss = 10000;
    public int gemsForKillBoss = 80;

    #endregion

    #region Default functions

    private void Start()
    {
        Singleton<GameManager>.Instance.AddOnGameFunction(InitRun);
        Singleton<GameManager>.Instance.AddOnEndGameFunction(EndRun);

        _saveManager = Singleton<SaveManager>.Instance;
        _player = SemiSingleton<PlayerManager>.Instance;

        if (_saveManager.saveData.HasPlayTutorial)
        {
            // The entry cost is charged only on a fresh run at stage 1, level 1.
            if (_numStage == 1 && _numLvl == 1 && !_saveManager.saveData.isRunSaved)
            {
                // Charges a fraction of gold, rounded up: 1000 gold at an entryCost of 0.15 gives
                // ceil(150) = 150, leaving 850.
                _saveManager.saveData.Gold -=
                    Mathf.CeilToInt(_saveManager.saveData.Gold * SemiSingleton<PlayerManager>.Instance.statsTemp.entryCost);
                // Clamps gold at zero when the charge exceeds the balance.
                if (_saveManager.saveData.Gold < 0)
                {
                    _saveManager.saveData.Gold = 0;
                }

                SemiSingleton<StatsManager>.Instance.AddDungeonKeysBought();
                _saveManager.SaveLocal();
                Singleton<EventManager>.Instance.OnStatsChanged();
            }

            if (_saveManager.saveData.isRunSaved)
            {
                _numLvl = _saveManager.saveData.runData.Level;
                _numStage = _saveManager.saveData.runData.Stage;
                // A level above _maxLvlPerStage is the boss level, as LevelCompleted numbers it.
                _isBoosLvl = _numLvl > _maxLvlPerStage;
                // Any stage after the first uses the changed sprites, matching what LevelCompleted
                // sets on a stage change.
                _needToChangeSprites = _numStage > 1;
            }

            if (!testing)
            {
                Singleton<GameManager>.Instance.InvokeOnLoadingMap();
            }
        }
        else
        {
            Singleton<GameManager>.Instance.InvokeOnGame();
        }

        _hasUsedRevive = false;
    }

    private void InitRun()
    {
        if (_saveManager.saveData.HasPlayTutorial)
        {
            // && binds tighter than ||, so this reads as (stage 1 and level 1) or a saved run
            // exists.
            if (_numStage == 1 && _numLvl == 1 || _saveManager.saveData.isRunSaved)
            {
                if (_saveManager.saveData.isRunSaved)
                {
                    _player.SetGold(_saveManager.saveData.runData.Gold);
                    _player.SetLife(_saveManager.saveData.runData.Life);
                    _player.SetMana(_saveManager.saveData.runData.Mana);

                    _player.GetComponent<InventoryManager>().SetAllPowers(_saveManager.saveData.runData.Powers);

                    SemiSingleton<StatsManager>.Instance.SetAllStats(_saveManager.saveData.runData.Stats);
                    SemiSingleton<InGameUI>.Instance.UpdateStats();
                    SemiSingleton<InGameUI>.Instance.UpdateGoldText();
                    // The run save is deleted once its values are applied to the player and stats.
                    SemiSingleton<RunSaveManager>.Instance.DeleteRunSave();
                }
                else
                {
                    // You need to force the update of the stats
                    Singleton<EventManager>.Instance.OnStatsChanged();
                }
            }

            // Counts rooms across stages: stage 2, level 3 gives 3 + 3 × 1 = 6; the boss level
            // gives 4 + 3 × 2 = 10.
            int roomNumber = _numLvl + _maxLvlPerStage * (_numStage - 1);

            SemiSingleton<StatsManager>.Instance.UpdateMaxLevelReached(roomNumber);
        }
    }

    private void EndRun()
    {
        SemiSingleton<RunSaveManager>.Instance.DeleteRunSave();
    }

    public void SaveRun()
    {
        SemiSingleton<StatsManager>.Instance.UpdateScoreRecord(SemiSingleton<ScoreManager>.Instance.CalculateFinalScore());

        // Adds the run's gold to the saved gold after the score record is updated.
        _saveManager.saveData.Gold += SemiSingleton<PlayerManager>.Instance.GetNGold();
        _saveManager.SaveLocal();
    }

    private void OnDestroy()
    {
        Singleton<GameManager>.Instance.RemoveOnGameFunction(InitRun);
        Singleton<GameManager>.Instance.RemoveOnEndGameFunction(EndRun);
    }

    #endregion

    public void LevelCompleted()
    {
        SemiSingleton<ObjectPoolManager>.Instance.DeactivateObjects();
        // The player is moved to a fixed position and deactivated before the next level is
        // invoked.
        SemiSingleton<PlayerManager>.Instance.transform.position = new Vector3(118, 176, 0);
        SemiSingleton<PlayerManager>.Instance.gameObject.SetActive(false);

        // At stage 3, level 3, the first two checks fail and the boss flag is false, so the level
        // becomes 4. On the boss level, the flag is true and LevelBossCompleted runs.
        if (_numLvl < _maxLvlPerStage)
        {
            _numLvl++;

            SemiSingleton<StatsManager>.Instance.AddLevelsCompleted();
            Singleton<GameManager>.Instance.InvokeOnLevelCompleted();
        }
        else if (_numStage < _maxStagesForBoss)
        {
            _numStage++;
            _numLvl = 1;

            _needToChangeSprites = true;

            SemiSingleton<StatsManager>.Instance.AddLevelsCompleted();
            Singleton<GameManager>.Instance.InvokeOnLevelCompleted();
        }
        else if (!_isBoosLvl)
        {
            _isBoosLvl = true;
            _numLvl++;

            SemiSingleton<StatsManager>.Instance.AddLevelsCompleted();
            Singleton<GameManager>.Instance.InvokeOnLevelCompleted();
        }
        else
        {
            LevelBossCompleted();
        }
        // Saves on every branch; the boss branch has already saved inside LevelBossCompleted.
        _saveManager.SaveLocal();
    }

    public void LevelBossCompleted()
    {
        Singleton<GameManager>.Instance.SetState(State.LevelCompleted);

        // Adds the run's gold plus the fixed boss gold and gems to the save, and counts one more
        // completed game.
        _saveManager.saveData.Gold += SemiSingleton<PlayerManager>.Instance.GetNGold();
        _saveManager.saveData.Gold += goldForKillBoss;
        _saveManager.saveData.Gems += gemsForKillBoss;
        _saveManager.saveData.NumNewGames++;

        SemiSingleton<StatsManager>.Instance.AddBossTrophies();

        SemiSingleton<InGameUI>.Instance.OpenVictory();
        _saveManager.SaveLocal();
    }

    #region Getters & Setters

    public void SetHasUsedRevive(bool value) { _hasUsedRevive = value; }
    public bool GetHasUsedRevive() { return _hasUsedRevive; }

    public bool GetNeedToChangeSprites() { return _needToChangeSprites; }
    public void SetNeedToChangeSprites(bool value) { _needToChangeSprites = value; }

    public int GetStage() { return _numStage; }
    public void SetStage(int newStage) { _numStage = newStage; }

    public int GetLvl() { return _numLvl; }
    public void SetLvl(int newLvl) { _numLvl = newLvl; }

    /// <summary>
    /// There is no setter, so only Start and LevelCompleted change this flag.
    /// </summary>
    public bool GetIsBossLvl() { return _isBoosLvl; }

    #endregion
}
