/*
 * Tests the Upgrades screen's prices and purchases on saves written with WriteSave. OpenUpgrades
 * marks the tutorial as played so that Play opens Upgrades, and lets a test change the save first;
 * Buy taps a stat, then a pay button, running one second after each tap. The tests follow gold and
 * gem spending, how prices and stats change with a level, the level cap, and whether purchases
 * survive Engine.Reset.
 */
using System;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class UpgradeTests : EngineTest
{
    /// <summary>
    /// Read through the current SaveManager instance each time, so after a Reset it gives the
    /// reloaded save.
    /// </summary>
    static SaveData Save => SaveManager.Instance.saveData;

    // A save as the game writes it, then the game starts on the Upgrades screen
    static void OpenUpgrades(Action<SaveData> change = null)
    {
        WriteSave(data =>
        {
            data.HasPlayTutorial = true;
            change?.Invoke(data);
        });
        OpenMenu();
        Assert.True(Engine.Tap("Play"));
        Engine.Run(1);
    }

    static void Buy(string stat, string with)
    {
        Assert.True(Engine.Tap(stat));
        Engine.Run(1);
        Assert.True(Engine.Tap(with));
        Engine.Run(1);
    }

    [Fact]
    public void GoldBuysALevelOnlyWhenThereIsEnoughAndItStaysAfterARestart()
    {
        OpenUpgrades(d => d.Gold = 200);
        Assert.Equal(0f, Engine.Find("Life").transform.localEulerAngles.x, 3); // the entry's turn ends face on
        Assert.True(Engine.Tap("Life"));
        Engine.Run(1);
        Assert.Equal("110<sprite=0>", TextOf("Upgrade With Gold Price"));

        Assert.True(Engine.Tap("Upgrade With Gold"));
        Engine.Run(1);
        // Level 1 to 2 costs 110, leaving 200 - 110 = 90 gold, and max life rises from 100 to 105.
        Assert.Equal((90, 2, 105), (Save.Gold, Save.statsData[(int)StatType.Life].actualLevel, Save.statsPermanents.maxLife));
        Assert.Equal("2/80", TextOf("Upgrade Level"));
        Assert.StartsWith("90<sprite=0>", TextOf("Player Data"));
        Assert.Equal("145<sprite=0>", TextOf("Upgrade With Gold Price"));
        Assert.False(Engine.Tap("Upgrade With Gold")); // 90 gold is too little: nothing bought
        Engine.Run(1);
        Assert.Equal((90, 2), (Save.Gold, Save.statsData[(int)StatType.Life].actualLevel));

        Engine.Reset();
        OpenMenu();
        Engine.Tap("Play");
        Engine.Run(1);
        // The values come from the save reloaded after Reset, so the purchase was written to
        // storage and not just kept in memory.
        Assert.Equal((90, 2, 3), (Save.Gold, Save.statsData[(int)StatType.Life].actualLevel, Save.statsPermanents.level));
        Assert.Equal("2/80", TextOf("Life Level"));
    }

    [Fact]
    public void AFirstLevelCostsAtLeastOneGemUnlocksItsStatsAndRaisesEveryPrice()
    {
        OpenUpgrades(d => d.Gems = 3);
        // SpellPower stays hidden until Mana has its first level.
        Assert.False(Engine.Find("SpellPower").activeSelf);

        Buy("Mana", "Upgrade With Gems"); // 60 gold is under the 100 of a gem: one gem

        Assert.Equal((2, 1), (Save.Gems, Save.statsData[(int)StatType.Mana].actualLevel));
        Assert.True(Engine.Find("SpellPower").activeSelf && Engine.Find("ManaCost").activeSelf);
        // initial + per stat level + per player level above 1: 50 + 20 + 10 * 2, and 75 + 0 + 10 * 2
        Assert.Equal("90<sprite=0>", TextOf("Upgrade With Gold Price"));
        Assert.Equal(95, Save.statsData[(int)StatType.AttackDamage].actualCost);
    }

    [Fact]
    public void TheLastLevelShowsMaxAndCannotBeBoughtAgain()
    {
        OpenUpgrades(d =>
        {
            d.Gold = 100000;
            // 59 is one below the cap of 60, so one purchase reaches MAX.
            d.statsData[(int)StatType.Mana].actualLevel = 59;
        });
        Buy("Mana", "Upgrade With Gold");

        Assert.Equal(60, Save.statsData[(int)StatType.Mana].actualLevel);
        Assert.Equal("MAX", TextOf("Mana Level"));
        Assert.False(Engine.Find("Upgrade Buttons").activeSelf);
        // With the buttons hidden, the tap fails, so no level past 60 can be bought.
        Assert.False(Engine.Tap("Upgrade With Gold"));
    }
}
