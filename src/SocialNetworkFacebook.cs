/*
 * Wraps static FacebookAndroid calls behind a lazily created singleton, which finds or creates a
 * FacebookManager component in the scene when it is built. Most methods forward their arguments
 * unchanged, while the two request methods first copy a Hashtable into a string dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SocialNetworkFacebook
{

	private FacebookManager facebookManager;

	/// <summary>
	/// Reuses the FacebookManager on a scene object named FacebookManager; if that object is absent
	/// or lacks the component, a new GameObject is created to hold one.
	/// </summary>
	protected SocialNetworkFacebook() {
		
		// Check to see if inside an FacebookManager game object
		GameObject facebookContainer = GameObject.Find("FacebookManager");
		if (facebookContainer != null) 
		{
			facebookManager = facebookContainer.GetComponent<FacebookManager>();
		}
		if (facebookManager == null) 
		{
			facebookManager = new GameObject().AddComponent<FacebookManager>();
		}
	}

	private static SocialNetworkFacebook g_instance=null;
	
	private static readonly object padlock = new object();

	public static SocialNetworkFacebook Instance
	{
		get 
		{
			// The lock ensures that concurrent first calls construct only one instance.
			lock (padlock) 
			{
				if (g_instance == null) 
				{
					g_instance = new SocialNetworkFacebook();
				}
				return g_instance;
			}
		}
	}

	public void Init(string appId) {
		FacebookAndroid.init(appId);
	}
	
	public bool IsSessionValid() {
		return FacebookAndroid.isSessionValid();
	}
	
	public string GetAccessToken()
	{
		return FacebookAndroid.getAccessToken();
	}
	
	public void Login() {
		FacebookAndroid.login();
	}

	public void LoginWithRequestedPermissions(string[] permissions, string urlSchemeSuffix) {
		FacebookAndroid.loginWithRequestedPermissions(permissions);
	}

	public void LoginWithRequestedPermissions(string[] permissions) {
		FacebookAndroid.loginWithRequestedPermissions(permissions);
	}
	
	public void Logout() {
		FacebookAndroid.logout();
	}
	
	public void ShowDialog(string dialogType, Dictionary<string,string> parameters) {
		FacebookAndroid.showDialog(dialogType, parameters);
	}

	public void RestRequest(string restMethod, string httpMethod, Hashtable parameters) {
		Dictionary<string, string> dict = new Dictionary<string, string>();
		// Every key and value must be a string or the cast throws, and a null Hashtable throws
		// when enumerated.
		foreach (DictionaryEntry kvp in parameters) {
			dict.Add((string)kvp.Key, (string)kvp.Value);
		}
		FacebookAndroid.restRequest(restMethod, httpMethod, dict);
	}

	public void GraphRequest(string graphPath, string httpMethod, Hashtable parameters) {
		Dictionary<string, string> dict = new Dictionary<string, string>();
		// Uses the same conversion as RestRequest, so the same string-only rule applies.
		foreach (DictionaryEntry kvp in parameters) {
			dict.Add((string)kvp.Key, (string)kvp.Value);
		}
		FacebookAndroid.graphRequest(graphPath, httpMethod, dict);

    }
}
