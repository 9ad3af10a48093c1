/*
 * Waits for an AudioSource's clip to finish, then hands the source back to AudioManager. A
 * Schedule call stores the source and uses Invoke to fire a completion handler after clip length
 * times loop count plus delay. The handler reports the source, then either destroys this component
 * or returns it to the manager's pool, as canDestroyObject says.
 */
using UnityEngine;

public class AudioCallback : MonoBehaviour 
{
	#region Members
	public bool canDestroyObject = true;
	private AudioSource source;
	#endregion

	#region Methods
	public void ScheduleWithSource(AudioSource source)
	{
		ScheduleWithSource(source, 0.0f, 0);
	}
	
	public void ScheduleWithSource(AudioSource source, float delay)
	{
		ScheduleWithSource(source, delay, 0);
	}
	
	public void ScheduleWithSource(AudioSource source, float delay, ushort audioLoops)
	{
		if (source == null || source.clip == null)
		{
			return;
		}
		
		this.source = source;
		
		if (audioLoops == 0)
		{
			audioLoops = 1;
		}
		
		// Taking the name from a delegate keeps Invoke tied to OnDone. For example, a 2 s clip
		// with 3 loops and a 0.5 s delay fires after 6.5 s, and 0 loops count as 1.
		Invoke(new System.Action(OnDone).Method.Name, source.clip.length * audioLoops + delay);
	}
	
	public void ScheduleWithSourceAndUnmanagedClip(AudioSource source, float delay, ushort audioLoops)
	{
		if (source == null || source.clip == null)
		{
			return;
		}
		
		this.source = source;
		
		if (audioLoops == 0)
		{
			audioLoops = 1;
		}
		
		Invoke(new System.Action(OnUnmanagedClipDone).Method.Name, source.clip.length * audioLoops + delay);
	}
	
	public void Reset()
	{
		source = null;
	}
	
	private void OnDone()
	{
		AudioManager.OnClipCompleted(source);  
        if (canDestroyObject)
			Destroy(this);  
		else
			AudioManager.ReturnAudioScheduler(this);
	}
	
	private void OnUnmanagedClipDone()
	{
		AudioManager.OnUnmanagedClipCompleted(source);  
        if (canDestroyObject)
			Destroy(this);  
		else
			AudioManager.ReturnAudioScheduler(this);
	}
	#endregion
}
