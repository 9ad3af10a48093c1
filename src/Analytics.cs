using System;
using UnityEngine;
using MTools;

/// <summary>
/// This is a from the bottom up analytics class, which should be called when needed.
/// It is completely self contained. It requires a versioned JSON file named analytics
/// that contains the flurry key and tag.
/// </summary>
public static class Analytics
{
    private const int MAX_KEY_VAL_SIZE = 8;
    /// <summary>
    /// Shared buffers reused by every event and not cleared between calls. The count passed on
    /// tells the receiver how many entries are valid.
    /// </summary>
    private static string[] eventKeys = new string[MAX_KEY_VAL_SIZE];
    private static string[] eventValues = new string[MAX_KEY_VAL_SIZE];
    private static string userID = null;
    private static FlurryManager manager = null;

    public static bool IsDisabled = false;

    /// <summary>
    /// Delegate used when retrieving the UserID from where ever it the user ID is set
    /// </summary>
    public delegate string UserIDCallback();
    public static UserIDCallback userIDCallback = null;

    /// <summary>
    /// Start the analytics systems based on file specified above.
    /// </summary>
    public static void StartAnalyticSystems()
    {
        if( IsDisabled )
        {
            return;
        }

        // Start up the analytics only if needed
        if( manager == null )
        {
            // If the config or its flurry key is missing, manager stays null, and each LogEvent
            // with pairs tries this setup again.
            MDictionary json = MJson.LoadVersionedJSONFile( "analytics", "system" );
            // check if loading the json file worked
            if( json == null )
            {
                Debug.Log( "Analytics: Failed to open analytics file" );
                return;
            }

            string flurryTag = null;
            string flurryKey = null;
            MObject obj = null;

            // get the key string
            obj = (MObject) json.objectWithKey( "flurry" );
            if( obj != null )
                flurryKey = obj.valueAsString();

            if( flurryKey == null )
            {
                Debug.Log( "Analytics: Failed to load flurry key" );
                return;
            }

            obj = (MObject) json.objectWithKey( "tag" );
            if( obj != null )
                flurryTag = obj.valueAsString();

            manager = new FlurryManager();
            // Setup flurry internally
            manager.SetupFlurry( flurryKey, flurryTag );
            // Obtain the user ID
            GetUserID();
        }
        // We already have manager started just resume the session
        else
        {
            manager.StartSession();
        }
    }

    /// <summary>
    /// Returns if the analytics system is currently active.
    /// </summary>
    /// <returns>Returns true if there is an active session, false otherwise</returns>
    public static bool IsSessionActive()
    {
        if( IsDisabled )
        {
            return false;
        }

        if( manager == null )
        {
            return false;
        }
        return manager.IsSessionActive();
    }

    /// <summary>
    /// Pushes an event to the analytic system with the given name.
    /// </summary>
    /// <param name="eventName">The name of the event to be tagged.</param>
    public static void LogEvent(string eventName)
    {
        if( IsDisabled )
        {
            return;
        }

        // Still works when analytics has not started, because the twelve-argument overload starts
        // the system itself.
        LogEvent(eventName, null,null,null,null,null,null,null,null,null,null,null,null);
    }
	
	public static void LogEvent(string eventName, string[] keys, string[] val)
	{
		if( IsDisabled )
		{
			return;
		}

        // Unlike the pair overloads, this one does not start the system and does not add player_id
        // or timestamp.
        if( manager == null )
        {
            return;
        }

        manager.LogEvent(eventName, keys, val);
	}
	
	public static void LogEvent(string eventName, string e1, string v1)
	{
        if( IsDisabled )
        {
            return;
        }

        LogEvent(eventName, e1,v1,null,null,null,null,null,null,null,null,null,null);
	}
	
	public static void LogEvent(string eventName, string e1, string v1, string e2, string v2)
	{
        if( IsDisabled )
        {
            return;
        }

        LogEvent(eventName, e1,v1,e2,v2,null,null,null,null,null,null,null,null);
	}
	
	public static void LogEvent(string eventName, string e1, string v1, string e2, string v2, string e3, string v3)
	{
        if( IsDisabled )
        {
            return;
        }

        LogEvent(eventName, e1,v1,e2,v2,e3,v3,null,null,null,null,null,null);
	}
	
	public static void LogEvent(string eventName, string e1, string v1, string e2, string v2, string e3, string v3, string e4, string v4)
	{
        if( IsDisabled )
        {
            return;
        }

        LogEvent(eventName, e1,v1,e2,v2,e3,v3,e4,v4,null,null,null,null);
	}
	
	public static void LogEvent(string eventName, string e1, string v1, string e2, string v2, string e3, string v3, string e4, string v4, string e5, string v5)
	{
        if( IsDisabled )
        {
            return;
        }

        LogEvent(eventName, e1,v1,e2,v2,e3,v3,e4,v4,e5,v5,null,null);
	}
	
	public static void LogEvent(string eventName, string e1, string v1, string e2, string v2, string e3, string v3, string e4, string v4, string e5, string v5, string e6, string v6)
	{
        if( IsDisabled )
        {
            return;
        }

        if( manager == null )
        {
            StartAnalyticSystems();
            // Failed to start analytic systems, asume analytics are dead
            if( manager == null )
            {
                return;
            }
        }

        // add the userid
        int count = SetKey( "player_id", GetUserID(), 0);

        // add time stamp
        string time = DateTime.UtcNow.ToString( "yyyy/MM/dd HH:mm:ss" );
        count = SetKey( "timestamp", time, count );

        count = SetKey(e1,v1,count);
        count = SetKey(e2,v2,count);
        count = SetKey(e3,v3,count);
        count = SetKey(e4,v4,count);
        count = SetKey(e5,v5,count);
        count = SetKey(e6,v6,count);

        manager.LogEvent(eventName, eventKeys, eventValues,count);
	}
	
	private static void ClearKeysAndValues()
	{
        if( IsDisabled )
        {
            return;
        }

        for( int i = 0;i < MAX_KEY_VAL_SIZE; ++i )
        {
            eventKeys[i] = null;
            eventValues[i] = null;
        }
	}

    /// <summary>
    /// Writes the pair at the given index and returns the next free index. An empty key is skipped
    /// without using a slot. A null value is sent as an empty string. Returns -1 when disabled.
    /// </summary>
    public static int SetKey(string key, string val, int index)
    {
        if( IsDisabled )
        {
            return (-1);
        }

        string tempKey = key;
        string tempValue = val;

        if (string.IsNullOrEmpty(tempKey))
        {
            return(index);
        }

        if (string.IsNullOrEmpty(tempValue))
        {
            tempValue = string.Empty;
        }

        eventKeys[index] = tempKey;
        eventValues[index] = tempValue;

        return( index + 1 );
    }

    /// <summary>
    /// Stops the current analytic session.
    /// </summary>
    public static void StopAnalyticSystems()
    {
        if( IsDisabled )
        {
            return;
        }

        if( manager == null )
        {
            return;
        }
        manager.StopSession();
    }

    /// <summary>
    /// This creates and / or obtains a UserID. If the userIDCallback is set and returns a userID 
    /// will return that instead.
    /// </summary>
    /// <returns></returns>
    private static string GetUserID()
    {
        if( IsDisabled )
        {
            return( null );
        }

        // A non-empty ID from the callback always wins over the stored or generated one.
        if( userIDCallback != null )
        {
            string TempUserID = userIDCallback();
            if( !string.IsNullOrEmpty( TempUserID ) )
                return( TempUserID );
        }
        if (!string.IsNullOrEmpty(userID))
        {
            return( userID );
        }

        // Make a unique ID based of sytem info
        string output = PlayerPrefs.GetString( "ApAnUsID", null );

        if (string.IsNullOrEmpty(output))
        {
            // if there isn't one make one
            string rawId = "#*#" + 
                MTime.ConstantTimeStamp().ToString() + 
                SystemInfo.deviceModel +
                SystemInfo.graphicsDeviceID +
                MTime.ConstantTimeStamp().ToString() + 
                SystemInfo.operatingSystem +
                SystemInfo.systemMemorySize +
                MTime.ConstantTimeStamp().ToString();

            int length = rawId.Length;
            long hash = MTime.ConstantTimeStamp();

            // Adds the low byte of each character to the timestamp seed. Example: seed 1000 with
            // rawId "#*" gives 1000+35+42=1077.
            for( int i = 0; i < length; i++ )
            {
                hash += (byte) rawId[i];
            }
            // The first character of the platform name makes the ID unique per platform
            output = Application.platform.ToString()[0] + hash.ToString();

            // Saved to PlayerPrefs so the same ID comes back on later launches.
            PlayerPrefs.SetString( "ApAnUsID", output );

            // Have this function behave once per session by saving the userID
            userID = output;
        }

        return output;
    }
} 
