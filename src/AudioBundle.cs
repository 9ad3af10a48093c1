/*
 * Registers a bundle's music and sound entries with AudioManager when its instance awakes, then
 * destroys that instance. OnMusicLoaded clears current music before instantiating a loaded prefab,
 * whose Awake then adds the new tracks.
 */
using UnityEngine;

public class AudioBundle : AssetBundleBase 
{
	public const string kMusicLight = "AudioBundleMusicLight";
	public const string kMusicDark  = "AudioBundleMusicDark";
	public const string kMusicMenu  = "AudioBundleMusicMenu";

	public AudioManager.Music[] music;
	public AudioManager.Sound[] sounds;
	
	public static void OnMusicLoaded( Object obj )
	{
		GameObject audioObj = obj as GameObject;
		if( audioObj == null )
		{
			Debug.LogWarning("Music bundle failed to load music asset.");
			return;
		}
		
		AudioManager.ClearMusic();
		
		Instantiate( obj );
	}

	void Awake()
	{
		int count = music.Length;
		for (int i = 0; i < count; i++ )
		{
			if( music[ i ] != null )
				AudioManager.AddMusic( music[ i ] );
		}
		
		count = sounds.Length;
		for(int i = 0; i < count; ++i)
		{
			if( sounds[ i ] != null )
				AudioManager.AddSound( sounds[ i ] );
		}

		Destroy( this.gameObject );
	}
}
