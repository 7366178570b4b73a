/*
 * Drives the hero's spell and talents through key input and stepped frames. Cast holds L for one
 * frame. The fireball test follows mana, the pooled FireBall, the cooldown image and a refused
 * recast. The talent tests compare formatted stats, or life and mana after a timed run, with
 * hand-written rows, each a worked expectation for one talent asset loaded from GameData/Powers.
 * Two tests compare Engine.ErrorCount before and after, so any newly logged error fails them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class SpellTests : EngineTest
{
    // L down for one frame: the spell
    static void Cast()
    {
        Engine.SetKey(KeyCode.L, true);
        Engine.Frame();
        // Releasing L right after the frame keeps it from staying down through the Engine.Run
        // calls that follow.
        Engine.SetKey(KeyCode.L, false);
    }

    /// <summary>
    /// Loads a power asset by its file name from the Resources folder GameData/Powers, typed as the
    /// subclass the caller asks for.
    /// </summary>
    static T Power<T>(string name) where T : Power => Resources.Load<T>("GameData/Powers/" + name);

    [Fact]
    public void KeyLCastsTheFireballThatSpendsManaFliesAwayAndStartsTheCooldown()
    {
        // The error count before the run is the baseline; the last assert fails if anything new
        // was logged.
        int errors = Engine.ErrorCount;
        PlayerManager hero = StartRun();
        Image cooldown = Engine.Find("Spell Cooldown").GetComponent<Image>();
        // The cooldown image stays hidden until the first cast.
        Assert.False(cooldown.gameObject.activeInHierarchy);

        Cast();
        // 0.4 s covers the 0.3 s cast time with some spare.
        Engine.Run(0.4f);
        // 0.3 s to cast, then 5 mana and a fireball from the pool, in front of the hero and flying on
        Assert.Equal(25, hero.GetMana());
        Assert.Equal("25/30", TextOf("Mana Text"));
        // Single throws if the pool has no active fireball or more than one, so this also checks
        // that exactly one was spawned.
        FireBall ball = Engine.FindAll<FireBall>().Single(f => f.gameObject.activeInHierarchy);
        float x = ball.transform.position.x;
        Assert.InRange(x - hero.transform.position.x, 0.5f, 2);
        Engine.Run(0.1f);
        // Moving more than 1 unit in 0.1 s means the ball travels faster than 10 units per second.
        Assert.True(ball.transform.position.x > x + 1);

        // the pad's cooldown fills over cast and cooldown (1.1 s); no second cast meanwhile
        Assert.True(cooldown.gameObject.activeInHierarchy);
        // About 0.5 s into the 1.1 s, the fill is near 0.45 if it counts up or 0.55 if it counts
        // down; the range accepts either.
        Assert.InRange(cooldown.fillAmount, 0.3f, 0.8f);
        // This recast lands about 0.5 s after the first cast, inside the cooldown, so mana is
        // still 25 half a second later.
        Cast();
        Engine.Run(0.5f);
        Assert.Equal(25, hero.GetMana());
        Engine.Run(0.3f);
        // About 1.3 s have now passed since the first cast, more than 1.1 s, so this cast goes
        // through: 25 - 5 = 20.
        Cast();
        Engine.Run(0.4f);
        Assert.Equal(20, hero.GetMana());
        Assert.Equal(errors, Engine.ErrorCount);
    }

    [Fact]
    public void WithoutEnoughManaNothingIsCastAndTheManaBarFlashes()
    {
        PlayerManager hero = StartRun();
        // 4 is one below the fireball's cost of 5.
        hero.SetMana(4);
        Image bar = Engine.Find("Mana Bar Background").GetComponent<Image>();

        Cast();
        Engine.Run(1);
        Assert.Equal(4, hero.GetMana());
        Assert.DoesNotContain(Engine.FindAll<FireBall>(), f => f.gameObject.activeInHierarchy);
        // One second after the refused cast, the bar's red channel still matches col_NoMana; four
        // seconds later the colour is plain white again.
        Assert.Equal(InGameUI.Instance.col_NoMana.r, bar.color.r);
        Engine.Run(4);
        Assert.Equal(Color.white, bar.color);
    }

    [Fact]
    public void TheThreePowersOfferedAreDifferentAndNotOwned()
    {
        StartRun();
        InventoryManager inventory = InventoryManager.Instance;
        Power[] all = Resources.LoadAll<Power>("GameData/Powers");
        // the fireball and nineteen more owned: four left to offer
        foreach (Power power in all.Where(p => p.type != PowerType.Fireball).Take(all.Length - 5))
        {
            // Spells and talents are added through separate inventory calls; anything that is not
            // a Spell is cast to Talent.
            if (power is Spell spell)
                inventory.AddSpell(spell);
            else
                inventory.AddTalent((Talent)power);
        }
        Power[] owned = inventory.GetAllPowers();
        Assert.Equal(all.Length - 4, owned.Length);
        // The offer is random, so it is drawn twenty times; every draw must hold three distinct
        // types, none of them already owned.
        for (int i = 0; i < 20; i++)
        {
            Power[] offered = inventory.GetNewRandomPower();
            Assert.Equal(3, offered.Select(p => p.type).Distinct().Count());
            Assert.DoesNotContain(offered, p => owned.Any(o => o.type == p.type));
        }
    }

    // Each talent learned by a fresh hero (life 100, mana 30, damage 50, attack speed 1, speed 1, spell power 1, drop 0.4)
    [Fact]
    public void ATalentChangesTheStatsItNames()
    {
        PlayerManager hero = StartRun();
        var table = new (string talent, string stats)[]
        {
            ("Bloodsucker", "life 80 mana 30 damage 50 attack 1 speed 1 spell 1 drop 0.4"),
            ("BullyWizard", "life 100 mana 38 damage 55 attack 1 speed 1 spell 1 drop 0.4"),
            ("DarkSacrifice", "life 75 mana 55 damage 50 attack 1 speed 1 spell 1 drop 0.4"),
            ("DivineBlessing", "life 116 mana 30 damage 50 attack 1 speed 1 spell 2 drop 0.4"),
            ("ForcedAmbition", "life 75 mana 30 damage 60 attack 1 speed 1 spell 1 drop 0.6"),
            ("GrailsPower", "life 109 mana 21 damage 50 attack 1 speed 1 spell 1 drop 0.4"),
            ("LightSword", "life 100 mana 30 damage 40 attack 1.3 speed 1 spell 1 drop 0.4"),
            ("PatiencesVirtue", "life 131 mana 30 damage 50 attack 1 speed 0.8 spell 1 drop 0.4"),
            ("Soulsucker", "life 100 mana 24 damage 50 attack 1 speed 1 spell 1 drop 0.4"),
            ("TheRunner", "life 100 mana 30 damage 50 attack 1 speed 1.2 spell 1 drop 0.4"),
            ("TwoHandedSword", "life 100 mana 30 damage 70 attack 0.75 speed 1 spell 1 drop 0.4"),
        };
        foreach (var (talent, stats) in table)
        {
            // A fresh PlayerStats before each AddTalent keeps one row's changes out of the next,
            // although the talents themselves stay in the inventory.
            hero.statsTemp = new PlayerStats();
            InventoryManager.Instance.AddTalent(Power<Talent>(talent));
            PlayerStats s = hero.statsTemp;
            // Both sides start with the talent's name so a failure shows which row broke;
            // Invariant prints decimals with a dot and 0.## drops trailing zeros, so 1.30 shows as
            // 1.3.
            Assert.Equal(talent + ": " + stats, talent + ": " + FormattableString.Invariant(
                $"life {s.maxLife} mana {s.maxMana} damage {s.attackDamage} attack {s.attackSpeed:0.##} speed {s.movementSpeed:0.##} spell {s.spellPower:0.##} drop {s.dropChance:0.##}"));
        }
    }

    // The talents that act over time (InventoryManager.Update), on the cost of a spell (SpellManager) or on a hit taken
    [Theory]
    [InlineData("AdvancedMedicine", 10.1f, "life 55 mana 10")]
    [InlineData("ArcaneRecovery", 8.1f, "life 50 mana 12")]
    [InlineData("Vampirism", 5.1f, "life 48 mana 10")]
    [InlineData("ArcaneSacrifice", 0.5f, "life 50 mana 8")]
    [InlineData("Sangreal", 0.1f, "life 38 mana 10")]
    public void ATalentThatActsOverTimeOrOnSpells(string talent, float seconds, string after)
    {
        PlayerManager hero = StartRun();
        // Life 50 and mana 10 are the baseline for each row, e.g. AdvancedMedicine expects life 55
        // after 10.1 s.
        hero.SetLife(50);
        hero.SetMana(10);
        InventoryManager.Instance.AddTalent(Power<Talent>(talent));
        if (talent == "ArcaneSacrifice")
        {
            // the fireball's 5 mana halved down to 2 (its life cost of 0 stays 0)
            Cast();
        }
        if (talent == "Sangreal")
        {
            // a hit of 12, between its 5 and 40: its 1 coin and 4 more over those 35 points, rounded up: 2 coins
            hero.ReceiveDamage(12, 1);
            // The coins are counted among the pool's children right after the hit, before any
            // frame runs.
            Assert.Equal(2, ObjectPoolManager.Instance.GetComponentsInChildren<Coin>().Length);
        }
        Engine.Run(seconds);
        // For ArcaneSacrifice, mana 8 is 10 minus the halved cost of 2; for Sangreal, life 38 is
        // 50 minus the 12 taken.
        Assert.Equal(after, "life " + hero.GetLife() + " mana " + hero.GetMana());
    }

    // Pause (also a second time, and from the minimap) stops the game on each tab; its close animation brings it back
    [Fact]
    public void PauseStopsTheGameOnEachTabAndClosingItResumes()
    {
        int errors = Engine.ErrorCount;
        StartRun();
        // Pause is opened again after a resume to show a second opening works, and through the
        // minimap between the two.
        foreach (string open in new[] { "Pause", "Minimap", "Pause" })
        {
            Assert.True(Engine.Tap(open));
            Engine.Run(0.5f);
            // timeScale 0 is the pause itself, checked after half a second of frames.
            Assert.Equal(0, Time.timeScale);
            foreach (string tab in new[] { "Spells", "Stats", "Talents", "Map" })
            {
                Assert.True(Engine.Tap(tab + " Tab"));
                // One frame lets the tapped tab switch to its selected sprite before it is read.
                Engine.Frame();
                Assert.Equal("Tab Selected", Engine.Find(tab + " Tab").GetComponent<Image>().overrideSprite.name);
            }
            // Map was the last tab tapped, so the big minimap is the one shown.
            Assert.True(Shown("Big Minimap"));
            Assert.True(Engine.Tap("Resume"));
            Engine.Run(0.5f);
            Assert.Equal(1, Time.timeScale);
            // activeSelf is checked, so the screen object itself has to be turned off, not just
            // hidden by a parent.
            Assert.False(Engine.Find("Pause Screen").activeSelf);
        }
        Assert.Equal(errors, Engine.ErrorCount);
    }
}
