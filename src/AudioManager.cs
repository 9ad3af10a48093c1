/*
 * Plays named sound effects on pooled AudioSources and runs a single looping music track with
 * fades. Awake sets the static instance that static calls go through, builds name tables from the
 * inspector lists and fills shared pools. A named play checks the enabled flags, the cooldown and
 * the per-sound instance limit, picks a random clip and takes a pooled source. A managed play also
 * books a pooled AudioCallback, which later calls OnClipCompleted to lower the sound's count and
 * return the source. Music calls swap the clip on musicSource and hand volume ramps to AudioFade
 * components.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    #region Editor Members
    /// <summary>
    /// Counts playing instances per sound name: PlayClip raises a count and OnClipCompleted lowers
    /// it. The table is static, so counts outlive any one manager.
    /// </summary>
    public static Dictionary<String, int> sourceTable = new Dictionary<string, int>();
    public AudioSource ambienceSource;
    public AudioSource musicSource;
    public List<Music> builtinMusicClips;
	public List<Sound> builtinSoundClips;
    #endregion

    #region Members 
    /// <summary>
    /// Child objects that hold the pooled AudioSource and AudioCallback components; Awake creates
    /// them.
    /// </summary>
    private GameObject sourceGameObject;
    private GameObject callbackGameObject;
    /// <summary>
    /// Registered sounds keyed by sound name and music keyed by clip name; when a name is added
    /// twice, the first entry is kept.
    /// </summary>
    private Dictionary<String, Sound> clipTable;
    private Dictionary<String, Music> musicClips;
    private bool bEnabled = true;
    private bool bSFXEnabled = true;
    private bool bMusicEnabled = true;
	[Serializable]
	public class Sound
    {
        public String soundName;
		public AudioClip[] clips;
        private String[] clipNames;
        /// <summary>
        /// Real time of the last accepted play, used by PlayClip's maxPlayTime cooldown.
        /// </summary>
        [HideInInspector]
        public float curStartTime = 0f;
        private int curInstances = 0;
        public float volume = 1.0f;
        public float pitch = 1.0f;
        /// <summary>
        /// The limit PlayClip enforces, through sourceTable, on simultaneous plays of this sound.
        /// </summary>
        public int maxInstances = 1;
        public bool playOnAwake = true;
        public float maxPlayTime = -1.0f;

        public void UseSound()
        {
            curInstances++;
        }

        public void ReturnSound()
        {
            curInstances--;
        }
    }

	[Serializable]
	public class Music
    {
		public AudioClip clip;
        public float volume = 1.0f;

        public String Name
        {
            get
            {
                // A Music without a clip has no name, so addMusic skips it.
                return clip == null ? null : clip.name;
            }
        }
    }

    /// <summary>
    /// Pools shared by every manager instance and kept across scene loads; items are taken from and
    /// returned to the end of the list.
    /// </summary>
    private static MTools.MArray<AudioSource> audioSourceWarehouse = null;
    private static MTools.MArray<AudioCallback> audioScheduleWarehouse = null;
    /// <summary>
    /// Takes the last pooled source, or adds a new AudioSource to the Sources object when the pool
    /// is empty; a new source joins the pool once it is returned.
    /// </summary>
    private AudioSource RequestAudioSource()
    {
        AudioSource s = null;
        int count = audioSourceWarehouse.count();
        if (count > 0)
        {
            s = audioSourceWarehouse.objectAtIndex(count - 1);
            audioSourceWarehouse.removeObjectAtIndex(count - 1);
        }
        else
        {
            s = sourceGameObject.AddComponent(typeof(AudioSource)) as AudioSource;
        }
        return s;
    }

	/// <summary>
	/// Stops the source and clears its clip and loop flag before pooling it; volume and pitch are
	/// left for the next play to set.
	/// </summary>
	public static void ReturnAudioSource(AudioSource s)
    {
        if (s == null)
		{
            return;
		}
        if (s.isPlaying)
		{			
            s.Stop();
		}
        s.loop = false;
        s.clip = null;
        int count = audioSourceWarehouse.count();
        // The scan stops a source that is returned twice from appearing twice in the pool.
        for (int i = 0; i < count; i++)
        {
            if (audioSourceWarehouse[i] == s)
                return;
        }

        audioSourceWarehouse.addObject(s);
    }

    private AudioCallback ScheduleAudioSource(AudioSource source)
    {
        return ScheduleAudioSource(source, 0.0f, 0);
    }

    private AudioCallback ScheduleAudioSource(AudioSource source, float delay)
    {
        return ScheduleAudioSource(source, delay, 0);
    }

    /// <summary>
    /// Takes a callback from the pool, or adds one to the Callbacks object. Clearing
    /// canDestroyObject sends the callback back to the pool when it fires instead of destroying it.
    /// </summary>
    private AudioCallback ScheduleAudioSource(AudioSource source, float delay, ushort loops)
    {
        AudioCallback c = null;
        int count = audioScheduleWarehouse.count();
        if (count > 0)
        {
            c = audioScheduleWarehouse.objectAtIndex(count - 1);
            audioScheduleWarehouse.removeObjectAtIndex(count - 1);
        }
        else
        {
            c = callbackGameObject.AddComponent(typeof(AudioCallback)) as AudioCallback;
        }
        c.canDestroyObject = false;
        c.ScheduleWithSource(source, delay, loops);

        return c;
    }

    /// <summary>
    /// Like ScheduleAudioSource, except the callback ends in OnUnmanagedClipCompleted, which
    /// returns the source without touching sourceTable.
    /// </summary>
    private AudioCallback ScheduleAudioSourceForUnmanagedClip(AudioSource source, float delay, ushort loops)
    {
        AudioCallback c = null;
        int count = audioScheduleWarehouse.count();
        if (count > 0)
        {
            c = audioScheduleWarehouse.objectAtIndex(count - 1);
            audioScheduleWarehouse.removeObjectAtIndex(count - 1);
        }
        else
        {
            c = callbackGameObject.AddComponent(typeof(AudioCallback)) as AudioCallback;
        }
        c.canDestroyObject = false;
        c.ScheduleWithSourceAndUnmanagedClip(source, delay, loops);

        return c;
    }

    /// <summary>
    /// Clears the callback's source before pooling it; the scan stops one callback from being
    /// pooled twice.
    /// </summary>
    public static void ReturnAudioScheduler(AudioCallback c)
    {
        if (c == null)
            return;
        c.Reset();
        int count = audioScheduleWarehouse.count();
        for (int i = 0; i < count; i++)
        {
            if (audioScheduleWarehouse[i] == c)
                return;
        }

        audioScheduleWarehouse.addObject(c);
    }
    #endregion

    #region Static Interface

    /// <summary>
    /// Awake sets this and quitting clears it; while it is null, most static calls do nothing or
    /// return null.
    /// </summary>
    private static AudioManager sInstance = null;
    public static AudioManager Instance
    {
        get
        {
            return sInstance;
        }
    }

    /// <summary>
    /// Maps a played AudioClip's name to the sound name it was chosen for, so OnClipCompleted can
    /// find the count to lower. A clip name shared by two sounds maps to whichever of them played
    /// last.
    /// </summary>
    private static Dictionary<String, String> clipMap = new Dictionary<string, string>();
    /// <summary>
    /// Plays a clip that has no registered sound; the source still comes from the pool and is
    /// returned when the clip ends.
    /// </summary>
    public static AudioSource Play(AudioClip clip)
    {
        return sInstance.PlayClipWithClip(clip);
    }

    public static AudioSource Play(String name)
    {
        return sInstance != null ? sInstance.PlayClip(name, -1.0f, -1.0f, 0.0f, true) : null;
    }

    public static AudioSource Play(String name, float delay)
    {
        return sInstance != null ? sInstance.PlayClip(name, -1.0f, -1.0f, delay, true) : null;
    }

    public static AudioSource Play(String name, float delay, bool managed)
    {
        return sInstance != null ? sInstance.PlayClip(name, -1.0f, -1.0f, delay, managed) : null;
    }

    public static AudioSource Play(String name, float delay, float volume, bool managed)
    {
        return sInstance != null ? sInstance.PlayClip(name, volume, -1.0f, delay, managed) : null;
    }

    /// <summary>
    /// Volume or pitch of -1 means use the Sound's own setting. Argument order differs from the
    /// overload above: volume comes before delay here.
    /// </summary>
    public static AudioSource Play(String name, float volume, float delay, float pitch, bool managed)
    {
        return sInstance != null ? sInstance.PlayClip(name, volume, pitch, delay, managed) : null;
    }

    public static void AddSound(Sound sound)
    {
        if (sInstance != null)
            sInstance.addSound(sound);
    }

    public static void RemoveSound(Sound sound)
    {
        if (sInstance != null)
            sInstance.removeSound(sound);
    }

    public static void AddMusic(Music clip)
    {
        if (sInstance != null)
            sInstance.addMusic(clip);
    }

    public static void ClearMusic()
    {
        if (sInstance != null)
            sInstance.clearMusic();
    }

    /// <summary>
    /// Returns whether the sound is registered and puts its current count in numPlaying; with no
    /// manager it returns false with a count of 0.
    /// </summary>
    public static bool GetNumClipsPlayingForSound(String sound, ref int numPlaying)
    {
        if (sInstance != null)
        {
            return sInstance.NumClipsPlayingForSound(sound, ref numPlaying);
        }
        else
        {
            numPlaying = 0;
            return false;
        }
    }

    public static void OnUnmanagedClipCompleted(AudioSource source)
    {
        // At the end of the clip,
        // return the audio source to the pool.
        ReturnAudioSource(source);
    }

    /// <summary>
    /// Expects a clip started by PlayClip, because its name must be in clipMap and its sound in
    /// sourceTable; a missing key throws.
    /// </summary>
    public static void OnClipCompleted(AudioSource source)
    {
        string key = clipMap[source.clip.name];
        sourceTable[key]--;
        // At the end of the clip,
        // return the audio source to the pool.
        ReturnAudioSource(source);
    }

    public static bool IsEnabled
    {
        get
        {
            return sInstance != null ? sInstance.bEnabled : false;
        }
    }

    /// <summary>
    /// Master switch: sets the flag that PlayClip and the music calls check, and mutes or unmutes
    /// both music and ambience.
    /// </summary>
    public static void Enable(bool bEnable)
    {
        if (sInstance == null)
            return;
        sInstance.bEnabled = bEnable;
        sInstance.EnableMusic(bEnable);
        sInstance.EnableSFX(bEnable);        
    }

    #endregion

    #region Overridable Static Members
    /// <summary>
    /// Clearing the instance on quit makes static calls during shutdown fall back to their null
    /// cases.
    /// </summary>
    public void OnApplicationQuit()
    {
        sInstance = null;
    }

    #endregion

    #region Abstracts
    /// <summary>
    /// Pools are built only on the first Awake; later managers reuse them.
    /// </summary>
    protected void Awake()
    {
        sInstance = this;
        DontDestroyOnLoad(gameObject);

        sourceGameObject = new GameObject("Sources");
        sourceGameObject.transform.parent = gameObject.transform;
        callbackGameObject = new GameObject("Callbacks");
        callbackGameObject.transform.parent = gameObject.transform;
        clipTable = new Dictionary<string, Sound>();
        musicClips = new Dictionary<string, Music>();
        if (audioSourceWarehouse == null)
        {
            audioSourceWarehouse = new MTools.MArray<AudioSource>(32);
            int count = audioSourceWarehouse.count() >> 2;
            for (int i = 0; i < count; i++)
            {
                audioSourceWarehouse.addObject(sourceGameObject.AddComponent(typeof(AudioSource)) as AudioSource);
            }
        }
        if (audioScheduleWarehouse == null)
        {
            audioScheduleWarehouse = new MTools.MArray<AudioCallback>(32);
            int count = audioScheduleWarehouse.count() >> 2;
            for (int i = 0; i < count; i++)
            {
                audioScheduleWarehouse.addObject(callbackGameObject.AddComponent(typeof(AudioCallback)) as AudioCallback);
            }
        }
		// Built-in lists are registered only after the tables exist; a duplicate name keeps its
		// first entry.
		foreach (Music clip in builtinMusicClips)
        {
            addMusic(clip);
        }
		foreach( Sound sound in builtinSoundClips )
		{
			addSound( sound );
		}
    }

    private void addSound(Sound sound)
    {
        if (clipTable == null || sound == null || sound.soundName == null)
        {
            return;
        }

        // A name already present is left as it is, so the first registration wins and a repeat add
        // does nothing.
        if (!clipTable.ContainsKey(sound.soundName))
        {
            clipTable.Add(sound.soundName, sound);
        }
    }
    
    private void addMusic(Music clip)
    {
        if (musicClips == null || clip == null || clip.Name == null)
        {
            return;
        }

        if (!musicClips.ContainsKey(clip.Name))
        {
            musicClips.Add(clip.Name, clip);
        }
    }

    private void removeSound(Sound sound)
    {
        if (sound != null)
        {
            removeSound(sound.soundName);
        }
    }

    private void removeSound(String soundName)
    {
        if (clipTable == null || soundName == null)
        {
            return;
        }

        if (clipTable.ContainsKey(soundName))
        {
            clipTable.Remove(soundName);            
        }
    }

    private void clearMusic()
    {
        if (musicClips != null)
            musicClips.Clear();
    }
    #endregion

    #region SFX Control
    public static bool IsSFXEnabled
    {
        get { return sInstance.bSFXEnabled; }
    }

    /// <summary>
    /// With SFX off, PlayClip and PlayClipWithClip refuse to play and ambience is muted; sources
    /// already playing go on.
    /// </summary>
    public void EnableSFX(bool bEnable)
    {
        if (sInstance == null)
            return;
        sInstance.bSFXEnabled = bEnable;
        sInstance.EnableAmbience(bEnable);
    }

    
    public void PauseMusic(bool bPause)
    {
        if (Instance.musicSource == null)
        {
            return;
        }
    }
    #endregion

    #region Music Control

    /// <summary>
    /// True while an AudioFade is attached to the music source, which stays so until its fade, and
    /// any follow-up fade-in, has ended.
    /// </summary>
    public bool IsFadeActive()
    {
        return musicSource && musicSource.GetComponent(typeof(AudioFade));
    }
    
    private AudioFade ActiveFade
    {
        get
        {
            return musicSource.GetComponent(typeof(AudioFade)) as AudioFade;
        }
    }
		
    public void FadeOutMusic()
    {
        FadeOutMusic(0.7f);
    }

    /// <summary>
    /// Only a playing music clip is faded; a time of zero stops it at once.
    /// </summary>
    public void FadeOutMusic(float fadeTime)
    {
        if (!bEnabled)
        {
            return;
        }

        if (musicSource == null)
            return;

        if (musicSource.clip == null)
            return;

        if (!musicSource.isPlaying)
            return;
        if (fadeTime == 0f)
        {
            musicSource.Stop();
        }
        else
        {
            AudioFade.CreateFadeOut(musicSource, fadeTime);
        }
    }

    public void FadeInMusic()
    {
        if (!bEnabled)
        {
            return;
        }

        if (musicSource == null)
            return;
        if (musicSource.isPlaying)
            return;

        if (musicSource.clip == null)
            return;

        if (!musicClips.ContainsKey(musicSource.clip.name))
        {
            return;
        }

        // The track's configured volume is the fade-in's target.
        musicSource.volume = musicClips[musicSource.clip.name].volume;
        AudioFade.CreateFadeIn(musicSource, 0.6f);
    }

    /// <summary>
    /// Fades to a registered track. If music is playing, the current track fades out and the new
    /// one fades in, 0.3 s each, unless that track is already fading in. If music is stopped, the
    /// clip is set and faded in from silence.
    /// </summary>
    public void FadeInMusic(string audioName)
    {
        // SetMusic creates the music source when none exists yet.
        if (musicSource == null)
            SetMusic(audioName);

        if (!bEnabled)
        {
            return;
        }
        
        if (!musicClips.ContainsKey(audioName))
        {
            return;
        }

        AudioManager.Music clip = musicClips[audioName];
        if (clip == null)
        {
            FadeOutMusic();
        }
        else
        {
            if (musicSource.isPlaying)
            {
                if (musicSource.clip == clip.clip && IsFadeActive() && ActiveFade.IsFadingIn())
                {
                    return;
                }
                AudioFade.CreateFadeOutIn(musicSource, clip, 0.3f);
            }
            else
            {
                SetMusic(audioName);
                FadeInMusic();
            }
        }
    }

    public static bool IsMusicEnabled
    {
        get { return sInstance.bMusicEnabled; }
    }

    /// <summary>
    /// Mutes rather than stops, so the track keeps its place and is heard again when music is
    /// re-enabled.
    /// </summary>
    public void EnableMusic(bool bEnable)
    {
        bMusicEnabled = bEnable;
        if (musicSource != null)
            musicSource.mute = !bEnable;
    }
    private void EnableAmbience(bool bEnable)
    {
        if (ambienceSource != null)
            ambienceSource.mute = !bEnable;
    }	
    /// <summary>
    /// Sets every AudioSource on the manager's own GameObject to full volume or silence; pooled
    /// sources live on the Sources child and are not included.
    /// </summary>
    private void TurnOnOffAudioSources(bool bOnOff)
    {
        AudioSource[] audioSources = GetComponents<AudioSource>();

        if (audioSources == null)
        {
            return;
        }

        float volume = bOnOff ? 1 : 0;
        for (int i = 0; i < audioSources.Length; i++)
        {
            audioSources[i].volume = volume;
        }
    }

    /// <summary>
    /// Creates the looping music source on first use, muted if music is off. The same clip name,
    /// compared ignoring case, or an unknown name leaves the source unchanged. Otherwise playback
    /// stops and the track's clip and volume are loaded for PlayMusic or FadeInMusic.
    /// </summary>
    private void SetMusic(string clipName)
    {
        if (musicSource == null)
        {
            musicSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
            musicSource.playOnAwake = false;
            musicSource.loop = true;
            musicSource.mute = !bMusicEnabled;
        }

        if (musicSource.clip != null && clipName.ToLower() == musicSource.clip.name.ToLower())
        {
            return;
        }

        if (!musicClips.ContainsKey(clipName))
        {
            return;
        }
                
        if (musicSource.isPlaying)
        {
            musicSource.Stop();
        }

        musicSource.clip = musicClips[clipName].clip;
        musicSource.volume = musicClips[clipName].volume;
    }

    /// <summary>
    /// Play is called only on a stopped source, so a repeat call does not restart the track.
    /// </summary>
    public void PlayMusic(bool bPlay)
    {
        if (!bEnabled)
        {
            return;
        }

        if (musicSource != null && musicSource.clip != null)
        {
            if (!bPlay)
            {
                musicSource.Stop();
            }
            else
            {
                if (!musicSource.isPlaying)
                {
                    musicSource.Play();
                }
            }
        }
    }

    public void PlayAmbience(bool bPlay)
    {
        if (!bEnabled || !bSFXEnabled)
        {
            return;
        }

        if (ambienceSource != null)
        {
            if (!bPlay)
            {
                ambienceSource.Stop();
            }
            else
            {                
                if (!ambienceSource.isPlaying)
                {
                    ambienceSource.Play();
                }
            }
        }
    }

	/// <summary>
	/// Returns the playing source, or null when audio is off, the name is empty or unknown, the
	/// sound has no clips, it is inside its cooldown or its instance limit is reached.
	/// </summary>
	private AudioSource PlayClip(string name, float volume, float pitch, float delay, bool managed)
	{
		if (!bEnabled || !bSFXEnabled)
		{
			return null;
		}

        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        
        if (!clipTable.ContainsKey(name)) 
		{        
			Debug.LogWarning("AudioManager.Play: clip named " + name + " not found.");           
			return null;
		}
		
		Sound clip = clipTable[name];
		if(clip.clips.Length == 0)
			return null;
		// Minus one turns the cooldown off; otherwise a repeat inside maxPlayTime seconds of real
		// time is refused. Real time goes on across level loads, which the manager outlives.
		if (clip.maxPlayTime != -1.0f)
        {
            if (clip.curStartTime < 0.0f)
                clip.curStartTime = 0.0f;
            float dTime = Time.realtimeSinceStartup - clip.curStartTime;
            if (clip.maxPlayTime > dTime)
                return null;
            clip.curStartTime = Time.realtimeSinceStartup;
        }
        // Example: with maxInstances 2 and two plays still counted in sourceTable, a third play is
        // refused; the first play of a name starts its count at 1.
        int usageCount = 0;
        if ( sourceTable.ContainsKey(clip.soundName) )
        {
            usageCount = sourceTable[clip.soundName];
            if (usageCount >= clip.maxInstances)
            {
                return null;
            }
        }
        sourceTable[clip.soundName] = usageCount + 1;   
		// Range with int bounds excludes the upper one, so any index from 0 to Length - 1 can be
		// picked.
		int clipIndex = UnityEngine.Random.Range(0, clip.clips.Length);
		AudioClip audioClip = clip.clips[clipIndex];
        clipMap[audioClip.name] = clip.soundName;
        AudioSource source = RequestAudioSource();
        source.playOnAwake = clip.playOnAwake;
        source.clip = audioClip;
        if (volume == -1.0f)
            source.volume = clip.volume;
        else
            source.volume = volume;
        if (pitch == -1.0f)
            source.pitch = clip.pitch;
        else
            source.pitch = pitch;
        // Play(ulong) takes its delay in samples: at 44100 Hz a 0.5 s delay is 22050 samples. A
        // managed play books the source's return after the clip length plus the delay.
        if (managed)
        {
            if (delay > 0.0f)
            {
                source.Play((ulong)(source.clip.frequency * delay));
            }
            else
            {
                source.Play();
            }
            ScheduleAudioSource(source, delay);
        }
        else if ( delay >= 0.0f )
		{
			source.Play ( (ulong)(source.clip.frequency * delay ) ) ;
		}
        return source;
	}
	
	public AudioSource PlayAt(String name, Vector3 point)
    {
        AudioSource source = Play(name);

        if (source != null)
        {
            source.transform.position = point;
        }
        return source;
    }

    /// <summary>
    /// Plays at volume and pitch 1 and books the unmanaged callback, which returns the source
    /// without changing sourceTable.
    /// </summary>
    private AudioSource PlayClipWithClip(AudioClip clip)
    {
        if (!bEnabled || !bSFXEnabled)
        {
            return null;
        }

        if (clip == null)
        {
            return null;
        }

        AudioSource source = RequestAudioSource();
        if (source != null)
        {
            source.playOnAwake = true;
            source.clip = clip;
            source.volume = 1.0f;
            source.pitch = 1.0f;
            source.Play();
            ScheduleAudioSourceForUnmanagedClip(source, 0.0f, 0);
        }
        return source;

    }

    /// <summary>
    /// The count comes from sourceTable and the return value from clipTable.
    /// </summary>
    public bool NumClipsPlayingForSound(String sound, ref int numPlaying)
    {
        numPlaying = 0;
        if (sourceTable.ContainsKey(sound))
        {
            numPlaying = sourceTable[sound];
        }
        return clipTable.ContainsKey(sound);
    }
    #endregion
}
