/*
 * Turns an engagement result into a message that the user can read and appends it to a
 * notification the caller passes in. Only three result values add a message; any other value
 * leaves the notification unchanged, so a caller can call this after every engagement without
 * checking the result first.
 */
using Alvoro.Core;
using Alvoro.Enumerations;

namespace GarveRen.Helpers
{
    public static class NotificationHelper
    {
        public static void AddEngageResultToResultIfNecessary(EngagementEnumerations.EngageResult engageResult,
            Notification result)
        {
            // There is no default branch, so success values and any values added later add
            // nothing. One call adds at most one item.
            switch (engageResult)
            {
                case EngagementEnumerations.EngageResult.Error:
                    result.Add(new NotificationItem
                    {
                        Message =
                            "An unexpected error occurred. Trying to re-synchronise with the cloud (from the menu) may solve the problem."
                    });
                    break;
                // A time-out is reported as the system being busy, with advice to wait, rather
                // than as an error.
                case EngagementEnumerations.EngageResult.TimeOut:
                    result.Add(new NotificationItem
                    {
                        Message =
                            "Busy. Please try again in a few seconds"
                    });
                    break;
                // Uses the same advice to re-synchronise as the Error case, so both point the user
                // to the same menu action.
                case EngagementEnumerations.EngageResult.NothingPerformed:
                    result.Add(new NotificationItem
                    {
                        Message =
                            "An unexpected error occurred (no operation performed).  Trying to re-synchronise with the cloud (from the menu) may solve the problem."
                    });
                    break;
            }
        }
    }
}
