/*
 * Drives the store screen through scripted Session commands and checks both the shown text and the
 * saved preferences. The first test follows one save through a purchase, a refused click, a
 * reselect of an owned item and a purchase that spends every coin. The second checks how the saved
 * ownership array is filled out when the store opens.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Returns the StoreItem at a child index under the scroll view's content, so an index is the
    /// item's position among Content's children.
    /// </summary>
    private static StoreItem Item(int index)
    {
        return Play.Find("Store/ScrollView/Viewport/Content").transform.GetChild(index).GetComponent<StoreItem>();
    }

    [Fact]
    public void TheStoreSellsCharactersForSavedCoinsAndSelectsThem()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Title();
        Play.SavedCoins = 1200;
        var store = game.Run("send Store StoreUI.Show", "frames 1", "show Store");
        Assert.Contains("TextCoin (0, 0) \"1200\"", store);
        Assert.Contains("ImageCoin (20, 0)", store);
        Assert.Equal(8, Play.Find("Store/ScrollView/Viewport/Content").transform.childCount);
        Assert.Contains("TextName (0, 0) \"Goose\"\n          TextCost (0, 0) \"800\"", store);
        // On a fresh save, item 0 carries the Selected marker.
        Assert.True(Item(0).transform.Find("Selected").gameObject.activeSelf);

        game.Run("send Store/ScrollView/Viewport/Content/5 StoreItem.OnClick");
        var popup = game.Run("show Store/Popup");
        Assert.Contains("TextName (0, 0) \"Goose\"", popup);
        Assert.Contains("TextCoin (0, 0) \"800\"", popup);
        Assert.Contains("ImageCoin (40, 0)", popup);
        // Buying item 5 at 800 leaves 1200 - 800 = 400 coins, saves 5 as the character, marks slot
        // 5 owned and moves the Selected marker from item 0 to item 5.
        store = game.Run("send Store StoreUI.OnDecidePopup", "show Store");
        Assert.Equal(400, Play.SavedCoins);
        Assert.Contains("TextCoin (0, 0) \"400\"", store);
        Assert.Equal(5, PlayerPrefsX.GetInt("Character"));
        Assert.True(PlayerPrefsX.GetBoolArray("StoreInfo")[5]);
        Assert.True(Item(5).transform.Find("Selected").gameObject.activeSelf);
        Assert.False(Item(0).transform.Find("Selected").gameObject.activeSelf);

        // With 400 coins left, clicking item 6 leaves the popup hidden.
        game.Run("send Store/ScrollView/Viewport/Content/6 StoreItem.OnClick");
        Assert.False(Play.Find("Store/Popup").activeSelf);
        // Clicking item 2, one of the first four, saves it as the character and moves the marker
        // right away.
        game.Run("send Store/ScrollView/Viewport/Content/2 StoreItem.OnClick");
        Assert.Equal(2, PlayerPrefsX.GetInt("Character"));
        Assert.True(Item(2).transform.Find("Selected").gameObject.activeSelf);
        Assert.False(Item(5).transform.Find("Selected").gameObject.activeSelf);

        // Starting from 1000 coins, deciding on item 6 ends at 0, so it costs 1000.
        Play.SavedCoins = 1000;
        game.Run("send Store StoreUI.OnClose", "send Store StoreUI.Show");
        game.Run("send Store/ScrollView/Viewport/Content/6 StoreItem.OnClick");
        Assert.Contains("Select dialog requested", game.Run("send Store StoreUI.OnDecidePopup"));
        Assert.Equal(0, Play.SavedCoins);
    }

    [Fact]
    public void SavedPurchasesArePaddedToTheStoreWithTheFirstFourOwned()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Title();
        game.Run("send Store StoreUI.Show", "frames 1");
        Assert.Equal(new[] { true, true, true, true, false, false, false, false }, PlayerPrefsX.GetBoolArray("StoreInfo"));

        // A saved six-entry array t,f,f,f,f,t is padded with false to eight entries and has its
        // first four set true, giving t,t,t,t,f,t,f,f.
        PlayerPrefsX.SetBoolArray("StoreInfo", true, false, false, false, false, true);
        game.Run("load Title", "send Store StoreUI.Show", "frames 1");
        Assert.Equal(new[] { true, true, true, true, false, true, false, false }, PlayerPrefsX.GetBoolArray("StoreInfo"));
    }
}
