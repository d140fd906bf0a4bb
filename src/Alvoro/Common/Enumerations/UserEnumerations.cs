/*
 * Holds enums for user source, user type, operating system, device type and license check, plus
 * helpers that turn stored integer codes into display text. Each helper casts enum members to int
 * for its case labels, so declaration order fixes the numeric codes, and reordering members would
 * change which label a stored number gets. Null or unmatched codes give "Unknown".
 */
using System;

namespace Alvoro.Common.Enumerations
{
    public static class UserEnumerations
    {
        /// <summary>
        /// Members take implicit values in declaration order, so GarveRenApp is 0, AlvoroPortal is
        /// 1 and RcChopperApp is 5.
        /// </summary>
        public enum SourceType { GarveRenApp, AlvoroPortal, SyvazaPortal, MyDroneApp, RcPilotApp, RcChopperApp }

        /// <summary>
        /// A null value returns "Unknown" before the switch, and a value outside 0 to 5 falls
        /// through the switch to the same result.
        /// </summary>
        public static string GetSourceDescription(int? sourceType)
        {
            if (!sourceType.HasValue)
                return "Unknown";

            // Case order here differs from enum order, which has no effect because each label is
            // matched by value.
            switch (sourceType)
            {
                case (int)SourceType.AlvoroPortal:
                    return "Alvoro Client Portal";
                case (int)SourceType.SyvazaPortal:
                    return "Syvaza Portal";
                case (int)SourceType.MyDroneApp:
                    return "My Drone APP";
                case (int)SourceType.GarveRenApp:
                    return "GarveRen APP";
                case (int)SourceType.RcPilotApp:
                    return "RC Pilot APP";
                case (int)SourceType.RcChopperApp:
                    return "RC Chopper APP";
            }

            return "Unknown";
        }

        public enum UserType { Pilot, PortalUser }

        /// <summary>
        /// Unknown is 0, so 0 and any out-of-range number reach the default branch of
        /// GetOperatingSystemDescription.
        /// </summary>
        public enum OperatingSystem { Unknown, Android, Ios, Browser }

        public static string GetOperatingSystemDescription(int operatingSystem)
        {
            switch (operatingSystem)
            {
                case (int)OperatingSystem.Android:
                    return "Android";
                case (int)OperatingSystem.Ios:
                    return "iOS";
                case (int)OperatingSystem.Browser:
                    return "Browser";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Values run from Unknown as 0 to Desktop as 4, and Browser, which is 3, is shown as "Web
        /// Browser".
        /// </summary>
        public enum DeviceType { Unknown, Phone, Tablet, Browser, Desktop }
        
        public static string GetDeviceTypeDescription(int? deviceType)
        {
            if (!deviceType.HasValue)
                return "Unknown";
            switch (deviceType)
            {
                case (int)DeviceType.Browser:
                    return "Web Browser";
                case (int)DeviceType.Desktop:
                    return "Desktop";
                case (int)DeviceType.Phone:
                    return "Phone";
                case (int)DeviceType.Tablet:
                    return "Tablet";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Members take values 0, 1 and 2 in declaration order.
        /// </summary>
        public enum LicenseCheck { LicenseValid, LicenseExpired, LicenseExpiresIn7Days }
    }
}
