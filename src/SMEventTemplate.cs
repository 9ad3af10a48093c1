/*
 * Gives each event type T its own id, because a generic class has separate static fields for each
 * type argument. The id stays -1 until RegisterEvent or CreateEvent fetches it from
 * StateMachine.RegisterEvent.
 */
using UnityEngine;

public class SMEventTemplate<T> : SMEvent where T : new()
{
	public SMEventTemplate() : base() {}
	
	protected static int mEventID = -1;
			
	public static int Event_ID() { return mEventID; }
		
		
	public static int RegisterEvent()
	{
		if( mEventID == -1 )
		{
			mEventID = StateMachine.RegisterEvent( typeof(T) );
		}
		
		return mEventID;
	}
	
	public static T CreateEvent()
	{
		UnLock_New();
		
		T evt = new T();
		
		Lock_New();
		
		if( mEventID == -1 )
		{
			mEventID = StateMachine.RegisterEvent( typeof(T) );
		}
		
		return evt;
	}
	
	public override int EventID() { return mEventID; }
}
