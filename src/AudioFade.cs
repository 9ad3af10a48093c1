/*
 * Ramps an AudioSource's volume in or out over real time, and can fade one track out and then fade
 * another in. The static Create methods attach one AudioFade to the source's GameObject, or reuse
 * the one already there, and reset its timing, so a new request takes over a running fade. Update
 * then scales the volume each frame. When the fade is done it restores the full level, then either
 * chains into the follow-up fade-in if a Music was given or removes itself.
 */
using UnityEngine;

public class AudioFade : MonoBehaviour 
{
	private enum FadeState
	{
		eFadeIn,
		eFadeOut
	}

	private FadeState mFadeState;
	private AudioSource mFadeSource;
	private float mFadeLength = .5f;
	private float mFadeStartTime;
	private float mFadeVolume = 1f;
	private AudioManager.Music mFadeToMusic = null;
	
	public bool IsFadingIn()
	{
		return (mFadeState == FadeState.eFadeIn);
	}
	
	public static void CreateFadeOut(AudioSource audio)
	{
		CreateFade(audio, FadeState.eFadeOut, 0.5f);
	}

	public static void CreateFadeOut(AudioSource audio, float length)
	{
		CreateFade(audio, FadeState.eFadeOut, length);
	}

	public static void CreateFadeIn(AudioSource audio, float length)
	{
		CreateFade(audio, FadeState.eFadeIn, length);
	}

	public static void CreateFadeIn(AudioSource audio)
	{
		CreateFade(audio, FadeState.eFadeIn, 0.5f);
	}
	
	public static void CreateFadeOutIn(AudioSource audioFrom, AudioManager.Music audioTo)
	{
		CreateFade(audioFrom, FadeState.eFadeOut, 0.5f, audioTo);
	}
	
	public static void CreateFadeOutIn(AudioSource audioFrom, AudioManager.Music audioTo, float length)
	{
		CreateFade(audioFrom, FadeState.eFadeOut, length, audioTo);
	}
	
	private static void CreateFade(AudioSource audio, FadeState state, float length)
	{
		CreateFade(audio, state, length, null);
	}

	private static void CreateFade(AudioSource audio, FadeState state, float length, AudioManager.Music fadeToMusic)
	{
		if (audio == null)
			return;

		// A fade-out on a stopped source has nothing to ramp, so no component is added.
		if (state == FadeState.eFadeOut && !audio.isPlaying)
			return;


		AudioFade fade = (AudioFade)audio.gameObject.GetComponent(typeof(AudioFade));
		bool ramping = fade != null;
		if (fade == null)
		{
			fade = (AudioFade)audio.gameObject.AddComponent(typeof(AudioFade));
		}
		
		fade.mFadeSource = audio;
		fade.mFadeStartTime = Time.realtimeSinceStartup;
		fade.mFadeLength = length;
		fade.mFadeState = state;
		// The current volume is the target for a fade-in and the start level for a fade-out; a fade
		// still ramping keeps the level it started from, as the volume is partway.
		if (!ramping)
			fade.mFadeVolume = audio.volume;
		fade.mFadeToMusic = fadeToMusic;
		
		if (state == FadeState.eFadeIn)
		{
			fade.mFadeSource.volume = 0;
			fade.mFadeSource.Play();			
		}
	}

	void Update() 
	{
		bool bDone = true;
		float percent = 1f;
		// A length of zero or less finishes on the first Update.
		if (mFadeLength > 0f)
		{
			// Real time keeps fades running when game time is scaled or paused. For example, with
			// a length of 0.5 s and 0.2 s elapsed, percent is 0.4, so a fade-out sets the volume
			// to 0.6 of the full level.
			percent = (Time.realtimeSinceStartup - mFadeStartTime) / mFadeLength;
			bDone = percent > 1f;
		}
		
		if (bDone)
		{
			if (mFadeState == FadeState.eFadeOut)
			{
				// Stopped at its full level, which the next play or fade-in starts from.
				mFadeSource.Stop();
				mFadeSource.volume = mFadeVolume;
			}
			else
			{
				mFadeSource.volume = mFadeVolume;
			}
			
			if (mFadeToMusic != null)
			{
				mFadeSource.clip = mFadeToMusic.clip;
				// The new track's volume must be set before CreateFade runs. The component still
				// exists, so CreateFade keeps this value as the fade-in target and clears the
				// follow-up music.
				mFadeVolume = mFadeToMusic.volume;
				CreateFade(mFadeSource, FadeState.eFadeIn, mFadeLength);
			}
			else
			{
				DestroyImmediate(this);
			}
		}
		else
		{
			float pos = (mFadeState == FadeState.eFadeIn) ? percent : 1f - percent;
			mFadeSource.volume = pos * mFadeVolume;
		}		
	}
}
