using System;
using System.IO;
using System.Linq;
using Xunit;
using Part = PlayerCar.eUpgrades;

// J3 upgrades of the current car: buy and remove levels, fail without the money, buy tuning
// access; the class warning and class change.
public class UpgradeTests
{
    // The garage's Upgrade button, then the first visit's guide.
    const string ToUpgrades = "tap Upgrade\nwait 1\ntap Button1\n";

    [Fact]
    public void BuyRemoveAndTuningAccess()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        // $3000 left after the car: tuning access ($2400), nitro level 1 ($300), nitro level 2
        // ($450, too dear), weight level 1 ($300) and its removal (no refund).
        string output = GameRunner.Run(GarageTests.FirstCar + ToUpgrades + "tap Tune\nshow\ntap Button1\nwait 1\nshow\nkey escape\nwait 1\n"
            + "tap Nitro\ntap Upgrade\nshow\ntap Button1\nshow\ntap Upgrade\ntap Button1\nshow\ntap Button1\n"
            + "tap Weight\ntap Upgrade\ntap Button1\nshow\ntap Downgrade\ntap Button1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        string[] screens = GarageTests.Screens(output);
        Assert.Contains("text m_sSoftAmount: 2400\ntext m_sHardAmount: 0\ntext m_sItemName: Tuning?\n", screens[0]);
        Assert.Contains("panel: GarageTuning\n", screens[1]);
        Assert.Contains("text m_pSoftLabel: 600\n", screens[1]);
        Assert.Contains("text m_sSoftAmount: 300\ntext m_sHardAmount: 0\ntext m_sItemName: Nitros Upgrade?\n", screens[2]);
        foreach (string shown in new[] { "text m_pSoftLabel: 300\n", "text Tick1: 1\n", "text m_pCarInfoLabel: $12300/30000\n", "text Description: Nitrous Oxide Injection Stage 2\n" })
            Assert.Contains(shown, screens[3]);
        Assert.DoesNotContain("button BuyRP\n", screens[3]);
        Assert.Contains("dialog: Notification\n", screens[4]);
        Assert.Contains("text m_pTitleLabel: Not enough money.\n", screens[4]);
        Assert.Contains("text m_pSoftLabel: 300\n", screens[4]);
        Assert.DoesNotContain("text Tick2", screens[4]);
        Assert.Contains("text m_pSoftLabel: 0\n", screens[5]);
        Assert.Contains("text Tick1: 1\ntext m_pCarClassLabel", screens[5]);
        Assert.Contains("text Description: Weight Reduction Stage 2\n", screens[5]);
        Assert.DoesNotContain("text Tick1", screens[6]);
        Assert.Contains("text Description: Weight Reduction Stage 1\n", screens[6]);
        Assert.Contains("text m_pSoftLabel: 0\n", screens[6]);

        PlayerCar car = SavedCars.Read(save).Single();
        Assert.Equal(1, car.isTuningPurchased);
        Assert.Equal(new[] { 0, 0, 0, 1, 0, 0, 0 }, car.Upgrades);
    }

    // Car 1 ($12000) with tires, engine, turbo and nitro at level 5 and weight at 3 is worth
    // $29570; weight level 4 ($960) reaches class 2's $30000: the dialog warns, the purchase raises
    // the class, and removing the level lowers it again. With the tires at level 5, a weight level
    // still shows the traction it costs.
    [Fact]
    public void UpgradeReachingTheNextClassWarnsAndRaisesTheClass()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        string Levels(string part, int n) => "tap " + part + "\n" + string.Concat(Enumerable.Repeat("tap Upgrade\ntap Button1\n", n));
        string output = GameRunner.Run("wait 30\ntap Debug\nwait 0.1\ntap Show me the money\ntap Close Window\n"
            + GarageTests.FirstCar.Substring("wait 30\n".Length) + ToUpgrades
            + Levels("Tires", 5) + Levels("Engine", 5) + Levels("Turbo", 5) + Levels("Nitro", 5) + Levels("Weight", 2)
            + "tap Upgrade\nshow\ntap Button1\ntap Upgrade\nshow\ntap Button1\nwait 0.1\nshow\ntap Downgrade\ntap Button1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        string[] screens = GarageTests.Screens(output);
        Assert.Contains("text m_TractionStatBenefitLabel: -0.0", screens[0]);
        Assert.Contains("text m_pCarInfoLabel: $28910/30000\n", screens[0]);
        Assert.Contains("text m_pBodyLabel: Are you sure you want to buy\n", screens[0]);
        Assert.Contains("text m_pCarInfoLabel: $29570/30000\n", screens[1]);
        Assert.Contains("text m_pBodyLabel: [FF0000]This upgrade will increase your car's class![-]\\nAre you sure you want to buy\n", screens[1]);
        Assert.Contains("text m_pCarClassLabel: Class 2\ntext m_pCarInfoLabel: $30530/60000\n", screens[2]);
        Assert.Contains("text m_pCarClassLabel: Class 1\ntext m_pCarInfoLabel: $29570/30000\n", screens[3]);
        Assert.Equal(1, SavedCars.Read(save).Single().classLvl);
    }
}
