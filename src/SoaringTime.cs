// The server time as a UTC represention as the number of seconds
// since January 1, 1970 at midnight UTC
public static class SoaringTime
{
    // Offset from the user's local time to get the server's current time
    internal const int SoaringServerTimeOffset = 0; // in seconds

    // The last time that the server was polled for the current time in UTC
    internal static int sSoaringLastServerTime = 0;

    // The last retrieved (by polling the server) current time in UTC - does not auto update
    public static ulong SoaringLastServerTime
    {
        get
        {
            return (ulong)sSoaringLastServerTime;
        }
    }

    // Updates the last retrieved server time.  Cannot change the server time offset.
    internal static void UpdateServerTime(ulong serverTime)
    {
        // Values above int.MaxValue (2147483647) do not fit the int field and wrap in an unchecked
        // context.
        sSoaringLastServerTime = (int)serverTime;
    }
}
