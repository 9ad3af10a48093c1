using System.IO;
using Xunit;

// J15: the stats screen shows the career counts kept in the save, each in its own label (how a
// race counts on the car's row and in the totals: ResultsTests).
public class StatsTests
{
    [Fact]
    public void StatsScreenShowsTheSavedCounts()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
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
    }
}
