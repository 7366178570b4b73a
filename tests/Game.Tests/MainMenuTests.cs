using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

public class MainMenuTests : EngineTest
{
    [Fact]
    public void MainMenuShowsTheSavedGoldGemsAndLevel()
    {
        // a save written by the game's own SaveManager, then the game closes
        var saveManager = new GameObject("SaveManager").AddComponent<SaveManager>();
        saveManager.saveData = new SaveData { Gold = 4321, Gems = 17, HasPlayTutorial = true };
        saveManager.saveData.statsPermanents.level = 12;
        saveManager.SaveLocal();
        Engine.Reset();

        SceneManager.LoadScene("01_MainMenu");
        Engine.Run(1);

        GameObject playerData = Engine.Find("Player Data");
        Assert.True(playerData.activeInHierarchy);
        string text = playerData.GetComponent<TextMeshProUGUI>().text;
        Assert.StartsWith("4321<sprite=0>", text);
        Assert.Contains(" 17<sprite=1>", text);
        Assert.EndsWith("Lv</color> 12", text);
        Assert.Contains("Main Menu/Play: button", Engine.Describe());
    }
}
