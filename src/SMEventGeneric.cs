/*
 * Factory that unlocks construction, builds an SMEventGeneric, relocks, and registers the type
 * with StateMachine on first use.
 */
using UnityEngine;

public class SMEventGeneric : SMEventTemplate<SMEventGeneric>
{
	public SMEventGeneric () {}
	
	public static new SMEventGeneric CreateEvent()
	{
		UnLock_New();
		
		SMEventGeneric evt = new SMEventGeneric();
		
		Lock_New();
		
		if( mEventID == -1 )
		{
			mEventID = StateMachine.RegisterEvent( typeof(SMEventGeneric) );
		}
		
		return evt;
	}
}
