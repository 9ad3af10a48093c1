using Xunit;

// J1: the example starts the game (boot logo, splash, loading screen, init state) and reaches
// the main menu, on a new save folder and again on the same folder.
public class StartTests
{
    static readonly string[] MainMenuButtons = { "Race", "Garage", "Friends", "Leaderboard", "Stats", "SettingsMenu", "Help", "CrossSell", "CurrencyShop" };

    static void AssertReachedMainMenu(string output)
    {
        Assert.DoesNotContain("Exception:", output);
        int init = output.IndexOf("StateMachine: entered INIT"), menu = output.IndexOf("StateMachine: entered MENU");
        Assert.True(init >= 0 && menu > init, output);
        Assert.Contains("Loading bar: 100%", output);
        string screen = GameRunner.LastScreen(output);
        Assert.Contains("panel: MainMenu", screen);
        foreach (string button in MainMenuButtons)
            Assert.Contains("button " + button + "\n", screen);
    }

    [Fact]
    public void StartsToMainMenuOnNewAndExistingSave()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        AssertReachedMainMenu(GameRunner.Run("wait 30\nshow\n", save));
        AssertReachedMainMenu(GameRunner.Run("wait 30\nshow\n", save));
    }
}
