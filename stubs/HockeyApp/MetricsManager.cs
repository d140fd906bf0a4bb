// Stand-in for HockeyApp's MetricsManager: telemetry, here written to the debug output.
using System.Diagnostics;

namespace HockeyApp
{
    /// <summary>
    /// Usage telemetry.
    /// </summary>
    public static class MetricsManager
    {
        /// <summary>
        /// Records that the named event happened.
        /// </summary>
        public static void TrackEvent(string eventName)
        {
            Debug.WriteLine("TrackEvent: " + eventName);
        }
    }
}
