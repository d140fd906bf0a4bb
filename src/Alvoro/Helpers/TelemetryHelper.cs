/*
 * Passes an event description straight to HockeyApp's MetricsManager.TrackEvent.
 */
using HockeyApp;

namespace Alvoro.Helpers
{
    public static class TelemetryHelper
    {
        public static void TrackEvent(string description)
        {
            MetricsManager.TrackEvent(description);
        }
    }
}
