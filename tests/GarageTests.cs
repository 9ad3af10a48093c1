using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J2 garage: browse the filtered car list, select a car, buy it, and find it kept after a restart;
// then the rules the garage rests on: the list's price order and the class a car gets from its price.
public class GarageTests
{
    const string ToGarage = "wait 30\ntap Garage\nwait 1\n";

    static string[] Screens(string output) => output.Split("--- screen ---").Skip(1).ToArray();

    static int[] Prices(string screen) => Regex.Matches(screen, @"text m_pCarPrice: \$(\d+)\n").Select(m => int.Parse(m.Groups[1].Value)).ToArray();

    static string Buy(string row) => "tap " + row + "\nwait 1\ntap Buy\ntap Button1\nwait 1\n";

    [Fact]
    public void BrowseSelectBuyAndKeepAfterRestart()
    {
        string save = GameRunner.NewSaveDir();
        // The first visit shows the car shop guide (Button1 closes it); every filter starts on.
        string output = GameRunner.Run(ToGarage + "tap Button1\nshow\n" + Buy("00001. Kazumi Civia SR") + "show\n", save);
        Assert.DoesNotContain("Exception:", output);
        string[] screens = Screens(output);
        Assert.Contains("button 00001. Kazumi Civia SR\ntext m_pCarName: Kazumi Civia SR\ntext m_pCarPrice: $12000\ntext m_pCarClass: (C1)\n", screens[0]);
        Assert.Equal(20, Prices(screens[0]).Length);
        Assert.DoesNotContain("button Buy\n", screens[0]);
        foreach (string shown in new[] { "text m_pSoftLabel: 3000\n", "button Sell\n", "text m_pSelectedCarModelLabel: Civia SR\n", "text m_pSelectedCarBrandLabel: Kazumi\n", "text m_pSelectedCarClassLabel: Class 1\n" })
            Assert.Contains(shown, screens[1]);
        Assert.DoesNotContain("button Buy\n", screens[1]);

        output = GameRunner.Run(ToGarage + "show\n", save);
        Assert.DoesNotContain("Exception:", output);
        string again = GameRunner.LastScreen(output);
        foreach (string shown in new[] { "text m_pSoftLabel: 3000\n", "button Sell\n", "text m_pSelectedCarBrandLabel: Kazumi\n" })
            Assert.Contains(shown, again);
        Assert.Contains("\"Player_SelectedCarID\": \"1\"", File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
        Directory.Delete(save, true);
    }

    // Owned cars come first, in price order whatever order they were bought in (GaragePanel's
    // selection sort once moved cars without their prices: 12000, 32000, 20000).
    [Fact]
    public void ListIsInPriceOrderWhateverTheBuyingOrder()
    {
        string save = GameRunner.NewSaveDir();
        GameRunner.Run("wait 30\n", save);
        string prefs = Path.Combine(save, "PlayerPrefs.json");
        File.WriteAllText(prefs, Regex.Replace(File.ReadAllText(prefs), "\"iSoftCurrency\": \\d+", "\"iSoftCurrency\": 100000"));
        string output = GameRunner.Run(ToGarage + "tap Button1\n" + Buy("00003. Ostwerk Type 320") + Buy("00002. Bravado Sprint GT")
            + Buy("00001. Kazumi Civia SR") + "key escape\nwait 1\ntap Garage\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        string screen = GameRunner.LastScreen(output);
        Assert.Contains("text m_pSoftLabel: 36000\n", screen);
        int[] prices = Prices(screen);
        Assert.Equal(20, prices.Length);
        Assert.Equal(prices.OrderBy(p => p), prices);
        Directory.Delete(save, true);
    }
}

[CollectionDefinition("Garage in-process", DisableParallelization = true)]
public class GarageInProcess
{
}

// DataCars gives each car the class whose unranked XP threshold its base cost has reached.
[Collection("Garage in-process")]
public class CarClassTests
{
    [Fact]
    public void ClassComesFromPriceThresholds()
    {
        EngineHost.SaveDirectory = GameRunner.NewSaveDir();
        DatabaseManager.Instance.LoadDatabaseFromInstruction("Instructions", "Data", string.Empty);
        if (PanelManager.Instance == null)
        {
            GameObject go = new GameObject("PanelManager");
            go.AddComponent<DesignerTools>();
            go.AddComponent<PanelManager>();
            go.active = false;
        }
        DataCars cars = new DataCars();
        MethodInfo determine = typeof(DataCars).GetMethod("DetermineCarClass", BindingFlags.Instance | BindingFlags.NonPublic);
        int ClassOf(int cost)
        {
            object[] args = { new DataCar { iBaseCost = cost } };
            determine.Invoke(cars, args);
            return ((DataCar)args[0]).iBaseClassNumber;
        }
        for (int c = 1; c <= Constants.MAX_CLASS_LEVEL; c++)
        {
            int threshold = ProgressionManager.Instance.GetUnrankedClassInfo(c).iXpThreshold;
            Assert.Equal(c, ClassOf(threshold));
            if (c > 1)
                Assert.Equal(c - 1, ClassOf(threshold - 1));
        }
        Assert.Equal(Constants.MAX_CLASS_LEVEL, ClassOf(int.MaxValue));
    }
}
