/*
 * iOS implementation of the ad delegate in which every method has an empty body, so starting,
 * caching and showing do nothing on iOS. The facade's static constructor builds the Android
 * delegate, not this one.
 */
using UnityEngine;

/// <summary>
/// The iOS side of the Chartboost bridge. This file should be portable across all Unity games.
/// </summary>
public class _CBIOS : _CBDelegate
{
	public _CBIOS() : base() {}
	
	public override void startChartboost(string appID, string appSignature) {
    }

	public override void setDelegate(string delegateName) {

    }

	public override void setShouldRequestInterstitial(bool b) {

    }

	public override void setShouldDisplayInterstitial(bool b) {

    }

	public override void setShouldDisplayLoadingViewForMoreApps(bool b) {

    }

	public override void setShouldDisplayMoreApps(bool b) {

    }

	public override void setShouldRequestInterstitialsInFirstSession(bool b) {

    }

	public override void setTimeout(int timeout) {

    }

	public override void cacheInterstitial(string location) {

    }

	public override void showInterstitial(string location) {

    }

	/// <summary>
	/// Always reports no cached interstitial, so callers that gate display on this check never show
	/// one.
	/// </summary>
	public override bool hasCachedInterstitial(string location) {
        return false;
    }

	public override void cacheMoreApps() {

    }

	public override void showMoreApps() {

    }

	public override void RecordPlatformPurchase() { }
}
