/*
 * Outcome codes for engagement operations; Successful is zero, so an unset result reads as
 * success.
 */
namespace Alvoro.Enumerations
{
    public static class EngagementEnumerations
    {
        public enum EngageResult
        {
            Successful = 0,
            TimeOut = 1,
            NothingPerformed = 2,
            Error = 3,
            NoConnectivity = 4
        }
    }
}
