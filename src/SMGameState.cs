/*
 * A state whose hooks are empty, except that OnLoadingState returns true and the loading screen
 * uses fade-in on entry and fade-out on exit.
 */
using UnityEngine;

public class SMGameState : SMBaseState 
{
	public SMGameState() : base() {}
	
	public override void OnLoadingBegin () { }
	
	public override bool OnLoadingState ()  { return true; }
	
	public override void OnLoadingEnd() { }

	public override void LoadingScreenRemoved()
	{
	}
	
	public override StateMachine.SMLoadAnimation EnterLoadingScreenWithAnimation() { return StateMachine.SMLoadAnimation.FADE_IN; }
	public override StateMachine.SMLoadAnimation ExitLoadingScreenWithAnimation() { return StateMachine.SMLoadAnimation.FADE_OUT; }
	
	public override void OnEnter()
	{
	}
	
	public override void OnExit()
	{
	}

	public override void OnUnloadingEnd ()
	{
	}
	
	/// <summary>
	/// Declared virtual rather than override, so this hides the base OnUpdate, and a call made
	/// through an SMBaseState reference runs the base method.
	/// </summary>
	public virtual void OnUpdate()
	{
	}
}
