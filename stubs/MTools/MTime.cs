// Stand-in for MTools (the maker's helper library): MTime, a time stamp in Unix seconds (UTC)
// that stays constant once captured.
using System;

namespace MTools
{
    public static class MTime
    {
        private static long sCaptured = -1;

        // Captures the current UTC time; ConstantTimeStamp answers it from then on.
        public static void LoadCurrentTime() => sCaptured = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        // The captured time, or the current UTC time if LoadCurrentTime was never called.
        public static long ConstantTimeStamp() => sCaptured >= 0 ? sCaptured : DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
