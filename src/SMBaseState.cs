/*
 * Base class for state-machine states. Most of its hooks for the loading screen, asset bundles,
 * loading and unloading phases and the lifecycle are empty or return fixed defaults for subclasses
 * to override. OnRegister reads two per-state asset name lists from a versioned file, then
 * registers the state as an event delegate under its runtime class name.
 */
using UnityEngine;
using MTools;

public class SMBaseState : ISMEventDelegate 
{
	/// <summary>
	/// Filled in OnRegister. They stay null when the file is missing, when its leading float is not
	/// 0.0, or when reading fails before assignment.
	/// </summary>
	string[] mLoadAssetsOnLoad;
	string[] mLoadAssetsOnUnload;
	
	bool mIsLoadingAssetBundles;	
	bool mIsUnloadingAssetBundles;
	
	public virtual bool CanOpenLoadingScreen () { return true; }
	public virtual bool CanCloseLoadingScreen () { return true; }
	
	public virtual StateMachine.SMLoadAnimation EnterLoadingScreenWithAnimation() { return StateMachine.SMLoadAnimation.NONE; }
	public virtual StateMachine.SMLoadAnimation ExitLoadingScreenWithAnimation() { return StateMachine.SMLoadAnimation.NONE; }
	
	public virtual void LoadingScreenOpened() {}
	public virtual void LoadingScreenRemoved() {}
	
	public virtual void OnRegister ()
	{
		// The file name is built from the runtime class name and the platform, so each subclass on
		// each platform has its own list.
		MBinaryReader readFile = ResourceUtils.GetVersionedFileStream("LoadState_" + GetType().Name + "_" + Application.platform);
		
		if( readFile != null )
		{
			if( readFile.ReadFloat() == 0.0f )
			{
				try
				{
					// Layout is an int count followed by that many strings, first for the load
					// list and then for the unload list. A read failure is only logged, and it can
					// leave an array partly filled.
					int count = readFile.ReadInt();
					
					mLoadAssetsOnLoad = new string[count];
					
					for( int i = 0; i < mLoadAssetsOnLoad.Length; ++i )
					{
						mLoadAssetsOnLoad[i] = readFile.ReadCharArrayAsString();
					}
					
					count = readFile.ReadInt();
										
					mLoadAssetsOnUnload = new string[count];
					
					for( int i = 0; i < mLoadAssetsOnUnload.Length; ++i )
					{
						mLoadAssetsOnUnload[i] = readFile.ReadCharArrayAsString();
					}
				}
				catch
				{
					Debug.LogWarning( "SMBaseState: Failed to load loading assets" );
				}
				
			}
		}
		
		// Registration happens whether or not the file was found, under the subclass's own class
		// name.
		StateMachine.MainInstance().RegisterEventDelegate(GetType().Name, this);
	}
	
	/// <summary>
	/// Both a null array and an empty array count as having nothing to unload.
	/// </summary>
	public bool HasAssetsToUnload()
	{
		if( mLoadAssetsOnUnload == null )
			return false;
		
		return !( mLoadAssetsOnUnload.Length == 0 );
	}
	
	public bool HasAssetsToLoad()
	{
		if( mLoadAssetsOnLoad == null )
			return false;
		
		return !( mLoadAssetsOnLoad.Length == 0 );
	}
	
	public bool HandleLoadingAssetBundles()
	{
		if( mIsLoadingAssetBundles )
		{
			return false;
		}
		
		return false;
	}
	
	public bool IsLoadedAssetBundles() { return mIsLoadingAssetBundles; }
	
	public void UnloadAssetBundles()
	{
	}
	
	public bool IsUnloadedAssetBundles() { return mIsUnloadingAssetBundles; }
	
	public virtual void AssetBundleDidLoad( string assetBundle ){}
	public virtual void AssetBundleFailedToLoad( string assetBundle, string error ){}
	
	public virtual void OnLoadingBegin() {}
	public virtual bool OnLoadingState() { return false; }
	
	public virtual void OnLoadingEnd() {}
	
	public virtual void OnUnloadingBegin() {}
	public virtual bool OnUnloadingState() { return false; }
	public virtual void OnUnloadingEnd() {}
	
	public virtual void OnEnter() {}
	public virtual void OnExit() {}
	
	public virtual void OnUpdate() {}
	public virtual void OnPause(bool isPaused) {}
	
	public bool OnPost (SMEvent ev) { return false; }
	public bool OnPostedEvent (SMEvent ev) { return false; }
	public bool OnBroadcaseEvent (SMEvent ev) { return false; }
}
