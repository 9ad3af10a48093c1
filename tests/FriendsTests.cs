using System.IO;
using System.Text.Json;
using Xunit;

// J11 through the example: the first player's invite code (kept in the save folder) is redeemed by
// a second player made with the debug menu, who cannot race the friend before the friend has a
// run; then the first player collects the reward and removes the friend.
public class FriendsTests
{
    static string Saved(string saveDir, string key)
    {
        using JsonDocument prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(saveDir, "PlayerPrefs.json")));
        return prefs.RootElement.GetProperty("strings").GetProperty(key).GetString();
    }

    [Fact]
    public void InviteCodeMakesFriendsAndPaysBothPlayers()
    {
        string save = GameRunner.NewSaveDir();
        GameRunner.Session game = GameRunner.Start(save);
        game.Send("wait 30\n");
        string firstName = Saved(save, "SCFWS_Tag"), firstCode = Saved(save, "SCFWS_Invite");

        game.Send("tap Debug\nwait 1\ntap Generate User Name\nwait 1\ntap Close Window\nwait 1\n");
        string secondName = Saved(save, "SCFWS_Tag");
        Assert.NotEqual(firstName, secondName);
        string screen = game.Send("tap Friends\nwait 2\ntap Button1\nwait 1\ntap AddInviteCode\nwait 1\ntype m_pUserInput " + firstCode.Replace('*', '#') + "\ntap Button1\nwait 1\n");
        Assert.Contains("text m_pTitleLabel: Invitation Code:\\n####*####\\nNot Found.", screen);
        Assert.DoesNotContain("m_pFriendNameLabel", screen);

        screen = game.Send("tap Button1\nwait 1\ntap AddInviteCode\nwait 1\ntype m_pUserInput " + firstCode.ToLowerInvariant() + "\ntap Button1\nwait 1\n");
        Assert.Contains("text m_pTitleLabel: " + firstName + " is now your friend!\\nYou've received $2500.", screen);
        Assert.Contains("text m_pFriendNameLabel: " + firstName + "\n", screen);
        Assert.Contains("text m_pSoftLabel: 17500\n", screen);
        Assert.DoesNotContain("Loading...", screen);

        Assert.Contains("text m_pTitleLabel: No race data from friend.", game.Send("tap Button1\nwait 1\ntap Race\nwait 1\n"));

        game.Send("tap Button1\nwait 1\ntap Debug\nwait 1\ntap Switch User\nwait 1\ntype m_pUserInput " + firstName + "\ntap Button1\nwait 1\n");
        Assert.Equal(firstName, Saved(save, "SCFWS_Tag"));
        screen = game.Send("tap m_pBackButton\nwait 1\ntap Friends\nwait 2\n");
        Assert.Contains("text m_pTitleLabel: 1 Drivers have added your invite code. You have been rewarded $1000", screen);
        Assert.Contains("text m_pFriendNameLabel: " + secondName + "\n", screen);
        Assert.Contains("text m_pSoftLabel: 18500\n", screen);

        screen = game.Send("tap Button1\nwait 1\ntap RemoveFriend\nwait 1\n");
        Assert.Contains("input m_pUserInput: " + secondName + "\n", screen);
        screen = game.Send("tap Button1\n");
        Assert.Contains("text Spinner: Loading...", screen);
        screen = game.Send("wait 1\n");
        Assert.DoesNotContain("m_pFriendNameLabel", screen);
        Assert.DoesNotContain("Loading...", screen);
        Assert.DoesNotContain("Exception:", game.End());
        Directory.Delete(save, true);
    }
}
