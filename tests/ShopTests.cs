using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// J13 currency shop and J20 analytics: the packs, a purchase the store does not pay for, and (in
// this process, where the test itself makes the store stand-in pay) the crediting rules. Tests
// that run the game in the test process share its static state: they belong to one collection.
[Collection("game in this process")]
public class ShopTests
{
    [Fact]
    public void UnpaidPurchaseShowsFailureAndKeepsBalances()
    {
        string save = GameRunner.NewSaveDir();
        string output = GameRunner.Run("wait 30\ntap CurrencyShop\nwait 1\nshow\ntap 02\nwait 1\nshow\ntap Button1\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        int shopShown = output.IndexOf("panel: CurrencyShop");
        Assert.True(shopShown >= 0, output);
        string packs = output.Substring(shopShown);
        for (int i = 0; i < Constants.CURRENCY_STRINGS.Length; i++)
            Assert.Contains("button " + i.ToString("00") + "\ntext m_pCashLabel: " + Constants.CURRENCY_STRINGS[i] + "\ntext m_pDollarAmount: " + Constants.CURRENCY_DOLLAR_AMOUNTS[i] + "\n", packs);
        Assert.Contains("dialog: Notification\n", packs);
        Assert.Contains("text m_pTitleLabel: Purchase Failed\n", packs);
        string last = GameRunner.LastScreen(output);
        Assert.DoesNotContain("dialog:", last);
        Assert.Contains("text m_pSoftLabel: 15000\ntext m_pHardLabel: 10\n", last);
        // The analytics event ran to the Flurry stand-in: starting it made the analytics user id.
        Assert.Contains("\"ApAnUsID\"", File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
        Directory.Delete(save, true);
    }

    // The example's scenes run in this process so that the store stand-in can be told to pay.
    static void StartGameInProcess(string save)
    {
        EngineHost.SaveDirectory = save;
        Assembly example = Assembly.Load("Example");
        example.GetType("Scenes").GetMethod("Register").Invoke(null, null);
        example.GetType("Bundles").GetMethod("Register").Invoke(null, null);
        EngineHost.LoadScene("Boot");
        EngineHost.RunSeconds(30f);
    }

    static void Tap(string name)
    {
        GameObject go = EngineHost.RootObjects().SelectMany(r => r.GetComponentsInChildren<Transform>())
            .Select(t => t.gameObject).Last(g => g.name == name);
        go.SendMessage("OnClick");
        EngineHost.RunSeconds(0.5f);
    }

    static string DialogTitle()
    {
        NotificationDialog dialog = EngineHost.RootObjects().SelectMany(r => r.GetComponentsInChildren<NotificationDialog>()).SingleOrDefault();
        return dialog == null ? null : dialog.m_pTitleLabel.text;
    }

    [Fact]
    public void PaidPurchasesAreCreditedOneAtATime()
    {
        string save = GameRunner.NewSaveDir();
        AmazonIAPManager.SimulateSuccessfulPurchases(true);
        StartGameInProcess(save);
        Tap("CurrencyShop");
        MoneyReadout readout = PanelManager.Instance.m_pMoneyReadout;

        Tap("02");
        Assert.Equal("Purchase Successful", DialogTitle());
        Assert.Equal(15000 + 1000000, StatsManager.Instance.SoftCurrency);
        Assert.Equal("1015000", readout.m_pSoftLabel.text);
        Tap("Button1");
        Assert.Null(DialogTitle());

        // A second pack tapped while the first purchase runs is refused: only 1000 SC arrive.
        EngineHost.RootObjects().SelectMany(r => r.GetComponentsInChildren<CurrencyShopItem>())
            .Where(i => i.name == "06" || i.name == "07").ToList().ForEach(i => i.SendMessage("OnClick"));
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(10 + 1000, StatsManager.Instance.HardCurrency);
        Tap("Button1");

        Tap("11");
        Assert.True(StatsManager.Instance.PlayerHasInfiniteHardCurrency);
        Assert.False(StatsManager.Instance.PlayerHasInfiniteSoftCurrency);
        Assert.Equal(999999, StatsManager.Instance.HardCurrency);
        Assert.Equal("INFINITE", readout.m_pHardLabel.text);
        Assert.Equal("1015000", readout.m_pSoftLabel.text);
        AmazonIAPManager.SimulateSuccessfulPurchases(false);
        EngineHost.Quit();
        Directory.Delete(save, true);
    }
}
