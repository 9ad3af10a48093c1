/*
 * Android implementation of the ad delegate that forwards calls as static methods on a Java class
 * through AndroidJavaClass. startChartboost creates that class reference and passes the app ID,
 * signature and current activity. Every later call returns at once while the reference is null, so
 * nothing reaches Java before a start. The delegate-name setter and the should-request and
 * should-display setters are empty here, and RecordPlatformPurchase keeps the base no-op.
 */
using UnityEngine;
using System;

/// <summary>
/// This is the Android side of the Chartboost bridge. This file should be portable across all Unity games.
/// </summary>
public class _CBAndroid : _CBDelegate
{
	public _CBAndroid() : base() {}
	
	public override void startChartboost(string appID, string appSignature) {
		// Empty credentials skip the start entirely, leaving cls_ChartBoost null and every other
		// method inert.
		if (string.IsNullOrEmpty(appID) ||
		    string.IsNullOrEmpty(appSignature))
			return;
		
		try {
			// Created once and reused; a second start call reuses the class but still calls
			// StartChartboost again.
			if (cls_ChartBoost == null)
				cls_ChartBoost = new AndroidJavaClass( "com.ralvovia.ChartboostQUASADEX" );

			using(AndroidJavaClass _unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using(AndroidJavaObject _activity = _unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
					cls_ChartBoost.CallStatic("StartChartboost", appID, appSignature, _activity);
				}
			}
		} catch (Exception ex) {
			Debug.Log( "Chartboost: " + ex.Message );
		}
    }

	public override void setDelegate(string delegateName) { }

	public override void setShouldRequestInterstitial(bool b) { }

	public override void setShouldDisplayInterstitial(bool b) { }

	public override void setShouldDisplayLoadingViewForMoreApps(bool b) { }
	
	public override void setShouldDisplayMoreApps(bool b) { }
	
	public override void setShouldRequestInterstitialsInFirstSession(bool b) { }
	
	public override void setTimeout(int timeout) {
		if (cls_ChartBoost == null)
			return;
		
		try {
			cls_ChartBoost.CallStatic("SetTimeout", timeout);
		} catch (Exception ex) {
			Debug.Log( "Chartboost: " + ex.Message );
		}
    }
	
	public override void cacheInterstitial(string location) {
		if (cls_ChartBoost == null)
			return;
		
		try {
			cls_ChartBoost.CallStatic("CacheInterstitial", location);
		} catch (Exception ex) {
			Debug.Log( "Chartboost: " + ex.Message );
		}
    }
	
	public override void showInterstitial(string location) {
		if (cls_ChartBoost == null)
			return;
		
		try {
			cls_ChartBoost.CallStatic("ShowInterstitial", location);
		} catch (Exception ex) {
			Debug.Log( "Chartboost: " + ex.Message );
		}
    }
	
	/// <summary>
	/// Returns false both before a start and when the Java call throws, so callers cannot tell a
	/// missing ad from a failed query.
	/// </summary>
	public override bool hasCachedInterstitial(string location) {
		if (cls_ChartBoost == null)
			return false;
		
		bool ret = false;
		try {
			ret = cls_ChartBoost.CallStatic<bool>("HasCachedInterstitial", location);
		} catch (Exception ex) {
			Debug.Log( "Chartboost: " + ex.Message );
		}
        
		return ret;
    }
	
	public override void cacheMoreApps() {
		if (cls_ChartBoost == null)
			return;
		
		try {
			cls_ChartBoost.CallStatic("CacheMoreApps");
		} catch (Exception ex) {
			Debug.Log( "Chartboost: " + ex.Message );
		}
    }

	public override void showMoreApps() {
		if (cls_ChartBoost == null)
			return;
		
		try {
			cls_ChartBoost.CallStatic("ShowMoreApps");
		} catch (Exception ex) {
			Debug.Log( "Chartboost: " + ex.Message );
		}
    }
	
	AndroidJavaClass cls_ChartBoost;
}
