/*
 * MonoBehaviour that drives the state machine every frame and reports session start, pause and
 * quit to session tracking, uploading session data on quit and whenever the app is paused.
 */
using UnityEngine;

public class SMSystemUpdate : MonoBehaviour 
{
	public StateMachine		smInstance;
	
	// Use this for initialization
	void Start () 
	{
		SessionTracker.Instance.StartGameSession();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Nothing is driven until smInstance is assigned.
		if( smInstance == null ) return;
		
		smInstance.Update();
	}
	
	public void OnApplicationQuit()
	{
		SessionTracker.Instance.StopGameSession();
		FuriousSessionInfo.UploadSessonData();
	}
	
	void OnApplicationPause( bool paused )
	{
		SessionTracker.Instance.PauseSession( paused );
		
		SoaringInternal.instance.HandleOnApplicationPaused(paused);
		
		if(paused)
			FuriousSessionInfo.UploadSessonData();
	}
}
