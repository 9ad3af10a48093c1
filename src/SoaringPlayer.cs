/*
 * Keeps the signed-in player's login details in Unity PlayerPrefs and reads them back out of the
 * inherited user-data dictionary. Load reads the stored flags and strings, builds a dictionary and
 * hands it to SetUserData, so the AuthToken, Password and InviteCode getters can read it. Save
 * writes those values back only when SaveUserCredentials is set, and blanks them otherwise. The
 * two static flags are shared by every instance.
 */
using UnityEngine;
using MTools;

// The api users
public class SoaringPlayer : SoaringUser
{
    public static bool ValidCredentials = false ;
    /// <summary>
    /// Starts as an empty list, so Friends has something to read before SetFriendsData is called.
    /// </summary>
    private MArray<SoaringUser> mFriends = new MArray<SoaringUser>();
	
	// Constructors / Destructors
    public SoaringPlayer()
    {
    }

    public static bool SaveUserCredentials = false ;

    public void SetFriendsData(MArray<SoaringUser> users)
    {
        // A null argument keeps the current friends list rather than clearing it.
        if (users == null)
        {
            return;
        }
        mFriends = users;
    }
	
	// Properties
    public SoaringUser [] Friends
    {
        get
        {
            return mFriends.array();
        }
    }

    public string AuthToken
    {
        get
        {
            if (mUserData == null)
            {
                return string.Empty;
            }
            // A key that Load skipped comes back null here and is turned into an empty string, so
            // callers never get null.
            string p = (string) mUserData.soaringValue("authToken");
            if (p == null)
            {
                p = string.Empty;
            }
            return p;
        }
    }

    public string Password
    {
        get
        {
            if (mUserData == null)
            {
                return string.Empty;
            }

            string p = (string) mUserData.soaringValue("password");
            if (p == null)
            {
                p = string.Empty;
            }
            return p;
        }
    }

    public string InviteCode
    {
        get
        {
            if (mUserData == null)
            {
                return string.Empty;
            }
            string p = (string) mUserData.soaringValue("invitationCode");
            if (p == null)
            {
                p = string.Empty;
            }
            return p;
        }
    }
	
	// Members
    public void Load()
    {
        // GetInt returns 0 for a missing key, so on a first run both flags start false.
        SaveUserCredentials = PlayerPrefs.GetInt("SCFWS_SUC") == 0 ? false : true ; 
        ValidCredentials    = PlayerPrefs.GetInt("SCFWS_CaC") == 0 ? false : true ; 
        // load data and build dictionary

        SoaringDictionary playerData = new SoaringDictionary(4);
        string tmp = PlayerPrefs.GetString("SCFWS_AuthTo", "");
        // Empty stored strings add no key, so after a blanked Save the getters return empty
        // strings.
        if (!string.IsNullOrEmpty(tmp))
        {
            playerData.addValue(tmp, "authToken");
        }
        tmp = PlayerPrefs.GetString("SCFWS_Tag", "");
        if (!string.IsNullOrEmpty(tmp))
        {
            playerData.addValue(tmp, "tag");
        }
        tmp = PlayerPrefs.GetString("SCFWS_UserID", "" );
        if (!string.IsNullOrEmpty(tmp))
        {
            playerData.addValue(tmp, "userId");
        }
        tmp = PlayerPrefs.GetString("SCFWS_Password", "");
        if (!string.IsNullOrEmpty(tmp))
        {
            playerData.addValue(tmp, "password");
        }
        tmp = PlayerPrefs.GetString("SCFWS_Invite", "");	
        if (!string.IsNullOrEmpty(tmp))
        {
            playerData.addValue(tmp, "invitationCode");
        }
        SetUserData(playerData);
    }

    public void Save()
    {
        PlayerPrefs.SetInt("SCFWS_SUC", SaveUserCredentials ? 1 : 0);
        // When saving is off, every stored credential is overwritten with an empty value and the
        // valid flag with 0. This keeps old details from being loaded back next time.
        if (SaveUserCredentials)
        {
            PlayerPrefs.SetInt("SCFWS_CaC", ValidCredentials ? 1 : 0);
            PlayerPrefs.SetString("SCFWS_AuthTo", AuthToken);
            PlayerPrefs.SetString("SCFWS_Tag", UserTag);
            PlayerPrefs.SetString("SCFWS_UserID", UserID);
            PlayerPrefs.SetString("SCFWS_Password", Password);
            PlayerPrefs.SetString("SCFWS_Invite", InviteCode);
        }
        else
        {
            PlayerPrefs.SetInt("SCFWS_CaC", 0);
            PlayerPrefs.SetString("SCFWS_AuthTo", string.Empty);
            PlayerPrefs.SetString("SCFWS_Tag", string.Empty);
            PlayerPrefs.SetString("SCFWS_UserID", string.Empty);
            PlayerPrefs.SetString("SCFWS_Password", string.Empty);
            PlayerPrefs.SetString("SCFWS_Invite", string.Empty);
        }

        // Flushes the pending PlayerPrefs changes to disk.
        PlayerPrefs.Save();
    }
}
