using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Play-session analytics kept in memory: the game session's play time (paused time left out) and
/// named events, each a set of key/value pairs, recorded against a session.
/// </summary>
public class SessionTracker
{
	public class SessionID
	{
		public int id;
		public float startTime;
		public float playTime;
		public bool running;
		public bool paused;
		public Dictionary<string, Dictionary<string, string>> events = new Dictionary<string, Dictionary<string, string>>();
	}
	
	static SessionTracker sInstance;
	
	public static SessionTracker Instance
	{
		get
		{
			if( sInstance == null )
				sInstance = new SessionTracker();
			
			return sInstance;
		}
	}
	
	List<SessionID> mSessions = new List<SessionID>();
	
	/// <summary>
	/// The session started last, null before the first.
	/// </summary>
	public SessionID GameSession { get { return mSessions.Count > 0 ? mSessions[mSessions.Count - 1] : null; } }
	
	public void StartGameSession()
	{
		StopGameSession();
		
		SessionID session = new SessionID();
		session.id = mSessions.Count + 1;
		session.startTime = Time.realtimeSinceStartup;
		session.running = true;
		mSessions.Add( session );
	}
	
	public void StopGameSession()
	{
		SessionID session = GameSession;
		
		if( session != null && session.running )
		{
			PauseSession( true );
			session.running = false;
		}
	}
	
	/// <summary>
	/// Pausing adds the time played so far; resuming starts counting again.
	/// </summary>
	public void PauseSession( bool paused )
	{
		SessionID session = GameSession;
		
		if( session == null || !session.running || session.paused == paused )
			return;
		
		if( paused )
			session.playTime += Time.realtimeSinceStartup - session.startTime;
		else
			session.startTime = Time.realtimeSinceStartup;
		
		session.paused = paused;
	}
	
	public void CreateSessionEvent( SessionID id, string evt, string key, string value )
	{
		Dictionary<string, string> values;
		
		if( !id.events.TryGetValue( evt, out values ) )
		{
			values = new Dictionary<string, string>();
			id.events[evt] = values;
		}
		
		values[key] = value;
	}
	
	public void CreateSessionEvent( SessionID id, string evt, string key, int value )
	{
		CreateSessionEvent( id, evt, key, value.ToString() );
	}
	
	public void CreateSessionEvent( SessionID id, string evt, string key, float value )
	{
		CreateSessionEvent( id, evt, key, value.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
	}
}
