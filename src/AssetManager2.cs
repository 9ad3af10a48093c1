/*
 * Loads Unity asset bundles one at a time and hands a requested asset from each to the callbacks
 * waiting on it. LoadAssetBundle finds or registers an AssetBundleData record keyed by bundle
 * name, optionally puts it in a channel (which queues the channel's previous bundles for unload),
 * attaches the callback and adds the record to the pending list. It starts the _LoadAssetBundles
 * coroutine only if none is running. That loop promotes pending records into a FIFO, releases
 * queued unloads, awaits _LoadAssetBundle to build the bundle from bytes, then picks the asset and
 * fires the record's callbacks once with Loaded or Failed. Each record's loadState decides whether
 * a new request joins a pending load, returns at once or queues the bundle again.
 */
using UnityEngine;
using System.Collections;
using MTools;
using System.IO;

public class AssetManager2 : MonoBehaviour
{
	/// <summary>
	/// state is an AssetLoadState cast to int; data is the chosen asset on Loaded, the error
	/// message on a failed load, or null when the bundle file is not found.
	/// </summary>
	public delegate void OnLoadStatus(string bundleName, object data, int state);

	public enum AssetLoadState
	{
		Unloaded,
		Loaded,
		Loading,
		Failed
	}

	/// <summary>
	/// A Channel bundle is kept in its channel's list, so loading another bundle into that channel
	/// queues it for unload.
	/// </summary>
	public enum AssetBundleType
	{
		Instance,
		Channel
	}

	/// <summary>
	/// One record per bundle key in mAssetBundles; assetName is the asset handed out after the next
	/// load and is overwritten when an Unloaded or Failed bundle is requested again.
	/// </summary>
	public class AssetBundleData
	{
		public string assetPath;
		public string assetFileName;
		public string assetName;
		public string assetErrorStr;
		public string bundleName;
		public string assetToLoadName;

		/// <summary>
		/// Callbacks waiting on the next load result of this record.
		/// </summary>
		private MArray statusCallbacks;
		
		public AssetBundle assetBundle;
		public bool unloadOnInstantiate;
		public bool destroyObjOnUnload;
		public AssetLoadState loadState;
		public bool verifiedBundle;

		public AssetBundleType bundleType;
		/// <summary>
		/// Index into mAssetBundleChannels while bundleType is Channel, otherwise -1.
		/// </summary>
		public int bundleChannel = -1;

		public void AddCallback( OnLoadStatus cbk )
		{
			// A null callback is dropped, so requests without one can still join a load.
			if( cbk == null )
				return;

			if( statusCallbacks == null )
				statusCallbacks = new MArray();

			statusCallbacks.addObject( cbk );
		}

		public void HandleCallback( string bundlename, object data, int state )
		{
			if( statusCallbacks == null )
				return;

			// The count is read once, so only callbacks present when dispatch starts are called.
			int sz = statusCallbacks.count();
			for(int i = 0; i < sz; ++i)
			{
				OnLoadStatus cb = (OnLoadStatus)statusCallbacks.objectAtIndex(i);
				if( cb != null )
					cb( bundlename, data, state );
			}

			// Emptied after dispatch so a later reload of this record does not call them again.
			statusCallbacks.clear();
		}
	}

	/// <summary>
	/// True while _LoadAssetBundles runs; LoadAssetBundle starts the coroutine only while this is
	/// false.
	/// </summary>
	public bool mAssetManagerIsActive;

	private MDictionary mAssetBundles = new MDictionary( 2 );
	/// <summary>
	/// Requests not yet promoted by GetNextBundleToLoad; their loadState is still the old one until
	/// then.
	/// </summary>
	private MArray mAddToLoadAsset = new MArray( 2 );
	/// <summary>
	/// Unload requests, taken up by UnloadQueuedAssetBundles before each bundle load.
	/// </summary>
	private MArray mAddToUnloadAsset = new MArray( );
	/// <summary>
	/// Values list taken from mAssetBundles in Awake and scanned by CheckForAssetBundle.
	/// </summary>
	private MArray mAssetArray;

	private MList mAssetsToLoad = new MList( );
	private MArray mAssetsToUnload = new MArray();

	/// <summary>
	/// Channel name to the list of bundles in that channel; a channel's number is its position
	/// here.
	/// </summary>
	private MDictionary mAssetBundleChannels = new MDictionary();

	private static string kAssetBundleBase = "/Data/Bundles/";
	private static string kAssetBundlePath = "/Data/Bundles/";
	
	private static AssetManager2 gInstance;
	public static AssetManager2 Instance
	{
		get
		{
			if( gInstance == null )
			{
				GameObject gameObj = new GameObject("AssetManager2");
				gInstance = gameObj.AddComponent<AssetManager2>();
			}
			
			return gInstance;
		}
	}
	
	/// <summary>
	/// The latest awakened component becomes the instance, so a component placed in a scene
	/// replaces one created by Instance.
	/// </summary>
	void Awake()
	{
		gInstance = this;

		mAssetArray = mAssetBundles.allValues();
	}

	/// <summary>
	/// Returns -1 (no channel) for a null or empty name; a new name gets a fresh list appended and
	/// the last index. Example: with two channels present, a third name returns 2.
	/// </summary>
	public int GetAssetBundleChannel( string channel )
	{
		int index = -1;
		if( string.IsNullOrEmpty( channel ) )
		{
			return index;
		}
		
		index = mAssetBundleChannels.indexOfObjectWithKey( channel );
		if( index < 0 )
		{
			mAssetBundleChannels.addValue( new MArray( 2 ), channel );
			index = mAssetBundleChannels.count() - 1;
		}
		
		return index;
	}

	/// <summary>
	/// Rebuilds the registry from the dynamic directory, then the static one, then the BundlesList
	/// file; the latter two skip names CheckForAssetBundle already reports.
	/// </summary>
	void RefreshAssetLists()
	{
		mAssetBundles.clear();

		string[] files = ResourceUtils.GetDynamicAssetDirectory( kAssetBundlePath );
		if( files != null )
		{
			for(int i = 0; i < files.Length; ++i)
			{
				string ext = Path.GetExtension( files[ i ] );
				// Extension test is a substring check, so ".bytes" and ".assetBundle" pass and
				// ".txt" is skipped.
				if( !ext.Contains("bytes") && !ext.Contains("assetBundle") )
						continue;

				string fileName = Path.GetFileName( files[i] );
				string nameNoExt = Path.GetFileNameWithoutExtension( fileName );

				AssetBundleData data = new AssetBundleData();
				data.assetFileName = fileName;
				data.assetPath = files[i];
				data.bundleName = nameNoExt;
				data.assetName = nameNoExt;
				

				mAssetBundles.addValue( data, data.assetName );
			}
		}

		files = ResourceUtils.GetStaticAssetDirectory( kAssetBundlePath );
		if( files != null )
		{
			for(int i = 0; i < files.Length; ++i)
			{
				string path = files[ i ];

				string fileName = Path.GetFileName( path );
				string nameNoExt = Path.GetFileNameWithoutExtension( fileName );

				if( CheckForAssetBundle( nameNoExt ) )
				{
					continue;
				}

				string ext = Path.GetExtension( path );
				// && binds tighter than ||, so any name containing BundlesList is skipped whatever
				// its extension.
				if( !ext.Contains("bytes") && !ext.Contains("assetBundle") || nameNoExt.Contains("BundlesList") )
					continue;

				AssetBundleData data = new AssetBundleData();
				data.assetFileName = fileName;
				data.assetPath = path;
				data.bundleName = nameNoExt;
				data.assetName = nameNoExt;

				mAssetBundles.addValue( data, data.assetName );
			}
		}

		// path to bundles list
		MBinaryReader reader = ResourceUtils.GetVersionedFileStream( "BundlesList", kAssetBundlePath );
		if( reader != null )
		{
			// The list is an int count followed by that many names; entries get no assetPath and
			// are assumed to be ".bytes" files.
			int size = reader.ReadInt();
			for(int i = 0; i < size; ++i)
			{
				string name = reader.ReadCharArrayAsString( );
				if( CheckForAssetBundle( name ) )
				{
					continue;
				}
				
				AssetBundleData data = new AssetBundleData();
				data.assetFileName = name + ".bytes";
				data.assetName = name;
				data.bundleName = name;

				mAssetBundles.addValue( data, data.assetName );
			}
			
			reader.Close();
			reader = null;
		}
	}

	// removes duplicate bundles
	bool CheckForAssetBundle( string bundleName )
	{
		// Only reports whether some record's assetName equals the name; callers do the skipping.
		bool found = false;
		int assetCount = mAssetArray.count();
		for(int i = 0; i < assetCount; ++i)
		{
			AssetBundleData next = (AssetBundleData)mAssetArray.objectAtIndex( i );
			if( next.assetName == bundleName )
			{
				found = true;
				break;
			}
		}

		return found;
	}

	/// <summary>
	/// Checks the pending list because records there have not been marked Loading yet, so loadState
	/// alone would miss them.
	/// </summary>
	bool CheckIfLoading( string bundleName )
	{
		int loadCount = mAddToLoadAsset.count();
		for(int i = 0; i < loadCount; ++i)
		{
			AssetBundleData next = (AssetBundleData)mAddToLoadAsset.objectAtIndex( i );
			if( next.bundleName == bundleName )
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Callers inside _LoadAssetBundle catch this and turn it into a Failed state with the message.
	/// </summary>
	public void ThrowError( string error )
	{
		Debug.Log("AssetManager: " + error);
		throw new System.Exception( error );
	}

	// load bundle instance
	public object LoadAssetBundle( string bundleName, string assetName  )
	{
		// Channel -1 means no channel and destroyOnUnload defaults to false in these overloads.
		return LoadAssetBundle( bundleName, assetName, -1, null );
	}

	public object LoadAssetBundle( string bundleName, string assetName, OnLoadStatus statusCallback )
	{
		return LoadAssetBundle( bundleName, assetName, -1, statusCallback );
	}

	public object LoadAssetBundle( string bundleName, string assetName, string channel, OnLoadStatus statusCallback )
	{
		return LoadAssetBundle( bundleName, assetName, GetAssetBundleChannel( channel ), false, statusCallback );
	}

	public object LoadAssetBundle( string bundleName, string assetName, int channel, OnLoadStatus statusCallback )
	{
		return LoadAssetBundle( bundleName, assetName, channel, false, statusCallback );
	}

	public object LoadAssetBundle( string bundleName, string assetName, string channel, bool destroyOnUnload, OnLoadStatus statusCallback )
	{
		return LoadAssetBundle( bundleName, assetName, GetAssetBundleChannel( channel ), destroyOnUnload, statusCallback );
	}

	public object LoadAssetBundle( string bundleName, string assetName, int channel, bool destroyOnUnload, OnLoadStatus statusCallback )
	{
		// Returns an asset synchronously only when the bundle is already Loaded; otherwise it
		// returns null and the result arrives via the callback. A Loading or queued bundle just
		// gains another callback. Failed or Unloaded bundles fall through and are queued again.
		AssetBundleData data = (AssetBundleData)mAssetBundles.objectWithKey( bundleName );
		if(data != null) 
		{
			// A request joining a pending load for another asset is handed its own asset once loaded.
			OnLoadStatus joinCallback = statusCallback;
			if( statusCallback != null && assetName != data.assetName )
				joinCallback = delegate( string name, object asset, int state ) { statusCallback( name, state == (int)AssetLoadState.Loaded ? LoadAssetBundle( bundleName, assetName ) : asset, state ); };
			if( data.loadState == AssetLoadState.Loaded ) 
			{
				if (assetName == null) 
				{
					// As on the first load: a bundle that lists its assets hands out the first one.
					GameObject obj = data.assetBundle.mainAsset as GameObject;
					AssetBundleBase bundleBase = obj != null ? obj.GetComponent<AssetBundleBase>() : null;
					if( bundleBase != null && bundleBase.assets != null && bundleBase.assets.Count != 0 )
						return bundleBase.assets[0];
					return data.assetBundle.mainAsset;
				}
				else 
				{
					return data.assetBundle.Load(assetName);
				}
			}
			else if(data.loadState == AssetLoadState.Loading)
			{
				// Joins the running load; its callbacks fire when that load ends.
				data.AddCallback( joinCallback );

				return null;
			}
			else if( CheckIfLoading( bundleName ) )
			{
				// Record is still in the pending list with its old state, so it joins instead of
				// being queued twice.
				data.AddCallback( joinCallback );

				return null;
			}
			else
			{
				// Queued again, it hands out the asset this request names.
				data.assetName = assetName;
			}
		} 
		else 
		{
			// Example: "Music.assetBundle" loads that file under key "Music"; "Music" loads
			// "Music.bytes" under key "Music".
			string ext = Path.GetExtension( bundleName );
			string filename = null;
			if( !string.IsNullOrEmpty( ext ) )
			{
				filename = bundleName;
				bundleName = ResourceUtils.FileNameWithoutExtension( bundleName );
			}
			else
			{
				filename = bundleName + ".bytes";
			}
			
			string filePath = ResourceUtils.GetFilePath( filename, kAssetBundlePath );
			// A missing file reports Failed synchronously and registers nothing.
			if(string.IsNullOrEmpty(filePath)) 
			{
				if( statusCallback != null )
					statusCallback( bundleName, null, (int)AssetLoadState.Failed );
				
				return null;
			}
			
			data = new AssetBundleData();
			data.assetName = assetName;
			data.bundleName = bundleName;
			data.assetFileName = filename;
			data.assetPath = filePath;
			data.bundleType = AssetBundleType.Instance;
			data.verifiedBundle = false;
			data.destroyObjOnUnload = destroyOnUnload;

			mAssetBundles.addValue( data, bundleName );
		}
		
		if( channel >= 0 )
		{
			// Missing channel numbers are filled with lists keyed by their number's string; with
			// one channel present, channel 3 adds "1", "2" and "3".
			if(channel >= mAssetBundleChannels.count())
			{
				for(int i = mAssetBundleChannels.count(); i <= channel; ++i)
				{
					mAssetBundleChannels.addValue( new MArray( 2 ), i.ToString() );
				}
			}
			
			MArray channelList = (MArray)mAssetBundleChannels.objectAtIndex( channel );
			for(int i = 0; i < channelList.count(); ++i)
			{
				AssetBundleData bundle = (AssetBundleData)channelList.objectAtIndex(i);
				// Unload key is the file name without extension, which matches the registry key of
				// records created here.
				UnloadAssetBundle( ResourceUtils.FileNameWithoutExtension( bundle.assetFileName ) );
			}
			
			channelList.clear();
			channelList.addObject( data );
			
			data.bundleChannel = channel;
			data.bundleType = AssetBundleType.Channel;
		}
		else
		{
			data.bundleChannel = -1;
			data.bundleType = AssetBundleType.Instance;
		}

		// The plain callback here, since this record will load with its assetName set to this
		// request's.
		data.AddCallback( statusCallback );

		AddAssetToLoad( data );
		// Later requests only enqueue; the running loop picks them up on its next step.
		if( !mAssetManagerIsActive )
		{
			mAssetManagerIsActive = true;
			
			StartCoroutine( _LoadAssetBundles() );
		}
		
		return null;
	}

	// queue unload
	public void UnloadAssetBundle(string bundleName)
	{
		if(string.IsNullOrEmpty(bundleName))
			return;

		AssetBundleData data = (AssetBundleData)mAssetBundles.objectWithKey( bundleName );
		if(data == null) 
		{
			return;
		}
		
		mAddToUnloadAsset.addObject( data );
	}
	
	public void LoadAssetBundlesList( string[] bundles, OnLoadStatus statusCallback ) 
	{
		if(bundles == null)
			return;
		
		for (int i=0;i<bundles.Length;i++) 
		{
			// A bundle already loaded answers at once instead of calling back.
			object asset = LoadAssetBundle(bundles[i],null, statusCallback);
			if( asset != null && statusCallback != null )
				statusCallback( bundles[i], asset, (int)AssetLoadState.Loaded );
		}
	}
	
	private void AddAssetToLoad(AssetBundleData data) 
	{
		if(data == null)
			return;
		
		Debug.Log("AssetManager2: AddAssetToLoad: " + data.bundleName);
		
		// Duplicates are allowed; GetNextBundleToLoad promotes the first and skips the rest once
		// it is Loading.
		mAddToLoadAsset.addObject(data);
	}

	// gets next bundle to load
	private AssetBundleData GetNextBundleToLoad() 
	{
		// Moves pending requests into the FIFO list, dropping ones already Loaded or Loading. They
		// are marked Loading at once, so a request while one waits its turn joins it.
		int loadCount = mAddToLoadAsset.count();
		if(loadCount != 0) 
		{
			for(int i = 0; i < loadCount; ++i) 
			{
				AssetBundleData data = (AssetBundleData)mAddToLoadAsset.objectAtIndex( i );
				if(data.loadState == AssetLoadState.Loaded || data.loadState == AssetLoadState.Loading)
					continue;
				
				data.loadState = AssetLoadState.Loading;
				mAssetsToLoad.PushBack(data);
			}
			mAddToLoadAsset.clear();
		}
		
		if(mAssetsToLoad.count() == 0)
			return null;

		// process them (FIFO)
		AssetBundleData retValue = (AssetBundleData)mAssetsToLoad.PopFront();
		
		return retValue;
	}

	// handle unloading
	private void UnloadQueuedAssetBundles()
	{
		int unloadCount = mAddToUnloadAsset.count();
		for(int i = 0; i < unloadCount; ++i)
		{
			AssetBundleData data = (AssetBundleData)mAddToUnloadAsset.objectAtIndex( i );
			if( mAssetBundles.objectWithKey( data.bundleName ) != null )
			{
				mAssetsToUnload.addObject( data );
			}
		}
		
		// Cleared before the release loop so records deferred below stay queued for the next pass.
		mAddToUnloadAsset.fastClear();
		
		unloadCount = mAssetsToUnload.count();
		for(int i = 0; i < unloadCount; ++i)
		{
			AssetBundleData data = (AssetBundleData)mAssetsToUnload.objectAtIndex( i );
			AssetBundleData registeredBundle = (AssetBundleData)mAssetBundles.objectWithKey( data.bundleName );
			// A bundle that has not loaded yet is released on the pass after its load.
			if( data.loadState == AssetLoadState.Loading )
			{
				mAddToUnloadAsset.addObject( data );
				continue;
			}
			
			if( registeredBundle != null  && registeredBundle.assetBundle != null )
			{
				registeredBundle.assetBundle.Unload( data.destroyObjOnUnload );
			}
			
			if( registeredBundle.bundleType == AssetBundleType.Channel &&  registeredBundle.bundleChannel >= 0)
			{
				MArray list = (MArray)mAssetBundleChannels.objectAtIndex(registeredBundle.bundleChannel);
				list.removeObject( data );
			}
			
			registeredBundle.loadState = AssetLoadState.Unloaded;
		}
		
		mAssetsToUnload.fastClear();
	}

	/// <summary>
	/// Loads queued bundles until none remain, then clears mAssetManagerIsActive with no yield in
	/// between, so a request made during any earlier yield is still picked up.
	/// </summary>
	IEnumerator _LoadAssetBundles()
	{
		AssetBundleData data;
		while( ( data = GetNextBundleToLoad() ) != null )
		{
			Debug.Log("AssetManager2: _LoadAssetBundles: " + data.assetFileName);

			// Runs before each load, so channel evictions queued by the request take effect before
			// the new bundle is created.
			UnloadQueuedAssetBundles();

			yield return StartCoroutine( _LoadAssetBundle( data ) );
			if(data.assetBundle == null || data.loadState != AssetLoadState.Loaded) 
			{
				Debug.LogWarning("AssetManager2: Error: " + data.assetErrorStr);
				try 
				{
					if( data.assetBundle != null )
					{
						// A partly created bundle is released with its objects before callbacks
						// get the error message.
						data.assetBundle.Unload( true );
					}
					data.assetBundle = null;
				} 
				catch 
				{
				}
				
				data.HandleCallback( data.assetFileName, data.assetErrorStr, (int)AssetLoadState.Failed );

				continue;
			}
			
			GameObject obj = data.assetBundle.mainAsset as GameObject;
			AssetBundleBase bundleBase = obj != null ? obj.GetComponent<AssetBundleBase>() : null;
			object retData = null;

			if( bundleBase != null )
			{
				// WaitForSeconds uses scaled time and would not finish while timeScale is 0, hence
				// the end-of-frame wait.
				if (Time.timeScale == 0.0f)
					yield return new WaitForEndOfFrame();
				else
					yield return new WaitForSeconds (0.001f);

				AssetBundleBase.BundleType type = (AssetBundleBase.BundleType)bundleBase.bundleType;
				// eInstantiate bundles instantiate every listed asset before an asset is chosen.
				if(type == AssetBundleBase.BundleType.eInstantiate)
				{
					int count = 0;
					if(bundleBase.assets != null)
					{
						count = bundleBase.assets.Count;
					}
					
					for(int i = 0; i < count; ++i)
					{
						Instantiate( bundleBase.assets[i] );
					}
				}

				Debug.Log("AssetManager2: Loaded: " + data.assetName);

				// Make sure we all a specific asset out of this bundle
				// Instead of the BundleBase
				if( bundleBase.assets != null )
				{
					if( data.assetName != null )
					{
						int sz = bundleBase.assets.Count;
						for(int i = 0; i < sz; ++i)
						{
							if( bundleBase.assets[i].name == data.assetName )
							{
								retData = bundleBase.assets[i];
								break;
							}
						}
					}

					// Example: assets ["Light", "Dark"] with assetName "Dark" gives Dark; "Other"
					// or null gives Light.
					if( retData == null && bundleBase.assets.Count != 0 )
					{
						retData = bundleBase.assets[0];
					}
				}
			}
			else
			{
				// Without an AssetBundleBase, the named asset is used if the bundle contains it,
				// else the main asset.
				if( !string.IsNullOrEmpty( data.assetName ) && data.assetBundle.Contains( data.assetName ) )
				{
					retData = data.assetBundle.Load( data.assetName );
				}

				if( retData == null )
				{
					retData = data.assetBundle.mainAsset;
				}
			}

			// Callbacks receive the file name with extension, not the registry key.
			data.HandleCallback( data.assetFileName, retData, (int)AssetLoadState.Loaded );
		}
		
		mAssetManagerIsActive = false;
	}

	/// <summary>
	/// Reads the versioned bytes and creates the bundle from memory, recording Failed and the
	/// message on any error. Polling stays outside the try blocks because C# forbids yield return
	/// inside a try that has a catch.
	/// </summary>
	IEnumerator _LoadAssetBundle( AssetBundleData assetBundleData ) 
	{
		string bundleName = assetBundleData.assetName;
		string assetFileName = assetBundleData.assetFileName;

		assetBundleData.loadState = AssetLoadState.Loading;
		
		Debug.Log("AssetManager2: Loadding: " + bundleName);
		
		AssetBundleCreateRequest request = null;
		try
		{
			byte[] data = ResourceUtils.GetVersionedFileBytes( assetFileName, kAssetBundlePath );
			
			if(data == null)
				ThrowError("No Data For Bundle Found: " + bundleName);
			
			request = AssetBundle.CreateFromMemory( data );
			if(request == null)
				ThrowError("Invalid Bundle Request: " + bundleName);
		}
		catch( System.Exception err)
		{
			assetBundleData.loadState = AssetLoadState.Failed;
			assetBundleData.assetErrorStr = err.Message;
			
			yield break;
		}
		
		while(!request.isDone) 
		{
			// Same scaled-time reason as the wait before asset selection; otherwise polls every
			// 0.05 seconds.
			if (Time.timeScale == 0.0f)
				yield return new WaitForEndOfFrame();
			else
				yield return new WaitForSeconds (0.05f);
		}
		
		try 
		{
			assetBundleData.assetBundle = request.assetBundle;

			if(assetBundleData.assetBundle == null) 
				ThrowError("Failed to load asset bundle: " + bundleName);
		}
		catch( System.Exception err )
		{
			assetBundleData.loadState = AssetLoadState.Failed;
			assetBundleData.assetErrorStr = err.Message;
		}
		
		// Promoted only if still Loading, so a failure above stays Failed.
		if (assetBundleData.loadState == AssetLoadState.Loading)
		{
			assetBundleData.loadState = AssetLoadState.Loaded;
		}

		yield return null;
	}
}
