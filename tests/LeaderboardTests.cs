using Xunit;

// J12 through the example: the list of boards, and a board that has no runs yet.
public class LeaderboardTests
{
    [Fact]
    public void ListsTheBoardsAndTellsWhenABoardIsEmpty()
    {
        string save = GameRunner.NewSaveDir();
        string output = GameRunner.Run("wait 30\ntap Leaderboard\nwait 1\nshow\ntap LeaderboardItem(Clone)\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        string list = output.Substring(0, output.IndexOf("> tap LeaderboardItem(Clone)"));
        foreach (string board in Constants.LEADERBOARD_NAMES)
            Assert.Contains("text m_pLeaderboardName: " + board + "\n", list);
        string screen = GameRunner.LastScreen(output);
        Assert.Contains("panel: LeaderboardName", screen);
        Assert.Contains("text m_pLeaderboardTitleLabel: " + Constants.LEADERBOARD_NAMES[0] + "\n", screen);
        Assert.Contains("text m_pTitleLabel: No race data from server.", screen);
        System.IO.Directory.Delete(save, true);
    }
}
