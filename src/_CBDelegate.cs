/// <summary>
/// This is an abstraction class for the native side of the Unity bridge. It defines all the methods that can be 
/// called from the Chartboost.cs side of the bridge. This file should be portable across all Unity games.
/// </summary>
public class _CBDelegate
{
	public virtual void startChartboost(string appID, string appSignature) {}
	
	public virtual void setDelegate(string delegateName) {}
	
	public virtual void setShouldRequestInterstitial(bool b) {}
	
	public virtual void setShouldDisplayInterstitial(bool b) {}
	
	public virtual void setShouldDisplayLoadingViewForMoreApps(bool b) {}
	
	public virtual void setShouldDisplayMoreApps(bool b) {}
	
	public virtual void setShouldRequestInterstitialsInFirstSession(bool b) {}
	
	public virtual void setTimeout(int timeout) {}
	
	public virtual void cacheInterstitial(string location) {}
	
	public virtual void showInterstitial(string location) {}
	
	public virtual bool hasCachedInterstitial(string location) { return false; }

	public virtual void cacheMoreApps() {}
	
	public virtual void showMoreApps() {}

	public virtual void RecordPlatformPurchase() {}
}
