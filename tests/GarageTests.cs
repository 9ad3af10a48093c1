using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J2 garage: browse the filtered car list, select a car and buy it;
// sell, paint, and fail to buy without the money; then the rules the garage rests on: the list's
// price order and the class a car gets from its price.
public class GarageTests
{
    public const string ToGarage = "wait 30\ntap Garage\nwait 1\n";
    // From a new save: the first visit's guide, then car 1 bought ($12000 of the $15000).
    public const string FirstCar = ToGarage + "tap Button1\ntap 00001. Kazumi Civia SR\nwait 1\ntap Buy\ntap Button1\nwait 1\n";

    public static string[] Screens(string output) => output.Split("--- screen ---").Skip(1).ToArray();

    static int[] Prices(string screen) => Regex.Matches(screen, @"text m_pCarPrice: \$(\d+)\n").Select(m => int.Parse(m.Groups[1].Value)).ToArray();

    static string Buy(string row) => "tap " + row + "\nwait 1\ntap Buy\ntap Button1\nwait 1\n";

    [Fact]
    public void BrowseSelectAndBuy()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        // The first visit shows the car shop guide (Button1 closes it); every filter starts on.
        string output = GameRunner.Run(ToGarage + "tap Button1\nshow\n" + Buy("00001. Kazumi Civia SR") + "show\ntap Race\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        string[] screens = Screens(output);
        Assert.Contains("button 00001. Kazumi Civia SR\ntext m_pCarName: Kazumi Civia SR\ntext m_pCarPrice: $12000\ntext m_pCarClass: (C1)\n", screens[0]);
        Assert.Equal(20, Prices(screens[0]).Length);
        Assert.DoesNotContain("button Buy\n", screens[0]);
        foreach (string shown in new[] { "text m_pSoftLabel: 3000\n", "button Sell\n", "text m_pSelectedCarModelLabel: Civia SR\n", "text m_pSelectedCarBrandLabel: Kazumi\n", "text m_pSelectedCarClassLabel: Class 1\n" })
            Assert.Contains(shown, screens[1]);
        Assert.DoesNotContain("button Buy\n", screens[1]);
        // The owned car's buttons each do something: Race opens the race select.
        Assert.Contains("button Sell\nbutton Paint\nbutton Upgrade\nbutton Race\nbutton PaintAccept\n", screens[1]);
        Assert.DoesNotContain("BuyRP", screens[1]);
        Assert.Contains("panel: Race\n", screens[2]);
    }

    // Painting previews the picked colour; confirming charges the car's paint cost in SC (4 for
    // car 1, Economy sheet) and saves the colour, which the next start shows again.
    [Fact]
    public void PaintTakesThePaintCostAndKeepsTheColour()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        string output = GameRunner.Run(FirstCar + "tap Paint\nwait 1\ntype m_pHueSelection 0.3\ntype Slider0 0.8\ntype Slider1 0.6\n"
            + "tap PaintAccept\nshow\ntap Button1\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        string[] screens = Screens(output);
        Assert.Contains("dialog: TwoBtnNotification\n", screens[0]);
        Assert.Contains("text m_pTitleLabel: Would you like to paint your car for\\n4SC?\n", screens[0]);
        Assert.Contains("text m_pSoftLabel: 3000\ntext m_pHardLabel: 6\n", screens[1]);
        // Hue 0.3 with the box at 0.8 and 0.6 is a dark cyan (ColorBox's YUV mix, 0-255 channels).
        PlayerCar car = SavedCars.Read(save).Single();
        Assert.Equal(new[] { 0, 94, 115, 127 }, car.Colors);
        Assert.Equal(new[] { 0.3f, 0.6f, 0.8f }, car.ColorSliders);

        string again = GameRunner.LastScreen(GameRunner.Run(ToGarage + "tap Paint\nwait 1\nshow\n", save));
        Assert.Contains("text m_pHardLabel: 6\n", again);
        Assert.Contains("slider m_pHueSelection: 0.30\nslider Slider0: 0.80\nslider Slider1: 0.60\n", again);
    }

    // Selling refunds 75% of the car's current price (base and installed upgrades: 12000 + 300 for
    // nitro level 1) and removes it; leaving the garage then waits for a car to be picked.
    [Fact]
    public void SellRefundsTheShareAndRemovesTheCar()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        string output = GameRunner.Run(FirstCar + "tap Upgrade\nwait 1\ntap Button1\ntap Nitro\ntap Upgrade\ntap Button1\nkey escape\nwait 1\n"
            + "tap Sell\nshow\ntap Button1\nwait 1\nkey escape\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        string[] screens = Screens(output);
        Assert.Contains("dialog: Sell\n", screens[0]);
        Assert.Contains("text m_sItemName: Kazumi Civia SR for $9225?\n", screens[0]);
        Assert.Contains("panel: Garage\n", screens[1]);
        Assert.Contains("text m_pSoftLabel: 11925\n", screens[1]);
        Assert.Contains("button 10001. Kazumi Civia SR\n", screens[1]);
        Assert.Contains("button Buy\n", screens[1]);
        Assert.DoesNotContain("button Sell\n", screens[1]);
        Assert.Empty(SavedCars.Read(save));

        string again = GameRunner.LastScreen(GameRunner.Run(ToGarage + "show\n", save));
        Assert.Contains("text m_pSoftLabel: 11925\n", again);
        Assert.Contains("button Buy\n", again);
    }

    // A car dearer than the money shows the notification; the money and the owned cars stay.
    [Fact]
    public void BuyingWithoutEnoughMoneyChangesNothing()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        string output = GameRunner.Run(ToGarage + "tap Button1\ntap 00002. Bravado Sprint GT\nwait 1\ntap Buy\ntap Button1\nshow\ntap Button1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        string[] screens = Screens(output);
        Assert.Contains("dialog: Notification\n", screens[0]);
        Assert.Contains("text m_pTitleLabel: Not enough money.\n", screens[0]);
        Assert.DoesNotContain("dialog:", screens[1]);
        Assert.Contains("text m_pSoftLabel: 15000\n", screens[1]);
        Assert.Contains("button 00002. Bravado Sprint GT\n", screens[1]);
        Assert.Contains("button Buy\n", screens[1]);
        Assert.Empty(SavedCars.Read(save));
    }

    // Owned cars come first, in price order whatever order they were bought in (GaragePanel's
    // selection sort once moved cars without their prices: 12000, 32000, 20000).
    [Fact]
    public void ListIsInPriceOrderWhateverTheBuyingOrder()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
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
    }
}

// DataCars gives each car the class whose unranked XP threshold its base cost has reached.
[Collection(InProcess.Name)]
public class CarClassTests
{
    [Fact]
    public void ClassComesFromPriceThresholds()
    {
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

// The stand-alone paint screen (GaragePaintPanel) starts its picker from the car's colour, so
// accepting it unchanged keeps the colour (it once started from black: integer division, an
// inactive picker, the hue in radians and luma and chroma on crossed, uninverted sliders).
[Collection(InProcess.Name)]
public class PaintPanelTests
{
    [Fact]
    public void AcceptingTheUnchangedPickerKeepsTheColour()
    {
        PlayerCar car = DataManager.Instance.GetPlayerCars().GetCar(PlayerInfo.SelectedCarID);
        int[] before = (int[])car.Colors.Clone();
        try
        {
            car.Colors = new[] { 200, 60, 30, 127 };
            PanelManager.Instance.OpenPanel(PanelManager.PanelNames.GaragePaint);
            EngineHost.RunSeconds(0.5f);
            EngineHost.RootObjects().SelectMany(r => r.GetComponentsInChildren<GaragePaintPanel>()).Single().OnConfirm();
            EngineHost.RunSeconds(0.5f);
            Assert.Equal(new[] { 200, 60, 30, 127 }, car.Colors);
        }
        finally
        {
            car.Colors = before;
            DataManager.Instance.SavePlayerCars();
        }
    }
}

// The owned cars as the game saved them in the save folder (PlayerCarsHandler's "PlayerCars"
// section of PlayerCars.sav), read back field by field.
public class SavedCars : IGameFile
{
    readonly List<PlayerCar> cars = new List<PlayerCar>();

    public static List<PlayerCar> Read(string saveDir)
    {
        SavedCars saved = new SavedCars();
        foreach (string path in Directory.GetFiles(saveDir, "PlayerCars.sav", SearchOption.AllDirectories))
        {
            GameFile file = new GameFile(path);
            file.RegisterInterface(saved);
            file.LoadFile();
        }
        return saved.cars;
    }

    public string FileID() => "PlayerCars";

    public void Read(GameFile.GameFileReader file)
    {
        file.ReadInt();
        int count = file.ReadInt();
        for (int i = 0; i < count; i++)
        {
            PlayerCar car = new PlayerCar { ID = file.ReadString(), isTuningPurchased = file.ReadInt(), classLvl = file.ReadInt() };
            Ints(file, car.Upgrades);
            Ints(file, car.Colors);
            foreach (float[] values in new[] { car.ColorSliders, car.Tuning, car.StockTuning, car.TuneA, car.TuneB, car.TuneC })
            {
                for (int j = 0; j < values.Length; j++)
                    values[j] = file.ReadFloat();
            }
            // The records: street cred, six times and speeds, rating, race counts.
            file.ReadInt();
            for (int j = 0; j < 6; j++)
                file.ReadFloat();
            for (int j = 0; j < 3; j++)
                file.ReadInt();
            cars.Add(car);
        }
    }

    static void Ints(GameFile.GameFileReader file, int[] values)
    {
        for (int j = 0; j < values.Length; j++)
            values[j] = file.ReadInt();
    }

    public void Write(GameFile.GameFileWriter file)
    {
    }
}
