/*
 * Loads Unity asset bundles from versioned byte files in coroutines and keeps track of what is
 * loaded. LoadAsset and LoadBundle activate the component's GameObject and start ELoadAsset.
 * ELoadAsset resolves the file path, waits on ELoadBundle, and then registers the bundle in
 * loadedBundles and bundleNameMap. Every path through ELoadAsset after the pending count rises
 * ends in OnLoadComplete, which calls back and deactivates the object once no load is pending. A
 * "no-load" bundle holds a single asset under a "bundle.asset" key, and only one per bundle is
 * kept loaded at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AssetManager : MonoBehaviour
{
	#region DATA
	/// <summary>
	/// Reset at the start of every ELoadAsset and set by ELoadBundle on failure, so it reflects the
	/// most recent load.
	/// </summary>
	bool 				bAssetLoadError;
	bool				bAssetsLoaded = false;
	float				fPercentLoaded;
	float				fBundlePercentLoaded;
	/// <summary>
	/// Raised in ELoadAsset before waiting on the bundle and lowered in OnLoadComplete;
	/// FinishedLoading stays false while it is above zero.
	/// </summary>
	int					pendingLoadCount;
	
	public delegate void OnLoadedCallback( UnityEngine.Object asset );
	List<GameObject>	assetGOs = new List<GameObject>();
	List<AssetBundle>	loadedBundles = new List<AssetBundle>();

	/// <summary>
	/// Maps a "bundle.asset" key to the file path of a bundle holding only that asset.
	/// </summary>
	Dictionary< string, string > noLoadBundlePaths = new Dictionary< string, string >();
	/// <summary>
	/// Lookup name of each loaded bundle: the main asset's name for a full bundle, or the
	/// "bundle.asset" key for a no-load bundle.
	/// </summary>
	Dictionary< AssetBundle, string > bundleNameMap = new Dictionary< AssetBundle, string >();
	List< string > knownBundles = new List< string >();
	string currentLoadingBundle = string.Empty;
	
	public static AssetManager Instance	{ get; private set; }
	#endregion
	
	#region STATIC_DATA
	static string kAssetBundleBase = "/Resources/Bundles/";
	static string kAssetBundlePath = "/Resources/Bundles/";
	static string kBundleSuffix = ".bytes";
	#endregion
	
	#region PRIVATE_METHODS 
	string MakeNoLoadTag( string bundleName )
	{
		// The trailing dot keeps "Car." from matching keys of a bundle named "Cars".
		return bundleName + ".";
	}
	
	string MakeNoLoadKey( string bundleName, string assetName )
	{
		return MakeNoLoadTag( bundleName ) + assetName;
	}
	#endregion
	
	#region UNITY_METHODS
	void Awake()
	{	
		Instance = this;
		
	}
	#endregion
	
	#region PUBLIC_METHODS
	public string CurrentLoadingBundle()
	{
		return currentLoadingBundle;
	}
	
	public float GetPercentLoaded()
	{
		return fPercentLoaded;

	}

	public float GetBundlePercentLoaded()
	{
		return fBundlePercentLoaded;
	}

	public bool FinishedLoading()
	{
		if( AreLoadsPending() )
			return false;
		// Either flag ends loading, so a failed load counts as finished; callers tell the two
		// apart with AssetsLoadingError.
		return (bAssetsLoaded | bAssetLoadError);
	}
	
	public bool AssetsLoadingError()
	{
		return bAssetLoadError;
	}
	
	public bool AssetsProccessingFinished()
	{
		return bAssetsLoaded;
	}
	#endregion
	
	#region PUBLIC_ASSET_METHODS

	/// <summary>
	/// Runs one bundle load and leaves the result in loaded[0], or sets bAssetLoadError and leaves
	/// it null; the caller reads it after yielding on this coroutine. Each load has its own holder,
	/// so loads running at once do not take each other's bundle.
	/// </summary>
	IEnumerator ELoadBundle( string bundleName, AssetBundle[] loaded )
	{
		// Only the file name of bundleName is used, and the directory comes from kAssetBundlePath,
		// so a full write path passed in still resolves.
		byte[] data = ResourceUtils.GetVersionedFileBytes( ResourceUtils.FileNameWithoutPath( bundleName ), kAssetBundlePath, null );

		fBundlePercentLoaded = 0.0f;		
		Debug.Log( "AssetManager: Loading: " + bundleName );


		if( data == null )
		{
			Debug.Log( "AssetManager: Failed to load the data from local directory: " + bundleName );
			bAssetLoadError = true;
			yield break;
		}

		AssetBundleCreateRequest request = AssetBundle.CreateFromMemory( data );
		if( request == null )
		{
			Debug.Log( "AssetManager: Failed generate a request: " + bundleName );
			bAssetLoadError = true;
			yield break;
		}

		while( !request.isDone )
		{
			fBundlePercentLoaded = request.progress;
			// WaitForSeconds runs on scaled time and would not finish while the game is paused, so
			// a paused game polls once per frame instead.
			if (Time.timeScale == 0.0F)
			{
				yield return new WaitForEndOfFrame();
			}
			else
			{
				yield return new WaitForSeconds(0.05F);
			}
		}
		fBundlePercentLoaded = 1.0f;

		AssetBundle tempBundle = request.assetBundle;

		if ( tempBundle == null )
		{
			Debug.Log( "AssetManager: Failed to load asset bundle: " + bundleName );
			bAssetLoadError = true;
			yield break;
		}

		loaded[0] = tempBundle;
	}

	public UnityEngine.GameObject FindPrefab( string named )
	{
		// Searches only main GameObjects from bundles loaded whole, and the first name match wins.
		int wNum = assetGOs.Count;
		for( int i = 0; i < wNum; i++ )
		{
			if( named == assetGOs[i].name )
				return assetGOs[i];
		}
		return null;
	}

	private AssetBundle GetLoadedBundle( string bundleName )
	{
		return GetLoadedBundle( bundleName, null );
	}

	private AssetBundle GetLoadedBundle( string bundleName, string assetName )
	{
		int wNum = loadedBundles.Count;
		bool isNoLoad = false;
		string noLoadKey = GetBundleName( bundleName, assetName, ref isNoLoad );

		for( int i = 0; i < wNum; i++ )
		{
			AssetBundle bundle = loadedBundles[i];
			string key = bundleNameMap[ bundle ];

			// A full bundle is found by its main asset's name, so bundleName must equal that name
			// to reuse it.
			if( key == bundleName )
				return bundle;

			// A no-load bundle matches only when it holds the same asset that is now requested.
			if( isNoLoad && key == noLoadKey )
			{
				Debug.Log( "AssetManager: reusing noload: " + key );
				return bundle;
			}
		}
		return null;
	}

	public List<string> IndexBundle( string bundleName )
	{
		List< string > indexedList = new List<string>();

		AssetBundle assetBundle = GetLoadedBundle( bundleName );
		if( assetBundle == null )
		{
			// For a bundle that is not loaded, asset names come from the no-load keys with this
			// bundle's prefix, for example "Cars.Red" gives "Red".
			string noLoadBundleName = MakeNoLoadTag( bundleName );
			foreach( string key in noLoadBundlePaths.Keys )
			{
				if( key.StartsWith( noLoadBundleName ) )
				{
					indexedList.Add( key.Remove( 0, noLoadBundleName.Length ) );
				}
			}

			Debug.Log( "Indexed no-load bundle: " + bundleName + ". count: " + indexedList.Count );
			return indexedList;
		}

		// A loaded bundle is indexed through the AssetBundleBase component on its main GameObject,
		// and null entries are skipped.
		GameObject mainGO = assetBundle.mainAsset as GameObject;
		if( mainGO == null )
			return indexedList;

		AssetBundleBase bundleBase = mainGO.GetComponent<AssetBundleBase>();
		if( bundleBase == null )
			return indexedList;

		foreach( UnityEngine.Object obj in bundleBase.assets )
		{
			if( obj != null )
			{
				indexedList.Add( obj.name );		
			}
		}
		
		return indexedList;
	}

	public UnityEngine.Object LoadAsset(string bundleName, string assetName, OnLoadedCallback callback)
	{
		AssetBundle bundle = GetLoadedBundle( bundleName, assetName );
		// An already loaded bundle returns the asset at once; otherwise the method returns null
		// and the asset arrives later through the callback.
		if( bundle != null )
			return bundle.Load( assetName );

		//This object is deactivated when all bundles are loaded.
		this.gameObject.active = true;
		
		//Start the Coroutine to Laod the Asset
		StartCoroutine( ELoadAsset(bundleName, assetName, callback) );
		
		return null;
	}
	
	public void LoadBundle(string bundleName)
	{
		AssetBundle bundle = GetLoadedBundle( bundleName );
		if( bundle == null )
		{
			//This object is deactivated when all bundles are loaded.
			this.gameObject.active = true;
			
			//Start the Coroutine to Laod the Asset
			StartCoroutine( ELoadAsset(bundleName, null, null) );
		}
	}

	public void UnloadBundle( string bundleName )
	{
		AssetBundle bundle = GetLoadedBundle( bundleName );

		if( bundle != null )
		{
			UnloadBundle( bundle );
		}
	}

	public void UnloadBundle( string bundleName, string assetName )
	{
		AssetBundle bundle = GetLoadedBundle( bundleName, assetName );
		if( bundle != null )
		{
			UnloadBundle( bundle );
		}
	}

	private void UnloadBundle( AssetBundle bundle )
	{
		GameObject mainGO = bundle.mainAsset as GameObject;
		if( mainGO != null )
		{
			assetGOs.Remove( mainGO );
		}
		loadedBundles.Remove( bundle );
		bundleNameMap.Remove( bundle );

		// Passing true also destroys the objects already loaded from the bundle, so references to
		// them become invalid.
		bundle.Unload( true );
	}

	public bool AreLoadsPending()
	{
		return pendingLoadCount > 0;
	}

	#endregion
	
	#region PRIVATE
	
	private bool CheckForKnownBundle( string name )
	{
		int wNum = knownBundles.Count;
		for( int i = 0; i < wNum; i++ )
		{
			if( knownBundles[i] == name )
				return true;
		}
		return false;
	}

	private string GetBundleName( string inBundleName, string assetName, ref bool isNoLoad )
	{		
		isNoLoad = false;

		if( assetName != null )
		{
			string noLoadKey = MakeNoLoadKey( inBundleName, assetName );

			if( noLoadBundlePaths.ContainsKey( noLoadKey ) )
			{
				isNoLoad = true;
				return MakeNoLoadKey( inBundleName, assetName );
			}
		}

		return inBundleName;
	}

	IEnumerator ELoadAsset(string inBundleName, string assetName, OnLoadedCallback callback )
	{		
		string path = inBundleName;

		bool bIsNoLoad = false; //if not going to load the current asset from this bundle we need to bundle load the include

		string key = GetBundleName( inBundleName, assetName, ref bIsNoLoad );

		if( !bIsNoLoad )
		{
			// A regular bundle is read from its versioned path with the .bytes suffix, while a
			// no-load bundle uses the path stored for its key.
			path = ResourceUtils.GetVersionedWritePath( inBundleName, kAssetBundlePath );

			path += kBundleSuffix;
		}
		else 
		{
			path = noLoadBundlePaths[ key ];
		}

		//Set these to defaults
		AssetBundle[] loaded = new AssetBundle[1];
		bAssetLoadError = false;
		
		Debug.Log ("Loading: " + inBundleName);
		pendingLoadCount++;
		yield return StartCoroutine(ELoadBundle(path, loaded));



		if (loaded[0] == null)	
		{
			Debug.Log ("Failed to load: " + inBundleName);
			OnLoadComplete( callback, null );
			yield break;
		}
		AssetBundle bundle = loaded[0];

		bool fail = false;

		if( assetName != null )
		{
			// A missing asset is retried with the mode tag appended; CurrentAssetModeTag returns
			// an empty tag, so a missing asset goes straight to fail.
			if( !bundle.Contains( assetName ) )
			{
				string typeID = CurrentAssetModeTag();
				if( !string.IsNullOrEmpty(typeID) )
				{
					string newAssetName = assetName + typeID;
					if( bundle.Contains( newAssetName ) )
					{
						assetName = newAssetName;
					}
					else fail = true;
				}
				else fail = true;
			}
		}

		if( fail )
		{
			// The rejected bundle is unloaded right away because it was never added to
			// loadedBundles.
			bundle.Unload( true );

			Debug.Log ("Failed to load: " + inBundleName + " Asset: " + assetName );
			OnLoadComplete( callback, null );
			yield break;
		}

	
		if( bIsNoLoad )
		{
			//if it's no load, unload the previous one
			AssetBundle previousBundle = FindLoadedNoLoadBundle(inBundleName);
			if( previousBundle != null )
			{
				Debug.Log ("AssetManager: dumped previous no load: " + bundleNameMap[ previousBundle ] );
				UnloadBundle( previousBundle );
			}
		}

		UnityEngine.Object asset = null;

		if( assetName != null )
		{
			asset = bundle.Load( assetName );
		}
		else
		{
			// A whole-bundle load loads every asset, and its main GameObject becomes searchable
			// through FindPrefab.
			bundle.LoadAll();

			GameObject mainGO = bundle.mainAsset as GameObject;
			if( mainGO != null )
			{
				assetGOs.Add( mainGO );
			}
		}

		loadedBundles.Add( bundle );
		// This name is what GetLoadedBundle compares against.
		bundleNameMap[ bundle ] = bIsNoLoad ? key : bundle.mainAsset.name;

		OnLoadComplete( callback, asset );
	}
	
	void OnLoadComplete( OnLoadedCallback callback, UnityEngine.Object asset)
	{
		if( asset != null )
			Debug.Log( "AssetManager: OnLoadComplete: " + asset.name );
		else Debug.Log( "AssetManager: OnLoadComplete: null");
		if( callback != null )
		{
			callback( asset );
		}

		// The object is deactivated only when the last pending load finishes.
		if( --pendingLoadCount == 0)
		{
			this.gameObject.active = false;
		}	
	}

	AssetBundle FindLoadedNoLoadBundle(string prefabName)
	{
		string tag = MakeNoLoadTag( prefabName );

		foreach( AssetBundle bundle in loadedBundles )
		{
			string prefix = bundleNameMap[ bundle ];

			if( prefix.StartsWith( tag ) )
			{
				return bundle;
			}
		}

		return null;
	}

	static void AssetNamesFromPath( string bundleName, ref string prefabName, ref string assetName )
	{
		bundleName = System.IO.Path.GetFileNameWithoutExtension( bundleName );
		// Splits a file name around "_NoLoad_": "Car_NoLoad_Red.bytes" gives prefab "Car" and
		// asset "Red"; if the marker is absent, both ref values stay unchanged.
		int noLoadOffset = bundleName.IndexOf( "_NoLoad_" );
		if( noLoadOffset < 0 )
			return;

		prefabName = bundleName.Remove( noLoadOffset, bundleName.Length - noLoadOffset );
		assetName = bundleName.Remove( 0, noLoadOffset + "_NoLoad_".Length );
	}

	static string CurrentAssetModeTag()
	{
		string typeID = string.Empty;
		return typeID;
	}
	#endregion
}
