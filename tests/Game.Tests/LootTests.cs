using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class LootTests : EngineTest
{
    /// <summary>
    /// Without includeInactive, GetComponentsInChildren returns only active objects, so this counts
    /// what lies on the ground now, not the whole pool.
    /// </summary>
    static int Shown<T>() where T : Collectable => ObjectPoolManager.Instance.GetComponentsInChildren<T>().Length;

    // What one drop puts out of the pools: coins, bags, health and mana potions
    static (int, int, int, int) Dropped(System.Action drop)
    {
        // Everything out of the pools goes back first, so the counts after drop() hold only what
        // this one drop put out.
        foreach (Collectable thrown in ObjectPoolManager.Instance.GetComponentsInChildren<Collectable>())
            thrown.gameObject.SetActive(false);
        drop();
        // The tuple order (coins, bags, health, mana) is the order the expected tiers and outcomes
        // below are written in.
        return (Shown<Coin>(), Shown<Bag>(), Shown<HealthPotion>(), Shown<ManaPotion>());
    }

    [Fact]
    public void HittingAChestOpensItAndWalkingOverItsCoinsAddsTheirGold()
    {
        PlayerManager hero = StartRun(2);
        Room start = MapGenerator.Instance.transform.GetChild(0).GetComponent<Room>();
        Room next = Array.Find(start.doors, d => d.active).room;
        Hold(KeyCode.A, 8, () => next.gameObject.activeSelf);
        // the room as if its content were a chest only (enemies and hazards are other jobs)
        Chest chest = next.GetComponentInChildren<Chest>(true);
        foreach (NestedPrefab nested in next.GetComponentsInChildren<NestedPrefab>(true))
            nested.gameObject.SetActive(nested.gameObject == chest.gameObject);
        // This stops within 0.8 units to the right of the chest, close enough for the attack on K
        // to reach it.
        Hold(KeyCode.A, 3, () => hero.transform.position.x < chest.transform.position.x + 0.8f);

        int coins = 0, bags = 0;
        for (int hit = 1; hit <= chest.values.hitsToOpen; hit++)
        {
            Assert.Equal("chest_closed", chest.GetComponent<SpriteRenderer>().sprite.name);
            Hold(KeyCode.K, 0.01f);
            // This waits up to one second, leaving early once the chest dies, so the drop is
            // counted on the frame it appears.
            for (float time = 0; time < 1 && !chest.isDeath; time += Engine.FrameTime)
                Engine.Frame();
            (coins, bags) = (Shown<Coin>(), Shown<Bag>());
            // isDeath turns true only on the hit that reaches hitsToOpen, never earlier.
            Assert.Equal(hit == chest.values.hitsToOpen, chest.isDeath);
            Engine.Run(0.5f);
        }
        Assert.Equal("chest_open", chest.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(coins + bags > 0);
        Assert.Equal(1, StatsManager.Instance.GetLevelStats().chestsOpened);

        // they fall around the hero, who picks them all up
        Engine.Run(1.5f);
        Assert.Equal((0, 0), (Shown<Coin>(), Shown<Bag>()));
        DropCollectablesManager drops = DropCollectablesManager.Instance;
        // Gold is worked from the prefabs' own amounts, so changing a coin's or bag's value keeps
        // this test right.
        int gold = coins * drops.coin.GetComponent<Coin>().amoutOfCoins + bags * drops.bag.GetComponent<Bag>().amoutOfCoins;
        Assert.Equal(gold, hero.GetNGold());
        Assert.Equal(gold + "<sprite=0>", TextOf("Gold Text"));
        Assert.Equal(gold + " " + LocalizationManager.Instance.GetLocalizedValue("gold"), hero.goldEffect.GetComponent<TextMeshPro>().text);
    }

    [Fact]
    public void ChestsDropTheirTierAndBreakablesDropByTheirChances()
    {
        StartRun(6);
        // a chest's tier comes from one roll: up to 0.6 five coins, up to 0.9 three coins and a bag, else five coins and two bags
        Chest chest = Engine.FindAll<Chest>().First();
        // The tiers are indexed by the roll bands given in the comment above: 0 up to 0.6, 1 up to
        // 0.9, 2 above.
        var tiers = new[] { (5, 0, 0, 0), (3, 1, 0, 0), (5, 2, 0, 0) };
        var seen = new System.Collections.Generic.HashSet<int>();
        // Up to 49 seeds are tried, stopping once all three tiers have been seen.
        for (int seed = 1; seed < 50 && seen.Count < 3; seed++)
        {
            Engine.Seed(seed);
            // This is the same first value the drop will draw after the reseed below. The test
            // rests on the tier roll being Drop's first Random call.
            float roll = UnityEngine.Random.Range(0f, 1f);
            int tier = roll <= 0.6f ? 0 : roll <= 0.9f ? 1 : 2;
            Engine.Seed(seed);
            Assert.Equal(tiers[tier], Dropped(chest.Drop));
            seen.Add(tier);
        }
        Assert.Equal(3, seen.Count);

        // a barrel (DestructibleValues, stage 1): 40% drop; of them 30% a potion, half health; else gold, mostly one coin
        Destructible barrel = Engine.Find("Barrel").GetComponent<Destructible>();
        // A fixed seed keeps the 1000 breaks the same on every run, so the ranges below cannot
        // fail by chance.
        Engine.Seed(3);
        int breaks = 1000, drops = 0, potions = 0, health = 0, oneCoin = 0;
        for (int i = 0; i < breaks; i++)
        {
            (int coins, int bags, int healthPotions, int manaPotions) = Dropped(barrel.Drop);
            // These are the only shapes a barrel drop may take: nothing, one potion, or gold as 1
            // to 3 coins or a coin and a bag.
            Assert.Contains((coins, bags, healthPotions + manaPotions), new[] { (0, 0, 0), (0, 0, 1), (1, 0, 0), (2, 0, 0), (3, 0, 0), (1, 1, 0) });
            drops += coins + bags + healthPotions + manaPotions > 0 ? 1 : 0;
            potions += healthPotions + manaPotions;
            health += healthPotions;
            oneCoin += coins == 1 && bags == 0 ? 1 : 0;
        }
        // 40% of 1000 is 400; the range allows 50 either way.
        Assert.InRange(drops, 350, 450);
        // Potions should be about 30% of drops; the range is 23% to 37%.
        Assert.InRange(potions, 0.23f * drops, 0.37f * drops);
        Assert.InRange(health, 0.36f * potions, 0.64f * potions);
        // drops - potions is the number of gold drops. About 70% of them should be a single coin,
        // within 62% to 78%.
        Assert.InRange(oneCoin, 0.62f * (drops - potions), 0.78f * (drops - potions));

        // a statue drops by its kind: a Valquiria a bag and a health potion
        Statue statue = Engine.FindAll<Statue>().First(s => s.type == StatueType.Valquiria);
        Assert.Equal((0, 1, 1, 0), Dropped(statue.Drop));
    }

    [Fact]
    public void TreasurerDoublesPickedUpGoldAndPotionsFillUpToTheMaximum()
    {
        PlayerManager hero = StartRun(6, save => save.TreasurerItemBought = true);
        hero.SubstractLife(20);
        hero.SubstractMana(10);
        // Life 100 - 20 = 80 and mana 30 - 10 = 20, so both potions overshoot the maximum.
        Assert.Equal((80, 20), (hero.GetLife(), hero.GetMana()));

        // a coin (5) and a bag (25), a health potion (30) and a mana potion (15) thrown at the hero's feet
        DropCollectablesManager drops = DropCollectablesManager.Instance;
        drops.DropGold(1, 1, hero.transform.position);
        drops.DropHealthPotion(1, hero.transform.position);
        drops.DropManaPotion(1, hero.transform.position);
        // The references are taken now, while the pieces are active. After pickup they are
        // inactive and this call would skip them.
        Collectable[] thrown = ObjectPoolManager.Instance.GetComponentsInChildren<Collectable>();
        Engine.Run(1.5f);
        // With Treasurer each pickup counts twice: 2 * (5 + 25) = 60.
        Assert.Equal(2 * (5 + 25), hero.GetNGold());
        // Potions stop at the maximum: 80 + 30 caps at 100, and 20 + 15 caps at 30.
        Assert.Equal((100, 30), (hero.GetLife(), hero.GetMana()));
        Assert.Equal("100/100", TextOf("Life Text"));

        // each comes back from its pool (off, moved, on, as ObjectPoolManager does) above the hero's head, where the
        // Sangreal talent drops its coins, and is picked up again
        hero.SubstractLife(20);
        hero.SubstractMana(10);
        foreach (Collectable again in thrown)
        {
            // Off, move, then on, so OnEnable runs with the piece already at its new position, as
            // when a pool hands it out.
            again.gameObject.SetActive(false);
            again.transform.position = hero.transform.position + new Vector3(0, 1.5f, 0);
            again.gameObject.SetActive(true);
        }
        Engine.Run(1.5f);
        // The second pickup doubles again: 60 + 60 = 120.
        Assert.Equal(4 * (5 + 25), hero.GetNGold());
        Assert.Equal((100, 30), (hero.GetLife(), hero.GetMana()));
    }
}
