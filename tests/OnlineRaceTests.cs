using Xunit;

// J7, J9 and J10 through the example, on a new save where the player has bought the first car: the
// race screens' answers when the server holds no runs yet.
public class OnlineRaceTests
{
    const string BuyCarToRaceMenu = "wait 30\ntap Garage\nwait 1\ntap Button1\ntap 00001. Kazumi Civia SR\nwait 1\ntap Buy\ntap Button1\nwait 1\n"
        + "key escape\nwait 1\ntap Race\nwait 1\n";

    // The screens shown; the game must not fail before `until`, where the race screen takes over.
    static string[] Screens(string script, string until = null)
    {
        string save = GameRunner.NewSaveDir();
        string output = GameRunner.Run(BuyCarToRaceMenu + script, save);
        System.IO.Directory.Delete(save, true);
        Assert.DoesNotContain("Exception:", until == null ? output : output.Substring(0, output.IndexOf(until)));
        return output.Split("--- screen ---");
    }

    [Fact]
    public void UnrankedFindsNoMatchRefusesAWagerAboveTheSCAndOpensTheDialIn()
    {
        string[] screens = Screens("tap UnrankedRace\nwait 2\ntap Button1\nwait 1\ntap Race\nwait 1\nshow\ntap Button1\nwait 1\ntap Hard\ntap Race\nwait 1\nshow\n"
            + "tap Button1\nwait 1\ntap WagerRandom\ntap Wager3\nwait 1\ntap Race\nwait 1\nshow\ntap Button1\nwait 1\ntap DialIn\nwait 1\nshow\n", "> tap DialIn");
        Assert.Contains("text m_pCarModel: Civia SR\\nClass 1\n", screens[1]);
        Assert.Contains("text m_pRewardSoftLabel: 800\n", screens[1]);
        Assert.Contains("text m_pTitleLabel: Unable to find match.", screens[1]);
        Assert.Contains("text m_pRewardSoftLabel: 1900\n", screens[2]);
        Assert.Contains("text m_pTitleLabel: Unable to find match.", screens[2]);
        Assert.Contains("text m_pHardLabel: 10\n", screens[3]);
        Assert.Contains("toggle Wager3: on\nbutton Wager3\ntext label: 20\n", screens[3]);
        Assert.Contains("text m_pTitleLabel: You do not have enough SC to\\nwager on the race!", screens[3]);
        Assert.Contains("panel: Game", screens[4]);
    }

    [Fact]
    public void WorldRecordsWithNoRunsSayTheHoldersAreNotFound()
    {
        string[] screens = Screens("tap WorldRecords\nwait 2\nshow\ntap Button1\ntap Button1\nwait 1\ntap Race\nwait 1\nshow\n");
        Assert.Contains("text location: Civia SR\\nClass 1\n", screens[1]);
        Assert.Contains("text m_pTitleLabel: Couldn't find world record holders.", screens[1]);
        Assert.DoesNotContain("timeLabel", screens[1]);
        Assert.Contains("panel: WorldRecords", screens[2]);
        Assert.DoesNotContain("dialog:", screens[2]);
    }

    [Fact]
    public void RankedWithTooFewRunsSaysSoForEachLength()
    {
        string[] screens = Screens("tap RankedLobby\nwait 1\ntap RankedRace\nwait 2\ntap Button1\ntap Button1\nwait 1\nshow\ntap m_pRaceLengthToggle\nwait 1\nshow\n"
            + "tap Button1\nwait 1\ntap Race\nwait 1\nshow\n");
        Assert.Contains("panel: RankedRace", screens[1]);
        Assert.DoesNotContain("dialog:", screens[1]);
        Assert.Contains("toggle m_pRaceLengthToggle: off", screens[2]);
        Assert.Contains("text m_pTitleLabel: Low connection or no info could be received from the server.", screens[2]);
        Assert.Contains("panel: RankedRace", screens[3]);
        Assert.DoesNotContain("dialog:", screens[3]);
    }
}
