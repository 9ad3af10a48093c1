/*
 * Static facade that forwards every ad call to one platform delegate created in the static
 * constructor, here an Android bridge. StartChartboost must run first: it loads the app ID and
 * signature from a versioned JSON file and starts the native side once, guarded by mHasLoaded.
 * Callbacks reach script code through a GameObject whose name is handed to the delegate by
 * SetDelegate. The remaining methods are one-line pass-throughs, and the parameterless
 * interstitial overloads use an empty location.
 */
using System;
using UnityEngine;

/// <summary>
/// This is a Unity class that serves as a bridge between C# and native Chartboost code. For the most part, this
/// class will just mirror the methods in the Chartboost class.
/// </summary>
public static class Chartboost
{
	static Chartboost() {
		mPlatformDelegate = new _CBAndroid();
		if (mPlatformDelegate == null)
			mPlatformDelegate = new _CBDelegate();
	}
	
	public static bool HasLoaded() { return mHasLoaded; }
	
	/// <summary>
	/// Returns true only when the file exists and both AppID and AppSig are non-empty strings; on
	/// false, either ref argument may still hold a value read before the check failed.
	/// </summary>
	static bool LoadAppIDData(ref string appID, ref string appSignature)
	{
		appID = null;
		appSignature = null;
		
		MTools.MDictionary aDic;
		MTools.MObject aObj;
		
		aDic = MTools.MJson.LoadVersionedJSONFile( "chartboost" , "system" );
		if (aDic == null)
			return false;

		aObj = (MTools.MObject)aDic.objectWithKey( "AppID" );
		if (aObj != null)
			appID = aObj.valueAsString();

		aObj = (MTools.MObject)aDic.objectWithKey( "AppSig" );
		if (aObj != null)
			appSignature = aObj.valueAsString();
		
		if (string.IsNullOrEmpty(appID) ||
		    string.IsNullOrEmpty(appSignature))
			return false;
		
		return true;
	}
		
	public static void StartChartboost()
	{	
		// The flag is set only after the native start call, so a run that finds no credentials
		// returns early and a later call tries again.
		if (mHasLoaded) return;
		
		string appID = null;
		string appSignature = null;
		
		if (string.IsNullOrEmpty(appID) ||
		    string.IsNullOrEmpty(appSignature))
			if (!LoadAppIDData(ref appID, ref appSignature))
				return;
		
		mPlatformDelegate.startChartboost(appID, appSignature);
		mHasLoaded = true;
	}
	
	public static void SetDelegate(string delegateName) { mPlatformDelegate.setDelegate(delegateName); }
	
	public static void SetDelegate(Type type) {
		if (type == null)
			return;
		
		// Each call creates a new object with this fixed name, and the same name is passed on so
		// native messages can find the added component.
		GameObject aGameObject = new GameObject("ChartboostGO");
		aGameObject.AddComponent(type);
		
		mPlatformDelegate.setDelegate("ChartboostGO");
	}
	
	public static void SetShouldRequestInterstitial(bool b) { mPlatformDelegate.setShouldRequestInterstitial(b); }
	
	public static void SetShouldDisplayInterstitial(bool b) { mPlatformDelegate.setShouldDisplayInterstitial(b); }
	
	public static void SetShouldDisplayLoadingViewForMoreApps(bool b) { mPlatformDelegate.setShouldDisplayLoadingViewForMoreApps(b);}
	
	public static void SetShouldDisplayMoreApps(bool b) { mPlatformDelegate.setShouldDisplayMoreApps(b);}
	
	public static void SetShouldRequestInterstitialsInFirstSession(bool b) {mPlatformDelegate.setShouldRequestInterstitialsInFirstSession(b);}
	
	public static void SetTimeout(int timeout) { mPlatformDelegate.setTimeout(timeout);}
	
	public static void CacheInterstitial(string location) {mPlatformDelegate.cacheInterstitial(location);}
	
	public static void ShowInterstitial(string location) {mPlatformDelegate.showInterstitial(location);}
	
	public static bool HasCachedInterstitial(string location) { return mPlatformDelegate.hasCachedInterstitial(location);}
	
	public static void CacheInterstitial() {mPlatformDelegate.cacheInterstitial(String.Empty);}
	
	public static void ShowInterstitial() {mPlatformDelegate.showInterstitial(String.Empty);}
	
	public static bool HasCachedInterstitial() { return mPlatformDelegate.hasCachedInterstitial(String.Empty);}
	
	public static void CacheMoreApps() { mPlatformDelegate.cacheMoreApps(); }
	
	public static void ShowMoreApps() { mPlatformDelegate.showMoreApps(); }

	public static void RecordPlatformPurchase()
	{
		if (mPlatformDelegate != null)
			mPlatformDelegate.RecordPlatformPurchase();
	}

	static _CBDelegate mPlatformDelegate;
	static bool mHasLoaded;
}
