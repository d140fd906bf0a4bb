using Alvoro.Interfaces;
using Xamarin.Forms;

namespace Alvoro.Helpers
{
    public class IconAndColorHelper : IIconAndColorHelper
    {
        private const string ConnectivityGreen = "menuConnectivityGreen.png";
        private const string ConnectivityRed = "menuConnectivityRed.png";
        private const string ConnectivityYellow = "menuConnectivityYellow.png";
        private const string GpsGreen = "menuGpsGreen.png";
        private const string GpsRed = "menuGpsRed.png";
        private const string MapGreen = "menuMapGreen.png";
        private const string MapRed = "menuMapRed.png";
        private const string MapYellow = "menuMapYellow.png";

        /// <summary>
        /// 0 gives red and 1 gives green; any other value, such as 2 or -1, gives yellow.
        /// </summary>
        public Color CanIFlyHereColor(short status)
        {
            switch (status)
            {
                case 0:
                    {
                        return Color.Red;
                    }
                case 1:
                    {
                        return Color.Green;
                    }
                default:
                    {
                        return Color.Yellow;
                    }
            }
        }

        public Color ConnectivityColor(bool isCheckingConnectivity, bool isOnline)
        {
            return isCheckingConnectivity ? Color.OrangeRed : ConnectivityColor(isOnline);
        }

        public Color ConnectivityColor(bool isOnline)
        {
            return isOnline ? Color.Green : Color.Red;
        }

        public string ConnectivityIcon(bool isCheckingConnectivity, bool isOnline)
        {
            return isCheckingConnectivity ? ConnectivityYellow : ConnectivityIcon(isOnline);
        }

        public string ConnectivityIcon(bool isOnline)
        {
            return isOnline ? ConnectivityGreen : ConnectivityRed;
        }
        /// <summary>
        /// Green needs every part to be set. Example: ("VLOS, Field", "Field", 1) is green, while
        /// the same input with operationType 0 is red. A description equal to the "FLIGHT PLAN"
        /// placeholder or a location equal to "LOCATION" also counts as unset.
        /// </summary>
        public Color FlightPlanColor(string flightPlanDescription, string location, short operationType)
        {
            if (string.IsNullOrEmpty(flightPlanDescription) || flightPlanDescription == "FLIGHT PLAN")
            {
                return Color.Red;
            }
            if (string.IsNullOrEmpty(location) || location == "LOCATION" || operationType < 1)
            {
                return Color.Red;
            }
            return Color.Green;
        }

        public Color GpsColor(bool hasGpsPosition)
        {
            return hasGpsPosition ? Color.Green : Color.Red;
        }

        public string GpsIcon(bool hasGpsPosition)
        {
            return hasGpsPosition ? GpsGreen : GpsRed;
        }

        public Color LegalLocationColor(bool isCheckingLegalLocation, bool isLegalLocation)
        {
            return isCheckingLegalLocation ? Color.OrangeRed : LegalLocationColor(isLegalLocation);
        }

        public Color LegalLocationColor(bool isLegalLocation)
        {
            return isLegalLocation ? Color.Green : Color.Red;
        }

        public string LegalLocationIcon(bool isCheckingLegalLocation, bool isLegalLocation)
        {
            return isCheckingLegalLocation ? MapYellow : LegalLocationIcon(isLegalLocation);
        }

        public string LegalLocationIcon(bool isLegalLocation)
        {
            return isLegalLocation ? MapGreen : MapRed;
        }
        /// <summary>
        /// Only exactly 100 is green; 99 or any other value is red.
        /// </summary>
        public Color SafetyIndexColor(int safetyIndex)
        {
            return safetyIndex == 100 ? Color.Green : Color.Red;
        }
    }
}
