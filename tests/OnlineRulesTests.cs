using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules the online jobs (J7, J9-J12) rest on, in-process: the game's FuriousSoaring against the
// server stand-in, with runs built by AICarData.CreateCarDataDictionary as GamePanel uploads them;
// the ranked rating update of the results screen.
// The game's singletons are static per process, so these tests run alone, on one save folder and
// one server; each test keeps to its own car class or its own players.
[CollectionDefinition("Online in-process", DisableParallelization = true)]
public class OnlineInProcess
{
}

[Collection("Online in-process")]
public class OnlineRulesTests
{
    static readonly bool booted = Boot();

    // What the game needs around FuriousSoaring and AICarData: the sheets, and a PanelManager with
    // its designer values (kept inactive: no panels run).
    static bool Boot()
    {
        EngineHost.SaveDirectory = GameRunner.NewSaveDir();
        DatabaseManager.Instance.LoadDatabaseFromInstruction("Instructions", "Data", string.Empty);
        GameObject go = new GameObject("PanelManager");
        go.AddComponent<DesignerTools>();
        go.AddComponent<PanelManager>();
        go.active = false;
        return DataManager.Instance.GetCars() != null;
    }

    class Replies : FuriousSoaringDelegate
    {
        public readonly List<object[]> Got = new List<object[]>();

        public override void Furious_OnRetrieveRaceComplete(bool success, string error, SoaringArray data) => Got.Add(new object[] { success, data });
        public override void Furious_OnRetrieveInviteCodeComplete(bool success, string error, string code) => Got.Add(new object[] { success, code });
        public override void Furious_OnApplyInviteCodeComplete(bool success, string error, SoaringDictionary data) => Got.Add(new object[] { success, error });
        public override void Furious_OnCheckUserRewards(bool success, string error, SoaringArray rewards) => Got.Add(new object[] { success, rewards.count() });
        public override void Furious_OnUpdateFriendsListComplete(bool success, string error, SoaringDictionary data, SoaringUser[] friends) => Got.Add(new object[] { success, string.Join(",", friends.Select(f => f.UserTag)) });
        public override void Furious_OnUpdateUserNameComplete(bool success, string error, SoaringDictionary data) => Got.Add(new object[] { success, error });
        public override void Furious_OnLoginComplete(bool success, string error, SoaringDictionary data) => Got.Add(new object[] { success, error });
    }

    // Sends a request, runs frames until every answer it leads to has come (each is one frame
    // later) and returns the `count`th result FuriousSoaring handed out.
    static object[] Ask(Action request, int count = 1)
    {
        Assert.True(booted);
        Replies replies = new Replies();
        FuriousSoaring.Instance.AddDelegate(replies);
        request();
        for (int i = 0; i < 5; i++)
            EngineHost.Frame();
        FuriousSoaring.Instance.RemoveDelegate(replies);
        Assert.True(replies.Got.Count >= count);
        return count == 0 ? null : replies.Got[count - 1];
    }

    // A new generated player, now the logged-in one; returns its invite code.
    static string NewPlayer() => (string)Ask(FuriousSoaring.Instance.CreateNewUser)[1];

    static SoaringDictionary Run(string carID, int carClass, int distIdx, float quarter, float half, float total, int rating = 1000)
    {
        DataCar car = DataManager.Instance.GetCars().GetCar(carID);
        return AICarData.CreateCarDataDictionary(1.3f, car, new[] { 1, 2, 0, 0, 3, 0, 1 }, new[] { 0.5f, 1.75f, 2.5f, 0, 0, 0, 0, 0, 0, 0 },
            new[] { 0, 1, 2, 0, 0, 0, 0, 0, 0, 0 }, new[] { 0.5f, 1f, 3.9f, 3.2f, 2.1f, 1.5f, 1.2f, 1f, 0.9f, 0.8f }, 6200.5f, new[] { 200, 30, 10, 1 },
            "germany", carClass, distIdx, rating, 11.25f, 0.412f, quarter, half, total, "Unranked", FuriousSoaring.Instance.UserName, 21000);
    }

    static void Submit(params SoaringDictionary[] runs)
    {
        Ask(() => Array.ForEach(runs, FuriousSoaring.Instance.SubmitRaceData), 0);
    }

    static SoaringDictionary Query(string mode, int carClass, int distIdx, params object[] pairs)
    {
        SoaringDictionary q = new SoaringDictionary(8);
        q.addValue(mode, "raceMode");
        q.addValue(carClass, "playerCarClass");
        q.addValue(distIdx, "raceLength");
        for (int i = 0; i < pairs.Length; i += 2)
        {
            if (pairs[i + 1] is string s)
                q.addValue(s, (string)pairs[i]);
            else if (pairs[i + 1] is int n)
                q.addValue(n, (string)pairs[i]);
            else
                q.addValue((float)pairs[i + 1], (string)pairs[i]);
        }
        return q;
    }

    static List<string> Found(SoaringDictionary query, string key) => Field(Ask(() => FuriousSoaring.Instance.RequestCustomSessionRaceData(query)), key);

    // `key` of each run found, or null when the request failed.
    static List<string> Field(object[] reply, string key)
    {
        SoaringArray runs = (SoaringArray)reply[1];
        Assert.Equal((bool)reply[0], runs != null);
        return runs == null ? null : Enumerable.Range(0, runs.count()).Select(i => ((SoaringDictionary)runs.objectAtIndex(i)).objectWithKey(key).ToString()).ToList();
    }

    [Fact]
    public void UnrankedTakesOneRunOfTheClassAndLengthByDifficultyOrCar()
    {
        NewPlayer();
        Submit(Run("1", 2, 0, 15.1f, 0f, 15.5f), Run("2", 2, 0, 13.2f, 0f, 13.6f), Run("1", 2, 1, 15.8f, 24f, 24.4f), Run("1", 3, 0, 15.8f, 0f, 16.2f));
        SoaringDictionary easy = Query("Unranked", 2, 0, "playerCarID", "1", "playerDifficultyChoice", "Easy",
            "difficultyThresholdEasy", 15.8f, "difficultyThresholdMedium", 15f, "difficultyThresholdHard", 14f);
        Assert.Equal(new[] { "15.1" }, Found(easy, "quarterMileTime"));
        easy.addValue("Hard", "playerDifficultyChoice");
        Assert.Equal(new[] { "13.2" }, Found(easy, "quarterMileTime"));
        easy.addValue("Exact", "playerDifficultyChoice");
        easy.addValue("2", "playerCarID");
        Assert.Equal(new[] { "2" }, Found(easy, "carID"));
        easy.addValue(1, "raceLength");
        Assert.Null(Found(easy, "carID"));
        easy.addValue("Random", "playerDifficultyChoice");
        Assert.Equal(new[] { "24" }, Found(easy, "halfMileTime"));
        Assert.Null(Found(Query("Unranked", 7, 0, "playerDifficultyChoice", "Random"), "carID"));
    }

    [Fact]
    public void RankedTakesTheNewestRunsInsideTheRatingWindow()
    {
        NewPlayer();
        for (int i = 0; i < 12; i++)
            Submit(Run("1", 3, 0, 14f + i * 0.1f, 0f, 14.5f, 1000 + i * 10));
        Submit(Run("1", 3, 0, 13f, 0f, 13.5f, 1300), Run("1", 3, 1, 13f, 20f, 20.5f, 1000));
        SoaringDictionary ranked = Query("Ranked", 3, 0, "proRatingMin", 900, "proRatingMax", 1200, "sessionsToBeReturned", 10);
        Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(i => (1000 + i * 10).ToString()), Found(ranked, "proRating"));
        ranked.addValue(1120, "proRatingMin");
        Assert.Null(Found(ranked, "proRating"));
    }

    [Fact]
    public void WorldRecordIsTheFastestTotalTimeOfEachLength()
    {
        NewPlayer();
        Submit(Run("1", 4, 0, 12.4f, 0f, 12.9f), Run("1", 4, 0, 12.1f, 0f, 12.95f), Run("1", 4, 1, 12f, 19f, 19.5f), Run("1", 4, 1, 12f, 18.8f, 19.3f));
        Assert.Equal(new[] { "12.9" }, Found(Query("WorldRecords", 4, 0), "totalRaceTime"));
        Assert.Equal(new[] { "19.3" }, Found(Query("WorldRecords", 4, 1), "totalRaceTime"));
        Assert.Null(Found(Query("WorldRecords", 9, 0), "totalRaceTime"));
    }

    [Fact]
    public void LeaderboardListsEachPlayersBestTimeFastestFirst()
    {
        NewPlayer();
        string first = FuriousSoaring.Instance.UserName;
        Submit(Run("1", 5, 0, 12.5f, 0f, 13f), Run("1", 5, 1, 12f, 19f, 19.5f), Run("1", 6, 0, 11f, 0f, 11.5f));
        NewPlayer();
        string second = FuriousSoaring.Instance.UserName;
        Submit(Run("1", 5, 0, 12.2f, 0f, 12.7f));
        Func<string, object[]> board = name => Ask(() =>
        {
            SoaringDictionary q = new SoaringDictionary(2);
            q.addValue(name, "name");
            q.addValue(5, "playerCarClass");
            FuriousSoaring.Instance.RequestLeaderboardSessionRaceData(q);
        });
        object[] quarter = board("bestQuarterMileTimeSearchAll");
        Assert.Equal(new[] { first, second }, Field(quarter, "playerName"));
        Assert.Equal(new[] { "12", "12.2" }, Field(quarter, "quarterMileTime"));
        Assert.Equal(new[] { first }, Field(board("bestHalfMileTimeSearchAll"), "playerName"));
        Assert.Null(Field(board("racesWon"), "playerName"));
    }

    [Fact]
    public void UploadedRunComesBackAsTheSameOpponent()
    {
        NewPlayer();
        string player = FuriousSoaring.Instance.UserName;
        SoaringDictionary sent = Run("2", 6, 1, 12.345f, 19.875f, 20.287f, 1234);
        Submit(sent, Run("1", 6, 0, 13f, 0f, 13.4f));
        object[] reply = Ask(() => FuriousSoaring.Instance.RequestRaceData(player, "1"));
        AICarData ai = AICarData.CreateCarData((SoaringDictionary)((SoaringArray)reply[1]).objectAtIndex(0));

        Assert.Equal("2", ai.getCar().ID);
        Assert.Equal(new[] { 1, 2, 0, 0, 3, 0, 1 }, ai.getUpgrades());
        Assert.Equal(new[] { 0.5f, 1.75f, 2.5f, 0, 0, 0, 0, 0, 0, 0 }, ai.getInputTimes());
        Assert.Equal(new[] { 0, 1, 2, 0, 0, 0, 0, 0, 0, 0 }, ai.getInputTypes());
        Assert.Equal(new[] { 0.5f, 1f, 3.9f, 3.2f, 2.1f, 1.5f, 1.2f, 1f, 0.9f, 0.8f }, ai.getTuning());
        Assert.Equal(6200.5f, ai.getStartRPM());
        Assert.Equal(new Color(200 / 255f, 30 / 255f, 10 / 255f, 1f), ai.getColor());
        Assert.Equal(("germany", 6, 1, 1234f, 11.25f), (ai.GetFlagSpriteName(), ai.GetClassNum(), ai.RaceDistIndex(), ai.ProRating(), ai.DialInTime()));
        Assert.Equal((0.412f, 12.345f, 19.875f, 20.287f), (ai.GetReactionTime(), ai.GetQuarterMileTime(), ai.GetHalfMileTime(), ai.GetTotalRaceTime()));
        Assert.Equal(("Unranked", player, 21000, 1.3f), (ai.GetRaceModePlayed(), ai.GetPlayerName(), ai.GetPlayerCarPrice(), ai.getVersion()));

        Assert.Equal(new[] { "0" }, Field(Ask(() => FuriousSoaring.Instance.RequestRaceData(player, "0")), "raceDistIdx"));
        Assert.Null(Field(Ask(() => FuriousSoaring.Instance.RequestRaceData(player, "2")), "raceDistIdx"));
        Assert.Null(Field(Ask(() => FuriousSoaring.Instance.RequestRaceData(null, "0")), "raceDistIdx"));
    }

    [Fact]
    public void InviteCodeMakesFriendsOnceAndRewardsItsOwnerOnce()
    {
        string ownerCode = NewPlayer();
        string owner = FuriousSoaring.Instance.UserName;
        string otherCode = NewPlayer();
        string other = FuriousSoaring.Instance.UserName;

        Assert.False((bool)Ask(() => FuriousSoaring.Instance.ApplyFriendCode(otherCode))[0]);
        Assert.False((bool)Ask(() => FuriousSoaring.Instance.ApplyFriendCode("NOPE*CODE"))[0]);
        Assert.False(FuriousSoaring.Instance.ApplyFriendCode(string.Empty));
        Assert.Equal(new object[] { true, null }, Ask(() => FuriousSoaring.Instance.ApplyFriendCode(ownerCode.ToLowerInvariant())));
        Assert.Equal(new object[] { true, owner }, Ask(FuriousSoaring.Instance.UpdateFriendsList));
        Assert.False((bool)Ask(() => FuriousSoaring.Instance.ApplyFriendCode(ownerCode))[0]);
        Assert.Equal(new object[] { true, 0 }, Ask(FuriousSoaring.Instance.CheckUserRewards));

        Assert.Equal(new object[] { true, null }, Ask(() => FuriousSoaring.Instance.Login(owner, string.Empty)));
        Assert.Equal(new object[] { true, 1 }, Ask(FuriousSoaring.Instance.CheckUserRewards));
        Assert.Equal(new object[] { true, 0 }, Ask(FuriousSoaring.Instance.CheckUserRewards));
        Assert.Equal(new object[] { true, other }, Ask(FuriousSoaring.Instance.UpdateFriendsList));

        Assert.Equal(new object[] { true, string.Empty }, Ask(() => Soaring.RemoveFriendship(other, null, null)));
    }

    [Fact]
    public void RenameIsRefusedForATakenNameAndShowsToFriends()
    {
        string code = NewPlayer();
        string taken = FuriousSoaring.Instance.UserName;
        NewPlayer();
        Ask(() => FuriousSoaring.Instance.ApplyFriendCode(code));

        Assert.False((bool)Ask(() => FuriousSoaring.Instance.UpdateUserName(taken.ToUpperInvariant()))[0]);
        string newName = "Renamed" + taken;
        Assert.Equal(new object[] { true, null }, Ask(() => FuriousSoaring.Instance.UpdateUserName(newName)));
        Assert.Equal(newName, FuriousSoaring.Instance.UserName);
        Assert.Equal(new object[] { true, null }, Ask(() => FuriousSoaring.Instance.Login(taken, string.Empty)));
        Assert.Equal(new object[] { true, newName }, Ask(FuriousSoaring.Instance.UpdateFriendsList));
    }

    [Fact]
    public void RankedRatingMovesByTheKFactorOfTheHigherBands()
    {
        Assert.True(booted);
        GameObject go = new GameObject("Results");
        go.active = false;
        GameResultsPanel results = go.AddComponent<GameResultsPanel>();
        MethodInfo rate = typeof(GameResultsPanel).GetMethod("CalculateNewRating", BindingFlags.Instance | BindingFlags.NonPublic);
        // Ten opponents: six slower than the player's 15.5 s, three faster, one in the same time;
        // K is 24 from 2100, 16 from 2400 (32 below: ResultRuleTests).
        float[] times = { 16f, 16f, 16f, 16f, 16f, 16.2f, 15f, 15f, 15.2f, 15.5f };
        Func<float, float, float> newRating = (player, opponents) =>
            (float)rate.Invoke(results, new object[] { Enumerable.Repeat(opponents, 10).ToArray(), times, 15.5f, player });
        Assert.Equal(2224f, newRating(2200f, 2200f), 3);
        Assert.Equal(2516f, newRating(2500f, 2500f), 3);
        // Against opponents rated 500 higher six wins are far above the expected 10/11.
        Assert.Equal(1000f + 32f * (6f - 10f / 11f), newRating(1000f, 1500f), 3);
        UnityEngine.Object.Destroy(go);
    }
}
