// Stand-in for the Soaring backend SDK's client side: the static Soaring calls the game makes and
// SoaringInternal, which holds the session. There is no network: each call goes to the in-process
// SoaringServer at the start of the next frame (EngineHost.Post) and its answer is delivered
// then, as a reply from the server would arrive later.
using System;
using System.Collections.Generic;
using UnityEngine;

// The answer to one module call: `data` holds the reply's fields, `error` the server's message.
public delegate void SoaringCallback(string module, bool success, string error, SoaringDictionary data);

public static class Soaring
{
    // Receives the answers of calls made without a callback of their own.
    public static SoaringCallback DefaultCallback;

    // True while a session with the server is open and the application is not paused.
    public static bool IsOnline
    {
        get { return !string.IsNullOrEmpty(SoaringInternal.instance.AuthToken) && !SoaringInternal.instance.Paused; }
    }

    // Sends `data` to the server module named `module` (the names are the game's SoaringKeys).
    // A reply holding an "authToken" opens the session that later calls are made in.
    public static void CallModule(string module, SoaringDictionary data, SoaringCallback callback)
    {
        SoaringDictionary sent = (SoaringDictionary)SoaringServer.Copy(data);
        SoaringInternal.instance.Send(delegate
        {
            SoaringDictionary reply;
            string error;
            bool success = SoaringServer.Instance.Call(module, SoaringInternal.instance.AuthToken, sent, out reply, out error);
            if (success && reply.soaringValue("authToken") != null)
            {
                SoaringInternal.instance.AuthToken = (string)reply.soaringValue("authToken");
            }
            SoaringCallback target = callback ?? DefaultCallback;
            if (target != null)
            {
                target(module, success, error, reply);
            }
        });
    }

    // Ends the friendship with the user named `tag`; the answer goes to onSuccess or onFailure,
    // or to DefaultCallback when that one is null.
    public static void RemoveFriendship(string tag, SoaringCallback onSuccess, SoaringCallback onFailure)
    {
        SoaringDictionary data = new SoaringDictionary(1);
        data.addValue(tag, "tag");
        CallModule("removeFriendshipWithTag", data, delegate(string module, bool success, string error, SoaringDictionary reply)
        {
            SoaringCallback target = (success ? onSuccess : onFailure) ?? DefaultCallback;
            if (target != null)
            {
                target(module, success, error, reply);
            }
        });
    }

    // Asks for the player's unread messages and logs how many there are.
    public static void CheckUnreadMessages()
    {
        CallModule("retrieveUnreadMessages", null, delegate(string module, bool success, string error, SoaringDictionary reply)
        {
            SoaringArray messages = reply.objectWithKey("messages") as SoaringArray;
            Debug.Log(success ? "Soaring: " + messages.count() + " unread messages" : "Soaring: messages not read: " + error);
            if (DefaultCallback != null)
            {
                DefaultCallback(module, success, error, reply);
            }
        });
    }
}

// The SDK's internal state: the session token, and the requests held back while the application
// is paused (they are sent once it resumes).
public class SoaringInternal
{
    static readonly SoaringInternal sInstance = new SoaringInternal();

    readonly List<Action> mHeld = new List<Action>();

    internal string AuthToken;
    internal bool Paused;

    public static SoaringInternal instance
    {
        get { return sInstance; }
    }

    public void HandleOnApplicationPaused(bool paused)
    {
        Paused = paused;
        if (!paused)
        {
            foreach (Action request in mHeld)
            {
                EngineHost.Post(request);
            }
            mHeld.Clear();
        }
    }

    internal void Send(Action request)
    {
        if (Paused)
        {
            mHeld.Add(request);
        }
        else
        {
            EngineHost.Post(request);
        }
    }
}
