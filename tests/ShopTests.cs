/*
 * Exercises the currency shop in two ways. The first class plays a scripted session against a
 * fresh save folder and checks three things: the pack buttons against the constant tables, a
 * failed purchase, and unchanged balances. The second class runs in the shared in-process engine
 * with simulated successful purchases. It taps packs by object name and reads balances, the money
 * readout and dialog titles directly. Because that class changes global player state, it records
 * the starting values first and restores them in its finally block.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J13 currency shop and J20 analytics: the packs, a purchase the store does not pay for, and (in
// this process, where the test itself makes the store stand-in pay) the crediting rules.
public class ShopTests
{
    [Fact]
    public void UnpaidPurchaseShowsFailureAndKeepsBalances()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        // The script opens the shop, taps two non-pack buttons and then pack 02, and dismisses the
        // resulting dialog with Button1, showing the screen three times along the way.
        string output = GameRunner.Run("wait 30\ntap CurrencyShop\nwait 1\nshow\ntap EarnFreeSC\ntap RemoveAds\ntap 02\nwait 1\nshow\ntap Button1\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        // Output before the shop panel first appears is cut off, so packs only holds screens from
        // the shop onward.
        int shopShown = output.IndexOf("panel: CurrencyShop");
        Assert.True(shopShown >= 0, output);
        string packs = output.Substring(shopShown);
        // Pack buttons are named by their index padded to two digits, so index 2 gives "02". Each
        // one is matched with the label and price at the same index of the two constant arrays.
        for (int i = 0; i < Constants.CURRENCY_STRINGS.Length; i++)
            Assert.Contains("button " + i.ToString("00") + "\ntext m_pCashLabel: " + Constants.CURRENCY_STRINGS[i] + "\ntext m_pDollarAmount: " + Constants.CURRENCY_DOLLAR_AMOUNTS[i] + "\n", packs);
        Assert.Contains("dialog: Notification\n", packs);
        Assert.Contains("text m_pTitleLabel: Purchase Failed\n", packs);
        // The other buttons reach the panel, which logs them.
        Assert.Contains("Pressing EarnFreeSC\n> tap RemoveAds\nPressing RemoveAds\n", output);
        string last = GameRunner.LastScreen(output);
        Assert.DoesNotContain("dialog:", last);
        // These are the balances a new save starts with, left unchanged because the store did not
        // pay.
        Assert.Contains("text m_pSoftLabel: 15000\ntext m_pHardLabel: 10\n", last);
        // The analytics event ran to the Flurry stand-in: starting it made the analytics user id.
        Assert.Contains("\"ApAnUsID\"", File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
    }
}

/// <summary>
/// The collection keeps this class from running at the same time as other tests that drive the same
/// engine.
/// </summary>
[Collection(InProcess.Name)]
public class ShopRuleTests
{
    static void Tap(string name)
    {
        // Last takes the final object with that name in hierarchy order, so duplicate names
        // resolve to the latest match. It throws if no object has the name.
        GameObject go = EngineHost.RootObjects().SelectMany(r => r.GetComponentsInChildren<Transform>())
            .Select(t => t.gameObject).Last(g => g.name == name);
        go.SendMessage("OnClick");
        // Half a second of engine time lets the click's dialog and balance changes take effect
        // before the asserts read them.
        EngineHost.RunSeconds(0.5f);
    }

    static string DialogTitle()
    {
        // SingleOrDefault returns null when no dialog is open, but throws if two are open.
        NotificationDialog dialog = EngineHost.RootObjects().SelectMany(r => r.GetComponentsInChildren<NotificationDialog>()).SingleOrDefault();
        return dialog == null ? null : dialog.m_pTitleLabel.text;
    }

    [Fact]
    public void PaidPurchasesAreCreditedOneAtATime()
    {
        StatsManager stats = StatsManager.Instance;
        // These values are saved so the finally block can put them back on the shared singleton.
        int soft = stats.SoftCurrency, hard = stats.HardCurrency, settings = stats.PlayerStateSettings;
        // This must be switched off in finally, or later tests would see every purchase succeed.
        AmazonIAPManager.SimulateSuccessfulPurchases(true);
        try
        {
            PanelManager.Instance.OpenCleanSlatePanel(PanelManager.PanelNames.CurrencyShop);
            EngineHost.RunSeconds(0.5f);
            MoneyReadout readout = PanelManager.Instance.m_pMoneyReadout;

            Tap("02");
            Assert.Equal("Purchase Successful", DialogTitle());
            Assert.Equal(soft + 1000000, stats.SoftCurrency);
            Assert.Equal((soft + 1000000).ToString(), readout.m_pSoftLabel.text);
            Tap("Button1");
            Assert.Null(DialogTitle());

            // A second pack tapped while the first purchase runs is refused: only 1000 SC arrive.
            EngineHost.RootObjects().SelectMany(r => r.GetComponentsInChildren<CurrencyShopItem>())
                .Where(i => i.name == "06" || i.name == "07").ToList().ForEach(i => i.SendMessage("OnClick"));
            EngineHost.RunSeconds(0.5f);
            Assert.Equal(hard + 1000, stats.HardCurrency);
            Tap("Button1");

            // Pack 11 makes hard currency infinite: the stat becomes 999999 and the readout shows
            // INFINITE, while soft currency stays as pack 02 left it.
            Tap("11");
            Assert.True(stats.PlayerHasInfiniteHardCurrency);
            Assert.False(stats.PlayerHasInfiniteSoftCurrency);
            Assert.Equal(999999, stats.HardCurrency);
            Assert.Equal("INFINITE", readout.m_pHardLabel.text);
            Assert.Equal((soft + 1000000).ToString(), readout.m_pSoftLabel.text);
            Tap("Button1");
        }
        finally
        {
            AmazonIAPManager.SimulateSuccessfulPurchases(false);
            stats.PlayerStateSettings = settings;
            stats.SoftCurrency = soft;
            stats.HardCurrency = hard;
            // Leaves the shop panel so the next test does not start inside it.
            PanelManager.Instance.GoBack();
        }
    }
}
