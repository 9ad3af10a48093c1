/*
 * Sends analytics calls on Android to static methods of a Java class through Unity's
 * AndroidJavaClass. InitializeFlurry stores the key and opens a session by passing the current
 * Unity activity and the key to the Java side. Every bridge call catches exceptions, so a Java
 * failure is logged or ignored instead of reaching the caller.
 */
using UnityEngine;

public class FlurryAndroid : FlurryDelegate
{
    /// <summary>
    /// Made when the object is constructed, and reused by every call.
    /// </summary>
    AndroidJavaClass cls_Flurry = new AndroidJavaClass("com.unity.flurry.FlurryAndroid");
    string flurryKey;
    
    public override void InitializeFlurry(string key)
    {
        flurryKey = key;
        StartSession();
    }

    public override void StartSession()
    {
        // Starting a session does nothing until InitializeFlurry has supplied a non-empty key.
        if( string.IsNullOrEmpty(flurryKey) )
        {
            return;
        }

        try
        {
            // The using blocks release the temporary Java references to UnityPlayer and the
            // activity once the call returns.
            using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using( AndroidJavaObject cls_Activity = 
                      cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    cls_Flurry.CallStatic("StartFlurry", cls_Activity, flurryKey);
                }
            }
        }
        catch( System.Exception e)
        {
            Debug.Log("FlurryAndroid: StartSession: Error: " + e.Message);
        }
    }

    public override void StopSession()
    {
        try
        {
            if( cls_Flurry != null )
            {
                cls_Flurry.CallStatic("EndFlurry");
            }
        }
        catch( System.Exception e)
        {
            Debug.Log("FlurryAndroid: StopSession: Error: " + e.Message);
        }
    }

    public override bool IsSessionActive()
    {
        // Stays false if the Java call throws, so a failed query reads as no active session.
        bool isAlive = false;
        try
        {
            if( cls_Flurry != null )
            {
                isAlive = cls_Flurry.CallStatic<bool>("SessionIsActive");
            }
        }
        catch( System.Exception)
        {
        }

        return( isAlive );
    }

    public override void LogEvent(string eventName)
    {
        try
        {
            if( cls_Flurry != null )
            {
                cls_Flurry.CallStatic("LogEvent", eventName);
            }
        }
        catch( System.Exception)
        {
        }
    }
    
    public override void LogEvent(string eventName, string[] keys, string[] val, int size)
    {
        try
        {
            if( cls_Flurry != null )
            {
                // Picks the Java method by pair count, because each LogEventN takes a fixed number
                // of arguments. For example, size 3 calls LogEvent3 with keys and val at indexes 0
                // to 2, so both arrays must hold at least size entries.
                switch( size )
                {
                case 1:
                    cls_Flurry.CallStatic("LogEvent1", eventName, keys[0],val[0]);
                    break;
                case 2:
                    cls_Flurry.CallStatic("LogEvent2", eventName, keys[0],val[0],keys[1],val[1]);
                    break;
                case 3:
                    cls_Flurry.CallStatic("LogEvent3", eventName, keys[0],val[0],keys[1],val[1],keys[2],val[2]);
                    break;
                case 4:
                    cls_Flurry.CallStatic("LogEvent4", eventName, keys[0],val[0],keys[1],val[1],keys[2],val[2],keys[3],val[3]);
                    break;
                case 5:
                    cls_Flurry.CallStatic("LogEvent5", eventName, keys[0],val[0],keys[1],val[1],keys[2],val[2],keys[3],val[3],keys[4],val[4]);
                    break;
                case 6:
                    cls_Flurry.CallStatic("LogEvent6", eventName, keys[0],val[0],keys[1],val[1],keys[2],val[2],keys[3],val[3],keys[4],val[4],keys[5],val[5]);
                    break;
                case 7:
                    cls_Flurry.CallStatic("LogEvent7", eventName, keys[0],val[0],keys[1],val[1],keys[2],val[2],keys[3],val[3],keys[4],val[4],keys[5],val[5],keys[6],val[6]);
                    break;
                case 8:
                    cls_Flurry.CallStatic("LogEvent8", eventName, keys[0],val[0],keys[1],val[1],keys[2],val[2],keys[3],val[3],keys[4],val[4],keys[5],val[5],keys[6],val[6],keys[7],val[7]);
                    break;
                
                // A size of zero, a negative size or a size above 8 sends nothing and is only
                // logged.
                default:
                    Debug.Log("LogEvent failed: size parameter undefined.  size value is: " + size);
                    break;
                }
            }
        }
        catch( System.Exception e)
        {
            Debug.Log("LogEvent failed: " + e.Message);
        }
    }
}
