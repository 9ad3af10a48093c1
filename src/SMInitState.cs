/*
 * Startup state. OnRegister builds the init load cache after the base registration, and OnUpdate
 * steps that cache once per call while reporting progress. When the cache finishes, it switches to
 * the "MENU" state and sets StateMachine.GameWasInited.
 */
using UnityEngine;

public class SMInitState : SMBaseState 
{
	public SMInitState() : base() {}
	
	public override bool CanCloseLoadingScreen () { return false; }
	
	public override StateMachine.SMLoadAnimation EnterLoadingScreenWithAnimation() { return StateMachine.SMLoadAnimation.NONE; }
	public override StateMachine.SMLoadAnimation ExitLoadingScreenWithAnimation() { return StateMachine.SMLoadAnimation.NONE; }
	
	public override void OnRegister ()
	{
		base.OnRegister ();
		
		mLoadCache = SMRegisterCacheInit.CreateInitCache();
	}
	
	SMLoadCache mLoadCache = null;
	
	public override void OnEnter()
	{
		MTools.MTime.LoadCurrentTime();
	}
	
	public override void OnExit()
	{
	}
	
	public override void OnUpdate()
	{
		// Cache progress is mapped onto the first 75% of the bar; 0.5 shows as 0.375. The menu
		// state later raises it to 0.9 and then to 1.
		LoadingScreen.SetPercentLoaded( mLoadCache.Progress() * 0.75f );
		
		// With the cache's default setting, UpdateCache returns false once every node has been
		// passed.
		if( !mLoadCache.UpdateCache() )
		{
			Debug.Log( "OnEnter... About to go into Menu State" );
			StateMachine.MainInstance().SwitchState( "MENU" );
			
			StateMachine.GameWasInited = true;
		}
	}
}
