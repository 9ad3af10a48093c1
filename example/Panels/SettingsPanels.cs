// The settings menu: one on/off toggle per setting, named after its Constants.eSettings value (the
// SettingsMenuButtons for reset, change name and credits come from the generic rule).
using System;
using System.Linq;
using Names = PanelManager.PanelNames;
using Setting = Constants.eSettings;

class SettingsPanels : PanelPlaceholder
{
    public override Names[] Panels => new[] { Names.SettingsMenu };

    public override void Build(IBasePanel panel)
    {
        ((SettingsMenuPanel)panel).toggles = Enum.GetValues(typeof(Setting)).Cast<Setting>().Where(s => s != Setting.NumSettings)
            .Select(s => new SettingsMenuPanel.SettingToggle { type = s, toggleBtn = Placeholders.Child<UIToggleButton>(panel.gameObject, s.ToString()) })
            .ToArray();
    }
}
