using System;
using System.Collections.Generic;
using UnityEngine;
using MTools;

/// <summary>
/// The game's front to the Soaring backend: keeps the logged-in player (SoaringPlayer, saved in
/// PlayerPrefs), sends the game's requests to the backend modules named in SoaringKeys and hands
/// every result to all registered FuriousSoaringDelegates. Results arrive on a later frame.
/// </summary>
public class FuriousSoaring
{
    // Reply and request fields that SoaringKeys does not name.
    private const string Key_Friends = "friends";
    private const string Key_Sessions = "sessions";
    private const string Key_Index = "index";
    private const string Key_Coupon = "coupon";
    private const string Key_Receipt = "receipt";

    // Query types of retrieveGameSession besides SoaringKeys.Soaring_CustomKey.
    private const string Query_Leaderboard = "leaderboard";
    private const string Query_User = "user";

    private const string PP_PlaySession = "FSPlaySessionID";

    private static FuriousSoaring sInstance = null;
    private static int sPlaySessionID = 0;

    private SoaringPlayer mPlayer = new SoaringPlayer();
    private List<FuriousSoaringDelegate> mDelegates = new List<FuriousSoaringDelegate>();

    /// <summary>
    /// The first access loads the saved player and, if there is one, logs it in again.
    /// </summary>
    public static FuriousSoaring Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new FuriousSoaring();
                sInstance.Initialize();
            }
            return sInstance;
        }
    }

    /// <summary>
    /// Number of this play session: one more than the last launch's, kept in PlayerPrefs.
    /// </summary>
    public static int PlaySessionID
    {
        get
        {
            if (sPlaySessionID == 0)
            {
                sPlaySessionID = PlayerPrefs.GetInt(PP_PlaySession, 0) + 1;
                PlayerPrefs.SetInt(PP_PlaySession, sPlaySessionID);
                PlayerPrefs.Save();
            }
            return sPlaySessionID;
        }
    }

    /// <summary>
    /// The player's tag, the name shown in races, standings and friends lists; empty before the
    /// first account exists.
    /// </summary>
    public string UserName
    {
        get { return mPlayer.UserTag; }
    }

    /// <summary>
    /// True once this device holds an account (saved credentials), even before this session's
    /// login has answered.
    /// </summary>
    public bool IsLoggedIn()
    {
        return SoaringPlayer.ValidCredentials && !string.IsNullOrEmpty(mPlayer.UserTag);
    }

    private void Initialize()
    {
        Soaring.DefaultCallback = OnUnrequestedReply;
        mPlayer.Load();
        if (IsLoggedIn())
        {
            Login();
        }
    }

    /// <summary>
    /// A null delegate is ignored, and one already registered is not added again.
    /// </summary>
    public void AddDelegate(FuriousSoaringDelegate d)
    {
        if (d != null && !mDelegates.Contains(d))
        {
            mDelegates.Add(d);
        }
    }

    public void RemoveDelegate(FuriousSoaringDelegate d)
    {
        mDelegates.Remove(d);
    }

    /// <summary>
    /// Gives a result to every registered delegate. One that is removed while the result is being
    /// handed out does not get it.
    /// </summary>
    private void Notify(Action<FuriousSoaringDelegate> result)
    {
        foreach (FuriousSoaringDelegate d in mDelegates.ToArray())
        {
            if (mDelegates.Contains(d))
            {
                result(d);
            }
        }
    }

    #region Account

    /// <summary>
    /// Logs in with the credentials saved on this device. An account the server no longer knows
    /// is registered again under the same name and password.
    /// </summary>
    public void Login()
    {
        string tag = mPlayer.UserTag;
        string password = mPlayer.Password;
        Soaring.CallModule(SoaringKeys.Modules_LoginUserKey, Credentials(tag, password), delegate(string module, bool success, string error, SoaringDictionary data)
        {
            if (success)
            {
                OnLoggedIn(success, error, data, password);
                return;
            }
            Soaring.CallModule(SoaringKeys.Modules_RegisterUserKey, Credentials(tag, password), delegate(string m, bool registered, string e, SoaringDictionary reply)
            {
                OnLoggedIn(registered, registered ? null : error, registered ? reply : data, password);
            });
        });
    }

    /// <summary>
    /// Switches to the account `user`; on failure the current player stays logged in.
    /// </summary>
    public void Login(string user, string pass)
    {
        Soaring.CallModule(SoaringKeys.Modules_LoginUserKey, Credentials(user, pass), delegate(string module, bool success, string error, SoaringDictionary data)
        {
            OnLoggedIn(success, error, data, pass);
        });
    }

    private void OnLoggedIn(bool success, string error, SoaringDictionary data, string password)
    {
        if (success)
        {
            SetPlayer(data, password, true);
        }
        Notify(d => d.Furious_OnLoginComplete(success, error, data));
    }

    /// <summary>
    /// Makes a new account with a name the server generates (and no password) and logs it in.
    /// Delegates get Furious_OnNewUserNameComplete, then Furious_OnRetrieveInviteCodeComplete
    /// with the account's invite code.
    /// </summary>
    public void CreateNewUser()
    {
        Soaring.CallModule(SoaringKeys.Modules_GenerateUserKey, null, OnUserNameGenerated);
    }

    private void OnUserNameGenerated(string module, bool success, string error, SoaringDictionary data)
    {
        if (!success)
        {
            Notify(d => d.Furious_OnNewUserNameComplete(false, error, null));
            return;
        }
        string tag = (string)data.soaringValue(SoaringKeys.Soaring_UserTagKey);
        Soaring.CallModule(SoaringKeys.Modules_RegisterUserKey, Credentials(tag, string.Empty), OnNewUserRegistered);
    }

    private void OnNewUserRegistered(string module, bool success, string error, SoaringDictionary data)
    {
        if (success)
        {
            SetPlayer(data, string.Empty, true);
        }
        string userName = success ? UserName : null;
        Notify(d => d.Furious_OnNewUserNameComplete(success, error, userName));
        if (success)
        {
            Soaring.CallModule(SoaringKeys.Modules_GenerateInviteKey, null, OnInviteCodeRetrieved);
        }
    }

    private void OnInviteCodeRetrieved(string module, bool success, string error, SoaringDictionary data)
    {
        string code = null;
        if (success)
        {
            SetPlayer(data, null, false);
            code = mPlayer.InviteCode;
        }
        Notify(d => d.Furious_OnRetrieveInviteCodeComplete(success, error, code));
    }

    /// <summary>
    /// Renames the player; the server refuses a name another player has.
    /// </summary>
    public void UpdateUserName(string name)
    {
        SoaringDictionary profile = new SoaringDictionary(1);
        profile.addValue(name, SoaringKeys.Soaring_UserTagKey);
        Soaring.CallModule(SoaringKeys.Modules_UpdateUserProfileKey, profile, delegate(string module, bool success, string error, SoaringDictionary data)
        {
            if (success)
            {
                SetPlayer(data, null, false);
            }
            Notify(d => d.Furious_OnUpdateUserNameComplete(success, error, data));
        });
    }

    private static SoaringDictionary Credentials(string tag, string password)
    {
        SoaringDictionary request = new SoaringDictionary(2);
        request.addValue(tag, SoaringKeys.Soaring_UserTagKey);
        request.addValue(password, SoaringKeys.Soaring_UserPasswordKey);
        return request;
    }

    /// <summary>
    /// Takes the player's fields from a server reply and saves them with the credentials. A new
    /// session (fresh) starts from the reply alone; otherwise fields the reply lacks are kept. A
    /// null password keeps the current one.
    /// </summary>
    private void SetPlayer(SoaringDictionary reply, string password, bool fresh)
    {
        SoaringDictionary user = new SoaringDictionary(5);
        CopyField(reply, user, SoaringKeys.Soaring_UserAuthTokenKey, fresh ? null : mPlayer.AuthToken);
        CopyField(reply, user, SoaringKeys.Soaring_UserTagKey, fresh ? null : mPlayer.UserTag);
        CopyField(reply, user, SoaringKeys.Soaring_UserIDKey, fresh ? null : mPlayer.UserID);
        user.addValue(password ?? mPlayer.Password, SoaringKeys.Soaring_UserPasswordKey);
        CopyField(reply, user, SoaringKeys.Soaring_InvitationCodeKey, fresh ? null : mPlayer.InviteCode);
        if (fresh)
        {
            mPlayer.SetFriendsData(new MArray<SoaringUser>());
        }
        mPlayer.SetUserData(user);
        SoaringPlayer.ValidCredentials = true;
        SoaringPlayer.SaveUserCredentials = true;
        mPlayer.Save();

        SoaringValue time = reply.soaringValue(SoaringKeys.Soaring_TimestampKey);
        if (time != null)
        {
            SoaringTime.UpdateServerTime((ulong)(int)time);
        }
    }

    private static void CopyField(SoaringDictionary from, SoaringDictionary to, string key, string fallback)
    {
        string value = (string)from.soaringValue(key) ?? fallback;
        if (value != null)
        {
            to.addValue(value, key);
        }
    }

    #endregion

    #region Friends

    /// <summary>
    /// Applies another player's invite code: the two become friends and the code's owner gets a
    /// reward. Returns false, without sending anything, when there is no code or no session.
    /// </summary>
    public bool ApplyFriendCode(string code)
    {
        if (string.IsNullOrEmpty(code) || !Soaring.IsOnline)
        {
            return false;
        }
        SoaringDictionary request = new SoaringDictionary(1);
        request.addValue(code, SoaringKeys.Soaring_InvitationCodeKey);
        Soaring.CallModule(SoaringKeys.Modules_ApplyInviteCodeKey, request, OnInviteCodeApplied);
        return true;
    }

    private void OnInviteCodeApplied(string module, bool success, string error, SoaringDictionary data)
    {
        Notify(d => d.Furious_OnApplyInviteCodeComplete(success, error, data));
        if (success)
        {
            // The code's owner (data's "profile") is now a friend.
            Notify(d => d.Furious_OnAddFriendComplete(true, null, data));
            UpdateFriendsList();
        }
    }

    /// <summary>
    /// Collects the rewards waiting for this player, one per player who applied its invite code.
    /// They are handed to the delegates only after the server has used up their coupons, so no
    /// reward is paid twice.
    /// </summary>
    public void CheckUserRewards()
    {
        Soaring.CallModule(SoaringKeys.Modules_CheckRewardsKey, null, OnRewardsRetrieved);
    }

    private void OnRewardsRetrieved(string module, bool success, string error, SoaringDictionary data)
    {
        SoaringArray coupons = data.objectWithKey(SoaringKeys.Soaring_CouponKey) as SoaringArray;
        if (!success || coupons == null || coupons.count() == 0)
        {
            Notify(d => d.Furious_OnCheckUserRewards(success, error, new SoaringArray()));
            return;
        }
        SoaringArray rewards = new SoaringArray();
        SoaringArray receipts = new SoaringArray();
        for (int i = 0; i < coupons.count(); i++)
        {
            SoaringDictionary coupon = (SoaringDictionary)coupons.objectAtIndex(i);
            rewards.addObject(new SoaringCoupon((string)coupon.soaringValue(Key_Coupon), (string)coupon.soaringValue(Key_Receipt)));
            receipts.addObject(coupon.soaringValue(Key_Receipt));
        }
        SoaringDictionary request = new SoaringDictionary(1);
        request.addValue(receipts, SoaringKeys.Soaring_CouponKey);
        Soaring.CallModule(SoaringKeys.Modules_RedeemRewardsKey, request, delegate(string m, bool torn, string tearError, SoaringDictionary reply)
        {
            Notify(d => d.Furious_OnCheckUserRewards(torn, tearError, torn ? rewards : new SoaringArray()));
        });
    }

    public void UpdateFriendsList()
    {
        Soaring.CallModule(SoaringKeys.Modules_RetrieveFriendListKey, null, OnFriendsListRetrieved);
    }

    private void OnFriendsListRetrieved(string module, bool success, string error, SoaringDictionary data)
    {
        SoaringArray list = data.objectWithKey(Key_Friends) as SoaringArray;
        if (success && list != null)
        {
            MArray<SoaringUser> users = new MArray<SoaringUser>(list.count());
            for (int i = 0; i < list.count(); i++)
            {
                SoaringUser friend = new SoaringUser();
                friend.SetUserData((SoaringDictionary)list.objectAtIndex(i));
                users.addObject(friend);
            }
            mPlayer.SetFriendsData(users);
        }
        SoaringUser[] friends = mPlayer.Friends;
        Notify(d => d.Furious_OnUpdateFriendsListComplete(success, error, data, friends));
    }

    /// <summary>
    /// Answers of calls made straight through Soaring without a callback: a friendship removed
    /// from the friends screen fetches the friends list again, so the screen shows the change.
    /// </summary>
    private void OnUnrequestedReply(string module, bool success, string error, SoaringDictionary data)
    {
        if (module == SoaringKeys.Modules_RemoveFriendWithTagKey)
        {
            if (!success)
            {
                Debug.Log("FuriousSoaring: friendship not removed: " + error);
            }
            UpdateFriendsList();
        }
    }

    #endregion

    #region Race sessions

    /// <summary>
    /// Uploads the player's run (AICarData.CreateCarDataDictionary) for others to race.
    /// </summary>
    public void SubmitRaceData(SoaringDictionary raceData)
    {
        SoaringDictionary request = new SoaringDictionary(1);
        request.addValue(raceData, SoaringKeys.Soaring_CustomKey);
        Soaring.CallModule(SoaringKeys.Modules_SendSessionDataKey, request, delegate(string module, bool success, string error, SoaringDictionary data)
        {
            if (!success)
            {
                Debug.Log("FuriousSoaring: race data not saved: " + error);
            }
        });
    }

    /// <summary>
    /// Opponent runs for a race mode (the query's "raceMode": Unranked, Ranked or WorldRecords).
    /// </summary>
    public void RequestCustomSessionRaceData(SoaringDictionary query)
    {
        RequestSessions(SoaringKeys.Soaring_CustomKey, query);
    }

    /// <summary>
    /// Leaderboard rows: the query's "name" picks the board, "playerCarClass" the class.
    /// </summary>
    public void RequestLeaderboardSessionRaceData(SoaringDictionary query)
    {
        RequestSessions(Query_Leaderboard, query);
    }

    /// <summary>
    /// One of a player's recorded runs, newest first: index "0" is the latest.
    /// </summary>
    public void RequestRaceData(string userName, string index)
    {
        SoaringDictionary query = new SoaringDictionary(2);
        query.addValue(userName, SoaringKeys.Soaring_UserTagKey);
        query.addValue(index, Key_Index);
        RequestSessions(Query_User, query);
    }

    /// <summary>
    /// Delegates get Furious_OnRetrieveRaceComplete with the runs found; finding none is a failure.
    /// </summary>
    private void RequestSessions(string queryType, SoaringDictionary query)
    {
        SoaringDictionary request = new SoaringDictionary(2);
        request.addValue(queryType, SoaringKeys.Soaring_QueryTypeKey);
        request.addValue(query, SoaringKeys.Soaring_QueryKey);
        Soaring.CallModule(SoaringKeys.Modules_RetrieveSessionDataKey, request, delegate(string module, bool success, string error, SoaringDictionary data)
        {
            SoaringArray sessions = success ? data.objectWithKey(Key_Sessions) as SoaringArray : null;
            Notify(d => d.Furious_OnRetrieveRaceComplete(success, error, sessions));
        });
    }

    #endregion
}
