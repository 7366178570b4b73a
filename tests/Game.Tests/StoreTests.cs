using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

public class StoreTests : EngineTest
{
    static SaveData Stored()
    {
        var stored = new SaveData();
        JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString("saveGameLocal"), stored);
        return stored;
    }

    [Fact]
    public void OnlyAPaidProductSetsItsFlagSavesItAndShowsTheReward()
    {
        SceneManager.LoadScene("01_MainMenu");
        Engine.Run(1);
        Engine.Tap("Store");
        Engine.Run(1);

        // every item asked for unpaid: the billing answers no, nothing is granted
        foreach (string item in new[] { "Treasurer", "Visionary", "Book Of Legends", "Legend Package" })
        {
            Assert.True(Engine.Tap(item));
            Assert.True(Engine.Tap("Buy"));
            Engine.Tap("Close Reward");
        }
        foreach (SaveData data in new[] { SaveManager.Instance.saveData, Stored() })
            Assert.False(data.TreasurerItemBought || data.VisionaryItemBought || data.BookOfLegendsItemBought);

        Engine.Tap("Book Of Legends");
        IAPManager.Instance.MarkPaidForTest(IAPProducts.BOOK_OF_LEGENDS_ITEM);
        Assert.True(Engine.Tap("Buy"));

        SaveData stored = Stored();
        Assert.True(stored.BookOfLegendsItemBought && stored.VisionaryItemBought && !stored.TreasurerItemBought);
        Assert.True(Engine.Find("Store Reward Screen").activeInHierarchy);
        Assert.Equal("Book of Legends", Engine.Find("Reward Title").GetComponent<TextMeshProUGUI>().text);
    }
}
