using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Alvoro.Helpers
{
    /// <summary>
    /// The system status is a list of lines, each a key in brackets followed by its count, e.g. "[PilotCount]42", as
    /// the service's System/Status answers and as the last known status is kept on file.
    /// </summary>
    public static class SystemStatusHelper
    {
        #region Public Methods
        /// <summary>
        /// The line of the key from the server's status, else from the last known local status, else the key with 0.
        /// </summary>
        public static string BuildSystemStatusLine(string key, List<string> localSystemStatus, List<string> serverSystemStatus)
        {
            return FindLine(key, serverSystemStatus) ?? FindLine(key, localSystemStatus) ?? key + "0";
        }

        /// <summary>
        /// The count on the key's line; 0 when there is no such line or its count is not a number.
        /// </summary>
        public static long GetKeyValue(string key, List<string> systemStatus)
        {
            var line = FindLine(key, systemStatus);
            return line != null && long.TryParse(line.Substring(key.Length).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0;
        }

        /// <summary>
        /// The counts as one line of text, e.g. "1,204 pilots, 310 aircraft, 5,120 flights".
        /// </summary>
        public static string StatusCountDescription(long pilotCount, long aircraftCount, long aircraftFlightCount)
        {
            return $"{pilotCount:N0} pilots, {aircraftCount:N0} aircraft, {aircraftFlightCount:N0} flights";
        }
        #endregion

        #region Private Methods
        private static string FindLine(string key, List<string> systemStatus)
        {
            return systemStatus?.FirstOrDefault(line => line != null && line.StartsWith(key));
        }
        #endregion
    }
}
