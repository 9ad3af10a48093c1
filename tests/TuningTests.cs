using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J4 tuning of the current car: move sliders, save slot A, load Stock and A again, go back and
// find Stock as it was, and start a test race.
public class TuningTests
{
    // Each row's title and shown value, in screen order.
    static Dictionary<string, string> Values(string screen) =>
        Regex.Matches(screen, @"text m_pTitle: (.+)\nbutton LeftBtn\nslider m_pSlider: .+\nbutton RightBtn\ntext m_pValue: (.+)\n")
            .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);

    [Fact]
    public void SaveLoadSlotsAndTestRace()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        // Buying tuning access opens the tuning screen. Nitro is stepped up 21 times from 3.0: it
        // stops at its maximum, 5. Raising gear 3 to 2.5 raises gear 2 with it (a lower gear is
        // never shorter than a higher one).
        string output = GameRunner.Run(GarageTests.FirstCar + "tap Upgrade\nwait 1\ntap Button1\ntap Tune\ntap Button1\nwait 1\n"
            + string.Concat(Enumerable.Repeat("tap Nitro/RightBtn\n", 21)) + "type Gear3/m_pSlider 0.5\nshow\n"
            + "tap Save\ntap Button2\ntap Load\ntap Button1\nshow\ntap Load\ntap Button2\nshow\n"
            + "key escape\nwait 1\ntap Tune\nwait 1\ntap Load\ntap Button1\nshow\ntap RaceQuarter\nwait 1\nshow\n", save);
        int race = output.IndexOf("> tap RaceQuarter");
        Assert.DoesNotContain("Exception:", output.Substring(0, race));
        string[] screens = GarageTests.Screens(output);
        Dictionary<string, string> moved = Values(screens[0]), stock = Values(screens[1]);
        Assert.Equal(10, moved.Count);
        Assert.Equal("5.00 sec @ 60%", moved["Nitro"]);
        Assert.Equal("2.500", moved["Gear 3"]);
        Assert.Equal("2.500", moved["Gear 2"]);
        Assert.Equal("3.400", moved["Gear 1"]);
        Assert.Equal("3.00 sec @ 100%", stock["Nitro"]);
        Assert.Equal("2.050", stock["Gear 2"]);
        Assert.Equal("1.450", stock["Gear 3"]);
        Assert.Equal(moved, Values(screens[2]));
        // Back keeps the tune on screen and leaves the stock tune as it was.
        Assert.Equal(stock, Values(screens[3]));
        // The quarter-mile test race opens the race screen (the race itself is J5's).
        Assert.Contains("panel: Game\n", screens[4]);
        PlayerCar car = SavedCars.Read(save).Single();
        Assert.Equal(5f, car.TuneA[(int)PlayerCar.eTuning.Nitro]);
        Assert.Equal(2.5f, car.TuneA[(int)PlayerCar.eTuning.Gear3]);
    }
}

// With no car selected the tuning screen's Load and Save dialogs only close (they once read and
// wrote the missing car's tune, threw, and stayed open).
[Collection(InProcess.Name)]
public class TuningRuleTests
{
    static void Tap(string name)
    {
        EngineHost.RootObjects().SelectMany(r => r.GetComponentsInChildren<Transform>()).Last(t => t.name == name).gameObject.SendMessage("OnClick");
        EngineHost.RunSeconds(0.5f);
    }

    [Fact]
    public void LoadAndSaveWithoutACarCloseTheirDialogs()
    {
        string selected = PlayerInfo.SelectedCarID;
        PlayerInfo.SelectedCarID = null;
        try
        {
            PanelManager.Instance.OpenPanel(PanelManager.PanelNames.GarageTuning);
            EngineHost.RunSeconds(0.5f);
            foreach (string button in new[] { "Load", "Save" })
            {
                Tap(button);
                Assert.Single(PanelManager.Instance.GetComponentsInChildren<IDialog>());
                Tap("Button2");
                Assert.Empty(PanelManager.Instance.GetComponentsInChildren<IDialog>());
            }
        }
        finally
        {
            PlayerInfo.SelectedCarID = selected;
            foreach (IDialog dialog in PanelManager.Instance.GetComponentsInChildren<IDialog>())
                PanelManager.Instance.CloseDialog(dialog);
            PanelManager.Instance.GetComponentsInChildren<GarageTuningPanel>().Single().GoBack();
            EngineHost.RunSeconds(0.5f);
        }
    }
}
