using System.IO;
using Xunit;

// J14 settings: the five toggles (saved on leaving, shown again after a restart, music applied at
// start), changing the name (with its one-time reward and the server's answer to an empty name),
// and resetting the world championship only after confirming.
public class SettingsTests
{
    static readonly string[] Settings = { "Music", "SoundEffects", "ShiftIndicator", "MetricUnits", "Vibration" };

    [Fact]
    public void TogglesAreSavedAndSurviveARestart()
    {
        string save = GameRunner.NewSaveDir();
        string first = GameRunner.Run("wait 30\ntap SettingsMenu\nwait 1\nshow\ntap " + string.Join("\ntap ", Settings) + "\nkey escape\nwait 1\n", save);
        string before = GameRunner.LastScreen(first);
        string output = GameRunner.Run("wait 30\nshow\ntap SettingsMenu\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", first + output);
        Assert.Contains("audio menu_music: muted\n", GameRunner.LastScreen(output.Substring(0, output.IndexOf("> tap SettingsMenu"))));
        string after = GameRunner.LastScreen(output);
        foreach (string setting in Settings)
        {
            bool wasOn = before.Contains("toggle " + setting + ": on\n");
            Assert.True(wasOn || before.Contains("toggle " + setting + ": off\n"), before);
            Assert.Contains("toggle " + setting + ": " + (wasOn ? "off" : "on") + "\n", after);
        }
        Directory.Delete(save, true);
    }

    [Fact]
    public void ChangeNameAnswersAnEmptyNameAndRewardsTheFirstChange()
    {
        string save = GameRunner.NewSaveDir();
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
        Directory.Delete(save, true);
    }

    [Fact]
    public void ResetWorldChampionshipOnlyAfterConfirming()
    {
        string save = GameRunner.NewSaveDir();
        string prefs = Path.Combine(save, "PlayerPrefs.json");
        File.WriteAllText(prefs, "{\"ints\":{\"WorldChampLevel\":3}}");
        string reset = "wait 30\ntap SettingsMenu\nwait 1\ntap ResetWorldChamp\nshow\ntap {0}\nwait 1\nshow\n";
        string cancelled = GameRunner.Run(string.Format(reset, "Button2"), save);
        Assert.Contains("\"WorldChampLevel\": 3", File.ReadAllText(prefs));
        string confirmed = GameRunner.Run(string.Format(reset, "Button1"), save);
        Assert.Contains("\"WorldChampLevel\": 0", File.ReadAllText(prefs));
        foreach (string output in new[] { cancelled, confirmed })
        {
            Assert.DoesNotContain("Exception:", output);
            Assert.Contains("dialog: TwoBtnNotification\n", output);
            Assert.Contains("text m_pTitleLabel: Are you sure you want to reset?\n", output);
            Assert.DoesNotContain("dialog:", GameRunner.LastScreen(output));
        }
        Directory.Delete(save, true);
    }
}
