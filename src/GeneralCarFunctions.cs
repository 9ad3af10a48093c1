using UnityEngine;

/// <summary>
/// Car value, upgrade prices and the garage stat charts, shared by the garage, upgrade, stats and
/// special-offer screens.
/// </summary>
public static class GeneralCarFunctions
{
    /// <summary>
    /// The car's value ("XP"), which the Unranked XpThreshold column turns into its class: its
    /// current price (base plus installed upgrades). A car that is not owned (null) is worth its
    /// base price, as DataCars classes it.
    /// </summary>
    public static int GetCarTotalExp(PlayerCar pCar, DataCar dCar)
    {
        return pCar != null ? pCar.GetCurrentPrice() : dCar.iBaseCost;
    }

    /// <summary>
    /// Soft or hard price of buying level levelIndex + 1 of a part (Economy sheet). Past the table
    /// (levelIndex 5 and up) it is 0.
    /// </summary>
    public static int GetUpgradeCost(DataCar car, PlayerCar.eUpgrades upgrade, int levelIndex, bool soft)
    {
        int[] costs = null;
        switch (upgrade)
        {
        case PlayerCar.eUpgrades.Engine: costs = soft ? car.iEngineSoftCost : car.iEngineHardCost; break;
        case PlayerCar.eUpgrades.Turbo: costs = soft ? car.iTurboSoftCost : car.iTurboHardCost; break;
        case PlayerCar.eUpgrades.Efficiency: costs = soft ? car.iEfficiencySoftCost : car.iEfficiencyHardCost; break;
        case PlayerCar.eUpgrades.Nitro: costs = soft ? car.iNitrousSoftCost : car.iNitrousHardCost; break;
        case PlayerCar.eUpgrades.Intake: costs = soft ? car.iIntakeSoftCost : car.iIntakeHardCost; break;
        case PlayerCar.eUpgrades.Weight: costs = soft ? car.iMassSoftCost : car.iMassHardCost; break;
        case PlayerCar.eUpgrades.Tires: costs = soft ? car.iWheelSoftCost : car.iWheelHardCost; break;
        }
        if (costs == null || levelIndex < 0 || levelIndex >= costs.Length)
            return 0;
        return costs[levelIndex];
    }

    /// <summary>
    /// Fills the garage's power, weight and traction charts for a car at its installed levels
    /// (stock when it is not owned), with GarageUpgradePanel's formulas and the DesignerTools chart
    /// maxima. Weight is shown in kg with metric units on, else in lbs.
    /// </summary>
    public static void UpdatePieCharts(DataCar data, PlayerCar player, ref PieChart power, ref PieChart weight, ref PieChart traction)
    {
        if (data == null)
            return;
        int[] levels = player != null ? player.Upgrades : new int[(int)PlayerCar.eUpgrades.NumUpgrades];
        DesignerTools tools = PanelManager.Instance.designerTools;

        float powerSum = data.fEngineStat[levels[(int)PlayerCar.eUpgrades.Engine]]
            + data.fTurbochargerStat[levels[(int)PlayerCar.eUpgrades.Turbo]]
            + data.fEfficiencyStat[levels[(int)PlayerCar.eUpgrades.Efficiency]]
            + data.fIntakeExhaustStat[levels[(int)PlayerCar.eUpgrades.Intake]];
        float stockPower = DataManager.Instance.GetTorqueManager().GetTorqueCurve(data.iTorqueID).GetStockPower();
        float powerValue = powerSum * stockPower / (data.fTorqueMultiplier != 0f ? data.fTorqueMultiplier : 1f);
        if (power != null)
        {
            power.SetLayer(powerValue / tools.maxPowerChart);
            power.SetValueText(Mathf.RoundToInt(powerValue).ToString());
        }

        float mass = data.fMassStat[levels[(int)PlayerCar.eUpgrades.Weight]] * data.fMass;
        if (weight != null)
        {
            bool metric = DataManager.Instance.LoadSettings().settings[(int)Constants.eSettings.MetricUnits];
            weight.SetLayer(mass / tools.maxWeightChart);
            weight.SetValueText(Mathf.RoundToInt(metric ? mass : mass.kilogramsToPounds()).ToString());
        }

        int tires = levels[(int)PlayerCar.eUpgrades.Tires];
        float friction = tires == 0 ? data.fFrictionStat[0] : data.fBaseFriction * data.fFrictionStat[tires];
        float tractionValue = friction * data.fBaseDrag * mass / data.fMass;
        if (traction != null)
        {
            traction.SetLayer(tractionValue / tools.maxTractionChart);
            traction.SetValueText(tractionValue.ToString("f3"));
        }
    }
}
