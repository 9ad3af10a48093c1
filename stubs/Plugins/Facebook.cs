// Stand-in for the Facebook plug-in for Android (FacebookAndroid and its FacebookManager event
// object). There is no Facebook app or account here, so there is never a session: a login answers
// failed on a later frame through FacebookManager.loginFailedEvent, and dialogs and requests are
// accepted and go nowhere.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookAndroid
{
    public static void init(string appId)
    {
    }

    public static bool isSessionValid()
    {
        return false;
    }

    public static string getAccessToken()
    {
        return string.Empty;
    }

    public static void login()
    {
        EngineHost.Post(() => FacebookManager.LoginFailed("No Facebook session available"));
    }

    public static void loginWithRequestedPermissions(string[] permissions)
    {
        login();
    }

    public static void logout()
    {
    }

    public static void showDialog(string dialog, Dictionary<string, string> parameters)
    {
    }

    public static void restRequest(string restMethod, string httpMethod, Dictionary<string, string> parameters)
    {
    }

    public static void graphRequest(string graphPath, string httpMethod, Dictionary<string, string> parameters)
    {
    }
}

public class FacebookManager : MonoBehaviour
{
    public static event Action<string> loginFailedEvent;
    // Never raised: no login can succeed here.
#pragma warning disable 0067
    public static event Action loginSucceededEvent;
#pragma warning restore 0067

    internal static void LoginFailed(string error)
    {
        if (loginFailedEvent != null)
        {
            loginFailedEvent(error);
        }
    }
}
