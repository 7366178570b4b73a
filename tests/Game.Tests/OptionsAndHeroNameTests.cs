/*
 * Drives the options screens and the hero sheet with taps, typed text and Escape presses, then
 * uses Engine.Reset as a restart and checks what was kept. One test checks that music off, the
 * name and the Lady choice survive quit and restart. Another loads a truncated save and expects a
 * fresh game. The last checks that the close buttons and Escape both step back one screen at a
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class OptionsAndHeroNameTests : EngineTest
{
    /// <summary>
    /// The key is pressed for one frame and released for the next, so code that checks for a
    /// key-down sees exactly one press.
    /// </summary>
    static void Escape()
    {
        Engine.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Engine.SetKey(KeyCode.Escape, false);
        Engine.Frame();
    }

    [Fact]
    public void MusicOffAndHeroNameAreThereAfterQuitAndRestart()
    {
        OpenMenu();
        Assert.True(Engine.Tap("Options"));
        Engine.Frame();
        Assert.True(Engine.Tap("Music"));
        Assert.True(Engine.Tap("Store") && Engine.Tap("My Hero"));
        Engine.Run(1);
        Assert.True(Engine.Tap("Edit Name"));
        Engine.Frame();
        Assert.False(Engine.Tap("Done")); // no name yet: no Done
        // Typing a name and then clearing it leaves the input empty for the next check.
        Assert.True(Engine.TypeText("Name Input", "arthur") && Engine.TypeText("Name Input", ""));
        Assert.False(Engine.Tap("Done")); // an empty name cannot be done
        Engine.TypeText("Name Input", "arthur");
        // Choosing Lady is what later makes isSir false.
        Assert.True(Engine.Tap("Lady") && Engine.Tap("Done"));
        Assert.True(Shown("Hero Sheet"));
        Engine.Tap("Close Hero");
        Engine.Tap("Back To Menu");
        Escape(); // twice on the main menu: the quit window
        Escape();
        // Quit only sets QuitRequested; Reset then plays the role of a fresh start.
        Assert.True(Engine.Tap("Quit") && Engine.QuitRequested);
        Engine.Reset();

        OpenMenu();
        // The typed "arthur" is shown upper-cased as "ARTHUR".
        Assert.Equal("ARTHUR", TextOf("Player Name"));
        Engine.Tap("Options");
        Engine.Frame();
        // Only Music was tapped, so Music is off while Sound stays on.
        Assert.False(Engine.Find("Music").GetComponent<Toggle>().isOn);
        Assert.True(Shown("Music Off") && !Shown("Music On"));
        Assert.True(Engine.Find("Sound").GetComponent<Toggle>().isOn);
        Assert.False(SaveManager.Instance.saveData.isSir);
    }

    [Fact]
    public void BrokenSaveAtStartGivesANewGame()
    {
        // The JSON is cut off in the middle, so it cannot be parsed.
        PlayerPrefs.SetString("saveGameLocal", "{\"Gold\": 9, \"Gems\":");
        int errors = Engine.ErrorCount;
        OpenMenu();

        Assert.Equal(errors + 1, Engine.ErrorCount); // the game's own "Error loading JSON", nothing thrown
        // Gold is 0 as in a new game, not the 9 from the partial text.
        Assert.Equal(0, SaveManager.Instance.saveData.Gold);
        Assert.True(Engine.Tap("Options"));
    }

    [Fact]
    public void BackFromEachOptionsScreenReturnsToTheOneBefore()
    {
        OpenMenu();
        Engine.Tap("Options");
        Engine.Tap("Credits");
        Assert.True(Shown("Credits Screen") && !Shown("Options Panel"));
        Engine.Tap("Close Credits");
        Assert.True(Shown("Options Panel") && !Shown("Credits Screen"));
        Engine.Tap("Controls");
        Engine.Tap("Close Controls");
        Assert.True(Shown("Options Panel") && !Shown("Controls Panel"));
        Engine.Tap("Close Options");
        Assert.True(Shown("Main Menu") && !Shown("Options Panel"));
        Engine.Tap("Options");
        Engine.Tap("Credits");
        // Escape closes Credits and Controls as their close buttons do; a third Escape leaves
        // Options for the menu without opening the quit window.
        Escape();
        Assert.True(Shown("Options Panel"));
        Engine.Tap("Controls");
        Escape();
        Assert.True(Shown("Options Panel") && !Shown("Controls Panel"));
        Escape();
        Assert.True(Shown("Main Menu") && !Shown("Options Panel") && !Shown("Quit Window"));
    }
}
