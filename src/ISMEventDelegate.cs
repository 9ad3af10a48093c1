using UnityEngine;

/// <summary>
/// What the state machine calls on a registered state (SMBaseState gives every member a default).
/// Loading and unloading states are polled once a frame while they return true.
/// </summary>
public interface ISMEventDelegate
{
	bool CanOpenLoadingScreen();
	bool CanCloseLoadingScreen();
	
	StateMachine.SMLoadAnimation EnterLoadingScreenWithAnimation();
	StateMachine.SMLoadAnimation ExitLoadingScreenWithAnimation();
	
	void LoadingScreenOpened();
	void LoadingScreenRemoved();
	
	void OnLoadingBegin();
	bool OnLoadingState();
	void OnLoadingEnd();
	
	void OnUnloadingBegin();
	bool OnUnloadingState();
	void OnUnloadingEnd();
	
	void OnEnter();
	void OnExit();
	void OnUpdate();
}
