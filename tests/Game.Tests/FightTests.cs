using System;
using TMPro;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class FightTests : EngineTest
{
    // Through a door of the first room into a room with content, where that enemy (one of the enemy variants) is the only
    // one; the hero, immortal, stands dx from it
    static T Meet<T>(string enemyName, float dx) where T : EnemyManager
    {
        PlayerManager hero = PlayerManager.Instance;
        // Immortal, so the room's enemies cannot end the run while it is set up.
        hero.inmortal = true;
        Room start = MapGenerator.Instance.transform.GetChild(0).GetComponent<Room>();
        // The first door whose slot is active and whose room holds nested content; the start room
        // itself is only the way in.
        DoorTrigger door = Array.Find(start.GetComponentsInChildren<DoorTrigger>(true), d => start.doors[d.doorPosition].active && start.doors[d.doorPosition].room.GetComponentInChildren<NestedPrefab>(true) != null);
        Room room = start.doors[door.doorPosition].room;
        // Standing on the door's trigger takes the hero into that room, which the next assert
        // checks.
        hero.transform.position = door.transform.position;
        Engine.Run(0.5f);
        Assert.True(room.gameObject.activeInHierarchy);
        T enemy = null;
        foreach (NestedPrefab nested in room.GetComponentsInChildren<NestedPrefab>(true))
        {
            if (nested.type != NestedType.Enemies)
                continue;
            // Only the first enemy with that name stays active; every other enemy in the room is
            // switched off, including others with the same name. The room must hold one, or
            // `enemy` stays null.
            bool chosen = enemy == null && nested.name == enemyName;
            nested.gameObject.SetActive(chosen);
            if (chosen)
                enemy = nested.GetComponent<T>();
        }
        hero.transform.position = enemy.transform.position + new Vector3(dx, 0.25f, 0);
        return enemy;
    }

    // Left of the enemy, facing it, one swing of the sword (key K), from 1.9 units: the sword reaches (1.7 + half the
    // enemy's width), a knight's does not (1.4 + half the hero's width)
    static void Swing(EnemyManager enemy)
    {
        PlayerManager.Instance.transform.position = enemy.transform.position + new Vector3(-1.9f, 0.25f, 0);
        // D first, so the hero faces the enemy on its right; each key is down for one frame.
        Key(KeyCode.D);
        Key(KeyCode.K);
        // 0.8 s for the swing to land and its damage text to show.
        Engine.Run(0.8f);
    }

    // The text of a pop-up shown in the room (the pools warm up far away, at -100)
    static string PopUp(string name)
    {
        foreach (TextMeshPro text in Engine.FindAll<TextMeshPro>())
            if (text.gameObject.activeInHierarchy && text.name == name + "(Clone)" && text.transform.position.x > 100)
                return text.text;
        return null;
    }

    [Fact]
    public void SwordHitsAKnightUntilItDiesDropsLootAndCountsTheKill()
    {
        int errors = Engine.ErrorCount;
        StartRun(8);
        var knight = Meet<Knight>("Knight", -1.9f);
        // A certain drop, so the loot check at the end does not depend on chance.
        knight.values.probabilityMainDrop = 1;

        Swing(knight);
        Assert.Equal("50", PopUp("Damage Text"));
        // 120 life - 50 = 70, so 70/120 ≈ 0.583.
        Assert.Equal(70f / 120, knight.sldLife.value, 3);
        Assert.True(knight.sldLife.gameObject.activeInHierarchy);

        Vector3 last = knight.transform.position;
        // 70 life left needs two more 50-point swings; the limit of 5 keeps a miss from looping
        // forever.
        for (int i = 0; i < 5 && knight.gameObject.activeSelf; i++)
        {
            // Kept from before the swing that kills, since the loot is looked for within 3 units
            // of where the knight was.
            last = knight.transform.position;
            Swing(knight);
        }
        Assert.False(knight.gameObject.activeSelf);
        Assert.True(knight.itemData.destroyed);
        Assert.Equal(1, StatsManager.Instance.GetKnightKilled());
        Assert.Equal(1, StatsManager.Instance.GetEnemiesKilled());
        Assert.Contains(Engine.FindAll<Collectable>(), c => c.gameObject.activeInHierarchy && Vector3.Distance(c.transform.position, last) < 3);
        Assert.Equal(errors, Engine.ErrorCount);
    }

    [Fact]
    public void ACriticalHitMultipliesTheDamageAndIsRecorded()
    {
        PlayerManager hero = StartRun(8);
        var knight = Meet<Knight>("Knight", -1.9f);

        // Critical certain: 50 x 2 = 100, leaving 20 of 120.
        hero.statsTemp.criticalChance = 1;
        Swing(knight);
        Assert.Equal("100", PopUp("Critical Text"));
        Assert.Equal(20f / 120, knight.sldLife.value, 3);
        Assert.Equal(100, SaveManager.Instance.saveData.globalStats.MaxCritical);

        hero.statsTemp.criticalChance = 0;
        // A plain 50 after the 20 left kills the knight.
        Swing(knight);
        Assert.Equal("50", PopUp("Damage Text"));
        Assert.False(knight.gameObject.activeSelf);
    }

    [Fact]
    public void ResistanceCutsTheDamageTheHeroReceives()
    {
        // level 15 of 30: 15% of a hit is taken off, rounded up
        PlayerManager hero = StartRun(save: save => SetLevel(save, StatType.Resistance, 15));
        hero.ReceiveDamage(20, 1);
        Assert.Equal(100 - (20 - 3), hero.GetLife());
    }

    [Fact]
    public void AfterAHitTheHeroIsInvulnerableForItsStatTime()
    {
        // level 10: 1 + 10 x 0.05 = 1.5 seconds after the push lands (about half a second)
        PlayerManager hero = StartRun(save: save => SetLevel(save, StatType.InvulnerabilityTime, 10));
        Assert.Equal(1.5f, hero.statsTemp.invulnerabilityTime, 2);
        hero.ReceiveDamage(10, 1);
        Assert.Equal(90, hero.GetLife());

        // 1.8 s falls inside the push (about 0.5 s) plus 1.5 s; another 0.5 s (2.3 s in all) is
        // past it.
        Engine.Run(1.8f);
        hero.ReceiveDamage(10, 1);
        Assert.Equal(90, hero.GetLife());
        Engine.Run(0.5f);
        hero.ReceiveDamage(10, 1);
        Assert.Equal(80, hero.GetLife());
    }

    [Fact]
    public void AnEnemyAttacksOnlyWhenTheHeroIsWithinItsReach()
    {
        PlayerManager hero = StartRun(11);
        // a knight's reach is 1.4 units: it waits at 4 units away and swings at 1; an archer shoots from 4 units
        var knight = Meet<Knight>("Knight", -4f);
        // An enemy counts as attacking while its current sprite is one of its attack sprites.
        Func<HumanoidEnemy, bool> attacking = e => Array.IndexOf(e.data.attackSprites, e.GetComponent<SpriteRenderer>().sprite) >= 0;
        // Over 15 frames at 4 units, the knight never shows an attack sprite.
        for (int i = 0; i < 15; i++)
        {
            Engine.Frame();
            Assert.False(attacking(knight));
        }
        hero.transform.position = knight.transform.position + new Vector3(-1f, 0.25f, 0);
        Engine.Run(0.1f);
        Assert.True(attacking(knight));

        // A second room; the hero is made mortal only after 2 s, so only damage taken from then on
        // is measured.
        var archer = Meet<RetardArcher>("Archer", -4f);
        Engine.Run(2);
        hero.inmortal = false;
        int life = hero.GetLife();
        Engine.Run(0.1f);
        Assert.True(attacking(archer));
        // its arrow, from the ARROW_EASY pool, hits for its damage at this level (x1)
        for (int i = 0; i < 90 && hero.GetLife() == life; i++)
            Engine.Frame();
        Assert.Equal(life - archer.data.attackDamage, hero.GetLife());

        // a canon of that room that does not follow the hero, with a reach of 3 units: it waits at 4 units away and shoots at 1
        var canon = Array.Find(archer.transform.parent.GetComponentsInChildren<StaticEnemy>(true), c => c.name == "Canon");
        // The archer is switched off so that only the canon can act.
        archer.gameObject.SetActive(false);
        canon.gameObject.SetActive(true);
        (canon.followPlayer, canon.activationDistance) = (false, 3);
        hero.transform.position = canon.transform.position + new Vector3(-4f, 0.25f, 0);
        Func<bool> shooting = () => Array.IndexOf(canon.animationSprites, canon.GetComponent<SpriteRenderer>().sprite) >= 0;
        Engine.Run(1);
        Assert.False(shooting());
        hero.transform.position = canon.transform.position + new Vector3(-1f, 0.25f, 0);
        Engine.Run(0.5f);
        Assert.True(shooting());
    }
}
