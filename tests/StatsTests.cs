using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// J15: the stats screen shows the career counts kept in the save, each in its own label; a bought
// car gets its row, and a race counts on the row and in the totals as the results screen told.
public class StatsTests
{
    [Fact]
    public void StatsScreenShowsTheSavedCounts()
    {
        string save = GameRunner.NewSaveDir();
        File.WriteAllText(Path.Combine(save, "PlayerPrefs.json"), "{\"ints\":{\"iRacesWonTotal\":7,\"iRacesChampWon\":3,\"iRacesUnrankedWon\":2,"
            + "\"iRacesRankedWon\":1,\"iTotalCashEarned\":45000,\"iCarsOwned\":0,\"iTotalSCEarned\":30,\"iWageredSC\":12,\"iUpgradesInstalled\":4},"
            + "\"floats\":{\"fBestQuarterTime\":11.254,\"fBestHalfTime\":17.5}}");
        string output = GameRunner.Run("wait 30\ntap Stats\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        string screen = GameRunner.LastScreen(output);
        Assert.Contains("panel: Stats\n", screen);
        Assert.Contains("text racesWonTotal: 7\ntext racesWonChampionship: 3\ntext racesWonUnranked: 2\ntext racesWonRanked: 1\n"
            + "text bestQuarterMileTime: 11.25\ntext bestHalfMileTime: 17.50\ntext totalCashEarned: $45000\ntext carsOwned: 0\n"
            + "text totalStreetCredEarned: 30\ntext streetCredFromWagers: 12\ntext upgradesInstalled: 4\n", screen);
        Directory.Delete(save, true);
    }

    [Fact]
    public void RaceCountsOnTheCarRowAndInTheTotals()
    {
        string save = GameRunner.NewSaveDir();
        // A half-mile record from before stays: this race is a quarter mile.
        File.WriteAllText(Path.Combine(save, "PlayerPrefs.json"), "{\"floats\":{\"fBestHalfTime\":17.5}}");
        const string ToStats = "key escape\nwait 1\ntap Stats\nwait 1\nshow\n";
        string bought = GameRunner.Run(GarageTests.FirstCar + ToStats, save);
        string race = GameRunner.Run(RaceTests.ToChampionships + "tap Game\n" + RaceTests.Race + "show\n", save);
        string output = GameRunner.Run("wait 30\ntap Stats\nwait 1\nshow\n", save);
        foreach (string run in new[] { bought, race, output })
        {
            Assert.DoesNotContain("Exception:", run);
            // The garage's and the race's analytics events went through FlurryManager.
            Assert.DoesNotContain("LogEvent failed", run);
        }
        Assert.Contains("text carsOwned: 1\n", bought);
        Assert.Contains("text carName: Kazumi Civia SR\ntext cashValue: 12000\ntext bestQuarterMileTime: 0.00\ntext bestHalfMileTime: 0.00\n"
            + "text averageQuarterMileTime: 0.00\ntext averageHalfMileTime: 0.00\n", bought);
        string results = GameRunner.LastScreen(race);
        Assert.Contains("text m_pWinLossResult: YOU WON!\n", results);
        string Shown(string label) => Regex.Match(results, "text " + label + @": \$?([\d.]+)s?\n").Groups[1].Value;
        string quarter = Shown("m_pQuarterMile"), stats = GameRunner.LastScreen(output);
        Assert.Contains("text racesWonTotal: 1\ntext racesWonChampionship: 1\ntext racesWonUnranked: 0\ntext racesWonRanked: 0\n"
            + "text bestQuarterMileTime: " + quarter + "\ntext bestHalfMileTime: 17.50\ntext totalCashEarned: $" + Shown("m_pTotalMoney")
            + "\ntext carsOwned: 1\ntext totalStreetCredEarned: " + Shown("m_pStreetCred") + "\n", stats);
        Assert.Contains("text carName: Kazumi Civia SR\ntext cashValue: 12000\ntext bestQuarterMileTime: " + quarter
            + "\ntext bestHalfMileTime: 0.00\ntext averageQuarterMileTime: " + quarter + "\ntext averageHalfMileTime: 0.00\n", stats);
        Directory.Delete(save, true);
    }
}
