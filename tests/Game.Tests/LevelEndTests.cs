using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class LevelEndTests : EngineTest
{
    static Room[] Rooms() => MapGenerator.Instance.GetComponentsInChildren<Room>(true);

    // The hero is put where walking ends: through the door into the final room (the door's own trigger changes the room),
    // then in front of the exit, where a swipe up (or H) ends the level; its summary shows
    static void EndLevel()
    {
        // Single throws unless exactly one final room exists, and that room has exactly one active
        // door.
        Room final = Rooms().Single(r => r.name.StartsWith("Final Room"));
        RoomDoor door = final.doors.Single(d => d.active);
        // Only the neighbour room stays active, as if the hero had walked there.
        foreach (Room room in Rooms())
            room.gameObject.SetActive(room == door.room);
        // The slot of the neighbour's door that leads back into the final room; the trigger with
        // that doorPosition is the way through.
        int slot = Array.IndexOf(door.room.doors, door.otherRoomDoor);
        PlayerManager.Instance.transform.position = door.room.GetComponentsInChildren<DoorTrigger>().Single(t => t.doorPosition == slot).transform.position;
        Engine.Run(0.2f);
        Assert.True(final.gameObject.activeSelf);
        PlayerManager.Instance.transform.position = final.GetComponentInChildren<EndLevelDoor>().transform.position;
        Engine.Run(0.3f);
        Engine.Swipe(true);
        // 5 s for the level end and its summary.
        Engine.Run(5);
    }

    [Fact]
    public void TheExitDoorShowsTheSummaryAPowerIsBoughtAndTheNextLevelStarts()
    {
        int errors = Engine.ErrorCount;
        PlayerManager hero = StartRun();
        // 150 gold: the summary shows it, and 100 spent on a power leaves 50 on level 1-2.
        hero.SetGold(150);
        Room[] firstMap = Rooms();
        int levelsCompleted = SaveManager.Instance.saveData.globalStats.LevelsCompleted;

        // the summary: counters, a gold time medal (a quick level), one of the five golds of the level medal
        EndLevel();
        Assert.Equal("Level 1-1", TextOf("Summary Level"));
        Assert.Equal("150<sprite=0>", TextOf("Summary Gold"));
        Assert.Matches(@"^\d/\d+$", TextOf("Summary Rooms"));
        // A gold time medal means the level took at most 120 s, by the thresholds tested below.
        Assert.Equal("medal_time_gold", Engine.Find("Time Medal").GetComponent<Image>().overrideSprite.name);
        Assert.Equal("1/5", TextOf("Level Medal Count"));
        Assert.Equal(levelsCompleted + 1, SaveManager.Instance.saveData.globalStats.LevelsCompleted);
        Assert.Equal(1, SaveManager.Instance.saveData.globalStats.TimeGoldMedals);

        // three powers; the first bought with 100 of the run's gold (the compulsory ad then plays), its reward, go on
        Assert.True(Engine.Tap("Continue"));
        Engine.Run(4);
        string chosen = TextOf("Power 1 Name");
        Assert.Equal(3, new[] { chosen, TextOf("Power 2 Name"), TextOf("Power 3 Name") }.Distinct().Count());
        Assert.True(Engine.Tap("Power 1"));
        Engine.Run(1);
        Assert.True(Engine.Tap("Buy Power"));
        Engine.Run(0.5f);
        Assert.Equal(chosen, TextOf("Reward Power Name"));
        Assert.True(Engine.Tap("Get It"));
        Engine.Run(0.5f);
        Assert.True(Engine.Tap("Next Level"));
        Engine.Run(10);

        // level 1-2 on a new map, with the power and the gold left
        Assert.Equal(State.Game, GameManager.Instance.GetState());
        Assert.Equal(2, GamePlayManager.Instance.GetLvl());
        Assert.Equal("Level 1-2", TextOf("Level Text"));
        // The first map's rooms were destroyed, so they compare equal to null.
        Assert.All(firstMap, room => Assert.True(room == null));
        Assert.NotEmpty(Rooms());
        // The run's starting power, then the bought one, in that order.
        Assert.Equal(new[] { "Fireball", chosen }, InventoryManager.Instance.GetAllPowers().Select(p => LocalizationManager.Instance.GetLocalizedValue(p.nameKey)));
        Assert.Equal(50, hero.GetNGold());
        Assert.Equal(errors, Engine.ErrorCount);
    }

    [Fact]
    public void MedalsFollowTheScoreDataThresholds()
    {
        var score = new GameObject("ScoreManager").AddComponent<ScoreManager>();
        score.scoreData = GameAssets.Load<ScoreData>("ScoreData");
        // time: gold up to 120 s, silver up to 180 s, bronze up to 300 s
        Assert.Equal(new[] { MedalType.Gold, MedalType.Silver, MedalType.Silver, MedalType.Bronze, MedalType.Bronze, MedalType.None },
            new[] { 120f, 120.5f, 180f, 181f, 300f, 301f }.Select(score.CalculateTimeMedal));
        // done of found: gold at all, silver from 75%, bronze from 50%; nothing found, no medal
        Assert.Equal(new[] { MedalType.Gold, MedalType.Silver, MedalType.Silver, MedalType.Bronze, MedalType.None, MedalType.None },
            new[] { (4, 4), (7, 8), (3, 4), (1, 2), (2, 5), (0, 0) }.Select(v => score.CalculateMedalWithValues(v.Item1, v.Item2)));
    }

    [Fact]
    public void ThreeLevelsAStageThreeStagesThenTheBossLevel()
    {
        StartRun();
        GamePlayManager game = GamePlayManager.Instance;
        var seen = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 9; i++)
        {
            // Cleared before each completion, so the flag shows only a stage change made by that
            // completion.
            game.SetNeedToChangeSprites(false);
            game.LevelCompleted();
            seen.Add(game.GetStage() + "-" + game.GetLvl() + (game.GetNeedToChangeSprites() ? " new stage" : "") + (game.GetIsBossLvl() ? " boss" : ""));
        }
        // The run starts at 1-1; after 3-3 comes the boss level 3-4.
        Assert.Equal(new[] { "1-2", "1-3", "2-1 new stage", "2-2", "2-3", "3-1 new stage", "3-2", "3-3", "3-4 boss" }, seen);

        // the boss level done: the victory, the run's gold and the boss's reward kept
        int gold = SaveManager.Instance.saveData.Gold;
        PlayerManager.Instance.SetGold(40);
        game.LevelCompleted();
        Assert.True(Engine.Find("Victory Screen").activeSelf);
        // Save gold + 40 from the run + the boss's reward.
        Assert.Equal(gold + 40 + game.goldForKillBoss, SaveManager.Instance.saveData.Gold);
    }

    [Fact]
    public void ASavedRunResumesAfterARestart()
    {
        int errors = Engine.ErrorCount;
        PlayerManager hero = StartRun();
        hero.SetGold(170);
        // a spell and a talent learned before (the talent's stats must not be applied twice on resuming)
        InventoryManager.Instance.AddSpell(Resources.Load<Spell>("GameData/Powers/Healing"));
        InventoryManager.Instance.AddTalent(Resources.Load<Talent>("GameData/Powers/PatiencesVirtue"));
        EndLevel();
        Assert.True(Engine.Tap("Continue"));
        Engine.Run(4);
        // a power taken for a video (the gold is kept), then save and quit
        Assert.True(Engine.Tap("Power 1"));
        Engine.Run(1);
        Assert.True(Engine.Tap("Watch Video"));
        Engine.Run(0.5f);
        Assert.True(Engine.Tap("Get It"));
        Engine.Run(0.5f);
        PowerType[] powers = InventoryManager.Instance.GetAllPowers().Select(p => p.type).ToArray();
        PlayerStats stats = hero.statsTemp;
        int life = hero.GetLife();
        // a chest opened; the run's chest counts and time go on after resuming
        StatsManager.Instance.AddChestsOpened();
        RunStats run = StatsManager.Instance.GetRunStats();
        (int found, int opened, float time) = (run.chestsFound, run.chestsOpened, StatsManager.Instance.GetTimeSinceRunStarted());
        Assert.True(Engine.Tap("Save And Quit"));
        Engine.Run(2);
        Assert.True(Shown("Main Menu"));
        Assert.True(SaveManager.Instance.saveData.isRunSaved);

        // the game started again: Play goes straight back into the run
        Engine.Reset();
        OpenMenu();
        Assert.True(Engine.Tap("Play"));
        // 12 s for the menu to load the saved run.
        Engine.Run(12);
        hero = PlayerManager.Instance;
        Assert.Equal(State.Game, GameManager.Instance.GetState());
        Assert.Equal("1-2", GamePlayManager.Instance.GetStage() + "-" + GamePlayManager.Instance.GetLvl());
        Assert.Equal("Level 1-2", TextOf("Level Text"));
        Assert.Equal(170, hero.GetNGold());
        Assert.Equal(life, hero.GetLife());
        Assert.Equal(powers, InventoryManager.Instance.GetAllPowers().Select(p => p.type));
        Assert.Equal((stats.maxLife, stats.maxMana, stats.movementSpeed), (hero.statsTemp.maxLife, hero.statsTemp.maxMana, hero.statsTemp.movementSpeed));
        // The saved-run flag is cleared once the run has resumed.
        Assert.False(SaveManager.Instance.saveData.isRunSaved);
        run = StatsManager.Instance.GetRunStats();
        // The count found goes on from before, plus the chests found in the new level; the count
        // opened is unchanged.
        Assert.Equal((found + StatsManager.Instance.GetLevelChestsFound(), opened), (run.chestsFound, run.chestsOpened));
        // The run timer did not advance while the game was closed.
        Assert.Equal(time, StatsManager.Instance.GetTimeSinceRunStarted(), 3);
        // the shortcut panel holds each spell once, also after three more spells need a second row
        foreach (string spell in new[] { "GodsVision", "LuckyShot", "MidasGreed" })
            InventoryManager.Instance.AddSpell(Resources.Load<Spell>("GameData/Powers/" + spell));
        Assert.True(Engine.Tap("Equipped Spell"));
        Engine.Run(0.5f);
        // One button per acquired spell, in that order, with no duplicates.
        Assert.Equal(InventoryManager.Instance.acquiredSpells.Select(s => "btPower_" + s.name),
            Engine.Find("Spell Shortcuts").GetComponentsInChildren<Button>().Select(b => b.name));
        Assert.Equal(errors, Engine.ErrorCount);

        // saved after the ninth level (stage 3, level 3), the run resumes at the boss, in the third stage's look
        GamePlayManager.Instance.SetStage(3);
        // Completing 3-3 leads to the boss level, as the stage test above shows.
        GamePlayManager.Instance.SetLvl(3);
        GamePlayManager.Instance.LevelCompleted();
        Engine.Run(2);
        Assert.True(Engine.Tap("Continue"));
        Engine.Run(1);
        Assert.True(Engine.Tap("Save And Quit"));
        Engine.Run(2);
        Engine.Reset();
        OpenMenu();
        Assert.True(Engine.Tap("Play"));
        Engine.Run(12);
        Assert.Equal(State.Game, GameManager.Instance.GetState());
        Assert.Equal("Level 3-4", TextOf("Level Text"));
        Assert.True(GamePlayManager.Instance.GetIsBossLvl());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<FinalBoss>());
        // The camera background must be the third stage's colour after resuming.
        Assert.Equal((Color)new Color32(31, 7, 3, 255), Camera.main.backgroundColor);
        Assert.Equal(errors, Engine.ErrorCount);
    }
}
