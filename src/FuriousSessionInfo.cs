using UnityEngine;

/// <summary>
/// The game's glue to the session tracker: the current game session, one event per race in it,
/// and the hand-over of the collected data.
/// </summary>
public static class FuriousSessionInfo
{
	static int sRaceCount = 0;
	
	public static SessionTracker.SessionID GameSession()
	{
		return SessionTracker.Instance.GameSession;
	}
	
	/// <summary>
	/// Starts the next race's event; RaceEventName names it until the next call.
	/// </summary>
	public static void HandleSession()
	{
		++sRaceCount;
	}
	
	public static string RaceEventName()
	{
		return "Race " + sRaceCount;
	}
	
	/// <summary>
	/// There is no analytics server to send to: the sessions stay in the tracker's memory.
	/// </summary>
	public static void UploadSessonData()
	{
	}
}
