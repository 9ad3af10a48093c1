using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// J14 settings: the toggles (saved on leaving, shown again after a restart), metric units,
// the shift indicator and vibration as the garage and the race screen read them, changing the name
// (with its one-time reward and the server's answer to an empty name), and resetting the world
// championship only after confirming.
public class SettingsTests
{
    static readonly string[] Settings = { "Music", "SoundEffects", "ShiftIndicator", "Vibration" };

    [Fact]
    public void TogglesAreSavedAndSurviveARestart()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        string first = GameRunner.Run("wait 30\ntap SettingsMenu\nwait 1\nshow\ntap " + string.Join("\ntap ", Settings) + "\nkey escape\nwait 1\n", save);
        string before = GameRunner.LastScreen(first);
        string output = GameRunner.Run("wait 30\ntap SettingsMenu\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", first + output);
        string after = GameRunner.LastScreen(output);
        foreach (string setting in Settings)
        {
            bool wasOn = before.Contains("toggle " + setting + ": on\n");
            Assert.True(wasOn || before.Contains("toggle " + setting + ": off\n"), before);
            Assert.Contains("toggle " + setting + ": " + (wasOn ? "off" : "on") + "\n", after);
        }
    }

    [Fact]
    public void GarageAndRaceScreenFollowMetricShiftIndicatorAndVibration()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        // The race shown 3.4 s after the launch, as the revs near the first shift point.
        string race = RaceTests.ToChampionships + "tap Game\n" + RaceTests.Race.Replace("tap Upshift\nwait 3.6\n", "tap Upshift\nwait 3.4\nshow\nwait 0.2\n");
        string before = GameRunner.Run(GarageTests.FirstCar + "show\n", save) + GameRunner.Run(race, save);
        string after = GameRunner.Run("wait 30\ntap SettingsMenu\nwait 1\ntap ShiftIndicator\ntap MetricUnits\ntap Vibration\nkey escape\nwait 1\n"
            + "tap Garage\nwait 1\nshow\nkey escape\nwait 1\n" + race.Substring("wait 30\n".Length), save);
        Assert.DoesNotContain("Exception:", before + after);
        string[] off = GarageTests.Screens(before), on = GarageTests.Screens(after);
        int Number(string screen, string label) => int.Parse(Regex.Match(screen, "text " + label + @": (\d+)\n").Groups[1].Value);
        // The garage's weight in lbs by default, in kg with metric units.
        Assert.Equal(Math.Round(Number(on[0], "WeightStat") * 2.20462), Number(off[0], "WeightStat"));
        // By default mph, the shift indicator and no vibration; then km/h, no indicator, vibration.
        Assert.Contains("text m_pMPH: MPH\ntext m_pGetReady: GET READY\n", off[1]);
        Assert.DoesNotContain("vibrated", off[1]);
        Assert.Contains("text m_pKPH: KPH\n", on[1]);
        Assert.DoesNotMatch("MPH|GET READY|SHIFT NOW|LATE", on[1]);
        Assert.Contains("vibrated: ", on[1]);
        Assert.InRange(Number(on[1], "m_pSpeedCounter"), Number(off[1], "m_pSpeedCounter") * 1.609 - 1, Number(off[1], "m_pSpeedCounter") * 1.609 + 1);
    }

    [Fact]
    public void ChangeNameAnswersAnEmptyNameAndRewardsTheFirstChange()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        string output = GameRunner.Run("wait 30\ntap SettingsMenu\nwait 1\ntap ChangeName\nshow\ntype m_pUserInput\ntap Button1\nwait 1\nshow\ntap Button1\n"
            + "tap ChangeName\ntype m_pUserInput Speedy\ntap Button1\nwait 1\nkey escape\nwait 1\ntap SettingsMenu\nwait 1\ntap ChangeName\nshow\n"
            + "type m_pUserInput Speedy Two\ntap Button1\nwait 1\nkey escape\nwait 1\ntap CurrencyShop\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        string[] screens = output.Split("--- screen ---");
        Assert.Contains("dialog: ChangeName\n", screens[1]);
        Assert.Contains("input m_pUserInput: Racer", screens[1]);
        Assert.Contains("dialog: Notification\n", screens[2]);
        Assert.Contains("text m_pTitleLabel: A user name is required.\n", screens[2]);
        Assert.Contains("input m_pUserInput: Speedy\n", screens[3]);
        // 10 SC at the start, 10 for the first change and nothing for the second.
        Assert.Contains("text m_pHardLabel: 20\n", screens[4]);
    }

    [Fact]
    public void ResetWorldChampionshipOnlyAfterConfirming()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        string prefs = Path.Combine(save, "PlayerPrefs.json");
        File.WriteAllText(prefs, "{\"ints\":{\"WorldChampLevel\":3}}");
        GameRunner.Run(GarageTests.FirstCar, save);
        string reset = "wait 30\ntap SettingsMenu\nwait 1\ntap ResetWorldChamp\nshow\ntap {0}\nwait 1\nshow\nkey escape\nwait 1\ntap Race\nwait 1\n"
            + "tap WorldChampionships\nwait 1\nshow\n";
        string cancelled = GameRunner.Run(string.Format(reset, "Button2"), save);
        Assert.Contains("\"WorldChampLevel\": 3", File.ReadAllText(prefs));
        string confirmed = GameRunner.Run(string.Format(reset, "Button1"), save);
        Assert.Contains("\"WorldChampLevel\": 0", File.ReadAllText(prefs));
        foreach (string output in new[] { cancelled, confirmed })
        {
            Assert.DoesNotContain("Exception:", output);
            Assert.Contains("dialog: TwoBtnNotification\n", output);
            Assert.Contains("text m_pTitleLabel: Are you sure you want to reset?\n", output);
            Assert.DoesNotContain("dialog:", GarageTests.Screens(output)[1]);
        }
        // The championship screen offers the fourth race, and after the reset the first one.
        Assert.Contains("text m_pNextRaceClassLocationLabel: Next Race: Palm Beach Race 4\\nClass 1\n", GameRunner.LastScreen(cancelled));
        Assert.Contains("text m_pNextRaceClassLocationLabel: Next Race: Palm Beach Race 1\\nClass 1\n", GameRunner.LastScreen(confirmed));
    }
}
