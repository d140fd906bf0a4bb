/*
 * Names the message keys that fit the string message argument of IMessageManager.Send and
 * Subscribe, so a sender and a subscriber pair up through the same value. Every value here is
 * distinct. The Update group has one key for each model type that IDatabaseManager fetches.
 */
namespace Alvoro.MessagingConstants
{
    public static class MessageConstants
    {
        public const string HardSynchronise = "HardSynchronise";

        public const string MapChanged = "MapChanged";

        public const string MapCoordinatesSelected = "MapCoordinatesSelected";

        public const string MapRangeChanged = "MapRangeChanged";

        public const string MapReady = "MapReady";

        public const string MapTypeChanged = "MapTypeChanged";

        public const string PhotoDownloaded = "PhotoDownloaded";

        /// <summary>
        /// The key that travels is the value text, which is spelled differently from the constant
        /// name, so a literal copied from the name would not equal it.
        /// </summary>
        public const string RemainsUnSynchronised = "RemainUnSycnhronised";

        public const string SetupMapPins = "SetupMapPins";

        public const string StartSubProgress = "StartSubProgress";

        public const string StopSubProgress = "StopSubProgress";

        public const string SubProgressProgress = "SubProgressProgress";

        public const string Synchronised = "Synchronised";

        public const string Synchronising = "Synchronising";

        /// <summary>
        /// From here on, the values put Updated after the model name while the constant names put
        /// Update first; for example, UpdateBattery carries BatteryUpdated.
        /// </summary>
        public const string UpdateAircraft = "AircraftUpdated";

        public const string UpdateAircraftFlight = "AircraftFlightUpdated";

        public const string UpdateAircraftFlightAirportItem = "AircraftFlightAirportItemUpdated";

        public const string UpdateAircraftFlightNoFlyZoneItem = "AircraftFlightNoFlyZoneItemUpdated";

        public const string UpdateAircraftFlightNoFlyZoneItemPolygon = "AircraftFlightNoFlyZoneItemPolygonUpdated";

        public const string UpdateBattery = "BatteryUpdated";

        public const string UpdateBatteryCycleHistory = "BatteryCycleHistoryUpdated";

        public const string UpdateLocationSelection = "LocationSelectionUpdated";

        public const string UpdateLoginUser = "LoginUserUpdated";
    }
}
