// The main menu and the race select menu (plain IBasePanel panels): a PanelButton per target,
// named after it. The race select buttons record the race type chosen (SetChooseCarState), and
// the race select menu has its own Back button.
using UnityEngine;
using Names = PanelManager.PanelNames;

class MenuPanels : PanelPlaceholder
{
    static readonly Names[] MainMenu = { Names.Race, Names.Garage, Names.Friends, Names.Leaderboard, Names.Stats, Names.SettingsMenu, Names.Help, Names.CrossSell, Names.CurrencyShop };
    static readonly Names[] Race = { Names.UnrankedRace, Names.WorldChampionships, Names.WorldRecords, Names.RankedLobby };

    public override Names[] Panels => new[] { Names.MainMenu, Names.Race };

    public override void Build(IBasePanel panel)
    {
        foreach (Names target in panel.mPanelName == Names.MainMenu ? MainMenu : Race)
        {
            PanelButton button = Placeholders.Child<PanelButton>(panel.gameObject, target.ToString());
            button.PanelTarget = target;
            if (panel.mPanelName == Names.Race)
                Placeholders.Add<SetChooseCarState>(button.gameObject).raceType = target;
        }
        if (panel.mPanelName == Names.Race)
            Placeholders.Child<PanelButton>(panel.gameObject, "Back").Action = PanelButton.ButtonActions.GoBack;
    }
}
