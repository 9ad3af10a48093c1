using System;
using System.IO;
using System.Linq;
using Xunit;

// J21: the debug menu of the DEBUG build, drawn with OnGUI: its buttons, the money cheat, the sheet
// timestamps, the buttons that call the stand-ins, the quick and the tutorial race with a car, and
// clearing PlayerPrefs.
public class DebugMenuTests
{
    [Fact]
    public void DebugMenuButtonsRun()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        string output = GameRunner.Run(GarageTests.FirstCar + "key escape\nwait 1\ntap Debug\nwait 0.1\nshow\ntap Show me the money\ntap Close Window\ntap CurrencyShop\nwait 1\nshow\n"
            + "tap Debug\nwait 0.1\ntap Open Facebook Dialog\ntap Update a User\ntap Generate User Name\ntap Request World Record Data\n"
            + "tap Give Infinit Cash\ntap Give Infinit Street Cred\ntap Switch User\nwait 1\nshow\ntap Button2\nkey escape\nwait 1\ntap CurrencyShop\nwait 1\nshow\n", save);
        // The races after a restart (the first session's first race is the new player's tutorial).
        output += GameRunner.Run("wait 30\ntap Debug\nwait 0.1\ntap Quick Race\nwait 0.1\nshow\n" + RaceTests.Race + "wait 10\nshow\ntap Button1\n"
            // The tutorial: a tap on the accelerator, 2 s; the accelerator held, 2 s; 5 s later the
            // upshift launches.
            + "tap Debug\nwait 0.1\ntap Tutorial Race\nwait 3\ntap Accelerator\nwait 2.5\nshow\npress Accelerator\nwait 2.5\nshow\nwait 5\n"
            + RaceTests.Race.Substring(RaceTests.Race.IndexOf("tap Upshift")) + "wait 10\nshow\ntap Debug\nwait 0.1\ntap Clear PlayerPrefs\n", save);
        Assert.DoesNotContain("Exception:", output);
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
        // The quick race closes the window and runs a race to its results.
        Assert.Contains("panel: Game\n", screens[5]);
        Assert.DoesNotContain("gui button: Quick Race", screens[5]);
        Assert.Contains("panel: Results\n", screens[6]);
        Assert.Contains("text m_pWinLossResult: YOU WON!\n", screens[6]);
        // The tutorial race holds the race for each step, then runs to its results.
        Assert.Contains("text m_pTutorialText: Tap the accelerator until the RPM light turns green.\n", screens[7]);
        Assert.Contains("text m_pTutorialText: Shift into 1st Gear to Launch!\n", screens[8]);
        Assert.Contains("text m_pWinLossResult: YOU WON!\n", screens[9]);
        // The time the tutorial held the race is not on the clock.
        Assert.Matches("text m_pPlayerReaction: 0\\.\\d+s\n", screens[9]);
        // PlayerPrefs were cleared: the next start is a first start, with the starting money.
        string next = GameRunner.LastScreen(GameRunner.Run("wait 30\ntap CurrencyShop\nwait 1\nshow\n", save));
        Assert.Contains("text m_pSoftLabel: 15000\ntext m_pHardLabel: 10\n", next);
    }
}
