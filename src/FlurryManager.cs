/*
 * Wraps the platform analytics delegate that SetupFlurry creates, and prefixes event names with an
 * optional tag. Until setup gets a non-empty key, every call returns without effect and
 * IsSessionActive returns false.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


public class FlurryManager
{
	/// <summary>
	/// Null until SetupFlurry receives a non-empty key; each method checks it first.
	/// </summary>
	FlurryDelegate deviceFlurryDelegate;
	/// <summary>
	/// One-slot arrays reused by the single key/value LogEvent overload, so no new arrays are
	/// created per call. They keep the last pair between calls.
	/// </summary>
	private string[] FlurryKeyArray= new string[1];
	private string[] FlurryValueArray=new string[1];
	
	public string mTag = string.Empty;

	public FlurryManager()
	{
	}

	// Sets up initial config data. apikeys for the titles
	public void SetupFlurry(string flurryKey, string tag)
	{
		if (string.IsNullOrEmpty(flurryKey))
			return;

		mTag = tag;

		deviceFlurryDelegate = new FlurryAndroid();
		if (deviceFlurryDelegate == null) {
			deviceFlurryDelegate = new FlurryDelegate();
		}
		deviceFlurryDelegate.InitializeFlurry(flurryKey);
	}
	
	public void StartSession()
	{
		if(deviceFlurryDelegate == null) return;
		
		deviceFlurryDelegate.StartSession();
	}
	
	public void StopSession()
	{
		if(deviceFlurryDelegate == null) return;
				
		deviceFlurryDelegate.StopSession();
	}
	
	public bool IsSessionActive()
	{
        if (deviceFlurryDelegate == null)
            return false;
		
		return deviceFlurryDelegate.IsSessionActive();
	}

	///////////////////////////////////////////////////////////////////
	
	public void LogEvent(string eventName)
	{
		if(deviceFlurryDelegate == null) return;
		
		// Example: tag "Shop_" and event "Buy" are logged as "Shop_Buy". An empty tag leaves the
		// name unchanged.
		if (!string.IsNullOrEmpty(mTag))
			eventName = mTag+eventName;

		deviceFlurryDelegate.LogEvent(eventName);
	}
	
	public void LogEvent(string eventName, string key, string val)
	{
		if(deviceFlurryDelegate == null) return;
		
		if (!string.IsNullOrEmpty(mTag))
			eventName = mTag+eventName;

		// A null key falls back to the name-only event. Any other key is sent as a one-pair event
		// together with val.
		if(key == null)
			deviceFlurryDelegate.LogEvent(eventName);
		else
		{
			FlurryKeyArray[0] = key;
			FlurryValueArray[0] = val;
			
			deviceFlurryDelegate.LogEvent(eventName, FlurryKeyArray, FlurryValueArray, 1);
		}
	}
	
	public void LogEvent(string eventName, string[] keys, string[] val)
	{
		if(deviceFlurryDelegate == null) return;
		
		if (!string.IsNullOrEmpty(mTag))
			eventName = mTag+eventName;

		// The pair count comes from keys.Length, so val must be at least as long as keys.
		deviceFlurryDelegate.LogEvent(eventName, keys, val, keys.Length);
	}
	
	public void LogEvent(string eventName, string[] keys, string[] val, int size)
	{
		if(deviceFlurryDelegate == null) return;
		
		if (!string.IsNullOrEmpty(mTag))
			eventName = mTag+eventName;
		deviceFlurryDelegate.LogEvent(eventName, keys, val, size);
	}
}
