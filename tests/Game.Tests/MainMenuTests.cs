/*
 * Checks that gold, gems and player level written to a save show up in the main menu's Player Data
 * text after the menu opens.
 */
using TMPro;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class MainMenuTests : EngineTest
{
    [Fact]
    public void MainMenuShowsTheSavedGoldGemsAndLevel()
    {
        // a save written by the game's own SaveManager, then the game closes
        WriteSave(save =>
        {
            (save.Gold, save.Gems, save.HasPlayTutorial) = (4321, 17, true);
            save.statsPermanents.level = 12;
        });
        OpenMenu();

        GameObject playerData = Engine.Find("Player Data");
        Assert.True(playerData.activeInHierarchy);
        string text = playerData.GetComponent<TextMeshProUGUI>().text;
        // The three values are checked by prefix, substring and suffix, so the spacing and colour
        // tags between them can change without failing the test.
        Assert.StartsWith("4321<sprite=0>", text);
        Assert.Contains(" 17<sprite=1>", text);
        Assert.EndsWith("Lv</color> 12", text);
        Assert.Contains("Main Menu/Play: button", Engine.Describe());
    }
}
