// The upgrade and tuning screens of the current car.
// GarageUpgrade: one UpgradeListItem row per part in a scrolled grid, named after the part
// (Engine, Turbo, Efficiency, Nitro, Intake, Weight, Tires); the Upgrade and Downgrade buttons with
// their arrow sprites (Tune comes from the generic rule); the power, weight and traction
// charts (before and after layers); five tick marks for the installed levels, each with a label
// giving its level so that the lit ones show.
// GarageTuning: one GarageTuningScrollingItem row per tuning value, named after its
// PlayerCar.eTuning value, with its title (the texts the code looks for: "Nitro", "Aerodynamics"),
// LeftBtn, the slider m_pSlider, RightBtn and the value m_pValue; then Load, Save, RaceQuarter and
// RaceHalf. A row's parts are reached by path, e.g. `tap Gear1/RightBtn`, `type Nitro/m_pSlider 0.5`.
using System;
using UnityEngine;
using Names = PanelManager.PanelNames;
using Part = PlayerCar.eUpgrades;
using Tune = PlayerCar.eTuning;
using Actions = GarageTuningButton.TuningActions;

class UpgradePanels : PanelPlaceholder
{
    static readonly string[] TuningTitles = { "Nitro", "Aerodynamics", "Final Drive", "Gear 1", "Gear 2", "Gear 3", "Gear 4", "Gear 5", "Gear 6", "Gear 7" };

    public override Names[] Panels => new[] { Names.GarageUpgrade, Names.GarageTuning };

    public override void Build(IBasePanel panel)
    {
        if (panel is GarageUpgradePanel upgrade)
            Upgrade(upgrade);
        else
            Tuning((GarageTuningPanel)panel);
    }

    static void Upgrade(GarageUpgradePanel upgrade)
    {
        GameObject go = upgrade.gameObject;
        GameObject list = Placeholders.Child(go, "UpgradeList");
        list.AddComponent<UIPanel>();
        list.AddComponent<UIDraggablePanel>();
        GameObject grid = Placeholders.Child(list, "Grid");
        grid.AddComponent<UIGrid>().sorted = false;
        for (Part part = 0; part < Part.NumUpgrades; part++)
        {
            UpgradeListItem item = Placeholders.Child<UpgradeListItem>(grid, part.ToString());
            item.m_pUpgradeType = part;
            item.emptyIcon = Constants.SpriteNamesOfRegUpgrades[(int)part];
            item.fullIcon = Constants.SpriteNamesOfMaxUpgrades[(int)part];
        }

        upgrade.m_pUpgradeSprite = Arrow(go, GarageUpgradeButton.GarageUpgradeButtonOptions.Upgrade);
        upgrade.m_pDowngradeSprite = Arrow(go, GarageUpgradeButton.GarageUpgradeButtonOptions.Downgrade);

        upgrade.m_PowerChart = GaragePanels.Chart(go, "Power", 2);
        upgrade.m_WeightChart = GaragePanels.Chart(go, "Weight", 2);
        upgrade.m_TractionChart = GaragePanels.Chart(go, "Traction", 2);

        upgrade.m_TickMarkGrid = Placeholders.Child<UIGrid>(go, "m_TickMarkGrid");
        for (int level = 1; level <= 5; level++)
            Placeholders.Child<UILabel>(Placeholders.Child<UISprite>(upgrade.m_TickMarkGrid.gameObject, "TickMark" + level).gameObject, "Tick" + level).text = level.ToString();
    }

    static UISprite Arrow(GameObject parent, GarageUpgradeButton.GarageUpgradeButtonOptions action)
    {
        GarageUpgradeButton button = Placeholders.Child<GarageUpgradeButton>(parent, action.ToString());
        button.Action = action;
        return Placeholders.Child<UISprite>(button.gameObject, "Arrow");
    }

    static void Tuning(GarageTuningPanel tuning)
    {
        GameObject go = tuning.gameObject;
        GameObject rows = Placeholders.Child(go, "Sliders");
        tuning.m_pSliders = new GarageTuningScrollingItem[(int)Tune.NumTuning];
        for (Tune type = 0; type < Tune.NumTuning; type++)
        {
            GameObject row = Placeholders.Child(rows, type.ToString());
            GarageTuningScrollingItem item = row.AddComponent<GarageTuningScrollingItem>();
            item.m_eType = type;
            item.m_pTitle = Placeholders.Child<UILabel>(row, "m_pTitle");
            item.m_pTitle.text = TuningTitles[(int)type];
            item.m_pLeftButton = Step(row, Actions.LeftBtn);
            item.m_pSlider = Placeholders.Child<UISlider>(row, "m_pSlider");
            item.m_pRightButton = Step(row, Actions.RightBtn);
            item.m_pValue = Placeholders.Child<UILabel>(row, "m_pValue");
            tuning.m_pSliders[(int)type] = item;
        }
        tuning.m_LoadButton = Button(go, Actions.Load);
        tuning.m_SaveButton = Button(go, Actions.Save);
        tuning.m_QuarterRace = Button(go, Actions.RaceQuarter);
        tuning.m_HalfRace = Button(go, Actions.RaceHalf);
    }

    static UIButton Step(GameObject row, Actions action)
    {
        UIButton button = Placeholders.Child<UIButton>(row, action.ToString());
        button.gameObject.AddComponent<GarageTuningButton>().Action = action;
        return button;
    }

    static GarageTuningButton Button(GameObject parent, Actions action)
    {
        GarageTuningButton button = Placeholders.Child<GarageTuningButton>(parent, action.ToString());
        button.Action = action;
        return button;
    }
}
