using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game flow: named states (INIT, MENU, GAME) that register themselves by class name, switched
/// behind the loading screen. SMSystemUpdate calls Update once a frame.
/// </summary>
public class StateMachine
{
	public enum SMLoadAnimation { NONE, FADE_IN, FADE_OUT }
	
	static StateMachine sMainInstance;
	
	public static bool GameWasInited { get; set; }
	
	// State name -> class name of the state registered for it.
	static readonly string[,] STATES = { { "INIT", "SMInitState" }, { "MENU", "SMMenuState" }, { "GAME", "SMGameState" } };
	
	static Dictionary<Type, int> sEventIDs = new Dictionary<Type, int>();
	
	Dictionary<string, ISMEventDelegate> mDelegates = new Dictionary<string, ISMEventDelegate>();
	
	ISMEventDelegate mCurrentState;
	string mCurrentName;
	
	// The switch in progress, one step per frame; null when the current state is running.
	IEnumerator mSwitch;
	// A switch asked for while another runs; it starts when that one ends.
	IEnumerator mNextSwitch;
	
	/// <summary>
	/// The first call builds the machine, its states and the SMSystemUpdate object that drives it,
	/// then starts the init state.
	/// </summary>
	public static StateMachine MainInstance()
	{
		if( sMainInstance == null )
		{
			sMainInstance = new StateMachine();
			
			new SMInitState().OnRegister();
			new SMMenuState().OnRegister();
			new SMGameState().OnRegister();
			
			SMSystemUpdate system = (SMSystemUpdate)UnityEngine.Object.FindObjectOfType( typeof(SMSystemUpdate) );
			
			if( system == null )
			{
				system = new GameObject( "SMSystemUpdate" ).AddComponent<SMSystemUpdate>();
			}
			
			UnityEngine.Object.DontDestroyOnLoad( system.gameObject );
			system.smInstance = sMainInstance;
			
			sMainInstance.SwitchState( "INIT" );
		}
		
		return sMainInstance;
	}
	
	/// <summary>
	/// One id per event type, the same id for every later call with that type.
	/// </summary>
	public static int RegisterEvent( Type eventType )
	{
		int id;
		
		if( !sEventIDs.TryGetValue( eventType, out id ) )
		{
			id = sEventIDs.Count;
			sEventIDs[eventType] = id;
		}
		
		return id;
	}
	
	public void RegisterEventDelegate( string name, ISMEventDelegate d )
	{
		mDelegates[name] = d;
	}
	
	/// <summary>
	/// The switch runs over the next frames. A call while a switch runs waits for it to end (the
	/// latest such call wins), so every state entered is also exited and unloaded.
	/// </summary>
	public void SwitchState( string name )
	{
		ISMEventDelegate next = null;
		
		for( int i = 0; i < STATES.GetLength( 0 ); ++i )
		{
			if( STATES[i, 0] == name )
			{
				mDelegates.TryGetValue( STATES[i, 1], out next );
			}
		}
		
		if( next == null )
		{
			Debug.LogError( "StateMachine: no state named " + name );
			return;
		}
		
		if( mSwitch == null )
			mSwitch = Switch( name, next );
		else
			mNextSwitch = Switch( name, next );
	}
	
	public void Update()
	{
		if( mSwitch != null )
		{
			if( !mSwitch.MoveNext() )
			{
				mSwitch = mNextSwitch;
				mNextSwitch = null;
			}
		}
		else if( mCurrentState != null )
		{
			mCurrentState.OnUpdate();
		}
	}
	
	/// <summary>
	/// The loading screen opens with the new state's animation, the old state exits and unloads,
	/// the new state loads (OnLoadingState is polled each frame while it returns true, i.e. still
	/// loading), enters, and then closes the loading screen if it may.
	/// </summary>
	IEnumerator Switch( string name, ISMEventDelegate next )
	{
		Debug.Log( "StateMachine: " + ( mCurrentName ?? "none" ) + " -> " + name );
		
		if( next.CanOpenLoadingScreen() && !LoadingScreen.IsLoadingScreenUp() )
		{
			if( next.EnterLoadingScreenWithAnimation() == SMLoadAnimation.NONE )
				LoadingScreen.OpenLoadingScreen();
			else
				LoadingScreen.OpenLoadingScreenWithFade();
			
			next.LoadingScreenOpened();
		}
		
		ISMEventDelegate previous = mCurrentState;
		mCurrentState = null;
		
		if( previous != null )
		{
			previous.OnExit();
			previous.OnUnloadingBegin();
			
			while( previous.OnUnloadingState() )
				yield return null;
			
			previous.OnUnloadingEnd();
		}
		
		next.OnLoadingBegin();
		
		while( next.OnLoadingState() )
			yield return null;
		
		next.OnLoadingEnd();
		
		mCurrentState = next;
		mCurrentName = name;
		Debug.Log( "StateMachine: entered " + name );
		next.OnEnter();
		
		if( next.CanCloseLoadingScreen() && LoadingScreen.IsLoadingScreenUp() )
		{
			if( next.ExitLoadingScreenWithAnimation() == SMLoadAnimation.NONE )
				LoadingScreen.CloseLoadingScreen();
			else
				LoadingScreen.CloseLoadingScreenWithFadeAnimation();
			
			next.LoadingScreenRemoved();
		}
	}
}
