/*
 * Implements the analytics delegate on iOS by forwarding every call to native functions linked
 * into the app. A flag tracks the session: initialisation and start are skipped while a session
 * runs, and stop only acts when one is running. Events with parameters go to one of eight native
 * entries, chosen by the number of key/value pairs.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Object = UnityEngine.Object;


public class FlurryIOS : FlurryDelegate
{
	/// <summary>
	/// True from a successful StartSession until StopSession; while true it also blocks
	/// InitializeFlurry.
	/// </summary>
	private bool isSessionStarted = false;
	
	
	/// <summary>
	/// "__Internal" binds these to functions statically linked into the iOS player, so they resolve
	/// only in an iOS build.
	/// </summary>
	[DllImport("__Internal")] private static extern void InitFlurry(string apiKey);
	[DllImport("__Internal")] private static extern void Flurry_LogEvent(string eName);
	[DllImport("__Internal")] private static extern void Flurry_StartSession();
	[DllImport("__Internal")] private static extern void Flurry_StopSession();
	/// <summary>
	/// One native entry per pair count, because each key and value is passed as a separate string
	/// argument.
	/// </summary>
	[DllImport("__Internal")] private static extern void Flurry_LogEvents1(string eName, string key, string val);
	[DllImport("__Internal")] private static extern void Flurry_LogEvents2(string eName, string key1, string val1, string key2, string val2);
	[DllImport("__Internal")] private static extern void Flurry_LogEvents3(string eName, string key1, string val1, string key2, string val2, string key3, string val3);
	[DllImport("__Internal")] private static extern void Flurry_LogEvents4(string eName, string key1, string val1, string key2, string val2, string key3, string val3, string key4, string val4);
	[DllImport("__Internal")] private static extern void Flurry_LogEvents5(string eName, string key1, string val1, string key2, string val2, string key3, string val3, string key4, string val4, string key5, string val5);
	[DllImport("__Internal")] private static extern void Flurry_LogEvents6(string eName, string key1, string val1, string key2, string val2, string key3, string val3, string key4, string val4, string key5, string val5, string key6, string val6);
	[DllImport("__Internal")] private static extern void Flurry_LogEvents7(string eName, string key1, string val1, string key2, string val2, string key3, string val3, string key4, string val4, string key5, string val5, string key6, string val6, string key7, string val7);
	[DllImport("__Internal")] private static extern void Flurry_LogEvents8(string eName, string key1, string val1, string key2, string val2, string key3, string val3, string key4, string val4, string key5, string val5, string key6, string val6, string key7, string val7, string key8, string val8);
	
	public override void InitializeFlurry(string key)
	{
		// Skipped while a session runs; before the first start it can run again with each call.
		if(isSessionStarted) return;
		
		InitFlurry(key);
	}
	public override void StartSession() 
	{
		if(isSessionStarted)
			return;
		
		Flurry_StartSession();
		isSessionStarted = true;
	}
	
	public override void StopSession()
	{
		if(!isSessionStarted)
			return;
		
		Flurry_StopSession();
		isSessionStarted = false;
	}
	
	public override bool IsSessionActive()
	{
		return isSessionStarted;
	}
	
	public override void LogEvent(string eventName)
	{		
		Flurry_LogEvent(eventName);
	}
	
	/// <summary>
	/// size selects the native entry and how many leading items of keys and val are read, so both
	/// arrays need at least size items. Example: size 3 sends keys[0..2] with val[0..2]. A size of
	/// 0, 9 or more only writes a log message and sends nothing.
	/// </summary>
	public override void LogEvent(string  eventName, string[] keys, string[] val, int size)
	{
		if(size == 1)
		{
			Flurry_LogEvents1(eventName, keys[0], val[0]);
		}
		else if(size == 2)
		{
			Flurry_LogEvents2(eventName, keys[0], val[0],
			        			 keys[1], val[1]);
		}
		else if(size == 3)
		{
			Flurry_LogEvents3(eventName, keys[0], val[0],
							     keys[1], val[1],
								 keys[2], val[2]);
		}
		else if(size == 4)
		{
			Flurry_LogEvents4(eventName, keys[0], val[0],
							     keys[1], val[1],
							     keys[2], val[2],
								 keys[3], val[3]);
		}
		else if(size == 5)
		{
			Flurry_LogEvents5(eventName, keys[0], val[0],
							     keys[1], val[1],
							     keys[2], val[2],
							     keys[3], val[3],
								 keys[4], val[4]);
		}
		else if(size == 6)
		{
			Flurry_LogEvents6(eventName, keys[0], val[0],
							     keys[1], val[1],
							     keys[2], val[2],
							     keys[3], val[3],
							     keys[4], val[4],
								 keys[5], val[5]);
		}
		else if(size == 7)
		{
			Flurry_LogEvents7(eventName, keys[0], val[0],
							     keys[1], val[1],
							     keys[2], val[2],
							     keys[3], val[3],
							     keys[4], val[4],
							     keys[5], val[5],
								 keys[6], val[6]);
		}
		else if(size == 8)
		{
			Flurry_LogEvents8(eventName, keys[0], val[0],
							     keys[1], val[1],
							     keys[2], val[2],
							     keys[3], val[3],
							     keys[4], val[4],
							     keys[5], val[5],
							     keys[6], val[6],
								 keys[7], val[7]);
		}
		else
			Debug.Log("LogEvent failed: size parameter undefined.  size value is: "+size);
	}
}
