using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J6 results, J17 guides, tips and special offers, J18 progress kept across restarts, through the
// example: a won and a lost championship race paid and counted, retry and next; an achievement
// won in a race kept after a restart; the special offers after the set number of races; the
// first-time guides shown once. Then, in this process, the rules: race, launch and shift bonuses,
// prize and wager, the championship level, records, the ranked rating, the achievements' kinds
// and save format, and the special-offer counters.
public class ResultsTests
{
    const string ToChampionships = "wait 30\ntap Race\nwait 1\ntap WorldChampionships\nwait 1\n";
    // RaceTests' race with the launch on the green's frame (a perfect launch, 0.067 s): three
    // upshifts in the perfect band, the finish and the results.
    const string Quarter = "wait 3\npress Accelerator\nwait 1.1\nrelease Accelerator\ntap Upshift\nwait 3.6\ntap Upshift\nwait 3\ntap Upshift\nwait 4.7\ntap Upshift\nwait 12\n";
    // A half mile: a fourth upshift, into fifth, 8 s after the third.
    const string Half = "wait 3\npress Accelerator\nwait 1.1\nrelease Accelerator\ntap Upshift\nwait 3.6\ntap Upshift\nwait 3\ntap Upshift\nwait 4.7\ntap Upshift\nwait 8\ntap Upshift\nwait 12\n";
    // Left in second gear: lost.
    const string Slow = "wait 3\npress Accelerator\nwait 1.1\nrelease Accelerator\ntap Upshift\nwait 3.6\ntap Upshift\nwait 25\n";
    // Launched half a second into the staging: a red light, the race runs to the finish.
    const string RedLight = "wait 3\npress Accelerator\nwait 0.5\ntap Upshift\nwait 2\ntap Upshift\nwait 3\ntap Upshift\nwait 4.7\ntap Upshift\nwait 12\n";

    static string Run(string script, string save)
    {
        string output = GameRunner.Run(script, save);
        Assert.DoesNotContain("Exception:", output);
        Assert.DoesNotContain("Error:", output);
        return output;
    }

    [Fact]
    public void WonAndLostChampionshipRacesArePaidCountedAndRetried()
    {
        string save = GameRunner.NewSaveDir();
        Run(GarageTests.FirstCar, save);
        string output = Run(ToChampionships + "tap Button1\ntap Game\n" + Quarter + "show\ntap Button1\ntap InviteFriends\nwait 0.1\ntap m_pNextButton\nwait 1\nshow\n"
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

        // After a restart: one championship win, the best quarter (with one reaction time in it),
        // two races on the car (average of 15.10 and 18.00 s), the money.
        string stats = GameRunner.LastScreen(Run("wait 30\ntap Stats\nwait 1\nshow\n", save));
        Assert.Contains("text m_pSoftLabel: 6575\ntext m_pHardLabel: 12\n", stats);
        Assert.Contains("text racesWonTotal: 1\ntext racesWonChampionship: 1\n", stats);
        Assert.Contains("text bestQuarterMileTime: 15.10\ntext bestHalfMileTime: 0.00\ntext totalCashEarned: $3575\n", stats);
        Assert.Contains("text averageQuarterMileTime: 16.55\n", stats);
        Directory.Delete(save, true);
    }

    [Fact]
    public void AchievementWonInARaceStaysCompletedAfterRestart()
    {
        string save = GameRunner.NewSaveDir();
        Run(GarageTests.FirstCar, save);
        // Races 1 and 2, then race 3 (half a mile) with four perfect shifts.
        string output = Run(ToChampionships + "tap Button1\ntap Game\n" + Quarter + "tap Button1\ntap m_pNextButton\nwait 1\ntap Game\n" + Quarter
            + "tap m_pNextButton\nwait 1\ntap Game\n" + Half + "show\n", save);
        Assert.Contains("text m_pPerfectShifts: 4/4\n", GameRunner.LastScreen(output));
        Assert.Single(Regex.Matches(output, "Achievement complete: "));
        Assert.Contains("Achievement complete: 1 Race, All Perfect Shifts(at least 4) (10 points)", output);
        Dictionary<int, float> saved = SavedAchievements.Read(save);
        Assert.Equal(1f, saved[20]);
        Assert.Equal(3f + 3f + 4f, saved[16]);

        // After a restart races 4 and 5 (four perfect shifts again): nothing is completed twice,
        // and the perfect shifts count on from the saved ten.
        output = Run(ToChampionships + "tap Game\n" + Quarter + "tap m_pNextButton\nwait 1\ntap Game\n" + Half + "show\n", save);
        Assert.Contains("text m_pPerfectShifts: 4/4\n", GameRunner.LastScreen(output));
        Assert.DoesNotContain("Achievement complete", output);
        saved = SavedAchievements.Read(save);
        Assert.Equal(1f, saved[20]);
        Assert.Equal(10f + 3f + 4f, saved[16]);
        Directory.Delete(save, true);
    }

    [Fact]
    public void SpecialOffersComeAfterTheSetNumberOfRaces()
    {
        string save = GameRunner.NewSaveDir();
        Run(GarageTests.FirstCar, save);
        // Every third race an offer: an upgrade twice (the $3000 left cover a turbo level), then a
        // car. Red lights pay nothing, so the money stays at $3000.
        string retry = "tap m_pNextButton\n" + RedLight;
        string output = Run(ToChampionships + "tap Button1\ntap Game\n" + RedLight + "tap Button1\n" + retry + retry + "show\n"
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
        // The results screen's interstitial counter went round at the fifth results (of nine).
        Assert.Contains("\"ShowChartBoostAd\": 4", File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
        Directory.Delete(save, true);
    }

    [Fact]
    public void FirstTimeGuidesShowOnceAndTipsGoOnAfterRestart()
    {
        string save = GameRunner.NewSaveDir();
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
        Directory.Delete(save, true);
    }

    [Fact]
    public void ProgressIsKeptAcrossRestarts()
    {
        string save = GameRunner.NewSaveDir();
        Run(GarageTests.FirstCar, save);
        // Metric units on; a championship win ($2595 and 2 SC); nitro level 1 ($300), tuning
        // access ($2400) and the nitro tuning a step up, saved in slot A.
        Run("wait 30\ntap SettingsMenu\nwait 1\ntap MetricUnits\nkey escape\nwait 1\n" + "tap Race\nwait 1\ntap WorldChampionships\nwait 1\ntap Button1\ntap Game\n" + Quarter
            + "tap Button1\ntap m_pNextButton\nwait 1\nkey escape\nwait 1\nkey escape\nwait 1\n"
            + "tap Garage\nwait 1\ntap Upgrade\nwait 1\ntap Button1\ntap Nitro\ntap Upgrade\ntap Button1\ntap Tune\ntap Button1\nwait 1\ntap Nitro/RightBtn\ntap Save\ntap Button2\n", save);
        string output = Run("wait 30\ntap Stats\nwait 1\nshow\nkey escape\nwait 1\ntap Race\nwait 1\ntap WorldChampionships\nwait 1\nshow\nkey escape\nwait 1\nkey escape\nwait 1\n"
            + "tap Garage\nwait 1\nshow\ntap Upgrade\nwait 1\ntap Nitro\nshow\ntap Tune\nwait 1\ntap Load\ntap Button2\nshow\nkey escape\nwait 1\nkey escape\nwait 1\nkey escape\nwait 1\n"
            + "tap SettingsMenu\nwait 1\nshow\n", save);
        string[] screens = GarageTests.Screens(output);
        Assert.Contains("text m_pSoftLabel: " + (3000 + 2595 - 300 - 2400) + "\ntext m_pHardLabel: 12\n", screens[0]);
        Assert.Contains("text racesWonTotal: 1\n", screens[0]);
        Assert.Contains("text bestQuarterMileTime: 15.10\n", screens[0]);
        Assert.Contains("Next Race: Palm Beach Race 2", screens[1]);
        Assert.Contains("text m_pSelectedCarModelLabel: Civia SR\n", screens[2]);
        Assert.Contains("button Sell\n", screens[2]);
        Assert.Contains("text Tick1: 1\n", screens[3]);
        Assert.Contains("text Description: Nitrous Oxide Injection Stage 2\n", screens[3]);
        Assert.Contains("text m_pValue: 3.10 sec @ 97%\n", screens[4]);
        Assert.Contains("toggle MetricUnits: on\n", screens[5]);
        Directory.Delete(save, true);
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
