/*
 * Sends three flight log notices to the cloud service, for cancelled, finished and started
 * flights, as GET API calls whose query parameters are keyed by single letters. Key a always
 * carries the current user's email in lower case. Each method returns at once when no network is
 * available and swallows any exception from the call, so callers never learn whether the log
 * reached the service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using GarveRen;

namespace Alvoro.Managers
{
    public class CommunicationsManager : ICommunicationsManager
    {
        private readonly IDatabaseManager _databaseManager;
        private readonly INetworkManager _networkManager;

        public CommunicationsManager(IDatabaseManager databaseManager, INetworkManager networkManager)
        {
            _databaseManager = databaseManager;
            _networkManager = networkManager;
        }
        
        public async Task LogCancelledFlight()
        {
            if (!_networkManager.NetworkAvailability()) return;

            try
            {
                await _databaseManager.FetchClientService().InvokeApiAsync<string>($"Lf/C", HttpMethod.Get, new Dictionary<string, string> {{"a", App.UserEmail.ToLowerInvariant()}});
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public async Task LogFinishedFlight(DateTime stopTime)
        {
            if (!_networkManager.NetworkAvailability()) return;

            try
            {
                // The stop time is converted to UTC before formatting, so the value sent does not
                // depend on the device's time zone.
                await _databaseManager.FetchClientService().InvokeApiAsync<string>($"Lf/F", HttpMethod.Get, new Dictionary<string, string> { { "a", App.UserEmail.ToLowerInvariant() }, { "b", DateTimeHelper.DateTimeToStandardString(stopTime.ToUniversalTime()) } });
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public async Task LogStartOfFlight(string id, DateTime startTime, string transmitterLatitude, string transmitterLongitude, int altitude)
        {
            if (!_networkManager.NetworkAvailability()) return;

            try
            {
                // Altitude is formatted with the invariant culture so the number is not written
                // with locale-specific characters. The coordinates are passed through as given,
                // and the flight id goes under key f.
                await _databaseManager.FetchClientService().InvokeApiAsync<string>($"Lf/S", HttpMethod.Get, new Dictionary<string, string> { { "a", App.UserEmail.ToLowerInvariant() }, { "b", DateTimeHelper.DateTimeToStandardString(startTime.ToUniversalTime()) }, { "c", transmitterLatitude }, { "d", transmitterLongitude }, { "e", altitude.ToString(CultureInfo.InvariantCulture) }, { "f", id } });
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
