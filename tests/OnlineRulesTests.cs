/*
 * Replies collects the answers FuriousSoaring hands to its delegates, and Ask registers one, fires
 * a request, runs frames and returns the chosen answer. Run builds an upload dictionary the way
 * GamePanel does, and Submit sends runs through Ask without wanting an answer back. The test logs
 * in a fresh player, uploads one run, requests it back by that player's name and rebuilds it as
 * AICarData. It then checks each field against what was sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// What the online jobs (J7, J9-J12) rest on, in-process: a run built by
// AICarData.CreateCarDataDictionary as GamePanel uploads it comes back through FuriousSoaring (and
// the server stand-in) as the same opponent.
[Collection(InProcess.Name)]
public class OnlineRulesTests
{
    /// <summary>
    /// Each answer is kept as its success flag and payload, in arrival order, so Ask can pick one
    /// by position.
    /// </summary>
    class Replies : FuriousSoaringDelegate
    {
        public readonly List<object[]> Got = new List<object[]>();

        public override void Furious_OnRetrieveRaceComplete(bool success, string error, SoaringArray data) => Got.Add(new object[] { success, data });
        public override void Furious_OnRetrieveInviteCodeComplete(bool success, string error, string code) => Got.Add(new object[] { success, code });
    }

    // Sends a request, runs frames until every answer it leads to has come (each is one frame
    // later) and returns the `count`th result FuriousSoaring handed out.
    static object[] Ask(Action request, int count = 1)
    {
        Replies replies = new Replies();
        FuriousSoaring.Instance.AddDelegate(replies);
        request();
        // Five frames give chained answers time to arrive; removing the delegate any earlier would
        // drop them.
        for (int i = 0; i < 5; i++)
            EngineHost.Frame();
        FuriousSoaring.Instance.RemoveDelegate(replies);
        // With count 0 the check always passes and null is returned, so callers can wait out the
        // frames without expecting a reply.
        Assert.True(replies.Got.Count >= count);
        return count == 0 ? null : replies.Got[count - 1];
    }

    // A new generated player, now the logged-in one; returns its invite code.
    static string NewPlayer() => (string)Ask(FuriousSoaring.Instance.CreateNewUser)[1];

    /// <summary>
    /// Upgrades, inputs, tuning, start RPM, colour and flag are fixed; only car, class, distance
    /// index, times and rating vary, and the name is the logged-in user's.
    /// </summary>
    internal static SoaringDictionary Run(string carID, int carClass, int distIdx, float quarter, float half, float total, int rating)
    {
        DataCar car = DataManager.Instance.GetCars().GetCar(carID);
        return AICarData.CreateCarDataDictionary(1.3f, car, new[] { 1, 2, 0, 0, 3, 0, 1 }, new[] { 0.5f, 1.75f, 2.5f, 0, 0, 0, 0, 0, 0, 0 },
            new[] { 0, 1, 2, 0, 0, 0, 0, 0, 0, 0 }, new[] { 0.5f, 1f, 3.9f, 3.2f, 2.1f, 1.5f, 1.2f, 1f, 0.9f, 0.8f }, 6200.5f, new[] { 200, 30, 10, 1 },
            "germany", carClass, distIdx, rating, 11.25f, 0.412f, quarter, half, total, "Unranked", FuriousSoaring.Instance.UserName, 21000);
    }

    internal static void Submit(params SoaringDictionary[] runs)
    {
        Ask(() => Array.ForEach(runs, FuriousSoaring.Instance.SubmitRaceData), 0);
    }

    [Fact]
    public void UploadedRunComesBackAsTheSameOpponent()
    {
        // The fresh user's name goes both into the uploaded run and into the request.
        NewPlayer();
        string player = FuriousSoaring.Instance.UserName;
        SoaringDictionary sent = Run("2", 6, 1, 12.345f, 19.875f, 20.287f, 1234);
        Submit(sent);
        object[] reply = Ask(() => FuriousSoaring.Instance.RequestRaceData(player, "0"));
        // reply[1] is the race callback's array; its first entry is turned back into an opponent.
        AICarData ai = AICarData.CreateCarData((SoaringDictionary)((SoaringArray)reply[1]).objectAtIndex(0));

        Assert.Equal("2", ai.getCar().ID);
        Assert.Equal(new[] { 1, 2, 0, 0, 3, 0, 1 }, ai.getUpgrades());
        Assert.Equal(new[] { 0.5f, 1.75f, 2.5f, 0, 0, 0, 0, 0, 0, 0 }, ai.getInputTimes());
        Assert.Equal(new[] { 0, 1, 2, 0, 0, 0, 0, 0, 0, 0 }, ai.getInputTypes());
        Assert.Equal(new[] { 0.5f, 1f, 3.9f, 3.2f, 2.1f, 1.5f, 1.2f, 1f, 0.9f, 0.8f }, ai.getTuning());
        Assert.Equal(6200.5f, ai.getStartRPM());
        // The saved channels 200, 30 and 10 come back divided by 255, with alpha 1.
        Assert.Equal(new Color(200 / 255f, 30 / 255f, 10 / 255f, 1f), ai.getColor());
        Assert.Equal(("germany", 6, 1, 1234f, 11.25f), (ai.GetFlagSpriteName(), ai.GetClassNum(), ai.RaceDistIndex(), ai.ProRating(), ai.DialInTime()));
        Assert.Equal((0.412f, 12.345f, 19.875f, 20.287f), (ai.GetReactionTime(), ai.GetQuarterMileTime(), ai.GetHalfMileTime(), ai.GetTotalRaceTime()));
        Assert.Equal(("Unranked", player, 21000, 1.3f), (ai.GetRaceModePlayed(), ai.GetPlayerName(), ai.GetPlayerCarPrice(), ai.getVersion()));
    }
}
