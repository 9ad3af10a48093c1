using UnityEngine;
using System.Collections;

/// <summary>
/// Builds the init state's load cache: the database, then the game data read from it, then the
/// player's saved settings, then the end of the cache. Nodes without a weight share the bar evenly.
/// </summary>
public static class SMRegisterCacheInit
{
	public static SMLoadCache CreateInitCache()
	{
		SMLoadCache cache = new SMLoadCache();
		
		// The database: local sheets, or the remote copy the initializer checks for.
		cache.RegisterCacheNode( SMLoadCacheNode.CreateNode( null, null,
			delegate() { DatabaseInitializer.Instance.StartLoading(); },
			DatabaseInitializer.FinishedLoading, null, 0, true ) );
		
		// The data managers (cars, torque curves, progression, stats, ghosts, guide) read the
		// sheets when DataManager is first built, along with the saved cars and achievements.
		cache.RegisterCacheNode( SMLoadCacheNode.CreateNode( null, null,
			delegate() { DataManager manager = DataManager.Instance; },
			null, null, 0, true ) );
		
		// The player's saved settings, applied to the audio.
		cache.RegisterCacheNode( SMLoadCacheNode.CreateNode( null, null, LoadPlayer, null, null, 0, true ) );
		
		// Once the cache has finished (SMInitState stops updating it), its nodes get their end.
		cache.RegisterCacheNode( SMLoadCacheNode.CreateNode( null, null,
			delegate() { DatabaseInitializer.Instance.StartCoroutine( EndCache( cache ) ); },
			null, null, 0, true ) );
		
		cache.OnLoadCacheBegin();
		
		return cache;
	}
	
	static void LoadPlayer()
	{
		bool[] settings = DataManager.Instance.LoadSettings().settings;
		
		AudioManager.Instance.EnableMusic( settings[(int)Constants.eSettings.Music] );
		AudioManager.Instance.EnableSFX( settings[(int)Constants.eSettings.SoundEffects] );
	}
	
	static IEnumerator EndCache( SMLoadCache cache )
	{
		yield return null;
		
		cache.OnLoadCacheEnd();
	}
}
