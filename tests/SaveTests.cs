/*
 * Checks the save files the game writes into its data folder. A file that cannot be read back,
 * such as one cut to its first 20 bytes, reads as empty and is rewritten by the next change. The
 * price tables are checked to agree on every product id.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void PrefsStateIsEncryptedAndTiedToTheDevice()
    {
        using Game game = new Game();
        PrefsStateSaver saver = new PrefsStateSaver();
        saver.AddCoins(50);
        saver.DeductCoins(20);
        saver.UpdateLevels(2);
        saver.UpdateVehicles(3);
        saver.SetCurVehId(3);
        Assert.Equal(30, saver.GetPrefsTotalCoins());
        Assert.Equal("2;", saver.GetPrefsUnlockedLevels());
        Assert.Equal("3;", saver.GetPrefsUnlockedVehicles());
        Assert.Equal(3, saver.GetPrefsCurVehId());
        string file = Path.Combine(game.DataDir, "pss.xml");
        // Key names must not appear as plain text in the saved file.
        Assert.DoesNotContain("total_coins", Encoding.UTF8.GetString(File.ReadAllBytes(file)));

        PrefsStateSaver.PrefsState other = saver.LoadMatchState();
        // A state saved under another device id makes later writes have no effect: coins stay 30
        // and remove-ads reads "false".
        other.deviceId = "another-device";
        saver.SaveMatchState(other);
        saver.AddCoins(100);
        saver.SetRemAdsPurchase("true");
        Assert.Equal(30, saver.GetPrefsTotalCoins());
        Assert.Equal("false", saver.GetPrefsRemAdsValue());

        // Cutting the file to 20 bytes makes it unreadable, so coins read 0 and the next add
        // starts from there.
        File.WriteAllBytes(file, File.ReadAllBytes(file)[..20]);
        Assert.Equal(0, saver.GetPrefsTotalCoins());
        saver.AddCoins(5);
        Assert.Equal(5, saver.GetPrefsTotalCoins());
    }

    [Fact]
    public void XmlPrefsKeepATokenCount()
    {
        using Game game = new Game();
        MyXMLPrefs prefs = new MyXMLPrefs();
        // -1 means no token count is saved yet.
        Assert.Equal(-1, prefs.GetPrefsTokens());
        prefs.AddTokens(InAppData.TOKENS_1);
        prefs.AddTokens(InAppData.TOKENS_2);
        // The two bundle constants add up to 25, and taking 3 leaves 22.
        prefs.DeductTokens(3);
        Assert.Equal(22, prefs.GetPrefsTokens());
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, prefs.GetPrefsDeviceId());
        string file = Path.Combine(game.DataDir, "myps.xml");
        Assert.DoesNotContain("prefs_tokens", Encoding.UTF8.GetString(File.ReadAllBytes(file)));
        // After truncation or DeleteFile, the count reads -1 again until a new add or save writes
        // it.
        File.WriteAllBytes(file, File.ReadAllBytes(file)[..20]);
        Assert.Equal(-1, prefs.GetPrefsTokens());
        prefs.AddTokens(2);
        Assert.Equal(2, prefs.GetPrefsTokens());
        prefs.DeleteFile();
        Assert.Equal(-1, prefs.GetPrefsTokens());
        prefs.SavePrefsTokens(5);
        Assert.Equal(0, prefs.IsPrefsTokensUsed());
    }

    [Fact]
    public void InAppPriceTablesAgreeOnEveryProduct()
    {
        // Every product in the international cost table must also have a price tier and a local
        // cost.
        foreach (string id in InAppData.InAppItemsDefIntlCost.Keys)
        {
            Assert.True(InAppData.InAppItemsDefPriceTier.ContainsKey(id));
            Assert.True(InAppData.InAppItemsDefLocalCost.ContainsKey(id));
        }
        Assert.Equal("10", InAppData.InAppItemsDefPriceTier["prefs_iap_all_stadiums"]);
        Assert.Equal("690", InAppData.InAppItemsDefLocalCost[InAppData.IAP_COINS_700000]);
        Assert.Equal(3, InAppData.InAppItemsRefId[InAppData.IAP_COINS_350000]);
        // Not every product has a reference id.
        Assert.False(InAppData.InAppItemsRefId.ContainsKey(InAppData.IAP_2OVERS));
    }
}
