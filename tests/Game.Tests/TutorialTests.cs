/*
 * Plays the tutorial from start to end with simulated taps, keys and frames, then checks what it
 * leaves in the save. Next taps a button a given number of times and waits 1.1 s after each tap,
 * so the next step is in place before it is read. PlayTheLevel steers the hero with fixed-priority
 * rules based on its position and on the Knight and Canon objects until the hero is turned off.
 * The second test opens the intro and the first camp visit straight from a scene or a written save
 * to check the Sir or Lady title in the texts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

public class TutorialTests : EngineTest
{
    /// <summary>
    /// Expected texts come from the localization table, so the tests do not depend on the wording
    /// of one language.
    /// </summary>
    static string Localized(string key) => LocalizationManager.Instance.GetLocalizedValue(key);

    static void Next(string button, int times)
    {
        for (int i = 0; i < times; i++)
        {
            // The button's name is the assert message, so a failed tap says which button it was.
            Assert.True(Engine.Tap(button), button);
            Engine.Run(1.1f);
        }
    }

    // The level as a player plays it: right all the way, jumping the step, the sword on what stands in the way,
    // the spell on the canon, and down through the wooden platform; until the exit takes the hero away.
    static void PlayTheLevel()
    {
        // Found once at the start; the same object's activeSelf is then checked on every frame.
        var hero = Object.FindObjectOfType<PlayerManager>();
        Engine.SetKey(KeyCode.D, true);
        // The loop ends when the exit turns the hero off, or after 60 s of simulated frames, so a
        // stuck hero fails the asserts that follow instead of looping forever.
        for (float time = 0; time < 60 && hero.gameObject.activeSelf; time += Engine.FrameTime)
        {
            Vector3 at = hero.transform.position;
            // Their activeSelf is read on every frame, so Find has to keep returning them after
            // they are turned off.
            GameObject knight = Engine.Find("Knight"), canon = Engine.Find("Canon");
            // The checks run in priority order, e.g. the jump window from x 9.3 to 10.5 comes
            // before attacking, and at most one of these keys is pressed per frame.
            if (at.x > 9.3f && at.x < 10.5f)
                Key(KeyCode.Space);
            else if (knight.activeSelf && Mathf.Abs(knight.transform.position.x - at.x) < 2)
                Key(KeyCode.K);
            else if (canon.activeSelf && canon.transform.position.x - at.x < 6)
                Key(KeyCode.L);
            else if (at.x > 38 && at.y > -1)
                Key(KeyCode.S);
            Engine.Frame();
        }
        // D is released and one more frame is run so the steps that follow don't start with the
        // hero still moving right.
        Engine.SetKey(KeyCode.D, false);
        Engine.Frame();
    }

    [Fact]
    public void NewSavePlaysTheTutorialToItsEndAndTheNextPlayStartsARun()
    {
        // A fixed seed makes the run's random choices the same every time.
        Engine.Seed(7);
        OpenMenu();
        Assert.True(Engine.Tap("Play"));
        Engine.Run(1.5f);

        // the tutorial level: the hero with the tutorial's stats, its title card, then the in-game hints one by one
        var hero = Object.FindObjectOfType<PlayerManager>();
        Assert.True(hero.inTutorial);
        // 200 attack damage marks the tutorial's stats, not a fresh hero's 50.
        Assert.Equal(200, hero.statsTemp.attackDamage);
        Assert.Equal("THE TRIAL", TextOf("Tutorial Start Title"));
        // Tips are numbered from 1 in object names but from 0 in localization keys.
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(Localized("tutorial_ingame_" + i), TextOf("Game Tutorial Tip " + (i + 1) + " Text"));
            Next("Game Tutorial Next", 1);
        }
        Assert.False(Shown("Game Tutorial"));
        // Finishing the in-game hints is written to the stored save right away, before the level
        // is played.
        Assert.True(StoredSave().TutorialInGame);
        Assert.False(Shown("Tutorial Start Screen"));

        PlayTheLevel();
        // The exit turns the hero off and the state is back to Menu.
        Assert.False(hero.gameObject.activeSelf);
        Assert.Equal(State.Menu, GameManager.Instance.GetState());
        Assert.True(Shown("Tutorial End Screen"));

        // the intro fades in over it: two steps, the hero's name, then the camp
        Engine.Run(3.5f);
        Assert.False(Shown("Well Done Banner"));
        Assert.Equal(Localized("tutorial_intro_0"), TextOf("Intro Step 1 Text"));
        Next("Intro Next", 2);
        Assert.True(Shown("Hero Name Screen"));
        // Done is not shown before a name is entered.
        Assert.False(Shown("Done"));
        Assert.True(Engine.TypeText("Name Input", "percival"));
        Assert.True(Engine.Tap("Done"));
        Engine.Run(1.1f);
        // The lower-case name comes back upper-cased after Sir, the title used when neither Sir
        // nor Lady was tapped.
        Assert.Equal(Localized("tutorial_intro_2") + "Sir PERCIVAL", TextOf("Intro Step 3 Text"));
        Next("Intro Next", 1);
        Assert.True(Shown("Camp Screen"));
        Next("Intro Next", 3);
        Assert.True(Shown("Scroll Hint"));
        // Six steps into the intro the tutorial is not yet marked as played; HasPlayTutorial is
        // only set by the last two Next taps.
        Assert.False(StoredSave().HasPlayTutorial);
        Next("Intro Next", 2);
        Assert.False(Shown("Intro Tutorial"));

        SaveData saved = StoredSave();
        Assert.True(saved.HasPlayTutorial);
        Assert.True(saved.TutorialInGame);
        Assert.Equal(("PERCIVAL", true), (saved.HeroName, saved.isSir));

        Assert.True(Engine.Tap("To The Camp"));
        Engine.Run(1);
        Assert.True(Shown("Main Menu"));

        // the game starts again: Play opens the upgrades, not the tutorial, and the dungeon's run begins
        Engine.Reset();
        OpenMenu();
        Assert.Equal("PERCIVAL", TextOf("Player Name"));
        Assert.True(Engine.Tap("Play"));
        Engine.Run(1);
        Assert.True(Shown("Upgrades Screen"));
        Assert.True(Engine.Tap("Enter Dungeon"));
        Engine.Run(0.5f);
        Assert.True(Engine.Tap("Yes"));
        Engine.Run(10);
        // With no tutorial level and a MapGenerator present, a generated dungeon was loaded
        // instead.
        Assert.Null(Engine.Find("Tutorial Level"));
        Assert.NotNull(Object.FindObjectOfType<MapGenerator>());
        Assert.Equal(State.Game, GameManager.Instance.GetState());
        hero = Object.FindObjectOfType<PlayerManager>();
        Assert.False(hero.inTutorial);
        Assert.True(hero.gameObject.activeInHierarchy);
        Assert.False(Shown("Game Tutorial"));
    }

    [Fact]
    public void TutorialTextsCallTheHeroSirOrLadyByName()
    {
        // the intro, as EndTutorial opens it: a Lady this time
        SceneManager.LoadScene("03_Tutorial");
        Engine.Run(0.5f);
        Engine.Find("Tutorial End Screen").SetActive(true);
        Engine.Run(3.5f);
        Next("Intro Next", 2);
        Engine.TypeText("Name Input", "Morgana");
        // Tapping Lady before Done sets isSir to false, which shows both in the text and in the
        // save.
        Assert.True(Engine.Tap("Lady"));
        Assert.True(Engine.Tap("Done"));
        Engine.Run(1.1f);
        Assert.Equal(Localized("tutorial_intro_2") + "Lady MORGANA", TextOf("Intro Step 3 Text"));
        Next("Intro Next", 6);
        Assert.Equal(("MORGANA", false), (StoredSave().HeroName, StoredSave().isSir));

        // the camp's first visit, for a Sir
        Engine.Reset();
        // A named save that has already played the tutorial, so Play leads to the camp and its
        // first-visit tips.
        WriteSave(save => (save.HasPlayTutorial, save.HeroName, save.isSir) = (true, "GAWAIN", true));
        OpenMenu();
        Engine.Tap("Play");
        Engine.Run(0.5f);
        Assert.True(Engine.Tap("My Hero"));
        Engine.Run(1);
        Assert.Equal(Localized("tutorial_camp_0_A") + "Sir GAWAIN" + Localized("tutorial_camp_0_B"), TextOf("Camp Tip 1 Text"));
        Next("Next Tip", 1);
        Assert.Equal(Localized("tutorial_camp_1"), TextOf("Camp Tip 2 Text"));
    }
}
