/*
 * Tests the daily missions, with a local time server that each test instance starts and that the
 * constructor points the environment at. Each test opens the menu or a run, adds progress through
 * MissionManager.AddToMission, and reads the results from SaveManager's save data, the panel texts
 * and the callbacks. Together the tests check that a day draws three missions, that a reward is
 * paid once, that a big step fires both the half and the completed callback, and that progress
 * lasts through menu reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class MissionTests : EngineTest, IDisposable
{
    readonly TimeServer _server = new TimeServer();

    public MissionTests()
    {
        // Start's return value goes after the colon as a port, so the host mapping is in place
        // before any test opens the menu.
        Environment.SetEnvironmentVariable("UNITY_HOSTS", "time-service.example=127.0.0.1:" + _server.Start());
    }

    /// <summary>
    /// Because the class lists IDisposable again, this method becomes the interface's Dispose; it
    /// stops the server and clears the variable before the base teardown runs.
    /// </summary>
    public new void Dispose()
    {
        _server.Stop();
        Environment.SetEnvironmentVariable("UNITY_HOSTS", null);
        base.Dispose();
    }

    /// <summary>
    /// These are read on each use, so they see the current instances after Engine.Reset.
    /// </summary>
    static SaveData Save => SaveManager.Instance.saveData;
    static MissionObject[] Missions => MissionManager.Instance.mission;

    static void OpenMissions()
    {
        // The engine then runs so the panel's texts are filled before they are read.
        Assert.True(Engine.Tap("Missions"));
        Engine.Run(2);
    }

    static (int, int) Money() => (Save.Gold, Save.Gems);

    [Fact]
    public void ANewDayDrawsThreeMissionsAndAClaimedRewardIsAddedOnce()
    {
        OpenMenu();
        OpenMissions();

        Assert.Equal(DateTime.Now.ToString("ddMMyyyy"), Save.missionsDay);
        // Three distinct non-empty IDs means three different missions, with no slot left empty.
        Assert.Equal(3, Save.missionData.Select(m => m.missionID).Distinct().Count(id => id != ""));
        Assert.StartsWith("Time remaining: ", TextOf("Time Remaining"));
        Assert.Equal(Missions[2].description, TextOf("Mission 3 Description"));
        Assert.Equal("0/" + Missions[2].objective, TextOf("Mission 3 Count"));

        // what the run's callers (kills, gold, chests...) add for the first mission
        Engine.Tap("Close Missions");
        MissionManager.Instance.AddToMission(Missions[0].type, Missions[0].info, Missions[0].objective);
        // Any mission that shares the first one's type and info may complete too, so the rewards
        // of every completed mission are summed as (gold, gems).
        var done = Enumerable.Range(0, 3).Where(MissionManager.Instance.GetMissionCompleted).Select(i => Missions[i]).ToList();
        var reward = (done.Where(m => m.rewardType == RewardType.Gold).Sum(m => m.reward), done.Where(m => m.rewardType == RewardType.Gems).Sum(m => m.reward));
        OpenMissions();

        // The reward is paid when the panel reopens. Money equals the reward alone, so the run
        // starts with zero gold and gems.
        Assert.Equal(reward, Money());
        Assert.Equal("COMPLETED", TextOf("Mission 1 Reward"));
        Engine.Tap("Close Missions");
        OpenMissions();
        // After closing and reopening, the money is unchanged, so a claimed reward is never paid
        // twice.
        Assert.Equal(reward, Money());

        Engine.Reset();
        OpenMenu();
        Assert.Equal(reward, Money());
    }

    [Fact]
    public void StepsBiggerThanOneCallTheHalfAndTheCompletedFunctions()
    {
        // Fixed IDs make mission 0 the 500-gold one, so the thresholds are known.
        string[] ids = { "GetGold500", "KillEnemies", "OpenChests" };
        WriteSave(save =>
        {
            for (int i = 0; i < 3; i++)
                save.missionData[i].missionID = ids[i];
        });
        OpenMenu();
        var half = new List<int>();
        int completed = 0;
        MissionManager.Instance.AddOnHalfMissionCompletedCallback(half.Add);
        MissionManager.Instance.AddOnMissionCompletedCallback(() => completed++);

        // gold comes in coins and bags: 300 passes the half of 500, 300 more the whole
        MissionManager.Instance.AddToMission(MissionType.GetGold, MissionInfo.None, 300);
        // The first step goes from 0 to 300 and passes the half at 250, which calls the half
        // callback with index 0.
        Assert.Equal(new[] { 0 }, half);
        Assert.Equal(0, completed);
        MissionManager.Instance.AddToMission(MissionType.GetGold, MissionInfo.None, 300);
        // The second step goes from 300 to 600 and passes 500; the half callback fires again along
        // with the completed one.
        Assert.Equal(new[] { 0, 0 }, half);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void BackInTheMenuTheSameDayKeepsTheMissionsAndTheirProgress()
    {
        OpenMenu();
        OpenMissions();
        string[] ids = Save.missionData.Select(m => m.missionID).ToArray();
        for (int run = 0; run < 2; run++)
        {
            MissionManager.Instance.AddToMission(Missions[1].type, Missions[1].info, 1);
            SaveManager.Instance.SaveLocal();
            OpenMenu(); // as a run ends: saved, then the menu again
        }
        OpenMissions();

        Assert.Equal(ids, Save.missionData.Select(m => m.missionID));
        // Two rounds of +1 each show 2, so progress was saved and not reset on the same day.
        Assert.Equal("2/" + Missions[1].objective, TextOf("Mission 2 Count"));
    }

    [Fact]
    public void EachThresholdReachedInARunShowsItsPopup()
    {
        string[] ids = { "GetGold500", "KillEnemies", "OpenChests" };
        StartRun(save: save =>
        {
            for (int i = 0; i < 3; i++)
                save.missionData[i].missionID = ids[i];
        });
        for (int half = 1; half <= 2; half++)
        {
            // Two steps of 250 show 250/500 and then 500/500; the longer run lets each popup close
            // before the next.
            MissionManager.Instance.AddToMission(MissionType.GetGold, MissionInfo.None, 250);
            Engine.Run(1);
            Assert.True(Shown("Mission Popup"));
            Assert.Equal(half * 250 + "/500", TextOf("Mission Popup Count"));
            Engine.Run(3);
        }
    }
}
