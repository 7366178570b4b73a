using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

public class SaveAndStateTests : EngineTest
{
    [Fact]
    public void SaveIsWrittenWithItsHashAndReadBackAfterARestart()
    {
        var saveManager = new GameObject("SaveManager").AddComponent<SaveManager>();
        // Gold and the name are set directly; Mana's level goes on the stats entry indexed by the
        // StatType cast to int.
        saveManager.saveData = new SaveData { Gold = 4321, HeroName = "Sir Test" };
        saveManager.saveData.statsData[(int)StatType.Mana].actualLevel = 3;
        // The listener sets PlayTime during SaveLocal, so reading 75.5 back shows listeners run
        // before the data is serialized.
        saveManager.AddOnSaveListener(() => saveManager.saveData.PlayTime = 75.5f);
        saveManager.SaveLocal();

        // the stored JSON carries the SHA-256 of itself with the hash blanked
        SaveData stored = StoredSave();
        string hash = stored.hashOfContents;
        // The hash was computed over the JSON with this field empty, so it must be blanked again
        // before re-serializing.
        stored.hashOfContents = string.Empty;
        // The lower-case hex digest of the pretty-printed UTF-8 JSON must match exactly, so any
        // change in formatting or field order fails here.
        Assert.Equal(Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(JsonUtility.ToJson(stored, true)))), hash);
        // After Reset, the new SaveManager below can only get these values from what LoadLocal
        // reads.
        Engine.Reset();

        saveManager = new GameObject("SaveManager").AddComponent<SaveManager>();
        int loads = 0;
        saveManager.AddOnLoadListener(() => loads++);
        saveManager.LoadLocal();

        SaveData loaded = saveManager.saveData;
        // LoadLocal calls its load listeners exactly once.
        Assert.Equal(1, loads);
        // A save written by the same build is not flagged as old, and its VersionString reads back
        // as 1.0.0.
        Assert.False(saveManager.oldVersion);
        Assert.Equal((4321, "Sir Test", 75.5f, "1.0.0"), (loaded.Gold, loaded.HeroName, loaded.PlayTime, loaded.VersionString));
        Assert.Equal(3, loaded.statsData[(int)StatType.Mana].actualLevel);
        // unlocked was never set by hand, so it has to come back true along with the level of 3.
        Assert.True(loaded.statsData[(int)StatType.Mana].unlocked);
    }

    [Fact]
    public void GameManagerCallsListenersOnItsTransitionsAndRefusesTheOthers()
    {
        var game = new GameObject("GameManager").AddComponent<GameManager>();
        var calls = new List<string>();
        game.AddOnLoadingMapFunction(() => calls.Add("map"));
        game.AddOnEnterDungeonFunction(() => calls.Add("enter"));
        game.AddOnGameFunction(() => calls.Add("game"));
        game.AddOnEndGameFunction(() => calls.Add("end"));
        game.AddOnLevelCompletedFunction(() => calls.Add("done"));

        game.InvokeOnEnterDungeon(); // refused: no map is loading
        Assert.Equal(State.Menu, game.GetState());
        game.InvokeOnLoadingMap();
        game.InvokeOnEnterDungeon();
        game.InvokeOnGame();
        // Two seconds spent in the Game state is what GetPlayedTime must report, within 0.1 s
        // either way for frame stepping.
        Engine.Run(2);
        game.InvokeOnLevelCompleted();
        game.InvokeOnEndGame(); // refused: the level is already over

        // The refused calls add nothing, so only the four accepted transitions appear, in the
        // order they were made.
        Assert.Equal(new[] { "map", "enter", "game", "done" }, calls);
        Assert.Equal(State.LevelCompleted, game.GetState());
        Assert.InRange(game.GetPlayedTime(), 1.9f, 2.1f);
    }

    class ReadsScoreOnAwake : MonoBehaviour
    {
        /// <summary>
        /// Reader is created first, so reading Instance here touches ScoreManager before
        /// ScoreManager's own Awake has run.
        /// </summary>
        void Awake() => _ = ScoreManager.Instance;
    }

    // Managers read by an earlier object's Awake (StatsManager's reads SaveManager) are the ones kept, and SaveManager
    // lives on into the next scene
    [Fact]
    public void AManagerReadBeforeItsAwakeIsKept()
    {
        GameObject score = null, save = null;
        Engine.RegisterScene("Managers", () =>
        {
            new GameObject("Reader").AddComponent<ReadsScoreOnAwake>();
            new GameObject("StatsManager").AddComponent<StatsManager>();
            score = new GameObject("ScoreManager").AddComponent<ScoreManager>().gameObject;
            save = new GameObject("SaveManager").AddComponent<SaveManager>().gameObject;
        });
        Engine.RegisterScene("Next", () => { });
        SceneManager.LoadScene("Managers");
        // A short run lets the scene's Awake calls happen before anything is checked.
        Engine.Run(0.1f);
        // The ScoreManager created in the scene must be the object Instance points to.
        Assert.True(score != null && ScoreManager.Instance.gameObject == score);
        SceneManager.LoadScene("Next");
        Engine.Run(0.1f);
        // After the scene change, the SaveManager object made in Managers still exists and is
        // still the Instance.
        Assert.True(save != null && SaveManager.Instance.gameObject == save);
    }
}
