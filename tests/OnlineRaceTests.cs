using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J7 unranked races, J9 world records and J10 ranked races through the example. The player bought
// the first car in an earlier session (a new player's first race is the tutorial); in the session
// of the test the server first holds no runs, then the runs the player uploads by racing.
public class OnlineRaceTests
{
    // Car 1's dial-in run with late upshifts: 0.4 to 0.5 s slower than RaceTests.Race.
    public const string LateShifts = "wait 3\npress Accelerator\nwait 1.1\nrelease Accelerator\nwait 0.6\ntap Upshift\n"
        + "wait 4.2\ntap Upshift\nwait 3.5\ntap Upshift\nwait 5\ntap Upshift\nwait 10\n";

    // A late launch and late upshifts: a run over a second slower than RaceTests.Race.
    const string Slow = "wait 3\npress Accelerator\nwait 1.1\nrelease Accelerator\nwait 1\ntap Upshift\n"
        + "wait 5\ntap Upshift\nwait 5\ntap Upshift\nwait 5\ntap Upshift\nwait 10\n";

    const string DialIn = "tap DialIn\nwait 1\n";

    // A dial-in run long enough for the half mile.
    const string HalfMileDialIn = DialIn + RaceTests.Race + "wait 10\nshow\n";

    // The screens of a session that starts at the race menu.
    static string[] Screens(string script)
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        GameRunner.Run(GarageTests.FirstCar, save);
        string output = GameRunner.Run("wait 30\ntap Race\nwait 1\n" + script, save);
        Assert.DoesNotContain("Exception:", output);
        Assert.DoesNotContain("Cannot do", output);
        return output.Split("--- screen ---");
    }

    static string Text(string screen, string name) => Regex.Match(screen, "text " + name + ": ([^\n]*)\n").Groups[1].Value;

    static float Seconds(string text) => float.Parse(text.Split(' ', 's')[0], System.Globalization.CultureInfo.InvariantCulture);

    // A ghost replays its run to within a frame or two of the recorded time.
    static void AssertReplays(string recorded, string raced) => Assert.InRange(Seconds(raced), Seconds(recorded) - 0.07f, Seconds(recorded) + 0.07f);

    [Fact]
    public void UnrankedRacesTheUploadedRunAndPaysTheWagerOrTheReward()
    {
        string[] screens = Screens("tap UnrankedRace\nwait 2\ntap Button1\nwait 1\ntap Race\nwait 1\nshow\ntap Button1\nwait 1\ntap Hard\ntap Race\nwait 1\nshow\n"
            + "tap Button1\nwait 1\ntap WagerRandom\ntap Wager3\nwait 1\ntap Race\nwait 1\nshow\ntap Button1\nwait 1\n"
            + DialIn + LateShifts + "show\ntap Button1\nwait 1\ntap m_pBackButton\nwait 1\nshow\n"
            + "tap Wager1\ntap Race\nwait 1\nshow\n" + RaceTests.Race + "show\ntap m_pNextButton\nwait 1\n"
            + "tap Easy\ntap Race\nwait 1\n" + RaceTests.Race + "show\ntap m_pNextButton\nwait 1\n"
            + "tap m_pRaceLengthToggle\ntap Race\nwait 1\nshow\ntap Button1\ntap m_pRaceLengthToggle\n" + HalfMileDialIn);
        // No runs yet: no match, and the panel takes the next request (Hard) as well.
        Assert.Contains("text m_pRewardSoftLabel: 800\n", screens[1]);
        Assert.Contains("text m_pTitleLabel: Unable to find match.", screens[1]);
        Assert.Contains("text m_pRewardSoftLabel: 1900\n", screens[2]);
        Assert.Contains("text m_pTitleLabel: Unable to find match.", screens[2]);
        Assert.Contains("toggle Wager3: on\nbutton Wager3\ntext label: 20\n", screens[3]);
        Assert.Contains("text m_pTitleLabel: You do not have enough SC to\\nwager on the race!", screens[3]);
        // The dial-in run sets the dial-in time and is uploaded.
        Assert.Contains("text m_pWinLossResult: NEW DIAL IN TIME\n", screens[4]);
        string dialIn = Text(screens[4], "m_pDialInTime");
        Assert.Equal(dialIn, Text(screens[5], "m_pDialInLabel"));
        // The wager race is against that run, and wins the wager.
        Assert.Contains("panel: Game\n", screens[6]);
        Assert.Equal(2, Regex.Matches(screens[6], "text playerName: Racer1001\n").Count);
        Assert.Contains("text m_pOpponentName: Racer1001\n", screens[7]);
        AssertReplays(dialIn, Text(screens[7], "m_pOpponentTime"));
        Assert.Contains("text m_pWinLossResult: YOU WON!\n", screens[7]);
        Assert.Contains("text m_pStreetCred: + 5\n", screens[7]);
        Assert.Contains("text m_pHardLabel: 15\n", screens[7]);
        // Easy pays the Easy prize, without SC.
        Assert.Contains("text m_pWinLossResult: YOU WON!\n", screens[8]);
        Assert.Contains("text m_pRacePrizeMoney: $800\n", screens[8]);
        Assert.Contains("text m_pStreetCred: 0\n", screens[8]);
        Assert.Contains("text m_pHardLabel: 15\n", screens[8]);
        // No half-mile run: no match, and no race against the last opponent; the toggle set back,
        // the dial-in runs the quarter mile.
        Assert.Contains("text m_pTitleLabel: Unable to find match.", screens[9]);
        Assert.Matches(@"text m_pQuarterMile: [1-9]\d\.\d+s\ntext m_pHalfMile: 0\.0+s\n", screens[10]);
    }

    // A bracket race goes to the car nearer its own dial-in time, timed from the green: the
    // opponent replays its dial-in run, the player breaks out by over a second.
    [Fact]
    public void BracketRaceIsLostByBreakingOut()
    {
        string[] screens = Screens("tap UnrankedRace\nwait 2\ntap Button1\nwait 1\n" + DialIn + Slow + "tap Button1\nwait 1\ntap m_pBackButton\nwait 1\n"
            + "tap m_pClassicBracketToggle\ntap Race\nwait 1\n" + RaceTests.Race + "show\n");
        Assert.True(Seconds(Text(screens[1], "m_pPlayerTime")) < Seconds(Text(screens[1], "m_pOpponentTime")) - 1f, screens[1]);
        Assert.Contains("text m_pWinLossResult: YOU LOST\n", screens[1]);
    }

    // A new player has no car: the race screens still open (with their guides) and ask for nothing.
    [Fact]
    public void RaceScreensOpenWithoutACar()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        string output = GameRunner.Run("wait 30\ntap Race\nwait 1\ntap UnrankedRace\nwait 2\nshow\ntap Button1\ntap Race\nwait 1\ntap m_pBackButton\nwait 1\n"
            + "tap WorldRecords\nwait 2\nshow\ntap m_pBackButton\nwait 1\ntap RankedLobby\nwait 1\ntap RankedRace\nwait 2\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        Assert.All(GarageTests.Screens(output), screen => Assert.Contains("dialog: GuideNotification\n", screen));
    }

    [Fact]
    public void WorldRecordsShowTheFastestRunAndRaceIt()
    {
        string[] screens = Screens("tap WorldRecords\nwait 2\nshow\ntap Button1\ntap Button1\nwait 1\ntap m_pBackButton\nwait 1\n"
            + "tap UnrankedRace\nwait 2\ntap Button1\nwait 1\n" + DialIn + LateShifts + "show\ntap Button1\nwait 1\ntap m_pBackButton\nwait 1\n"
            + DialIn + RaceTests.Race + "show\ntap m_pBackButton\nwait 1\ntap m_pBackButton\nwait 1\n"
            + "tap WorldRecords\nwait 2\nshow\ntap Button1\nwait 1\ntap QuarterMile\ntap Race\nwait 1\nshow\n" + RaceTests.Race + "show\n");
        Assert.Contains("text m_pTitleLabel: Couldn't find world record holders.", screens[1]);
        Assert.DoesNotContain("RecordNameLabel", screens[1]);
        // There is no half-mile record.
        string fastest = Text(screens[3], "m_pDialInTime");
        Assert.Contains("text quarterRecordNameLabel: Racer1001\n", screens[4]);
        Assert.Equal(fastest, Text(screens[4], "quarterRecordTimeLabel") + " sec");
        Assert.DoesNotContain("halfRecordNameLabel", screens[4]);
        Assert.Contains("text m_pTitleLabel: Couldn't find world record holders.", screens[4]);
        Assert.Contains("panel: Game\n", screens[5]);
        Assert.Contains("text m_pOpponentName: Racer1001\n", screens[6]);
        AssertReplays(fastest, Text(screens[6], "m_pOpponentTime"));
    }

    [Fact]
    public void RankedListsTenRunsAndPaysAndRatesByPlace()
    {
        // The first results come with a guide.
        string dialIns = string.Concat(Enumerable.Range(0, 10).Select(i => DialIn + (i < 6 ? Slow : RaceTests.Race) + (i == 0 ? "tap Button1\n" : "") + "tap m_pBackButton\nwait 1\n"));
        string[] screens = Screens("tap RankedLobby\nwait 1\ntap RankedRace\nwait 2\nshow\ntap Button1\ntap Button1\nwait 1\ntap m_pBackButton\nwait 1\n"
            + "tap m_pBackButton\nwait 1\ntap UnrankedRace\nwait 2\ntap Button1\nwait 1\n" + dialIns
            + "tap m_pBackButton\nwait 1\ntap RankedLobby\nwait 1\ntap RankedRace\nwait 2\nshow\ntap Race\nwait 1\n" + RaceTests.Race + "show\n"
            + "tap m_pBackButton\nwait 2\nshow\ntap m_pRaceLengthToggle\nwait 2\nshow\ntap Button1\nwait 1\n" + HalfMileDialIn);
        Assert.Contains("text m_pTitleLabel: Low connection or no info could be received from the server.", screens[1]);
        // Ten runs in the rating window: the player (1000) heads ten opponents rated 1000.
        Assert.DoesNotContain("dialog:", screens[2]);
        Assert.Contains("text m_pStanding: 1\ntext m_pName: Racer1001 (C1)\ntext m_pRating: 1000\n", screens[2]);
        Assert.Contains("text m_pStanding: 11\ntext m_pName: Racer1001 (C1)\ntext m_pRating: 1000\n", screens[2]);
        // The player beat the six slow runs: 5th in the standings, rating 1000 + 32 x (6 - 5), and
        // the 5th place's prize and SC.
        string results = screens[3];
        Assert.Equal(11, Regex.Matches(results, "text m_pDriverName: Racer1001\n").Count);
        Assert.Contains("text m_pStanding: 5\ntext m_pDriverName: Racer1001\ntext m_pRating: 1032\ntext m_pRacingTime: " + Text(results, "m_pPlayerTime").TrimEnd('s'), results);
        Assert.Equal(10, Regex.Matches(results, "text m_pRating: 1000\n").Count);
        Assert.Contains("text m_pRacePrizeMoney: $640\n", results);
        Assert.Contains("text m_pStreetCred: 8\n", results);
        Assert.Contains("text m_pHardLabel: 18\n", results);
        // Shown again, the standings are listed once; with no half-mile runs none are left under the
        // dialog, and the dial-in runs the half mile.
        Assert.Equal(11, Regex.Matches(screens[4], "text m_pStanding: ").Count);
        Assert.Contains("text m_pTitleLabel: Low connection or no info", screens[5]);
        Assert.DoesNotContain("text m_pStanding: ", screens[5]);
        Assert.Matches(@"text m_pHalfMile: [1-9]\d\.\d+s\n", screens[6]);
    }
}

// In this process, against class 1 quarter-mile runs sent to the server as GamePanel sends them:
// the unranked and ranked screens when the server answers late or not at all.
[Collection(InProcess.Name)]
public class OnlineRacePanelTests
{
    static PanelManager Panels => PanelManager.Instance;

    static void Race(IBasePanel unranked) => unranked.HandleClick((int)Constants.CLICK_TYPE.CLICK_BUTTON, (int)PanelManager.PanelNames.BLANK);

    // A race found, then, back on the screen, a request the server does not answer in 20 s: the
    // timeout is shown, and the last race's opponent is not raced again.
    [Fact]
    public void UnrankedTimeoutAfterARaceStartsNoRace()
    {
        IBasePanel menu = Panels.CurrentPanel;
        OnlineRulesTests.Submit(OnlineRulesTests.Run("1", 1, 0, 15.5f, 0f, 16f, 1000));
        Panels.OpenPanel(PanelManager.PanelNames.UnrankedRace);
        IBasePanel unranked = Panels.CurrentPanel;
        Race(unranked);
        EngineHost.RunSeconds(1f);
        Assert.IsType<GamePanel>(Panels.CurrentPanel);
        Panels.GoBack();
        SoaringInternal.instance.HandleOnApplicationPaused(true);
        try
        {
            Race(unranked);
            EngineHost.RunSeconds(21f);
            Assert.Same(unranked, Panels.CurrentPanel);
        }
        finally
        {
            SoaringInternal.instance.HandleOnApplicationPaused(false);
            while (Panels.CurrentPanel != menu)
                Panels.GoBack();
            EngineHost.RunSeconds(1f);
        }
    }

    // Opened (as a tap opens it, before the frame's updates) with the quarter mile on, the ranked
    // screen asks once, and its ten opponents and the player are listed once.
    [Fact]
    public void RankedStandingsAreListedOnce()
    {
        IBasePanel menu = Panels.CurrentPanel;
        for (int i = 0; i < 10; i++)
            OnlineRulesTests.Submit(OnlineRulesTests.Run("1", 1, 0, 15f + i / 10f, 0f, 16f + i / 10f, 1000));
        EngineHost.Post(() => Panels.OpenPanel(PanelManager.PanelNames.RankedRace));
        EngineHost.RunSeconds(1f);
        RankedRacePanel ranked = (RankedRacePanel)Panels.CurrentPanel;
        Assert.Equal(11, ranked.m_pRankingGrid.GetComponentsInChildren<RankedItem>().Length);
        while (Panels.CurrentPanel != menu)
            Panels.GoBack();
        EngineHost.RunSeconds(1f);
    }
}
