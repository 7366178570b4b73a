/*
 * Keeps one SaveData instance and persists it as JSON in PlayerPrefs, and optionally in a Google
 * Play saved game. Before each save, the OnSave listeners copy live game state into saveData; then
 * the version is stamped and a SHA-256 hash of the JSON is stored inside it. After each load,
 * saveData is replaced and the OnLoad listeners run. For the cloud path, LoadCloud and SaveCloud
 * set isSaving and open the slot. The shared SavedGameOpened callback then either commits the data
 * or reads it, and SavedGameLoaded keeps whichever copy, cloud or local, has more play time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

/// <summary>
/// Serializable record that JsonUtility writes and reads; its public fields are exactly what gets
/// persisted.
/// </summary>
[System.Serializable]
public class SaveData
{
    public string VersionString = "1";

    public float PlayTime;

    public bool ReleaseVersion;

    public bool HasPlayTutorial;

    public bool TutorialCamp;
    public bool TutorialInGame;
    public bool TutorialSecondSpell;
    public bool TutorialSelectPower;

    public int NumNewGames = 0;

    /// <summary>
    /// The constructor runs after field initializers and sets Gold to 0, so a new SaveData starts
    /// with 0 gold.
    /// </summary>
    public int Gold = 1000000000;
    public int Gems = 0;

    public string HeroName = string.Empty;

    public string missionsDay = string.Empty;

    public bool isRunSaved = false;

    public RunData runData;

    public GlobalStats globalStats;

    public bool isSir = true;

    public PlayerStats statsPermanents;

    /// <summary>
    /// Entry i describes the stat whose StatType value is i, because the constructor casts the
    /// index to StatType.
    /// </summary>
    public StatData[] statsData = new StatData[16];

    public MissionSaveData[] missionData = new MissionSaveData[3];

    public int controlsSelectedID = 1;

    public bool MusicOn;
    public bool SoundOn;

    /// <summary>
    /// Holds a lowercase hex SHA-256 of this object's JSON, computed while this field is empty.
    /// </summary>
    public string hashOfContents = string.Empty;

    public bool TreasurerItemBought = false;
    public bool VisionaryItemBought = false;
    public bool BookOfLegendsItemBought = false;

    /// <summary>
    /// These defaults also fill any field missing from loaded JSON, because loading overwrites a
    /// freshly constructed instance.
    /// </summary>
    public SaveData()
    {
        VersionString = "1";
        PlayTime = 0;
        ReleaseVersion = false;
        HasPlayTutorial = false;
        NumNewGames = 0;

        Gold = 0;
        Gems = 0;

        HeroName = string.Empty;
        missionsDay = "01011970";

        isRunSaved = false;
        // The run starts with an empty Powers array and fresh stats rather than null references.
        runData = new RunData();
        runData.Powers = new Power[0];

        runData.Stats = new RunStats();

        globalStats = new GlobalStats();

        isSir = true;

        controlsSelectedID = 0;

        MusicOn = true;
        SoundOn = true;

        hashOfContents = string.Empty;

        // Stats permanentes
        statsPermanents = new PlayerStats();

        statsData = new StatData[16];
        // Each slot gets a StatData tagged with its type; the switch sets the starting cost,
        // unlocks some stats from the start, and gives Life level 1.
        for (int i = 0; i < statsData.Length; i++)
        {
            statsData[i] = new StatData();
            statsData[i].statType = (StatType)i;

            switch (statsData[i].statType)
            {
                case (StatType.AttackDamage):
                    statsData[i].unlocked = true;
                    statsData[i].actualCost = 85;
                    break;
                case (StatType.AttackSpeed):
                    statsData[i].actualCost = 210;
                    break;
                case (StatType.CriticalChance):
                    statsData[i].actualCost = 160;
                    break;
                case (StatType.CriticalDamage):
                    statsData[i].actualCost = 210;
                    break;
                case (StatType.DropChance):
                    statsData[i].actualCost = 1010;
                    break;
                case (StatType.EntryCost):
                    statsData[i].actualCost = 1010;
                    break;
                case (StatType.GoldEarnings):
                    statsData[i].unlocked = true;
                    statsData[i].actualCost = 1010;
                    break;
                case (StatType.InvulnerabilityTime):
                    statsData[i].unlocked = true;
                    statsData[i].actualCost = 810;
                    break;
                case (StatType.Life):
                    statsData[i].actualLevel = 1;
                    statsData[i].unlocked = true;
                    statsData[i].actualCost = 110;
                    break;
                case (StatType.Mana):
                    statsData[i].unlocked = true;
                    statsData[i].actualCost = 60;
                    break;
                case (StatType.ManaCost):
                    statsData[i].actualCost = 210;
                    break;
                case (StatType.MovementSpeed):
                    statsData[i].actualCost = 810;
                    break;
                case (StatType.PotionsUpgrade):
                    statsData[i].actualCost = 360;
                    break;
                case (StatType.Resistance):
                    statsData[i].unlocked = true;
                    statsData[i].actualCost = 160;
                    break;
                case (StatType.ResurrectionChance):
                    statsData[i].actualCost = 1010;
                    break;
                case (StatType.SpellPower):
                    statsData[i].actualCost = 85;
                    break;
                default:
                    break;
            }
        }

        missionData = new MissionSaveData[3];

        // Three mission slots start with an empty id and no reward flag.
        for (int i = 0; i < missionData.Length; i++)
        {
            missionData[i] = new MissionSaveData();
            missionData[i].missionID = string.Empty;
            missionData[i].reward = false;
        }

        TreasurerItemBought = false;
        VisionaryItemBought = false;
        BookOfLegendsItemBought = false;
    }
}

public class SaveManager : Singleton<SaveManager>
{
    public SaveData saveData;

    public bool oldVersion = false;

    /// <summary>
    /// These four flags are readonly and false, so LoadCloud and SaveCloud stay local, TestSave
    /// returns true without hashing, and SaveLocal never takes its test-save early return.
    /// </summary>
    private readonly bool ReleaseVersion = false;

    private readonly bool isEncrypted = false;

    private readonly bool LoadTestSave = false;

    private readonly bool SaveTestSave = false;

    /// <summary>
    /// Tells the shared SavedGameOpened callback whether the opened slot should be written or read;
    /// it is set just before each open.
    /// </summary>
    private bool isSaving;
    private bool hasBeenWarnedLocalSave;

    private string saveName = "BecomeALegend";
    /// <summary>
    /// "Local" means no Play Services id is known yet; SetPlayServicesId replaces it and also
    /// stores it as lastUserId.
    /// </summary>
    private string playServicesId = "Local";
    private string localVersion = "1.0.0";

    /// <summary>
    /// Listeners run in registration order; OnSave ones run before serializing, and OnLoad ones run
    /// after saveData has been replaced.
    /// </summary>
    private List<SaveLoadListener> List_OnLoad = new List<SaveLoadListener>();
    private List<SaveLoadListener> List_OnSave = new List<SaveLoadListener>();

    public SaveManager()
    {
    }

    // Use this for initialization
    private void Start()
    {
        if (saveData == null)
        {
            saveData = new SaveData();
        }
    }

    private void OnApplicationQuit()
    {
        // Quitting writes a local save, which also runs every OnSave listener.
        SaveLocal();
    }

    public void LoadTest()
    {
        // Resources.Load finds a text asset under a Resources folder by path without extension;
        // nothing happens if it is absent.
        string location = System.IO.Path.Combine("/Modular/SaveData/", "TestSave");
        TextAsset file = Resources.Load(location) as TextAsset;

        if (file != null)
        {
            string json = file.text;
            SaveData test = GetDataFromJSON(json);
            LoadFromSaveData(test);
        }
    }

    public void LoadLocal()
    {
        // GetLocalSave falls back to a new SaveData when nothing is stored, so loading always has
        // data to apply.
        saveData = GetLocalSave();
        print("Dabug-Save: LOCAL: " + JsonUtility.ToJson(saveData, true));
        LoadFromSaveData(saveData);
    }

    public void LoadCloud()
    {
        // Cleared before opening, so SavedGameOpened reads the slot instead of writing it.
        isSaving = false;


        if (!ReleaseVersion)
        {
            LoadLocal();
            return;
        }

        if (Social.localUser.authenticated)
        {
            hasBeenWarnedLocalSave = false;
            // The library resolves cached and network copies by keeping the one with the longest
            // play time, then reports the result to SavedGameOpened.
            PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(saveName, DataSource.ReadCacheOrNetwork,
                                                                                     ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
        }
        else
        {
            if (!hasBeenWarnedLocalSave)
            {
                hasBeenWarnedLocalSave = true;
            }

            LoadLocal();
        }
    }

    public void SaveLocal()
    {
        if (LoadTestSave && !SaveTestSave)
        {
            // Don't save control
            return;
        }

        // Runs the OnSave listeners and stamps version and hash before the JSON is built.
        saveData = GetCurrentSaveData();
        string json = JsonUtility.ToJson(saveData, true);


        // Key choice, e.g. id "abc" gives "saveGameabc"; if the id is still "Local" but an earlier
        // session stored lastUserId "abc", the same key is used; otherwise it falls back to
        // "saveGameLocal". GetLocalSave reads keys in the same order.
        if (playServicesId != "Local")
        {
            PlayerPrefs.SetString("saveGame" + playServicesId, json);
            print("Dabug-Save: Save LOCAL 0: " + json);
        }
        else
        {
            if (PlayerPrefs.HasKey("lastUserId"))
            {
                PlayerPrefs.SetString("saveGame" + PlayerPrefs.GetString("lastUserId"), json);
                print("Dabug-Save: Save LOCAL 1: " + json);
            }
            else
            {
                PlayerPrefs.SetString("saveGameLocal", json);
                print("Dabug-Save: Save LOCAL 2: " + json);
            }
        }

        print("Dabug-Save: Save ID: " + playServicesId);
    }

    public void SaveCloud()
    {
        print("Dabug-Save: SAVE CLOUD STARTED!!!!");
        // The local copy is written first, so PlayerPrefs still holds the data when the cloud step
        // returns early or is not signed in.
        SaveLocal();
        if (!ReleaseVersion)
        {

            return;
        }

        if (Social.localUser.authenticated)
        {
            isSaving = true;
            hasBeenWarnedLocalSave = false;
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(saveName, DataSource.ReadCacheOrNetwork,
                                                                                             ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
        }
        else
        {
            if (!hasBeenWarnedLocalSave)
            {
                hasBeenWarnedLocalSave = true;
            }
        }
    }

    public void SavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {

            if (isSaving)
            {
                saveData = GetCurrentSaveData();
                string json = JsonUtility.ToJson(saveData, true);

                byte[] data = Encoding.UTF8.GetBytes(json);

                // PlayTime is in seconds and becomes the metadata played time, which the
                // UseLongestPlaytime strategy compares.
                TimeSpan playedTime = TimeSpan.FromSeconds(saveData.PlayTime);

                SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                builder = builder.WithUpdatedPlayedTime(playedTime).WithUpdatedDescription("Saved game at "
                                                                                           + DateTime.Now);
                SavedGameMetadataUpdate updatedMetadata = builder.Build();

                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, data, SavedGameWritten);
            }
            else
            {
                print("SaveOpened");
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, SavedGameLoaded);
            }
        }
    }

    public void SavedGameLoaded(SavedGameRequestStatus status, byte[] data)
    {
        print("Save Game Loaded");
        if (status == SavedGameRequestStatus.Success)
        {
            string dataString = Encoding.UTF8.GetString(data);
            // If the cloud JSON throws while parsing, the in-memory data from GetCurrentSaveData
            // is used instead.
            var saveGame = GetDataFromJSON(dataString, GetCurrentSaveData);

            print("Loaded Online: " + dataString);
            var localSave = GetLocalSave();

            print("Loaded Local: " + JsonUtility.ToJson(localSave, true));

            // Both copies are passed through CompareSaves, which decides by validity and then by
            // play time.
            var saveGameBest = CompareSaves(saveGame, localSave);
            print("Loaded BEST: " + JsonUtility.ToJson(saveGameBest, true));

            LoadFromSaveData(saveGameBest);
        }
    }

    public void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        // Runs after any commit, without checking status, and removes the copy stored before any
        // sign-in.
        if (PlayerPrefs.HasKey("saveGameLocal"))
        {
            PlayerPrefs.DeleteKey("saveGameLocal");
        }
    }

    private void LoadFromSaveData(SaveData saveDataLoaded)
    {

        // A save that fails TestSave is not applied; the current data is pushed out through
        // SaveCloud instead.
        if (!TestSave(saveDataLoaded))
        {
            SaveCloud();
            return;
        }

        saveData = saveDataLoaded;
        print("Dabug-Save: Load From Save Data: " + GetJSONFromData(saveData));

        // A version mismatch only sets oldVersion; the load still proceeds.
        if (!String.Equals(saveData.VersionString, localVersion))
        {
            OldVersionDetected();
        }

        // Listeners run after the assignment, so they read the newly loaded saveData.
        OnLoad();
    }

    private SaveData GetCurrentSaveData()
    {
        // OnSave runs first so listeners write live state into saveData before it is hashed.
        OnSave();

        saveData.VersionString = localVersion;
        // The hash field is emptied so it is not part of its own input; TestSave uses the same
        // step to recompute it.
        saveData.hashOfContents = string.Empty;
        string json = JsonUtility.ToJson(saveData, true);
        SHA256Managed sha = new SHA256Managed();

        string newContentsHash = string.Empty;

        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(json), 0, Encoding.UTF8.GetByteCount(json));
        // Each byte becomes two lowercase hex digits, so the 32-byte digest gives a 64-character
        // string.
        foreach (byte bit in hash)
        {
            newContentsHash += bit.ToString("x2");
        }

        saveData.hashOfContents = newContentsHash;

        // Returns the same instance held in saveData, now carrying the fresh version and hash.
        return saveData;
    }

    public SaveData GetLocalSave()
    {
        string json = null;

        SaveData saveData = new SaveData();

        // The key for the current id is used first; when the id is "Local", lookup goes to
        // lastUserId, then saveGameLocal.
        if (PlayerPrefs.HasKey("saveGame" + playServicesId) && playServicesId != "Local")
        {
            print("Dabug-Save: LOADED 0");
            json = PlayerPrefs.GetString("saveGame" + playServicesId);
        }
        else
        {
            if (PlayerPrefs.HasKey("lastUserId"))
            {
                if (PlayerPrefs.HasKey("saveGame" + PlayerPrefs.GetString("lastUserId")))
                {
                    print("Dabug-Save: LOADED 10");
                    json = PlayerPrefs.GetString("saveGame" + PlayerPrefs.GetString("lastUserId"));
                }
                else
                {
                    // A save stored before any sign-in is still picked up when the last user's key
                    // does not exist yet.
                    if (PlayerPrefs.HasKey("saveGameLocal"))
                    {
                        print("Dabug-Save: LOADED 11");
                        json = PlayerPrefs.GetString("saveGameLocal");
                    }
                    else
                    {
                        print("Dabug-Save: LOADED 12");
                    }

                }
                print("Dabug-Save: ID " + PlayerPrefs.GetString("lastUserId"));
            }
            else
            {
                if (PlayerPrefs.HasKey("saveGameLocal"))
                {
                    print("Dabug-Save: LOADED 2");
                    json = PlayerPrefs.GetString("saveGameLocal");
                }
                else
                {
                    print("Dabug-Save: LOADED 3");
                }
            }
        }

        // json stays null when no key was found, so the default SaveData is kept.
        if (json != null)
        {
            saveData = GetDataFromJSON(json, GetCurrentSaveData);
        }

        // With the release flag on, stored data not marked as release is replaced by a fresh
        // SaveData.
        if (ReleaseVersion && !saveData.ReleaseVersion)
        {
            Debug.Log("Version de release, borrando datos");
            saveData = new SaveData();
        }
        else if (!TestSave(saveData))
        {
            saveData = new SaveData();
        }


        return saveData;
    }

    public void SetPlayServicesId(string id)
    {
        // Persisted so later sessions can find this user's key even before the id is set again.
        PlayerPrefs.SetString("lastUserId", id);
        playServicesId = id;
    }

    public bool GetLoadTestSave()
    {
        return LoadTestSave;
    }

    public bool GetSaveTestSave()
    {
        return SaveTestSave;
    }

    public bool GetIsReleaseVersion()
    {
        return ReleaseVersion;
    }

    public void AddOnLoadListener(SaveLoadListener listener)
    {
        List_OnLoad.Add(listener);
    }

    public void RemoveOnLoadListener(SaveLoadListener function)
    {
        List_OnLoad.Remove(function);
    }

    private void OnLoad()
    {
        for (int i = 0; i < List_OnLoad.Count; i++)
        {
            List_OnLoad[i].Invoke();
        }
    }

    public void AddOnSaveListener(SaveLoadListener listener)
    {
        List_OnSave.Add(listener);
    }

    private void OnSave()
    {
        for (int i = 0; i < List_OnSave.Count; i++)
        {
            List_OnSave[i].Invoke();
        }
    }

    private SaveData GetDataFromJSON(string json, FunctionSaveData functionSaveData = null)
    {
        SaveData data = new SaveData();
        try
        {
            // Only fields present in the JSON are overwritten; every other field keeps its
            // constructor default.
            JsonUtility.FromJsonOverwrite(json, data);
        }
        catch (Exception)
        {
            Debug.LogError("Error loading JSON");
            // Without a fallback, the method returns the fresh default object after a parse error.
            if (functionSaveData != null)
            {
                data = functionSaveData();
            }
        }

        return data;
    }

    private string GetJSONFromData(SaveData saveData)
    {
        return JsonUtility.ToJson(saveData);
    }

    SaveData CompareSaves(SaveData saveDataOnline, SaveData saveDataLocal)
    {
        print("Dabug-Save: SAVEEEEE");
        print("Dabug-Save: " + saveDataOnline.PlayTime);
        print("Dabug-Save: " + saveDataLocal.PlayTime);

        // Both invalid gives the current data; only one valid gives that one; both valid gives the
        // larger PlayTime, ties going online, e.g. online 120 vs local 90 picks online.
        if (!TestSave(saveDataOnline))
        {
            if (!TestSave(saveDataLocal))
            {
                return GetCurrentSaveData();
            }
            else
            {
                return saveDataLocal;
            }
        }
        else
        {
            if (!TestSave(saveDataLocal))
            {
                return saveDataOnline;
            }
        }



        return (saveDataOnline.PlayTime >= saveDataLocal.PlayTime) ? saveDataOnline : saveDataLocal;
    }

    private bool TestSave(SaveData data)
    {
        // With isEncrypted false, every save passes without being hashed.
        if (!isEncrypted)
        {
            return true;
        }

        // The stored hash is removed while re-serializing and put back afterwards, so the check
        // leaves data unchanged.
        string savedHashString = data.hashOfContents;
        data.hashOfContents = string.Empty;
        string json = JsonUtility.ToJson(data, true);
        SHA256Managed sha = new SHA256Managed();

        string newContentsHash = string.Empty;

        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(json), 0, Encoding.UTF8.GetByteCount(json));
        foreach (byte bit in hash)
        {
            newContentsHash += bit.ToString("x2");
        }

        data.hashOfContents = savedHashString;

        // On a mismatch, the data and recomputed hash are posted at most once per session because
        // of sent; the method returns true either way.
        if (!String.Equals(savedHashString, newContentsHash))
        {
            if (!sent)
            {
                string saveOnline = JsonUtility.ToJson(data, true);
                StartCoroutine(InsertSaveInfo(SystemInfo.deviceUniqueIdentifier, saveOnline, newContentsHash));
            }
        }

        return true;
    }

    private string insertSaveInfo = "http://savelog.example/InfoGames/InsertSaveInfo.php";
    bool sent = false;
    /// <summary>
    /// Sends a form holding the device identifier, the save JSON and the hash; sent is set as soon
    /// as the request starts, not when it completes.
    /// </summary>
    public IEnumerator InsertSaveInfo(string MobileId, string saveOnline, string SaveLocal)
    {
        WWWForm insertSaveInfoForm = new WWWForm();
        insertSaveInfoForm.AddField("MobileId", MobileId);
        insertSaveInfoForm.AddField("SaveOnline", saveOnline);
        insertSaveInfoForm.AddField("SaveLocal", SaveLocal);

        WWW connection = new WWW(insertSaveInfo, insertSaveInfoForm);
        sent = true;
        yield return connection;
    }

    private void OldVersionDetected()
    {
        // oldVersion is only set here and is never cleared by this class.
        oldVersion = true;
    }
}
