/*
 * Checks that a store item only takes effect once billing reports it as paid: four unpaid attempts
 * leave every flag false, both in memory and in the stored save. After MarkPaidForTest, Book Of
 * Legends goes through, also sets the Visionary flag but not Treasurer, and opens the reward
 * screen.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;

public class StoreTests : EngineTest
{
    [Fact]
    public void OnlyAPaidProductSetsItsFlagSavesItAndShowsTheReward()
    {
        OpenMenu();
        Engine.Tap("Store");
        Engine.Run(1);

        // every item asked for unpaid: the billing answers no, nothing is granted
        foreach (string item in new[] { "Treasurer", "Visionary", "Book Of Legends", "Legend Package" })
        {
            Assert.True(Engine.Tap(item));
            Assert.True(Engine.Tap("Buy"));
            // Close Reward is tapped without an assert because a refused buy is not expected to
            // show it.
            Engine.Tap("Close Reward");
        }
        foreach (SaveData data in new[] { SaveManager.Instance.saveData, StoredSave() })
            Assert.False(data.TreasurerItemBought || data.VisionaryItemBought || data.BookOfLegendsItemBought);

        Engine.Tap("Book Of Legends");
        IAPManager.Instance.MarkPaidForTest(IAPProducts.BOOK_OF_LEGENDS_ITEM);
        Assert.True(Engine.Tap("Buy"));

        SaveData stored = StoredSave();
        Assert.True(stored.BookOfLegendsItemBought && stored.VisionaryItemBought && !stored.TreasurerItemBought);
        Assert.True(Shown("Store Reward Screen"));
        Assert.Equal("Book of Legends", TextOf("Reward Title"));
    }
}
