/*
 * Turns status values into Xamarin.Forms colours and icon strings for flight-ban status,
 * connectivity, flight plan, GPS, legal location and the safety index integer. Connectivity and
 * legal location each have one colour overload with an extra in-progress flag and one without it.
 * Their icon methods take only the two-flag form.
 */
using Xamarin.Forms;

namespace Alvoro.Interfaces
{
    public interface IIconAndColorHelper
    {
        #region can i fly here

        Color CanIFlyHereColor(short status);

        #endregion can i fly here

        #region connectivity

        Color ConnectivityColor(bool isCheckingConnectivity, bool isOnline);

        Color ConnectivityColor(bool isOnline);

        string ConnectivityIcon(bool isCheckingConnectivity, bool isOnline);

        #endregion connectivity

        #region flight plan

        Color FlightPlanColor(string flightPlanDescription, string location, short operationType);

        #endregion flight plan

        #region gps

        Color GpsColor(bool hasGpsPosition);

        string GpsIcon(bool hasGpsPosition);

        #endregion gps

        #region legal location

        Color LegalLocationColor(bool isCheckingLegalLocation, bool isLegalLocation);

        Color LegalLocationColor(bool isLegalLocation);

        string LegalLocationIcon(bool isCheckingLegalLocation, bool isLegalLocation);

        #endregion legal location

        #region safety index

        /// <summary>
        /// Takes the same int that ISafetyIndexHelper.SafetyIndex returns.
        /// </summary>
        Color SafetyIndexColor(int safetyIndex);

        #endregion safety index
    }
}
