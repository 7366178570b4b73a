/*
 * Drives runs to the hero's death and checks what follows: the revive screen's Give Up and Revive,
 * a resurrection stat that skips that screen, the run stats screen, the final score and the
 * ranking board. The tests start their runs through StartRun from EngineTest and end them with a
 * 1000-damage hit. TapOnRevive and WaitFor advance the engine in 0.1 s steps until a button takes
 * a tap or a screen shows, and fail the test if that never happens. RankingAfterGameOver reads the
 * board from what the Ranking tap writes to the console.
 */
using System;
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class DeathTests : EngineTest
{
    // The slow-motion zoom, then the revive screen: its buttons take a tap once they have grown in
    static void TapOnRevive(string button)
    {
        bool tapped = false;
        // Up to 80 steps of 0.1 s, so 8 s of game time; Tap keeps returning false until the button
        // can take a tap.
        for (int i = 0; i < 80 && !tapped; i++)
        {
            Engine.Run(0.1f);
            tapped = Engine.Tap(button);
        }
        Assert.True(tapped);
    }

    static void WaitFor(string screen)
    {
        // Up to 10 s of game time; the assert after the loop fails the test if the screen never
        // appeared.
        for (int i = 0; i < 100 && !Shown(screen); i++)
            Engine.Run(0.1f);
        Assert.True(Shown(screen));
    }

    [Fact]
    public void GivingUpAfterDeathShowsTheRunStatsBanksTheGoldAndGoesBackToTheMenu()
    {
        // Taken first so that the last assert proves the whole scenario logged no new error.
        int errors = Engine.ErrorCount;
        PlayerManager hero = StartRun();
        int saved = SaveManager.Instance.saveData.Gold;
        hero.AddGold(40);
        InventoryManager.Instance.AddPower(Resources.Load<Power>("GameData/Powers/TheRunner"));
        StatsManager.Instance.AddKnightKilled();
        // The 3 s of play let the run time later fall in the 3 to 20 s range the test checks.
        Engine.Run(3);

        hero.ReceiveDamage(1000, 1);
        Assert.Equal(0, hero.GetLife());
        Assert.Equal(State.EndGame, GameManager.Instance.GetState());
        WaitFor("Revive Panel");
        Assert.Equal("REVIVE?", TextOf("Revive Text"));
        TapOnRevive("Give Up");
        Assert.Equal(saved + 40, SaveManager.Instance.saveData.Gold);
        // 40 coins x 1 + 1 kill x 10 + 1 power x 50 = 100, times 1 at the first level.
        Assert.Equal(100, SaveManager.Instance.saveData.globalStats.ScoreRecord);
        Assert.True(Shown("Game Over Title"));

        // after the game over, the run stats; three fingers skip their animation (as the power's score comes in)
        WaitFor("Run Stats Screen");
        Transform powers = Engine.Find("Run Powers").transform;
        // Waits until the first power icon exists and has grown past scale 0, so the presses land
        // while the stats are still animating.
        for (int i = 0; i < 100 && (powers.childCount == 0 || powers.GetChild(0).localScale.x == 0); i++)
            Engine.Frame();
        for (int i = 0; i < 3; i++)
            Engine.Press("Run Time");
        Engine.Frame();
        float time = StatsManager.Instance.GetTimeSinceRunStarted();
        Assert.InRange(time, 3, 20);
        // With the time under 20 s, hours and minutes are 00; 7.6 s, for example, gives
        // "00:00:07<sprite=0>".
        Assert.Equal("00:00:" + Math.Floor(time % 60).ToString("00") + "<sprite=0>", TextOf("Run Time"));
        Assert.Equal("1/0", TextOf("Run Enemies"));
        Assert.Equal("40<sprite=0>", TextOf("Run Gold"));
        Assert.Equal("100", TextOf("Run Score"));
        for (int i = 0; i < 3; i++)
            Engine.Release("Run Time");
        Engine.Run(0.3f);
        // Once the animation is skipped, no plus-score pop-up appears afterwards.
        Assert.False(Shown("Plus Score 1"));

        Assert.True(Engine.Tap("Main Menu"));
        Engine.Run(1);
        Assert.StartsWith((saved + 40) + "<sprite=0>", TextOf("Player Data"));
        // the run's totals saved once
        Assert.Equal((1, 40), (StoredSave().globalStats.EnemiesKilled, StoredSave().globalStats.GoldCollected));
        Assert.Equal(errors, Engine.ErrorCount);
    }

    [Fact]
    public void OneReviveARunThenDeathEndsTheRun()
    {
        PlayerManager hero = StartRun();
        hero.ReceiveDamage(1000, 1);
        TapOnRevive("Revive");
        Assert.Equal(100, hero.GetLife());
        Assert.Equal(State.Game, GameManager.Instance.GetState());
        // A time scale of 1 shows the slow motion of the death has been undone.
        Assert.Equal(1f, Time.timeScale);

        // the respawn's invulnerability (2 s) first
        hero.ReceiveDamage(1000, 1);
        Assert.Equal(100, hero.GetLife());
        // 3 s is past the 2 s of invulnerability, so the next hit kills.
        Engine.Run(3);
        hero.ReceiveDamage(1000, 1);
        Assert.Equal(0, hero.GetLife());
        Engine.Run(4);
        // No second revive is offered: the game over comes instead.
        Assert.False(Shown("Revive Screen"));
        Assert.True(Shown("Game Over Screen"));
        WaitFor("Run Stats Screen");
    }

    [Fact]
    public void TheResurrectionChanceBringsTheHeroBackWithoutTheReviveScreen()
    {
        PlayerManager hero = StartRun();
        // A chance of 1 makes the resurrection certain.
        hero.statsTemp.resurrectionChance = 1;
        hero.ReceiveDamage(1000, 1);
        Assert.Equal(100, hero.GetLife());
        Assert.Equal(State.Game, GameManager.Instance.GetState());
        Engine.Run(3);
        Assert.False(Shown("Revive Screen"));

        // it leaves the run's revive unused
        hero.statsTemp.resurrectionChance = 0;
        hero.ReceiveDamage(1000, 1);
        WaitFor("Revive Panel");
    }

    [Fact]
    public void TheFinalScoreAddsKillsGoldPowersAndMedalsTimesTheLevelReached()
    {
        PlayerManager hero = StartRun();
        StatsManager.Instance.AddKnightKilled();
        StatsManager.Instance.AddArcherKilled();
        hero.AddGold(30);
        InventoryManager.Instance.AddPower(Resources.Load<Power>("GameData/Powers/FireballArc"));
        StatsManager.Instance.AddLevelMedal(1);
        // Level 2 gives a multiplier of 1 + 0.3 = 1.3: (20 + 30 + 50 + 100) x 1.3 = 260.
        GamePlayManager.Instance.SetLvl(2);

        // (2 kills x 10 + 30 coins x 1 + 1 power x 50 + 1 medal x 100) x (1 + 0.3 per level after the first)
        Assert.Equal(260, ScoreManager.Instance.CalculateFinalScore());
        hero.ReceiveDamage(1000, 1);
        TapOnRevive("Give Up");
        WaitFor("Run Stats Screen");
        // 6 s lets the stats animation finish before the score is read.
        Engine.Run(6);
        Assert.Equal("260", TextOf("Run Score"));
        Assert.Contains("Level 1 Medal: sprite level_medal\n", Engine.Describe());
        // The level the hero died on shows the dead sprite instead of a medal.
        Assert.Contains("Level 2 Medal: sprite level_dead\n", Engine.Describe());
        Assert.Equal(260, SaveManager.Instance.saveData.globalStats.ScoreRecord);
    }

    // A run that ends in game over with only this gold (its final score), then the menu's Ranking: what the board shows
    static string RankingAfterGameOver(int gold)
    {
        PlayerManager hero = StartRun();
        hero.AddGold(gold);
        hero.ReceiveDamage(1000, 1);
        TapOnRevive("Give Up");
        WaitFor("Run Stats Screen");
        Engine.Run(6);
        Assert.Equal("" + gold, TextOf("Run Score"));
        Assert.True(Engine.Tap("Main Menu"));
        Engine.Run(1);
        // The board is read from console output, so it is captured around the tap and restored in
        // finally even if the tap throws.
        TextWriter console = Console.Out;
        var board = new StringWriter();
        Console.SetOut(board);
        try { Assert.True(Engine.Tap("Ranking")); }
        finally { Console.SetOut(console); }
        return board.ToString();
    }

    [Fact]
    public void AGameOverPutsTheFinalScoreOnTheRankingAndALowerOneLeavesIt()
    {
        Assert.Contains("leaderboard ResourcesLeaderboardID: best 60", RankingAfterGameOver(60));
        // 25 is below the 60 kept from the earlier run, so the board still reports 60.
        Assert.Contains("leaderboard ResourcesLeaderboardID: best 60", RankingAfterGameOver(25));
    }
}
