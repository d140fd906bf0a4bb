/*
 * Async logging of a flight's lifecycle: the start with id, time, transmitter position and
 * altitude, then either the finish or a cancellation.
 */
using System;
using System.Threading.Tasks;

namespace Alvoro.Interfaces
{
    public interface ICommunicationsManager
    {
        Task LogCancelledFlight();
        Task LogFinishedFlight(DateTime stopTime);
        Task LogStartOfFlight(string id, DateTime startTime, string transmitterLatitude, string transmitterLongitude, int altitude);
    }
}
