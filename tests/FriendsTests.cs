using System.IO;
using System.Text.Json;
using Xunit;

// J11 through the example, on a save whose player (A) bought the first car in an earlier session.
// A second player (B) made with the debug menu redeems A's invite code (read from the save folder)
// and cannot race A before A has a run; A collects the reward, takes a new name and uploads a
// dial-in run; B sees the new name, races the run, then removes A.
public class FriendsTests
{
    static string Saved(string saveDir, string key)
    {
        using JsonDocument prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(saveDir, "PlayerPrefs.json")));
        return prefs.RootElement.GetProperty("strings").GetProperty(key).GetString();
    }

    static string SwitchTo(string name) => "tap Debug\nwait 1\ntap Switch User\nwait 1\ntype m_pUserInput " + name + "\ntap Button1\nwait 1\n";

    [Fact]
    public void InviteCodeMakesFriendsWhoPayAndRaceEachOther()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        GameRunner.Run(GarageTests.FirstCar, save);
        using GameRunner.Session game = GameRunner.Start(save);
        game.Send("wait 30\n");
        string a = Saved(save, "SCFWS_Tag"), code = Saved(save, "SCFWS_Invite");

        game.Send("tap Debug\nwait 1\ntap Generate User Name\nwait 1\ntap Close Window\nwait 1\n");
        string b = Saved(save, "SCFWS_Tag");
        Assert.NotEqual(a, b);
        string screen = game.Send("tap Friends\nwait 2\ntap Button1\nwait 1\ntap AddInviteCode\nwait 1\ntype m_pUserInput " + code.Replace('*', '#') + "\ntap Button1\nwait 1\n");
        Assert.Contains("text m_pTitleLabel: Invitation Code:\\n####*####\\nNot Found.", screen);
        Assert.DoesNotContain("m_pFriendNameLabel", screen);
        screen = game.Send("tap Button1\nwait 1\ntap AddInviteCode\nwait 1\ntype m_pUserInput " + code.ToLowerInvariant() + "\ntap Button1\nwait 1\n");
        Assert.Contains("text m_pTitleLabel: " + a + " is now your friend!\\nYou've received $2500.", screen);
        Assert.Contains("text m_pFriendNameLabel: " + a + "\n", screen);
        Assert.Contains("text m_pSoftLabel: 5500\n", screen);
        Assert.DoesNotContain("Loading...", screen);
        Assert.Contains("text m_pTitleLabel: No race data from friend.", game.Send("tap Button1\nwait 1\ntap Race\nwait 1\n"));

        game.Send("tap Button1\nwait 1\n" + SwitchTo(a));
        Assert.Equal(a, Saved(save, "SCFWS_Tag"));
        // A takes a new name; B's friend list and A's run show it from then on.
        game.Send("tap m_pBackButton\nwait 1\ntap SettingsMenu\nwait 1\ntap ChangeName\ntype m_pUserInput Ace\ntap Button1\nwait 1\nkey escape\nwait 1\n");
        a = "Ace";
        screen = game.Send("tap Friends\nwait 2\n");
        Assert.Contains("text m_pTitleLabel: 1 Drivers have added your invite code. You have been rewarded $1000", screen);
        Assert.Contains("text m_pFriendNameLabel: " + b + "\n", screen);
        Assert.Contains("text m_pSoftLabel: 6500\n", screen);
        game.Send("tap Button1\nwait 1\ntap m_pBackButton\nwait 1\ntap Race\nwait 1\ntap UnrankedRace\nwait 2\ntap Button1\nwait 1\ntap DialIn\nwait 1\n"
            + OnlineRaceTests.LateShifts + "tap Button1\nwait 1\ntap m_pBackButton\nwait 1\ntap m_pBackButton\nwait 1\ntap m_pBackButton\nwait 1\n" + SwitchTo(b));

        screen = game.Send("tap Friends\nwait 2\ntap Race\nwait 1\n");
        Assert.Contains("panel: Game\n", screen);
        Assert.Contains("text playerName: " + b + "\ntext playerName: " + a + "\n", screen);
        screen = game.Send(RaceTests.Race);
        Assert.Contains("text m_pOpponentName: " + a + "\n", screen);
        Assert.Contains("text m_pWinLossResult: YOU WON!\n", screen);
        screen = game.Send("tap m_pNextButton\nwait 1\ntap RemoveFriend\nwait 1\n");
        Assert.Contains("panel: Friends\n", screen);
        Assert.Contains("input m_pUserInput: " + a + "\n", screen);
        Assert.Contains("text Spinner: Loading...", game.Send("tap Button1\n"));
        screen = game.Send("wait 1\n");
        Assert.DoesNotContain("m_pFriendNameLabel", screen);
        Assert.DoesNotContain("Loading...", screen);
        string output = game.End();
        Assert.DoesNotContain("Exception:", output);
        Assert.DoesNotContain("Cannot do", output);
    }
}
