using System;
using System.IO;
using System.Linq;
using Xunit;

// J21: the debug menu of the DEBUG build, drawn with OnGUI: its buttons, the money cheat, the sheet
// timestamps, clearing PlayerPrefs, the buttons that call the stand-ins, and the quick race.
public class DebugMenuTests
{
    [Fact]
    public void DebugMenuButtonsRun()
    {
        string save = GameRunner.NewSaveDir();
        string output = GameRunner.Run("wait 30\ntap Debug\nwait 0.1\nshow\ntap Show me the money\ntap Close Window\ntap CurrencyShop\nwait 1\nshow\n"
            + "tap Debug\nwait 0.1\ntap Open Facebook Dialog\ntap Update a User\ntap Generate User Name\ntap Request World Record Data\n"
            + "tap Give Infinit Cash\ntap Give Infinit Street Cred\ntap Switch User\nwait 1\nshow\ntap Button2\nkey escape\nwait 1\ntap CurrencyShop\nwait 1\nshow\n"
            + "tap Debug\nwait 0.1\ntap Clear PlayerPrefs\ntap Quick Race\nwait 1\nshow\n", save);
        int quickRace = output.IndexOf("> tap Quick Race");
        Assert.True(quickRace > 0, output);
        Assert.DoesNotContain("Exception:", output.Substring(0, quickRace));
        string[] screens = output.Split("--- screen ---");
        string[] sheets = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "Instructions.csv")).Skip(1)
            .Select(l => l.Split(',')).Where(r => Constants.SHEET_LIST.Contains(r[0])).Select(r => r[0] + ": " + r[2]).ToArray();
        Assert.Equal(Constants.SHEET_LIST.Length, sheets.Length);
        foreach (string button in new[] { "Quick Race", "Tutorial Race", "Switch User", "Clear PlayerPrefs", "Show me the money", "Close Window" }.Concat(sheets))
            Assert.Contains("gui button: " + button + "\n", screens[1]);
        Assert.Contains("text m_pSoftLabel: 9000000\ntext m_pHardLabel: 9000000\n", screens[2]);
        Assert.Contains("FBLoginOnInviteFriendsFail", output);
        Assert.Contains("dialog: ChangeName\n", screens[3]);
        Assert.Contains("text m_pTitle: Switch User\n", screens[3]);
        Assert.Contains("text m_pSoftLabel: INFINITE\ntext m_pHardLabel: INFINITE\n", screens[4]);
        // The quick race button opens the race screen (the race itself is J5's).
        Assert.Contains("panel: Game\n", screens[5]);
        // PlayerPrefs were cleared: the next start is a first start, with the starting money.
        string next = GameRunner.LastScreen(GameRunner.Run("wait 30\ntap CurrencyShop\nwait 1\nshow\n", save));
        Assert.Contains("text m_pSoftLabel: 15000\ntext m_pHardLabel: 10\n", next);
        Directory.Delete(save, true);
    }
}
