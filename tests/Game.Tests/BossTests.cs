using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class BossTests : EngineTest
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>
    /// Reads private instance fields only. A misspelt or renamed field makes GetField return null,
    /// so the test fails here with a NullReferenceException.
    /// </summary>
    static object Field(object o, string name) => o.GetType().GetField(name, Private).GetValue(o);

    // A saved run at the ninth level (stage 3, level 3) resumed by Play, its exit door taken: the boss level.
    static FinalBoss EnterBossLevel(int attackLevel = 0)
    {
        WriteSave(save =>
        {
            save.Gems = 5;
            // isRunSaved with runData lets Play resume this run, and the 3-3 assertion below
            // checks that it did.
            save.HasPlayTutorial = save.TutorialInGame = save.isRunSaved = true;
            save.statsData[(int)StatType.AttackDamage].actualLevel = attackLevel;
            save.runData = new RunData { Gold = 300, Life = 1000, Mana = 30, Level = 3, Stage = 3, Stats = new RunStats() };
        });
        Engine.Seed(5);
        OpenMenu();
        Assert.True(Engine.Tap("Play"));
        RunUntil(() => GameManager.Instance.GetState() == State.Game, 15);
        Assert.Equal("3-3", GamePlayManager.Instance.GetStage() + "-" + GamePlayManager.Instance.GetLvl());
        // Completing 3-3 and then taking Continue and Next Level leads into the boss level, which
        // the GetIsBossLvl assertion confirms.
        GamePlayManager.Instance.LevelCompleted();
        Engine.Run(2);
        Assert.True(Engine.Tap("Continue"));
        Engine.Run(1);
        Assert.True(Engine.Tap("Next Level"));
        RunUntil(() => GameManager.Instance.GetState() == State.Game, 15);
        Assert.True(GamePlayManager.Instance.GetIsBossLvl());
        return Object.FindObjectOfType<FinalBoss>();
    }

    static void RunUntil(System.Func<bool> done, float seconds)
    {
        // Stops early once done holds. A timeout fails nothing by itself; only the caller's
        // assertions do.
        for (float t = 0; t < seconds && !done(); t += Engine.FrameTime)
            Engine.Frame();
    }

    [Fact]
    public void TheHerosHitsTakeTheBossThroughItsPhasesToTheVictoryWithItsRewardOnce()
    {
        // The fight has to end inside the loop below, which allows 600 steps of 0.25 s, or 150 s
        // of play.
        FinalBoss boss = EnterBossLevel(attackLevel: 80);
        foreach (string power in new[] { "Fireball", "TheRunner" })
            InventoryManager.Instance.AddPower(Resources.Load<Power>("GameData/Powers/" + power));
        // Any error logged from here on fails the test at its end.
        int errors = Engine.ErrorCount;
        var lives = new List<float> { boss.sldLife.value };
        bool phaseTwo = false, hitInTheFall = false;
        // on the left platform, the boss's left hand in the sword's reach: swing until the boss goes down
        for (int i = 0; i < 600 && !Engine.Find("Victory Screen").activeSelf; i++)
        {
            // Every 20 steps is every 5 s of play.
            if (i % 20 == 0)
            {
                // back on the platform, facing the hand (a hit may have turned the hero round)
                PlayerManager.Instance.transform.position = new Vector3(122, 181, 0);
                Key(KeyCode.D);
            }
            // K is down on even steps and up on odd ones, so each press starts a fresh swing.
            Engine.SetKey(KeyCode.K, i % 2 == 0);
            Engine.Run(0.25f);
            // a hit on a hand while the boss sinks (as a spell's fire ball would land) ends nothing a second time
            if (boss.sldLife.value == 0 && !hitInTheFall)
            {
                boss.leftHand.GetComponent<HandManager>().CollidedWithSword(100, 1);
                hitInTheFall = true;
            }
            // Each new life value is kept once. The assertion after the loop needs more than ten
            // of them and prints them when it fails.
            if (boss.sldLife.value != lives[lives.Count - 1])
                lives.Add(boss.sldLife.value);
            phaseTwo |= (BossPhaseData)Field(boss, "_phaseData") == boss.secondPhaseData;
        }
        Assert.True(lives.Count > 10 && phaseTwo, string.Join(" ", lives));
        string screen = Engine.Describe();
        Assert.Contains("Victory Gold: \"10000 <sprite=0>\"", screen);
        Assert.Contains("Victory Gems: \"80 <sprite=1>\"", screen);
        Engine.Run(5);
        SaveData save = SaveManager.Instance.saveData;
        // After five more seconds the save holds 10300 gold, 85 gems and one new game, so the
        // extra hit during the fall added no second reward.
        Assert.Equal((300 + 10000, 5 + 80, 1), (save.Gold, save.Gems, save.NumNewGames));
        // the victory stays until a touch; then the run stats, whose power scores come in later than the next icon
        Assert.True(Engine.Find("Victory Screen").activeSelf);
        Engine.Press("Victory Title");
        Engine.Release("Victory Title");
        Engine.Frame();
        Assert.True(Engine.Find("Run Stats Screen").activeSelf);
        // Brought forward so that the scores have settled within the 9 s run below.
        Engine.Find("Run Stats Screen").GetComponent<RunStatsUI>().plusScoreStartTime = 0.3f;
        Engine.Run(9);
        // the run's 300 gold, the boss's 1000 and a power's 50, at the boss level 3-4: x (1 + 9 x 0.3)
        Assert.Equal("" + (int)((300 + 1000 + 50) * 3.7f), TextOf("Run Score"));
        Assert.Equal(errors, Engine.ErrorCount);
    }

    [Fact]
    public void TheBossPicksItsAttacksByWeightAndAnAttackInCooldownLeavesItsShareToTheNext()
    {
        FinalBoss boss = EnterBossLevel();
        BossAttack[] attacks = boss.firstPhaseData.attacks;
        var cooldowns = (List<BossAttack>)Field(boss, "coolDownAttacks");
        int[] Draw(BossAttack inCooldown)
        {
            var counts = new int[attacks.Length];
            for (int i = 0; i < 1100; i++)
            {
                foreach (BossAttack attack in attacks)
                    attack.available = attack != inCooldown;
                // Each draw starts from Waiting, with every attack but inCooldown available, so
                // one draw does not affect the next.
                typeof(FinalBoss).GetField("_state", Private).SetValue(boss, BossState.Waiting);
                typeof(FinalBoss).GetMethod("StartAttacking", Private).Invoke(boss, null);
                // The attack picked is read as the last one added to coolDownAttacks.
                counts[System.Array.IndexOf(attacks, cooldowns[cooldowns.Count - 1])]++;
            }
            return counts;
        }
        // mouth fire ball 30, left and right smash 20, left and right ground fire 15, big fire ball 10: of 110
        Assert.Equal(new[] { "MouthFireBall", "LeftSmash", "RightSmash", "LeftGroundFire", "RightGroundFire", "BigFireBall" }, attacks.Select(a => a.attackName));
        // With 1100 draws, each expected count is ten times the attack's weight, with 60 allowed
        // either way. With LeftSmash unavailable, its 200 go to RightSmash, the next attack in the
        // list.
        foreach (var (counts, expected) in new[] { (Draw(null), new[] { 300, 200, 200, 150, 150, 100 }), (Draw(attacks[1]), new[] { 300, 0, 400, 150, 150, 100 }) })
            for (int i = 0; i < counts.Length; i++)
                Assert.InRange(counts[i], expected[i] - 60, expected[i] + 60);
    }

    [Fact]
    public void AtHalfItsLifeTheBossTakesItsSecondPhase()
    {
        FinalBoss boss = EnterBossLevel();
        HandManager[] hands = { boss.leftHand.GetComponent<HandManager>(), boss.rightHand.GetComponent<HandManager>() };
        GameObject eye = Engine.Find("Boss Eye Left");
        // the number-two key is the editor's shortcut to the second phase: in play it changes nothing
        Key(KeyCode.Alpha2);
        // hits on the head count whole in the first phase; the change waits for the boss's next laugh or pause
        foreach (var (damage, life, phase) in new[] { (999, 0.5005f, 1), (1, 0.5f, 2), (100, 0.46f, 2) })
        {
            boss.CollidedWithSword(damage, 1);
            Assert.Equal(life, boss.sldLife.value, 4);
            // In the phase-one row this runs the full 25 s, so the assertions below see that no
            // change came.
            RunUntil(() => (int)Field(boss, "_currentPhase") == 2 && eye.activeSelf, 25);
            Assert.Equal(phase, (int)Field(boss, "_currentPhase"));
            Assert.Equal(phase == 2, eye.activeSelf);
            BossPhaseData data = phase == 1 ? boss.firstPhaseData : boss.secondPhaseData;
            Assert.Same(data, Field(boss, "_phaseData"));
            // Each hand takes on the phase's repetitions, canon damage and bullet speed.
            Assert.All(hands, hand => Assert.Equal((data.repetitions, data.damageCanons, data.speedBulletCanon), (hand.repetitions, hand.damageCanons, hand.speedBulletCanons)));
        }
    }

    [Fact]
    public void EachHandStateLeadsToItsNext()
    {
        FinalBoss boss = EnterBossLevel();
        HandManager left = boss.leftHand.GetComponent<HandManager>(), right = boss.rightHand.GetComponent<HandManager>();
        // no attack of the boss's own choosing and no laugh: after its first attack it only waits
        boss.firstPhaseData.waitTime = 1000;
        // the left hand holds the big fire ball for its own wait after the cast, not the wait after a crush
        left.timeWaitingAfterCast = 3;
        typeof(FinalBoss).GetField("_mayLaughAcumulative", Private).SetValue(boss, -1000000);
        var table = new (string attack, HandManager hand, string states)[]
        {
            ("LeftSmash", left, "Waiting GoingToTop MovingHorizontal Crushing MovingHorizontal Crushing Returning Idle"),
            ("RightSmash", right, "Waiting GoingToTop MovingHorizontal Crushing MovingHorizontal Crushing Returning Idle"),
            ("LeftGroundFire", left, "Waiting GroundFireAttack Returning Idle"),
            ("RightGroundFire", right, "Waiting GroundFireAttack Returning Idle"),
            ("CreateBigFireBall", left, "Waiting InvokeBigFire Returning Idle"),
            ("SpawnCanons", left, "SpawnCanons Returning Idle"),
            ("BroFist", right, "BroFist Returning Idle"),
            ("Laugh", left, "Laughing Waiting Idle"),
        };
        foreach (var (attack, hand, states) in table)
        {
            // Each row starts with the boss Waiting and both hands Idle.
            RunUntil(() => left.enabled && $"{Field(boss, "_state")}{Field(left, "_currentState")}{Field(right, "_currentState")}" == "WaitingIdleIdle", 40);
            MethodInfo method = typeof(FinalBoss).GetMethod(attack);
            // Methods that take a parameter are given 2.
            method.Invoke(boss, method.GetParameters().Length == 0 ? null : new object[] { 2f });
            var seen = new List<string> { Field(hand, "_currentState").ToString() };
            var times = new List<float> { Time.timeSinceLevelLoad };
            RunUntil(() =>
            {
                string state = Field(hand, "_currentState").ToString();
                if (state != seen[seen.Count - 1])
                {
                    seen.Add(state);
                    times.Add(Time.timeSinceLevelLoad);
                }
                return state == "Idle";
            }, 30);
            Assert.Equal(attack + ": " + states, attack + ": " + string.Join(" ", seen));
            // times[1] to times[2] is the time spent in InvokeBigFire: the cast plus the 3 s wait
            // set above, with slack either way.
            if (attack == "CreateBigFireBall")
                Assert.InRange(times[2] - times[1], left.timeCasting + 2.9f, left.timeCasting + 3.2f);
        }
    }
}
