using System.IO;
using Xunit;

// J16: help and cross-sell from the main menu, credits from the settings, each open and go back
// (by the top bar's back button or the back key).
public class HelpTests
{
    [Fact]
    public void HelpCreditsAndCrossSellOpenAndGoBack()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        string output = GameRunner.Run("wait 30\ntap Help\nwait 1\nshow\ntap m_pBackButton\nwait 1\nshow\ntap CrossSell\nwait 1\nshow\nkey escape\nwait 1\nshow\n"
            + "tap SettingsMenu\nwait 1\ntap Credits\nwait 1\nshow\ntap m_pBackButton\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        string[] screens = output.Split("--- screen ---");
        string[] panels = { "Help", "MainMenu", "CrossSell", "MainMenu", "Credits", "SettingsMenu" };
        for (int i = 0; i < panels.Length; i++)
            Assert.StartsWith("\npanel: " + panels[i] + "\n", screens[i + 1]);
        Assert.Contains("button m_pBackButton\n", screens[1]);
    }
}
