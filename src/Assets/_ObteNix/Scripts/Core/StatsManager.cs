/*
 * Tracks gameplay counters at two scopes and keeps lifetime totals in the save. runStats counts
 * over a whole run and levelStats over the current level, and most per-event Add methods bump both
 * together. Kill, destroy and explore events are also reported to MissionManager. Elapsed times
 * are not ticked each frame; they are worked out on request as GameManager played time minus the
 * timeInit stamped at the last reset. Methods that touch GlobalStats edit SaveManager's
 * saveData.globalStats and call SaveLocal at once, and several copy whole run counters into the
 * totals, so they belong after a run ends and before ResetAllStats clears it.
 */
using UnityEngine;

/// <summary>
/// Counter bundle used for both the run scope and the level scope. time is a cache that only the
/// elapsed-time getters refresh, from timeInit. enemiesFound and enemiesKilled are raised only
/// through the species methods, and destructibles are counted apart from enemies. levelsWithMedal
/// has no initializer, so it is null until a reset assigns an empty array.
/// </summary>
[System.Serializable]
public class RunStats
{
    public float time;
    public float timeInit;

    public int enemiesFound;
    public int enemiesKilled;

    public int zombiesFound;
    public int zombiesKilled;

    public int retardKnightFound;
    public int retardKnightKilled;

    public int knightFound;
    public int knightKilled;

    public int archerFound;
    public int archerKilled;

    public int spearmanFound;
    public int spearmanKilled;

    public int canonFound;
    public int canonKilled;

    public int destructiblesFound;
    public int destructiblesKilled;

    public int roomsAvailable;
    public int roomsExplored;

    public int performedSlashes;
    public int successfulSlashes;

    public int spellsCasted;

    public int chestsFound;
    public int chestsOpened;

    public int totalMedals;
    public int[] levelsWithMedal;
}

/// <summary>
/// Lifetime totals held in SaveManager's saveData.globalStats and written by StatsManager, which
/// saves after each change. ScoreRecord, MaxLevelReached and MaxCritical only ever rise; the rest
/// are sums, with medals split by category and tier.
/// </summary>
[System.Serializable]
public class GlobalStats
{
    public int ScoreRecord = 0;
    public int MaxLevelReached = 0;

    public float TotalTime = 0;

    public int GoldCollected = 0;
    public int GemsCollected = 0;
    public int QuestsCompleted = 0;
    public int DungeonKeysBought = 0;

    public int LevelsCompleted = 0;
    public int RoomsExplored = 0;
    public int PowersLearned = 0;
    public int EnemiesKilled = 0;
    public int ChestsOpened = 0;
    public int ObjectsBroken = 0;
    public int MaxCritical = 0;
    public int BossTrophies = 0;
    public int LevelMedals = 0;
    public int TimeBronzeMedals = 0;
    public int TimeSilverMedals = 0;
    public int TimeGoldMedals = 0;
    public int EnemiesBronzeMedals = 0;
    public int EnemiesSilverMedals = 0;
    public int EnemiesGoldMedals = 0;
    public int RoomsBronzeMedals = 0;
    public int RoomsSilverMedals = 0;
    public int RoomsGoldMedals = 0;
    public int ChestsBronzeMedals = 0;
    public int ChestsSilverMedals = 0;
    public int ChestsGoldMedals = 0;
    public int DestrucBronzeMedals = 0;
    public int DestrucSilverMedals = 0;
    public int DestrucGoldMedals = 0;
}

/// <summary>
/// Owns the two RunStats scopes. They are serialized so they show in the Inspector, but Awake
/// replaces both with fresh objects.
/// </summary>
public class StatsManager : SemiSingleton<StatsManager>
{
    [SerializeField]
    private RunStats runStats;
    [SerializeField]
    private RunStats levelStats;

    /// <summary>
    /// Cached in Awake, and every GlobalStats method dereferences it, so the SaveManager singleton
    /// must be reachable when this Awake runs.
    /// </summary>
    private SaveManager _saveManager;

    private void Awake()
    {
        // Fresh objects discard any Inspector values, but levelsWithMedal stays null until the
        // reset in Start gives it an empty array.
        runStats = new RunStats();
        levelStats = new RunStats();

        _saveManager = Singleton<SaveManager>.Instance;
    }

    private void Start()
    {
        // Runs after Awake and stamps both timeInit values with GameManager's played time at
        // startup.
        ResetAllStats();
    }

    private void Update()
    {
        // Pressing 0 refreshes runStats.time as a side effect of the getter; the returned value is
        // discarded.
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            GetTimeSinceRunStarted();
        }
    }

    /// <summary>
    /// Clears only the level scope; the run scope keeps counting. Re-stamping timeInit makes
    /// GetTimeSinceLevelStarted measure from this call: played time 250 here and 310 later gives
    /// 60.
    /// </summary>
    public void ResetLevelStats()
    {
        levelStats.time = 0;
        levelStats.timeInit = Singleton<GameManager>.Instance.GetPlayedTime();

        levelStats.enemiesFound = 0;
        levelStats.enemiesKilled = 0;

        levelStats.zombiesFound = 0;
        levelStats.zombiesKilled = 0;

        levelStats.retardKnightFound = 0;
        levelStats.retardKnightKilled = 0;

        levelStats.knightFound = 0;
        levelStats.knightKilled = 0;

        levelStats.archerFound = 0;
        levelStats.archerKilled = 0;

        levelStats.spearmanFound = 0;
        levelStats.spearmanKilled = 0;

        levelStats.canonFound = 0;
        levelStats.canonKilled = 0;

        levelStats.destructiblesFound = 0;
        levelStats.destructiblesKilled = 0;

        levelStats.roomsAvailable = 0;
        levelStats.roomsExplored = 0;

        levelStats.performedSlashes = 0;
        levelStats.successfulSlashes = 0;

        levelStats.spellsCasted = 0;

        levelStats.chestsFound = 0;
        levelStats.chestsOpened = 0;

        levelStats.totalMedals = 0;
        // An empty array rather than null, so code reading its Length keeps working.
        levelStats.levelsWithMedal = new int[0];
    }

    /// <summary>
    /// Clears both scopes, each with its own timeInit stamp. The level half repeats ResetLevelStats
    /// field by field, so a field added to RunStats needs resetting in both places.
    /// </summary>
    public void ResetAllStats()
    {
        runStats.time = 0;
        runStats.timeInit = Singleton<GameManager>.Instance.GetPlayedTime();

        runStats.enemiesFound = 0;
        runStats.enemiesKilled = 0;

        runStats.zombiesFound = 0;
        runStats.zombiesKilled = 0;

        runStats.retardKnightFound = 0;
        runStats.retardKnightKilled = 0;

        runStats.knightFound = 0;
        runStats.knightKilled = 0;

        runStats.archerFound = 0;
        runStats.archerKilled = 0;

        runStats.spearmanFound = 0;
        runStats.spearmanKilled = 0;

        runStats.canonFound = 0;
        runStats.canonKilled = 0;

        runStats.destructiblesFound = 0;
        runStats.destructiblesKilled = 0;

        runStats.roomsAvailable = 0;
        runStats.roomsExplored = 0;

        runStats.performedSlashes = 0;
        runStats.successfulSlashes = 0;

        runStats.spellsCasted = 0;

        runStats.chestsFound = 0;
        runStats.chestsOpened = 0;

        runStats.totalMedals = 0;
        runStats.levelsWithMedal = new int[0];

        levelStats.time = 0;
        levelStats.timeInit = Singleton<GameManager>.Instance.GetPlayedTime();

        levelStats.enemiesFound = 0;
        levelStats.enemiesKilled = 0;

        levelStats.zombiesFound = 0;
        levelStats.zombiesKilled = 0;

        levelStats.retardKnightFound = 0;
        levelStats.retardKnightKilled = 0;

        levelStats.knightFound = 0;
        levelStats.knightKilled = 0;

        levelStats.archerFound = 0;
        levelStats.archerKilled = 0;

        levelStats.spearmanFound = 0;
        levelStats.spearmanKilled = 0;

        levelStats.canonFound = 0;
        levelStats.canonKilled = 0;

        levelStats.destructiblesFound = 0;
        levelStats.destructiblesKilled = 0;

        levelStats.roomsAvailable = 0;
        levelStats.roomsExplored = 0;

        levelStats.performedSlashes = 0;
        levelStats.successfulSlashes = 0;

        levelStats.spellsCasted = 0;

        levelStats.chestsFound = 0;
        levelStats.chestsOpened = 0;

        levelStats.totalMedals = 0;
        levelStats.levelsWithMedal = new int[0];
    }

    public void UpdateScoreRecord(int score)
    {
        // Strictly greater only: an equal score leaves the record alone and skips the save.
        if(score > _saveManager.saveData.globalStats.ScoreRecord)
        {
            _saveManager.saveData.globalStats.ScoreRecord = score;
            _saveManager.SaveLocal();
        }
    }

    public void UpdateMaxLevelReached(int level)
    {
        if(level > _saveManager.saveData.globalStats.MaxLevelReached)
        {
            _saveManager.saveData.globalStats.MaxLevelReached = level;
            _saveManager.SaveLocal();
        }
    }

    /// <summary>
    /// Adds the whole run's elapsed time since runStats.timeInit, not an increment. With timeInit
    /// 100, a call at played time 160 adds 60, and a second call at 170 adds 70 more, so it suits
    /// one call per run.
    /// </summary>
    public void AddTotalTime()
    {
        _saveManager.saveData.globalStats.TotalTime += GetTimeSinceRunStarted();
        _saveManager.SaveLocal();
    }

    public void AddGoldCollected(int gold)
    {
        _saveManager.saveData.globalStats.GoldCollected += gold;
        _saveManager.SaveLocal();
    }

    public void AddGemsCollected(int gems)
    {
        _saveManager.saveData.globalStats.GemsCollected += gems;
        _saveManager.SaveLocal();
    }

    public void AddQuestsCompleted()
    {
        _saveManager.saveData.globalStats.QuestsCompleted++;
        _saveManager.SaveLocal();
    }

    public void UpdateGemsCollected(int gems)
    {
        _saveManager.saveData.globalStats.GemsCollected += gems;
        _saveManager.SaveLocal();
    }

    public void AddDungeonKeysBought()
    {
        _saveManager.saveData.globalStats.DungeonKeysBought++;
        _saveManager.SaveLocal();
    }

    public void AddLevelsCompleted()
    {
        _saveManager.saveData.globalStats.LevelsCompleted++;
        _saveManager.SaveLocal();
    }

    /// <summary>
    /// Adds the run's full roomsExplored count. Calling it twice for the same run counts those
    /// rooms twice, and the enemy, chest and object totals below behave the same way.
    /// </summary>
    public void AddTotalRoomsExplored()
    {
        _saveManager.saveData.globalStats.RoomsExplored += runStats.roomsExplored;
        _saveManager.SaveLocal();
    }

    public void AddTotalPowersLearned(int powers)
    {
        _saveManager.saveData.globalStats.PowersLearned += powers;
        _saveManager.SaveLocal();
    }

    public void AddTotalEnemiesKilled()
    {
        _saveManager.saveData.globalStats.EnemiesKilled += runStats.enemiesKilled;
        _saveManager.SaveLocal();
    }

    public void AddTotalChestsOpened()
    {
        _saveManager.saveData.globalStats.ChestsOpened += runStats.chestsOpened;
        _saveManager.SaveLocal();
    }

    /// <summary>
    /// The lifetime broken-object count is fed from the run's destructiblesKilled.
    /// </summary>
    public void AddTotalObjectsBroken()
    {
        _saveManager.saveData.globalStats.ObjectsBroken += runStats.destructiblesKilled;
        _saveManager.SaveLocal();
    }

    public void UpdateMaxCritical(int critical)
    {
        // Keeps the highest critical value seen; lower or equal values neither change it nor save.
        if (critical > _saveManager.saveData.globalStats.MaxCritical)
        {
            _saveManager.saveData.globalStats.MaxCritical = critical;
            _saveManager.SaveLocal();
        }
    }

    public void AddBossTrophies()
    {
        _saveManager.saveData.globalStats.BossTrophies++;
        _saveManager.SaveLocal();
    }

    public void AddLevelMedals()
    {
        _saveManager.saveData.globalStats.LevelMedals++;
        _saveManager.SaveLocal();
    }

    /// <summary>
    /// Adds one medal of the given tier to the time category. A value other than Bronze, Silver or
    /// Gold bumps nothing but still saves. The four medal methods below follow the same pattern for
    /// enemies, rooms, chests and destructibles.
    /// </summary>
    public void AddTimeMedal(MedalType medal)
    {
        switch (medal)
        {
            case MedalType.Bronze:
                _saveManager.saveData.globalStats.TimeBronzeMedals++;
            break;

            case MedalType.Silver:
                _saveManager.saveData.globalStats.TimeSilverMedals++;
            break;
            
            case MedalType.Gold:
                _saveManager.saveData.globalStats.TimeGoldMedals++;
            break;
        }
        _saveManager.SaveLocal();
    }

    public void AddEnemiesMedal(MedalType medal)
    {
        switch (medal)
        {
            case MedalType.Bronze:
                _saveManager.saveData.globalStats.EnemiesBronzeMedals++;
            break;

            case MedalType.Silver:
                _saveManager.saveData.globalStats.EnemiesSilverMedals++;
            break;
            
            case MedalType.Gold:
                _saveManager.saveData.globalStats.EnemiesGoldMedals++;
            break;
        }
        _saveManager.SaveLocal();
    }

    public void AddRoomsMedal(MedalType medal)
    {
        switch (medal)
        {
            case MedalType.Bronze:
                _saveManager.saveData.globalStats.RoomsBronzeMedals++;
            break;

            case MedalType.Silver:
                _saveManager.saveData.globalStats.RoomsSilverMedals++;
            break;
            
            case MedalType.Gold:
                _saveManager.saveData.globalStats.RoomsGoldMedals++;
            break;
        }
        _saveManager.SaveLocal();
    }

    public void AddChestsMedal(MedalType medal)
    {
        switch (medal)
        {
            case MedalType.Bronze:
                _saveManager.saveData.globalStats.ChestsBronzeMedals++;
            break;

            case MedalType.Silver:
                _saveManager.saveData.globalStats.ChestsSilverMedals++;
            break;
            
            case MedalType.Gold:
                _saveManager.saveData.globalStats.ChestsGoldMedals++;
            break;
        }
        _saveManager.SaveLocal();
    }

    public void AddDestrucMedal(MedalType medal)
    {
        switch (medal)
        {
            case MedalType.Bronze:
                _saveManager.saveData.globalStats.DestrucBronzeMedals++;
            break;

            case MedalType.Silver:
                _saveManager.saveData.globalStats.DestrucSilverMedals++;
            break;
            
            case MedalType.Gold:
                _saveManager.saveData.globalStats.DestrucGoldMedals++;
            break;
        }
        _saveManager.SaveLocal();
    }

    /// <summary>
    /// Private and called only by the species Found methods, so enemiesFound stays the sum of the
    /// species found counts.
    /// </summary>
    void AddEnemyFound()
    {
        runStats.enemiesFound++;
        levelStats.enemiesFound++;
    }

    void AddEnemyKilled()
    {
        runStats.enemiesKilled++;
        levelStats.enemiesKilled++;
        // Reports a generic kill with MissionInfo.None. Each species method has already reported
        // its own MissionInfo, so one kill reaches MissionManager twice: once specific and once
        // generic.
        Singleton<MissionManager>.Instance.AddToMission(MissionType.Kill, MissionInfo.None, 1);
    }

    /// <summary>
    /// Bumps the species counter in both scopes, then the shared enemy counter; every species Found
    /// method below has this shape.
    /// </summary>
    public void AddZombieFound()
    {
        runStats.zombiesFound++;
        levelStats.zombiesFound++;

        AddEnemyFound();
    }

    /// <summary>
    /// Species kill: species counters, species-specific Kill progress, then AddEnemyKilled for the
    /// totals and the generic Kill progress. The other species Killed methods match this.
    /// </summary>
    public void AddZombieKilled()
    {
        runStats.zombiesKilled++;
        levelStats.zombiesKilled++;
        Singleton<MissionManager>.Instance.AddToMission(MissionType.Kill, MissionInfo.Zombie, 1);

        AddEnemyKilled();
    }

    public void AddRetardKnightFound()
    {
        runStats.retardKnightFound++;
        levelStats.retardKnightFound++;

        AddEnemyFound();
    }

    public void AddRetardKnightKilled()
    {
        runStats.retardKnightKilled++;
        levelStats.retardKnightKilled++;
        Singleton<MissionManager>.Instance.AddToMission(MissionType.Kill, MissionInfo.RetardKnight, 1);

        AddEnemyKilled();
    }

    public void AddKnightFound()
    {
        runStats.knightFound++;
        levelStats.knightFound++;

        AddEnemyFound();
    }

    public void AddKnightKilled()
    {
        runStats.knightKilled++;
        levelStats.knightKilled++;
        Singleton<MissionManager>.Instance.AddToMission(MissionType.Kill, MissionInfo.Knight, 1);

        AddEnemyKilled();
    }

    public void AddArcherFound()
    {
        runStats.archerFound++;
        levelStats.archerFound++;

        AddEnemyFound();
    }

    public void AddArcherKilled()
    {
        runStats.archerKilled++;
        levelStats.archerKilled++;
        Singleton<MissionManager>.Instance.AddToMission(MissionType.Kill, MissionInfo.Archer, 1);

        AddEnemyKilled();
    }

    public void AddSpearmanFound()
    {
        runStats.spearmanFound++;
        levelStats.spearmanFound++;

        AddEnemyFound();
    }

    public void AddSpearmanKilled()
    {
        runStats.spearmanKilled++;
        levelStats.spearmanKilled++;
        Singleton<MissionManager>.Instance.AddToMission(MissionType.Kill, MissionInfo.Spearman, 1);

        AddEnemyKilled();
    }

    public void AddCanonFound()
    {
        runStats.canonFound++;
        levelStats.canonFound++;

        AddEnemyFound();
    }

    public void AddCanonKilled()
    {
        runStats.canonKilled++;
        levelStats.canonKilled++;
        Singleton<MissionManager>.Instance.AddToMission(MissionType.Kill, MissionInfo.Canon, 1);

        AddEnemyKilled();
    }

    /// <summary>
    /// Found destructibles arrive in bulk: a call with 4 adds 4 to both scopes. Kills arrive one at
    /// a time, and neither touches the enemy totals.
    /// </summary>
    public void AddDestructibleFound(int value)
    {
        runStats.destructiblesFound += value;
        levelStats.destructiblesFound += value;
    }

    public void AddDestructibleKilled()
    {
        runStats.destructiblesKilled++;
        levelStats.destructiblesKilled++;
        // The only source of Destroy mission progress in this class.
        Singleton<MissionManager>.Instance.AddToMission(MissionType.Destroy, MissionInfo.None, 1);
    }

    /// <summary>
    /// Available rooms arrive in bulk, so roomsExplored can be compared against this total.
    /// </summary>
    public void AddRoomsAvailable(int value)
    {
        runStats.roomsAvailable += value;
        levelStats.roomsAvailable += value;
    }

    public void AddRoomExplored()
    {
        runStats.roomsExplored++;
        levelStats.roomsExplored++;
        // Each explored room advances Explore missions by 1.
        Singleton<MissionManager>.Instance.AddToMission(MissionType.Explore, MissionInfo.None, 1);
    }

    /// <summary>
    /// The slash, spell and chest counters below only update the two scopes; they touch neither
    /// missions nor the save.
    /// </summary>
    public void AddPerformSlash()
    {
        runStats.performedSlashes++;
        levelStats.performedSlashes++;
    }

    public void AddSuccessfulSlash()
    {
        runStats.successfulSlashes++;
        levelStats.successfulSlashes++;
    }

    public void AddSpellCast()
    {
        runStats.spellsCasted++;
        levelStats.spellsCasted++;
    }

    public void AddChestsFound()
    {
        runStats.chestsFound++;
        levelStats.chestsFound++;
    }

    public void AddChestsOpened()
    {
        runStats.chestsOpened++;
        levelStats.chestsOpened++;
    }

    /// <summary>
    /// Run scope only; levelStats medals are not touched. The array grows by one, copying the old
    /// entries and appending level: [3,5] with level 7 becomes [3,5,7], and a repeated level is
    /// appended again. AddLevelMedals then bumps the lifetime count and saves.
    /// </summary>
    public void AddLevelMedal(int level)
    {
        runStats.totalMedals++;

        // Reading Length throws a NullReferenceException if levelsWithMedal is still null, which
        // is the case between Awake and the reset in Start.
        int[] newArray = new int[runStats.levelsWithMedal.Length + 1];

        for(int i = 0; i < newArray.Length; i++)
        {
            if(i < runStats.levelsWithMedal.Length)
            {
                newArray[i] = runStats.levelsWithMedal[i];
            }
            else
            {
                newArray[i] = level;
            }
        }

        runStats.levelsWithMedal = newArray;

        AddLevelMedals();
    }

    /// <summary>
    /// Returns the live object, not a copy, so a caller's edits change the counters here.
    /// GetLevelStats does the same.
    /// </summary>
    public RunStats GetRunStats()
    {
        return runStats;
    }

    public RunStats GetLevelStats()
    {
        return levelStats;
    }

    /// <summary>
    /// Getters from here through GetLevelsWithMedals read the run scope; the GetLevel getters
    /// further down read the level scope.
    /// </summary>
    public int GetEnemiesKilled()
    {
        return runStats.enemiesKilled;
    }

    public int GetEnemiesFound()
    {
        return runStats.enemiesFound;
    }

    public int GetZombiesKilled()
    {
        return runStats.zombiesKilled;
    }

    public int GetZombiesFound()
    {
        return runStats.zombiesFound;
    }

    public int GetRetardKnightFound()
    {
        return runStats.retardKnightFound;
    }

    public int GetRetardKnightKilled()
    {
        return runStats.retardKnightKilled;
    }

    public int GetKnightFound()
    {
        return runStats.knightFound;
    }

    public int GetKnightKilled()
    {
        return runStats.knightKilled;
    }

    public int GetArcherFound()
    {
        return runStats.archerFound;
    }

    public int GetArcherKilled()
    {
        return runStats.archerKilled;
    }

    public int GetSpearmanFound()
    {
        return runStats.spearmanFound;
    }

    public int GetSpearmanKilled()
    {
        return runStats.spearmanKilled;
    }

    public int GetCanonFound()
    {
        return runStats.canonFound;
    }

    public int GetCanonKilled()
    {
        return runStats.canonKilled;
    }

    public int GetRoomsAvailable()
    {
        return runStats.roomsAvailable;
    }

    public int GetRoomsExplored()
    {
        return runStats.roomsExplored;
    }

    public int GetPerformedSlashes()
    {
        return runStats.performedSlashes;
    }

    public int GetSuccessfulSlashes()
    {
        return runStats.successfulSlashes;
    }

    public int GetSpellsCasted()
    {
        return runStats.spellsCasted;
    }

    public float GetTimeSinceRunStarted()
    {
        // Recomputes and stores runStats.time before returning it; between calls the stored value
        // is left as it was.
        runStats.time = Singleton<GameManager>.Instance.GetPlayedTime() - runStats.timeInit;
        return runStats.time;
    }

    public int GetDestructibleFound()
    {
        return runStats.destructiblesFound;
    }

    public int GetDestructibleKilled()
    {
        return runStats.destructiblesKilled;
    }

    public int GetChestsFound()
    {
        return runStats.chestsFound;
    }

    public int GetChestsOpened()
    {
        return runStats.chestsOpened;
    }

    public int GetMedals()
    {
        return runStats.totalMedals;
    }

    public int[] GetLevelsWithMedals()
    {
        // Returns the array itself. AddLevelMedal swaps in a new array instead of growing this
        // one, so an array a caller already holds does not see later medals.
        return runStats.levelsWithMedal;
    }
    
    public int GetLevelEnemiesKilled()
    {
        return levelStats.enemiesKilled;
    }

    public int GetLevelEnemiesFound()
    {
        return levelStats.enemiesFound;
    }

    public int GetLevelZombiesKilled()
    {
        return levelStats.zombiesKilled;
    }

    public int GetLevelZombiesFound()
    {
        return levelStats.zombiesFound;
    }

    public int GetLevelRetardKnightFound()
    {
        return levelStats.retardKnightFound;
    }

    public int GetLevelRetardKnightKilled()
    {
        return levelStats.retardKnightKilled;
    }

    public int GetLevelKnightFound()
    {
        return levelStats.knightFound;
    }

    public int GetLevelKnightKilled()
    {
        return levelStats.knightKilled;
    }

    public int GetLevelArcherFound()
    {
        return levelStats.archerFound;
    }

    public int GetLevelArcherKilled()
    {
        return levelStats.archerKilled;
    }

    public int GetLevelSpearmanFound()
    {
        return levelStats.spearmanFound;
    }

    public int GetLevelSpearmanKilled()
    {
        return levelStats.spearmanKilled;
    }

    public int GetLevelCanonFound()
    {
        return levelStats.canonFound;
    }

    public int GetLevelCanonKilled()
    {
        return levelStats.canonKilled;
    }

    public int GetLevelRoomsAvailable()
    {
        return levelStats.roomsAvailable;
    }

    public int GetLevelRoomsExplored()
    {
        return levelStats.roomsExplored;
    }

    public int GetLevelPerformedSlashes()
    {
        return levelStats.performedSlashes;
    }

    public int GetLevelSuccessfulSlashes()
    {
        return levelStats.successfulSlashes;
    }

    public int GetLevelSpellsCasted()
    {
        return levelStats.spellsCasted;
    }

    public float GetTimeSinceLevelStarted()
    {
        // Same derivation for the level scope, measured from the timeInit stamped by the last
        // level reset.
        levelStats.time = Singleton<GameManager>.Instance.GetPlayedTime() - levelStats.timeInit;
        return levelStats.time;
    }

    public int GetLevelDestructibleFound()
    {
        return levelStats.destructiblesFound;
    }

    public int GetLevelDestructibleKilled()
    {
        return levelStats.destructiblesKilled;
    }

    public int GetLevelChestsFound()
    {
        return levelStats.chestsFound;
    }

    public int GetLevelChestsOpened()
    {
        return levelStats.chestsOpened;
    }

    /// <summary>
    /// Merges another RunStats into the run scope. Counters and time are summed, but timeInit and
    /// levelsWithMedal are replaced, and levelStats is untouched. For example, 2 enemiesKilled plus
    /// an incoming 5 gives 7. The summed time lasts only until GetTimeSinceRunStarted rewrites it
    /// from the new timeInit.
    /// </summary>
    public void SetAllStats(RunStats newStats)
    {
        runStats.time += newStats.time;
        runStats.timeInit = newStats.timeInit;

        runStats.enemiesFound += newStats.enemiesFound;
        runStats.enemiesKilled += newStats.enemiesKilled;

        runStats.zombiesFound += newStats.zombiesFound;
        runStats.zombiesKilled += newStats.zombiesKilled;

        runStats.retardKnightFound += newStats.retardKnightFound;
        runStats.retardKnightKilled += newStats.retardKnightKilled;

        runStats.knightFound += newStats.knightFound;
        runStats.knightKilled += newStats.knightKilled;

        runStats.archerFound += newStats.archerFound;
        runStats.archerKilled += newStats.archerKilled;

        runStats.spearmanFound += newStats.spearmanFound;
        runStats.spearmanKilled += newStats.spearmanKilled;

        runStats.canonFound += newStats.canonFound;
        runStats.canonKilled += newStats.canonKilled;

        runStats.destructiblesFound += newStats.destructiblesFound;
        runStats.destructiblesKilled += newStats.destructiblesKilled;

        runStats.roomsAvailable += newStats.roomsAvailable;
        runStats.roomsExplored += newStats.roomsExplored;

        runStats.performedSlashes += newStats.performedSlashes;
        runStats.successfulSlashes += newStats.successfulSlashes;

        runStats.spellsCasted += newStats.spellsCasted;

        runStats.chestsFound += newStats.chestsFound;
        runStats.chestsOpened += newStats.chestsOpened;

        runStats.totalMedals += newStats.totalMedals;
        // The incoming array is taken by reference, not copied, while totalMedals above is added
        // to the current count.
        runStats.levelsWithMedal = newStats.levelsWithMedal;
    }
}
