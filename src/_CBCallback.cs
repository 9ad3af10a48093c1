using UnityEngine;


/// <summary>
/// This is an abstraction class used to generate Callbacks on native platforms by sending Unity a message via
/// the UnitySendMessage macro. This file should be portable across all Unity games.
/// </summary>
public class _CBCallback : MonoBehaviour
{
	//Interstitial
	public virtual void shouldRequestInterstitial(string message) {
		Debug.Log( "_CBCallback: shouldRequestInterstitial: " + message );
	}
	
	public virtual void shouldDisplayInterstitial(string message) {
		Debug.Log( "_CBCallback: shouldDisplayInterstitial: " + message );
	}
	
	public virtual void didDismissInterstitial(string message) {
		Debug.Log( "_CBCallback: didDismissInterstitial: " + message );
	}
	
	public virtual void didCloseInterstitial(string message) {
		Debug.Log( "_CBCallback: didCloseInterstitial: " + message );
	}
	
	public virtual void didClickInterstitial(string message) {
		Debug.Log( "_CBCallback: didClickInterstitial: " + message );
	}
	
	
	// More Apps
	public virtual void shouldDisplayMoreApps(string message) {
		Debug.Log( "_CBCallback: shouldDisplayMoreApps: " + message );
	}
	
	public virtual void didDismissMoreApps(string message) {
		Debug.Log( "_CBCallback: didDismissMoreApps: " + message );
	}
	
	public virtual void didCloseMoreApps(string message) {
		Debug.Log( "_CBCallback: didCloseMoreApps: " + message );
	}
	
	public virtual void didClickMoreApps(string message) {
		Debug.Log( "_CBCallback: didClickMoreApps: " + message );
	}
}
