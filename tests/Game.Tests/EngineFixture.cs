using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

// Each test starts from an empty engine, the host's scenes and a save folder of its own.
public abstract class EngineTest : IDisposable
{
    /// <summary>
    /// A new folder for each test instance, so no test reads another's save or pictures.
    /// </summary>
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Directory.CreateDirectory(SaveFolder);
        // Set before the engine reset, so files the game writes (e.g. the shared picture) land in
        // this test's folder.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
        Engine.Reset();
        Scenes.RegisterAll();
    }

    public void Dispose()
    {
        Engine.Reset();
        // Recursive, so any files the test wrote go too; the engine is reset first.
        Directory.Delete(SaveFolder, true);
    }

    // A save written by the game's own SaveManager, then the game closes
    protected static void WriteSave(Action<SaveData> fill)
    {
        var saveManager = new GameObject("SaveManager").AddComponent<SaveManager>();
        saveManager.saveData = new SaveData();
        fill(saveManager.saveData);
        saveManager.SaveLocal();
        Engine.Reset();
    }

    protected static SaveData StoredSave()
    {
        var stored = new SaveData();
        // Fields absent from the stored JSON keep their SaveData defaults.
        JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString("saveGameLocal"), stored);
        return stored;
    }

    // The game starts: the main menu
    protected static void OpenMenu()
    {
        SceneManager.LoadScene("01_MainMenu");
        Engine.Run(1);
    }

    // With a save whose tutorial is done (and what the test changes in it, e.g. stat levels as the upgrades screen
    // reads them): Play, the upgrades screen, Enter Dungeon and the confirmation (UIMenuManager.InitRun); seeded once
    // the game scene is there, so that the dungeon depends on the seed only
    protected static void EnterDungeon(int seed, Action<SaveData> save = null)
    {
        WriteSave(data =>
        {
            data.Gold = 1000;
            data.HasPlayTutorial = data.TutorialInGame = data.TutorialSelectPower = true;
            // Applied after the defaults above, so a test can override them.
            save?.Invoke(data);
        });
        OpenMenu();
        Assert.True(Engine.Tap("Play"));
        Engine.Run(0.5f);
        Assert.True(Engine.Tap("Enter Dungeon"));
        Engine.Run(0.5f);
        Assert.True(Engine.Tap("Yes"));
        Engine.Run(0.5f);
        Engine.Seed(seed);
    }

    // ... then into the run: the hero in the first room
    protected static PlayerManager StartRun(int seed = 4, Action<SaveData> save = null)
    {
        EnterDungeon(seed, save);
        // 9.5 s for the game scene to load and the run to reach State.Game, which is asserted
        // next.
        Engine.Run(9.5f);
        Assert.Equal(State.Game, GameManager.Instance.GetState());
        return PlayerManager.Instance;
    }

    protected static void SetLevel(SaveData save, StatType stat, int level)
    {
        // statsData is indexed by the StatType's integer value.
        save.statsData[(int)stat].actualLevel = level;
        save.statsData[(int)stat].unlocked = true;
    }

    protected static string TextOf(string name) => Engine.Find(name).GetComponent<TMP_Text>().text;

    protected static bool Shown(string name) => Engine.Find(name).activeInHierarchy;

    // A key held for that long (or until it is done), then a frame without it
    protected static void Hold(KeyCode key, float seconds, Func<bool> until = null)
    {
        Engine.SetKey(key, true);
        // `until` is checked before each frame; the time advances by one FrameTime per frame.
        for (float time = 0; time < seconds && (until == null || !until()); time += Engine.FrameTime)
            Engine.Frame();
        Engine.SetKey(key, false);
        Engine.Frame();
    }

    // A key down for one frame
    protected static void Key(KeyCode key) => Hold(key, Engine.FrameTime / 2);
}
