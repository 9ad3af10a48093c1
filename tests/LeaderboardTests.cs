using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// J12 through the example, on a save whose player bought the first car in an earlier session: the
// list of boards and an empty board; then two players' runs (the second player made with the debug
// menu) on the class 1 quarter-mile board.
public class LeaderboardTests
{
    const string Back = "tap m_pBackButton\nwait 1\n";

    // A dial-in run from the main menu and back, showing its results; the first time closes the
    // unranked screen's and the results' guides.
    static string DialIn(string race, bool first)
    {
        string guide = first ? "tap Button1\nwait 1\n" : string.Empty;
        return "tap Race\nwait 1\ntap UnrankedRace\nwait 2\n" + guide + "tap DialIn\nwait 1\n" + race + "show\n" + guide + Back + Back + Back;
    }

    [Fact]
    public void ListsTheBoardsAndTheRunsOfABoard()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        GameRunner.Run(GarageTests.FirstCar, save);
        string output = GameRunner.Run("wait 30\ntap Leaderboard\nwait 1\nshow\ntap LeaderboardItem(Clone)\nwait 1\nshow\ntap Button1\nwait 1\n" + Back + Back
            + DialIn(OnlineRaceTests.LateShifts, true) + "tap Debug\nwait 1\ntap Generate User Name\nwait 1\ntap Close Window\nwait 1\n" + DialIn(RaceTests.Race, false)
            + "tap Leaderboard\nwait 1\ntap LeaderboardItem(Clone)\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        Assert.DoesNotContain("Cannot do", output);
        string[] screens = GarageTests.Screens(output);
        foreach (string board in Constants.LEADERBOARD_NAMES)
            Assert.Contains("text m_pLeaderboardName: " + board + "\n", screens[0]);
        Assert.Contains("panel: LeaderboardName", screens[1]);
        Assert.Contains("text m_pLeaderboardTitleLabel: " + Constants.LEADERBOARD_NAMES[0] + "\n", screens[1]);
        Assert.Contains("text m_pTitleLabel: No race data from server.", screens[1]);

        // Two players, a run each: a row for each.
        string first = Regex.Match(screens[2], "text m_pPlayerName: (.*)\n").Groups[1].Value;
        string second = Regex.Match(screens[3], "text m_pPlayerName: (.*)\n").Groups[1].Value;
        MatchCollection rows = Regex.Matches(screens[4], @"text Rank: (\d+)\ntext Name: (.*)\ntext Time: ([\d.]+)\n");
        Assert.Equal(new[] { first, second }.OrderBy(name => name), rows.Select(row => row.Groups[2].Value).OrderBy(name => name));
        Assert.NotEqual(first, second);
        Assert.DoesNotContain("dialog:", screens[4]);
    }
}
