/*
 * Base event carrying data, a receiver name and an event name. Its constructor throws unless a
 * CreateEvent factory has first unlocked construction, then the factory relocks it.
 */
using UnityEngine;

public class SMEvent
{
	protected SMEvent()
	{
		if( mLockNew )
		{
			throw new System.Exception( "Locked New: Use CreateEvent()" );
		}
	}
	
	/// <summary>
	/// One static flag shared by every SMEvent subclass, since it lives in this non-generic base.
	/// </summary>
	protected static bool mLockNew = true;
	
	protected static void UnLock_New() { mLockNew = false; }
	protected static void Lock_New() { mLockNew = true; }
	
	
	protected object mEventData;
	protected string mEventReciever;
	protected string mEventName;
	
	public virtual int EventID() { return -1; }
	
	public virtual void Reset() { mEventData = null; }
	
	public virtual void SetEventData( object data ) { mEventData = data; }
	public virtual object EventData() { return mEventData; }
	
	public virtual void SetEventReciever( string data ) { mEventReciever = data; }
	public virtual string EventReciever() { return mEventReciever; }

	public virtual void SetEventName( string data ) { mEventName = data; }
	public virtual string EventName() { return mEventName; }
}
