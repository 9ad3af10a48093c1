/// <summary>
/// Play-session analytics: the game session and the named events recorded against it. There is no
/// analytics server (FuriousSessionInfo's upload sends nothing), so nothing about a session is
/// kept: the calls are accepted and their data dropped.
/// </summary>
public class SessionTracker
{
	public class SessionID
	{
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
	
	/// <summary>
	/// The running session, null before the first starts and after it stops.
	/// </summary>
	public SessionID GameSession { get; private set; }
	
	public void StartGameSession()
	{
		GameSession = new SessionID();
	}
	
	public void StopGameSession()
	{
		GameSession = null;
	}
	
	public void PauseSession( bool paused )
	{
	}
	
	public void CreateSessionEvent( SessionID id, string evt, string key, string value )
	{
	}
	
	public void CreateSessionEvent( SessionID id, string evt, string key, int value )
	{
	}
	
	public void CreateSessionEvent( SessionID id, string evt, string key, float value )
	{
	}
}
