using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J6 results, J17 guides, tips and special offers, J18 progress kept across restarts, through the
// example: a won and a lost championship race paid and counted (on the stats screen after a
// restart), retry and next; an achievement won in a race kept after a restart; the special offers
// after the set number of races; the first-time guides shown once. Then, in this process, the
// rules: race, launch and shift bonuses, prize and wager, the championship level, records, the
// ranked rating, the achievements' triggers and save format, and the special-offer counters.
public class ResultsTests
{
    // RaceTests' race with the launch on the green's frame (a perfect launch, 0.067 s).
    static readonly string PerfectLaunch = RaceTests.Launch.Replace("wait 0.6\n", string.Empty);
    static readonly string Quarter = PerfectLaunch + RaceTests.Upshifts + "wait 10\n";
    // A half mile: a fourth upshift, into fifth, 8 s after the third.
    static readonly string Half = PerfectLaunch + RaceTests.Upshifts + "wait 8\ntap Upshift\nwait 12\n";
    // Left in second gear: lost.
    static readonly string Slow = PerfectLaunch + "wait 3.6\ntap Upshift\nwait 25\n";

    static string Run(string script, string save)
    {
        string output = GameRunner.Run(script, save);
        Assert.DoesNotContain("Exception:", output);
        Assert.DoesNotContain("Error:", output);
        // The garage's and the race's analytics events went through FlurryManager.
        Assert.DoesNotContain("LogEvent failed", output);
        return output;
    }

    [Fact]
    public void WonAndLostChampionshipRacesArePaidCountedAndRetried()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        Run(GarageTests.FirstCar, save);
        string output = Run(RaceTests.ToChampionships + "tap Button1\ntap Game\n" + Quarter + "show\ntap Button1\ntap InviteFriends\nwait 0.1\ntap m_pNextButton\nwait 1\nshow\n"
            + "tap Game\n" + Slow + "show\ntap m_pNextButton\nwait 1\nshow\n", save);
        string[] screens = GarageTests.Screens(output);
        // Won: 480 race bonus + 15 (15.10 s is 15% of the way from the middle pace, 15.25 s, to
        // the fastest, 14.25 s), $500 for the launch, 3 x $100 for perfect shifts, the $1300 prize
        // and 2 SC, on top of the $3000 and 10 SC left after the car. The first results show the
        // guide.
        string won = screens[0];
        foreach (string shown in new[] { "text m_pWinLossResult: YOU WON!\n", "text m_pPlayerTime: 15.100s\n", "text m_pOpponentTime: 16.366s\n",
            "text m_RaceBonusMoney: $495\ntext m_pLaunchBonusMoney: $500\ntext m_pPerfectShiftsMoney: $300\ntext m_pGoodShiftsMoney: $0\n"
            + "text m_pRacePrizeMoney: $1300\ntext m_pStreetCred: 2\ntext m_pTotalMoney: $2595\n", "text m_pSoftLabel: 5595\ntext m_pHardLabel: 12\n",
            "text m_NextButtonLabel: NEXT\n", "dialog: GuideNotification\n", "text m_pTitleLabel: Nice run! Every race pays cash" })
            Assert.Contains(shown, won);
        Assert.DoesNotContain("m_pRetryButton", won);
        Assert.DoesNotContain("m_pBackButton", won);
        // The invite asks Facebook for a login, which the stand-in refuses.
        Assert.Contains("FBLoginOnInviteFriendsFail: No Facebook session available", output);
        // Next goes back to the championship, a race further.
        Assert.Contains("panel: WorldChampionships\n", screens[1]);
        Assert.Contains("text m_pNextRaceClassLocationLabel: Next Race: Palm Beach Race 2\\nClass 1\n", screens[1]);
        // Lost: the bonuses without the prize; no guide the second time, a tip instead; Retry.
        string lost = screens[2];
        foreach (string shown in new[] { "text m_pWinLossResult: YOU LOST\n", "text m_pPlayerTime: 18.000s\n", "text m_RaceBonusMoney: $380\n",
            "text m_pRacePrizeMoney: $0\ntext m_pStreetCred: 0\ntext m_pTotalMoney: $980\n", "text m_pSoftLabel: 6575\ntext m_pHardLabel: 12\n",
            "text m_NextButtonLabel: RETRY\n", "button m_pBackButton\n", "text m_pTipText: " })
            Assert.Contains(shown, lost);
        Assert.DoesNotContain("dialog:", lost);
        // Retry runs the same race again.
        Assert.Contains("panel: Game\n", screens[3]);
        Assert.Contains("text playerName: Tanya\n", screens[3]);

        // After a restart the stats screen counts them: in the totals one championship win, the
        // best quarter (with one reaction time in it), the money and SC earned, the car; on the
        // car's row its best quarter and the average of 15.10 and 18.00 s.
        string stats = GameRunner.LastScreen(Run("wait 30\ntap Stats\nwait 1\nshow\n", save));
        foreach (string shown in new[] { "text m_pSoftLabel: 6575\ntext m_pHardLabel: 12\n",
            "text racesWonTotal: 1\ntext racesWonChampionship: 1\ntext racesWonUnranked: 0\ntext racesWonRanked: 0\ntext bestQuarterMileTime: 15.10\n",
            "text totalCashEarned: $3575\ntext carsOwned: 1\ntext totalStreetCredEarned: 2\n",
            "text carName: Kazumi Civia SR\ntext cashValue: 12000\ntext bestQuarterMileTime: 15.10\n", "text averageQuarterMileTime: 16.55\n" })
            Assert.Contains(shown, stats);
        // Both launches were perfect: two perfect starts.
        using JsonDocument prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
        Assert.Equal(2, prefs.RootElement.GetProperty("ints").GetProperty("iPerfectStarts").GetInt32());
    }

    [Fact]
    public void AchievementWonInARaceStaysCompletedAfterRestart()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        Run(GarageTests.FirstCar, save);
        // Races 1 and 2, then race 3 (half a mile) with four perfect shifts.
        string output = Run(RaceTests.ToChampionships + "tap Button1\ntap Game\n" + Quarter + "tap Button1\ntap m_pNextButton\nwait 1\ntap Game\n" + Quarter
            + "tap m_pNextButton\nwait 1\ntap Game\n" + Half + "show\n", save);
        Assert.Contains("text m_pPerfectShifts: 4/4\n", GameRunner.LastScreen(output));
        Assert.Single(Regex.Matches(output, "Achievement complete: "));
        Assert.Contains("Achievement complete: 1 Race, All Perfect Shifts(at least 4) (10 points)", output);
        Dictionary<int, float> saved = SavedAchievements.Read(save);
        Assert.Equal(1f, saved[20]);
        Assert.Equal(3f + 3f + 4f, saved[16]);

        // After a restart races 4 and 5 (four perfect shifts again): nothing is completed twice,
        // and the perfect shifts count on from the saved ten.
        output = Run(RaceTests.ToChampionships + "tap Game\n" + Quarter + "tap m_pNextButton\nwait 1\ntap Game\n" + Half + "show\n", save);
        Assert.Contains("text m_pPerfectShifts: 4/4\n", GameRunner.LastScreen(output));
        Assert.DoesNotContain("Achievement complete", output);
        saved = SavedAchievements.Read(save);
        Assert.Equal(1f, saved[20]);
        Assert.Equal(10f + 3f + 4f, saved[16]);
    }

    [Fact]
    public void SpecialOffersComeAfterTheSetNumberOfRaces()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        Run(GarageTests.FirstCar, save);
        // Every third race an offer: an upgrade twice (the $3000 left cover a turbo level), then a
        // car. Red lights pay nothing, so the money stays at $3000.
        string retry = "tap m_pNextButton\n" + RaceTests.RedLight;
        string output = Run(RaceTests.ToChampionships + "tap Button1\ntap Game\n" + RaceTests.RedLight + "tap Button1\n" + retry + retry + "show\n"
            + "tap Button1\nwait 1\nshow\ntap Button1\nkey escape\nwait 1\n" + retry + retry + retry + "show\ntap Button2\n" + retry + retry + retry + "show\n"
            + "tap Button1\nshow\ntap Button1\nwait 1\nshow\ntap m_pBackButton\nwait 1\nshow\n"
            + "tap Debug\nwait 0.1\ntap Show me the money\nwait 0.1\ntap Close Window\ntap Button1\nshow\n", save);
        string[] screens = GarageTests.Screens(output);
        Assert.Contains("dialog: GuideUpgradeOffer\n", screens[0]);
        Assert.Contains("text m_pTitleLabel: You're ready to upgrade the Turbo on your Kazumi Civia SR. Do you want to?\n", screens[0]);
        // CAR SHOP opens the upgrade screen on the turbo.
        Assert.Contains("panel: GarageUpgrade\n", screens[1]);
        Assert.Contains("text Title: Turbo\n", screens[1]);
        Assert.Contains("dialog: GuideUpgradeOffer\n", screens[2]);
        // The car offer: one of the first four cars dearer than the dearest owned, at its discount.
        string offer = "text m_pGeneralText: Kazumi Silvera S\\nOriginal:   45000\\nDiscounted: 36000 ([FF0000]20%[-])\n";
        Assert.Contains("dialog: GuideCarOffer\n", screens[3]);
        Assert.Contains(offer, screens[3]);
        // Too little money: the money dialog, whose BUY NOW opens the currency shop; back from
        // the shop the car is offered again, and with the money it is bought at the discount.
        Assert.Contains("dialog: GuideMoneyOffer\n", screens[4]);
        Assert.Contains("text m_pTitleLabel: You're a little short on cash. Want to buy what you need?\n", screens[4]);
        Assert.Contains("panel: CurrencyShop\n", screens[5]);
        Assert.Contains("panel: Results\ndialog: GuideCarOffer\n", screens[6]);
        Assert.Contains(offer, screens[6]);
        Assert.Contains("dialog: Notification\n", screens[7]);
        Assert.Contains("text m_pTitleLabel: PURCHASED!\n", screens[7]);
        Assert.Contains("text m_pSoftLabel: " + (9000000 - 36000) + "\n", screens[7]);
        Assert.Equal(new[] { "1", "4" }, SavedCars.Read(save).Select(c => c.ID).OrderBy(id => id));
        string prefs = File.ReadAllText(Path.Combine(save, "PlayerPrefs.json"));
        Assert.Contains("\"iCarsOwned\": 2", prefs);
        // The results screen's interstitial counter went round at the fifth results (of nine).
        Assert.Contains("\"ShowChartBoostAd\": 4", prefs);
    }

    [Fact]
    public void FirstTimeGuidesShowOnceAndTipsGoOnAfterRestart()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        string output = Run("wait 30\ntap Garage\nwait 1\nshow\n" + GarageTests.FirstCar.Substring(GarageTests.ToGarage.Length)
            + "tap Upgrade\nwait 1\nshow\ntap Button1\nkey escape\nwait 1\ntap Upgrade\nwait 1\nshow\n", save);
        string[] screens = GarageTests.Screens(output);
        Assert.Contains("dialog: GuideNotification\n", screens[0]);
        Assert.Contains("text m_pTitleLabel: This is the car shop.", screens[0]);
        Assert.Contains("dialog: GuideNotification\n", screens[1]);
        Assert.Contains("text m_pTitleLabel: Upgrades make your car faster", screens[1]);
        Assert.DoesNotContain("dialog:", screens[2]);
        string tip = Regex.Match(screens[2], @"text m_pTipText: (.+)\n").Groups[1].Value;

        output = Run("wait 30\ntap Garage\nwait 1\nshow\ntap Upgrade\nwait 1\nshow\nkey escape\nwait 1\nkey escape\nwait 1\ntap Race\nwait 1\ntap WorldChampionships\nwait 1\nshow\n", save);
        screens = GarageTests.Screens(output);
        Assert.DoesNotContain("dialog:", screens[0]);
        Assert.DoesNotContain("dialog:", screens[1]);
        // Each screen that shows tips takes the next ones: the list goes on from where it was.
        string[] tips = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "Sheets", "InfoGuide.csv")).Where(l => l.Contains(",1,")).Select(l => l.Split(',', 3)[2]).ToArray();
        Assert.Equal(Array.IndexOf(tips, tip) + 2, Array.IndexOf(tips, Regex.Match(screens[1], @"text m_pTipText: (.+)\n").Groups[1].Value));
        // A guide not yet seen still shows.
        Assert.Contains("dialog: GuideNotification\n", screens[2]);
        Assert.Contains("text m_pTitleLabel: Welcome to the World Championship.", screens[2]);
    }

    [Fact]
    public void ProgressIsKeptAcrossRestarts()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        Run(GarageTests.FirstCar, save);
        // Metric units on; a championship win ($2595 and 2 SC); nitro level 1 ($300), tuning
        // access ($2400) and the nitro tuning a step up, saved in slot A.
        Run("wait 30\ntap SettingsMenu\nwait 1\ntap MetricUnits\nkey escape\nwait 1\n" + RaceTests.ToChampionships.Substring("wait 30\n".Length) + "tap Button1\ntap Game\n" + Quarter
            + "tap Button1\ntap m_pNextButton\nwait 1\nkey escape\nwait 1\nkey escape\nwait 1\n"
            + "tap Garage\nwait 1\ntap Upgrade\nwait 1\ntap Button1\ntap Nitro\ntap Upgrade\ntap Button1\ntap Tune\ntap Button1\nwait 1\ntap Nitro/RightBtn\ntap Save\ntap Button2\n", save);
        string output = Run(RaceTests.ToChampionships + "show\nkey escape\nwait 1\nkey escape\nwait 1\n"
            + "tap Garage\nwait 1\nshow\ntap Upgrade\nwait 1\ntap Nitro\nshow\ntap Tune\nwait 1\ntap Load\ntap Button2\nshow\nkey escape\nwait 1\nkey escape\nwait 1\nkey escape\nwait 1\n"
            + "tap SettingsMenu\nwait 1\nshow\n", save);
        string[] screens = GarageTests.Screens(output);
        Assert.Contains("Next Race: Palm Beach Race 2", screens[0]);
        Assert.Contains("text m_pSoftLabel: " + (3000 + 2595 - 300 - 2400) + "\ntext m_pHardLabel: 12\n", screens[1]);
        Assert.Contains("text m_pSelectedCarModelLabel: Civia SR\n", screens[1]);
        Assert.Contains("button Sell\n", screens[1]);
        Assert.Contains("text Tick1: 1\n", screens[2]);
        Assert.Contains("text Description: Nitrous Oxide Injection Stage 2\n", screens[2]);
        Assert.Contains("text m_pValue: 3.10 sec @ 97%\n", screens[3]);
        Assert.Contains("toggle MetricUnits: on\n", screens[4]);
    }
}

// The achievements as the game saved them (the "ACHIEVEMENTS" record of Achievements.sav):
// progress by numerical ID, the unlocked ones and then the locked ones.
public class SavedAchievements : IGameFile
{
    readonly Dictionary<int, float> progress = new Dictionary<int, float>();

    public static Dictionary<int, float> Read(string saveDir)
    {
        SavedAchievements saved = new SavedAchievements();
        GameFile file = new GameFile(Directory.GetFiles(saveDir, "Achievements.sav", SearchOption.AllDirectories).Single());
        file.RegisterInterface(saved);
        file.LoadFile();
        return saved.progress;
    }

    public string FileID() => "ACHIEVEMENTS";

    public void Read(GameFile.GameFileReader file)
    {
        for (int part = 0; part < 2; part++)
        {
            int count = file.ReadInt();
            for (int i = 0; i < count; i++)
                progress.Add(file.ReadInt(), file.ReadFloat());
        }
    }

    public void Write(GameFile.GameFileWriter file)
    {
    }
}

// The results screen's rules, in this process (car 1 bought and selected): the panel is opened on
// a race set up in LastRaceInformation, as the race screen leaves it.
[Collection(InProcess.Name)]
public class ResultRuleTests
{
    readonly GameInProcess game;

    public ResultRuleTests(GameInProcess game)
    {
        this.game = game;
        InfoGuideManager.Instance.SetFirstTimeEventDone(Constants.FirstTimeEvents.FinishRace);
    }

    static StatsManager Stats => StatsManager.Instance;

    static void CloseDialogs()
    {
        foreach (IDialog dialog in PanelManager.Instance.GetComponentsInChildren<IDialog>())
            PanelManager.Instance.CloseDialog(dialog);
    }

    // A class 1 race over the distance (0 quarter, 1 half mile); the total time includes the
    // reaction time, as do the split times.
    static void Race(LastRaceInformation.RACE_TYPE type, int distance, bool won, float quarter, float half = 0f, float reaction = 0.6f,
        int perfect = 0, int great = 0, bool wager = false, bool redLight = false)
    {
        LastRaceInformation info = LastRaceInformation.Instance;
        info.Clear();
        info.SetRaceInfo(type, distance, 5, 1300, wager, null);
        info.SetCarClasses(1);
        float time = distance == 0 ? quarter : half;
        info.SetData(time, won ? time + 1f : time - 1f, false, 0f, 0f, false, won, false, redLight, false, perfect, great, 4, "Bob", false);
        info.SetSpecificTimes(reaction, time - reaction, 0.5f, time - 0.5f);
        info.SetSpeedStats(40f, 6f, 0f, 0f, 0f, quarter, half);
    }

    // Opens the results of the race set up, as the race screen does, and leaves them again.
    static GameResultsPanel Results()
    {
        PanelManager.Instance.OpenPanel(PanelManager.PanelNames.Results);
        GameResultsPanel results = (GameResultsPanel)PanelManager.Instance.CurrentPanel;
        PanelManager.Instance.GoBack();
        EngineHost.Frame();
        return results;
    }

    [Fact]
    public void RaceBonusFollowsThePaceTimes()
    {
        float[] pace = ProgressionManager.Instance.GetPaceTime(1);
        int bonus = ProgressionManager.Instance.GetBaseRaceBonus(1), scale = (int)PanelManager.Instance.designerTools.RaceBonusScale;
        // Faster than the fastest pace, halfway to the middle one, halfway on to the slowest, slower.
        float[] times = { pace[2] - 0.5f, (pace[2] + pace[1]) / 2f, (pace[1] + pace[0]) / 2f, pace[0] + 0.5f };
        int[] expected = { bonus + scale, bonus + scale / 2, bonus - scale / 2, bonus - scale };
        for (int i = 0; i < times.Length; i++)
        {
            Race(LastRaceInformation.RACE_TYPE.UNRANKED, 0, false, times[i]);
            Assert.Equal("$" + expected[i], Results().m_RaceBonusMoney.text);
        }
    }

    [Fact]
    public void LaunchAndShiftBonusesAndThePrizeArePaid()
    {
        // The tightest launch threshold the reaction time beats pays: 0.5 s $100, 0.3 s $250,
        // 0.15 s $500.
        foreach ((float reaction, string paid) in new[] { (0.6f, "$0"), (0.4f, "$100"), (0.2f, "$250"), (0.1f, "$500") })
        {
            Race(LastRaceInformation.RACE_TYPE.UNRANKED, 0, false, 16.5f, reaction: reaction);
            Assert.Equal(paid, Results().m_pLaunchBonusMoney.text);
        }

        int soft = Stats.SoftCurrency, hard = Stats.HardCurrency, cash = Stats.TotalCashEarned, sc = Stats.TotalSCEarned;
        int wins = Stats.RacesWonUnranked, allWins = Stats.RacesWonTotal;
        int raceBonus = ProgressionManager.Instance.GetBaseRaceBonus(1) + 100;
        int shifts = 2 * ProgressionManager.Instance.GetPerfectBonus(1) + ProgressionManager.Instance.GetGreatBonus(1);
        Race(LastRaceInformation.RACE_TYPE.UNRANKED, 0, true, 14f, reaction: 0.2f, perfect: 2, great: 1);
        GameResultsPanel results = Results();
        Assert.Equal("YOU WON!", results.m_pWinLossResult.text);
        Assert.Equal("$" + (2 * ProgressionManager.Instance.GetPerfectBonus(1)), results.m_pPerfectShiftsMoney.text);
        Assert.Equal("$" + ProgressionManager.Instance.GetGreatBonus(1), results.m_pGoodShiftsMoney.text);
        Assert.Equal("$1300", results.m_pRacePrizeMoney.text);
        int total = raceBonus + 250 + shifts + 1300;
        Assert.Equal("$" + total, results.m_pTotalMoney.text);
        Assert.Equal(soft + total, Stats.SoftCurrency);
        Assert.Equal(cash + total, Stats.TotalCashEarned);
        Assert.Equal(hard + 5, Stats.HardCurrency);
        Assert.Equal(sc + 5, Stats.TotalSCEarned);
        Assert.Equal(wins + 1, Stats.RacesWonUnranked);
        Assert.Equal(allWins + 1, Stats.RacesWonTotal);
    }

    [Fact]
    public void WagerIsWonOrLostInSCAndLostOnARedLight()
    {
        Stats.HardCurrency = 20;
        int wagered = Stats.WageredSC;
        Race(LastRaceInformation.RACE_TYPE.UNRANKED, 0, true, 15f, wager: true);
        GameResultsPanel results = Results();
        Assert.Equal("+ 5", results.m_pStreetCred.text);
        Assert.Equal("Wager Results", results.m_pStreetCredTitle.text);
        Assert.Equal(25, Stats.HardCurrency);
        Assert.Equal(wagered + 5, Stats.WageredSC);

        Race(LastRaceInformation.RACE_TYPE.UNRANKED, 0, false, 15f, wager: true);
        Assert.Equal("- 5", Results().m_pStreetCred.text);
        Assert.Equal(20, Stats.HardCurrency);
        Assert.Equal(wagered, Stats.WageredSC);

        int soft = Stats.SoftCurrency;
        Race(LastRaceInformation.RACE_TYPE.UNRANKED, 0, false, 15f, wager: true, redLight: true);
        results = Results();
        Assert.Equal("REDLIGHTED", results.m_pWinLossResult.text);
        Assert.Equal("- 5", results.m_pStreetCred.text);
        Assert.Equal("$0", results.m_pTotalMoney.text);
        Assert.Equal(15, Stats.HardCurrency);
        Assert.Equal(soft, Stats.SoftCurrency);
    }

    [Fact]
    public void ChampionshipWinMovesTheLevelUnlessReplayedAndTheBossWinsItsAchievement()
    {
        ProgressionManager.Instance.CurWorldLevel = 4;
        int wins = Stats.RacesWonChampion;
        Race(LastRaceInformation.RACE_TYPE.CAREER, 1, true, 15f, 24f);
        LastRaceInformation.Instance.m_worldChampProgression = ProgressionManager.Instance.GetCurWorldChampInfo(4);
        LastRaceInformation.Instance.m_bReplaying = true;
        Results();
        Assert.Equal(4, ProgressionManager.Instance.CurWorldLevel);
        Assert.Equal(wins + 1, Stats.RacesWonChampion);
        Assert.True(Achievements.Instance.GetAchievementWithID("beatBoss1").IsAchievementComplete());

        Race(LastRaceInformation.RACE_TYPE.CAREER, 1, true, 15f, 24f);
        Results();
        Assert.Equal(5, ProgressionManager.Instance.CurWorldLevel);
        Assert.Equal(wins + 2, Stats.RacesWonChampion);
        Assert.False(Achievements.Instance.GetAchievementWithID("beatBoss2").IsAchievementComplete());
    }

    [Fact]
    public void RecordsKeepTheBestTimeOfEachDistance()
    {
        PlayerCar car = PlayerInfo.Car;
        Stats.BestQuarterTime = 0f;
        Stats.BestHalfTime = 0f;
        car.fBestQuarterMile = car.fBestHalfMile = car.fAverageQuarterMile = car.fAverageHalfMile = car.fMaxSpeed = 0f;
        car.iNumberOfRacesQuarter = car.iNumberOfRacesHalf = 0;

        Race(LastRaceInformation.RACE_TYPE.UNRANKED, 0, true, 15.5f);
        Results();
        Assert.Equal(15.5f, Stats.BestQuarterTime);
        Assert.Equal(0f, Stats.BestHalfTime);
        Assert.Equal(15.5f, car.fBestQuarterMile);
        Assert.Equal(UnitConversionExtensions.metersPerSecondToKilometersPerHour(40f), car.fMaxSpeed);

        Race(LastRaceInformation.RACE_TYPE.UNRANKED, 1, true, 15.2f, 24f);
        Results();
        Assert.Equal(15.2f, Stats.BestQuarterTime);
        Assert.Equal(24f, Stats.BestHalfTime);
        Assert.Equal((15.5f, 24f), (car.fBestQuarterMile, car.fBestHalfMile));
        Assert.Equal((1, 1), (car.iNumberOfRacesQuarter, car.iNumberOfRacesHalf));

        // A slower quarter mile changes no best time; the half-mile one stays.
        Race(LastRaceInformation.RACE_TYPE.UNRANKED, 0, false, 16f);
        Results();
        Assert.Equal((15.2f, 24f), (Stats.BestQuarterTime, Stats.BestHalfTime));
        Assert.Equal(15.5f, car.fBestQuarterMile);
        Assert.Equal(2, car.iNumberOfRacesQuarter);
        Assert.Equal(31.5f, car.fAverageQuarterMile);
    }

    [Fact]
    public void RankedRatingAndPrizeFollowTheDistanceAndTheKFactorBand()
    {
        // Ten opponents: over the quarter mile six are slower than the player's 15 s, three faster
        // and one as fast (not beaten): 5th of 11; over the half none is beaten: 11th. Rated as
        // the car they make an expected score of 5; rated 500 higher, 10/11. K is 32 up to 2100,
        // 24 above, 16 above 2400. The prize is the standing's, for the car's class.
        float[] quarter = { 16f, 16f, 16f, 16f, 16f, 16f, 14f, 14f, 14f, 15f };
        float[] half = Enumerable.Repeat(20f, 10).ToArray();
        foreach ((int distance, int player, float opponents, float rating, int standing) in new[] {
            (1, 1000, 1000f, 1000f - 32f * 5f, 11), (0, 2200, 2200f, 2200f + 24f, 5), (0, 2500, 2500f, 2500f + 16f, 5), (0, 1000, 1500f, 1000f + 32f * (6f - 10f / 11f), 5) })
        {
            PlayerInfo.Car.iProRating = player;
            Race(LastRaceInformation.RACE_TYPE.RANKED, distance, true, 15f, distance == 1 ? 23f : 0f);
            LastRaceInformation.Instance.SetRankedInfo(Enumerable.Repeat(opponents, 10).ToArray(), quarter, half);
            GameResultsPanel results = Results();
            Assert.Equal(Mathf.RoundToInt(rating), PlayerInfo.Car.iProRating);
            RankedProgression prize = ProgressionManager.Instance.GetRankedStandingInfo(standing);
            Assert.Equal(prize.iStanding, standing);
            Assert.Equal("$" + prize.iSoftCurrency[0], results.m_pRacePrizeMoney.text);
            Assert.Equal(prize.iHardCurrency[0].ToString(), results.m_pStreetCred.text);
        }
        PlayerInfo.Car.iProRating = 1000;
    }

    [Fact]
    public void AchievementTriggersReachOnlyTheUnlocked()
    {
        // Achievements sends a trigger only to the unlocked achievements listening to it.
        Achievement owned = Achievements.Instance.GetAchievementWithID("ownAll");
        float before = owned.CurrentMultiplier;
        Achievements.Instance.SetAchievementCanBeCompleted(owned.NumericalID, false);
        Achievements.Instance.TriggerEvent(new Achievements.AchievementTriggerEventData(new[] { Achievements.TriggerID.eAllCarOwned }, 41f));
        Assert.Equal(before, owned.CurrentMultiplier);
        Achievements.Instance.SetAchievementCanBeCompleted(owned.NumericalID, true);
        Achievements.Instance.TriggerEvent(new Achievements.AchievementTriggerEventData(new[] { Achievements.TriggerID.eAllCarOwned }, 41f));
        Assert.Equal(41f, owned.CurrentMultiplier);
        owned.CurrentMultiplier = before;
    }

    [Fact]
    public void AchievementsFileHoldsProgressOfUnlockedThenLocked()
    {
        Achievements all = Achievements.Instance;
        Achievement shifts = all.GetAchievementWithID("perfectShifts"), paint = all.GetAchievementWithID("paintCar");
        float shiftsBefore = shifts.CurrentMultiplier;
        string path = Path.Combine(game.Save, "AchievementsTest.sav");
        GameFile file = new GameFile(path);
        file.RegisterInterface(all);
        shifts.CurrentMultiplier = 123f;
        all.SetAchievementCanBeCompleted(paint.NumericalID, false);
        file.SaveFile();

        // Version 1, one record: its ID, the unlocked (ID, progress) pairs, then the locked ones.
        using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
        {
            Assert.Equal(1, reader.ReadInt32());
            Assert.Equal(1, reader.ReadInt32());
            Assert.Equal("ACHIEVEMENTS", new string(Enumerable.Range(0, reader.ReadInt32()).Select(i => (char)reader.ReadUInt16()).ToArray()));
            Dictionary<int, float>[] parts = new Dictionary<int, float>[2];
            for (int p = 0; p < 2; p++)
            {
                int count = reader.ReadInt32();
                parts[p] = Enumerable.Range(0, count).Select(i => (reader.ReadInt32(), reader.ReadSingle())).ToDictionary(e => e.Item1, e => e.Item2);
            }
            Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
            Assert.Equal(123f, parts[0][shifts.NumericalID]);
            Assert.Equal(new[] { paint.NumericalID }, parts[1].Keys);
            Assert.Equal(21, parts[0].Count + parts[1].Count);
        }

        // Loading puts the progress and the lock back; a file of another version changes nothing.
        shifts.CurrentMultiplier = 0f;
        all.SetAchievementCanBeCompleted(paint.NumericalID, true);
        file.LoadFile();
        Assert.Equal(123f, shifts.CurrentMultiplier);
        Assert.True(all.mLockedAchievements.ContainsKey(paint.NumericalID));
        byte[] bytes = File.ReadAllBytes(path);
        bytes[0] = 2;
        File.WriteAllBytes(path, bytes);
        shifts.CurrentMultiplier = shiftsBefore;
        all.SetAchievementCanBeCompleted(paint.NumericalID, true);
        file.LoadFile();
        Assert.Equal(shiftsBefore, shifts.CurrentMultiplier);
        Assert.False(all.mLockedAchievements.ContainsKey(paint.NumericalID));
    }

    // A car bought from the offer is not offered again when the offer is brought back (as after
    // the currency shop): the manager once kept it selected, and BUY NOW charged for it again.
    [Fact]
    public void ACarBoughtFromTheOfferIsNotOfferedAgain()
    {
        static GuideCarOfferDialog[] Dialogs() => EngineHost.RootObjects().SelectMany(r => r.GetComponentsInChildren<GuideCarOfferDialog>()).ToArray();
        PlayerPrefs.SetInt("SpecialOfferCounter", 2);
        PlayerPrefs.SetInt("SpecialOfferRaceCounter", 2);
        SpecialOfferManager offers = new GameObject("Offers").AddComponent<SpecialOfferManager>();
        offers.Initialize();
        DataPlayerCars cars = DataManager.Instance.GetPlayerCars();
        int soft = Stats.SoftCurrency, owned = Stats.CarsOwned;
        Stats.SoftCurrency = 1000000;
        try
        {
            Assert.Equal(Constants.SpecialOfferTypes.OFFER_CAR, offers.BringUpOffer(PlayerInfo.Car, null, false));
            EngineHost.RunSeconds(0.5f);
            Dialogs().Single().transform.Find("Button1").gameObject.SendMessage("OnClick");
            EngineHost.RunSeconds(0.5f);
            Assert.Equal(2, cars.PlayerCars.Count(c => c != null));
            offers.BringUpCarOfferAgain(null);
            EngineHost.RunSeconds(0.5f);
            Assert.Empty(Dialogs());
        }
        finally
        {
            foreach (PlayerCar car in cars.PlayerCars.Where(c => c != null && c.ID != PlayerInfo.SelectedCarID).ToArray())
                cars.RemoveCar(car);
            DataManager.Instance.SavePlayerCars();
            Stats.SoftCurrency = soft;
            Stats.CarsOwned = owned;
            CloseDialogs();
        }
    }

    // A part at its top level (5) is not offered, even though it has no further price to pay.
    [Fact]
    public void AFullyUpgradedPartIsNotOffered()
    {
        PlayerPrefs.SetInt("SpecialOfferCounter", 0);
        PlayerPrefs.SetInt("SpecialOfferRaceCounter", 2);
        SpecialOfferManager offers = new GameObject("Offers").AddComponent<SpecialOfferManager>();
        offers.Initialize();
        PlayerCar car = PlayerInfo.Car;
        int soft = Stats.SoftCurrency, hard = Stats.HardCurrency, turbo = car.Upgrades[(int)PlayerCar.eUpgrades.Turbo];
        Stats.SoftCurrency = Stats.HardCurrency = 0;
        car.Upgrades[(int)PlayerCar.eUpgrades.Turbo] = 5;
        try
        {
            offers.BringUpOffer(car, null, false);
            Assert.NotEqual(PlayerCar.eUpgrades.Turbo, offers.GetOfferUpgrade());
        }
        finally
        {
            car.Upgrades[(int)PlayerCar.eUpgrades.Turbo] = turbo;
            Stats.SoftCurrency = soft;
            Stats.HardCurrency = hard;
            CloseDialogs();
        }
    }

    [Fact]
    public void SpecialOfferRoundsComeEveryThirdRaceAndAreKept()
    {
        PlayerPrefs.SetInt("SpecialOfferCounter", 1);
        PlayerPrefs.SetInt("SpecialOfferRaceCounter", 0);
        List<Constants.SpecialOfferTypes> told = new List<Constants.SpecialOfferTypes>();
        SpecialOfferManager.SpecialOfferClicked callback = (button, type) => told.Add(type);
        SpecialOfferManager offers = null;
        Constants.SpecialOfferTypes Offer(bool lostTraction) => offers.BringUpOffer(PlayerInfo.Car, callback, lostTraction);
        void Restart()
        {
            offers = new GameObject("Offers").AddComponent<SpecialOfferManager>();
            offers.Initialize();
        }

        // The saved counters go on. Without money nothing is offered on the sixth race
        // (the caller is told NONE), a car on the ninth whatever the money, and on the twelfth an
        // upgrade again when the car lost traction.
        Restart();
        Stats.SoftCurrency = 0;
        Constants.SpecialOfferTypes[] rounds = Enumerable.Range(4, 9).Select(race => Offer(race == 12)).ToArray();
        Assert.Equal(Constants.SpecialOfferTypes.NONE, rounds[2]);
        Assert.Equal(new[] { Constants.SpecialOfferTypes.NONE }, told);
        Assert.Equal(Constants.SpecialOfferTypes.OFFER_CAR, rounds[5]);
        Assert.Equal(Constants.SpecialOfferTypes.OFFER_UPGRADE, rounds[8]);
        Assert.Equal(7, rounds.Count(r => r == Constants.SpecialOfferTypes.NONE));
        CloseDialogs();
    }
}
