/*
 * Compile-time constants grouped into static classes by concern: device file names, photo limits,
 * sync timing, service endpoints and response tokens, weather-limit defaults, shared safety
 * thresholds, dialog text, error messages and image file names. Being const, each value is copied
 * into every assembly that references it at build time, so changing one means rebuilding those
 * callers.
 */
using System.Linq;

namespace Alvoro.Constants
{
    public static class ClientConstants
    {
        public const string LocalDbFilename = "alvoro.db";
        public const string LocalDbVersionFileName = "localdbversion.txt";
        public const string LocalPhotoModificationFileName = "photomods.txt";
        public const string LocalSystemStatusFileName = "systemstatus.txt";
        public const string LocalWeatherFileName = "weather.json";

        /// <summary>
        /// The byte cap and the pixel width are separate values and nothing here ties one to the
        /// other, so photo-resizing code has to respect both.
        /// </summary>
        public const int MaxPhotoSizeInBytes = 40000;
        public const int PhotoWidthInPixels = 75;

        public const string VaultResource = "alvoro";
        /// <summary>
        /// Given in seconds; a caller that needs milliseconds must scale it, so 10 becomes 10000.
        /// </summary>
        public const int BackgroundSyncIntervalSeconds = 10;

        public const string CloudBlobSas = "https://photostore.example/photos?sv=2015-04-05&sr=c&sig=YOUR_SAS_SIGNATURE&se=2043-08-22T15%3A10%3A54Z&sp=rwdl";
        /// <summary>
        /// The response tokens are plain strings, and C# == on strings is ordinal and
        /// case-sensitive, so the spelling must match exactly.
        /// </summary>
        public const string Error = "Error";
        public const string InvalidPassword = "InvalidPassword";
        public const string InvalidUser = "InvalidUser";
        public const string LocalHost = "http://192.168.8.100/";
        public const string NoCommunications = "NoCommunications";
        /// <summary>
        /// Both base URLs end in a slash, so a relative path joined to them should not begin with
        /// one.
        /// </summary>
        public const string ServerUrl = "https://appserver.example/";
        public const string UserAlreadyExists = "UserAlreadyExists";

        /// <summary>
        /// Each minimum lies below its maximum: 5 &lt; 100 km/h, -30 &lt; 70 °C, and 0 &lt; 20 °C
        /// for the dew point differential.
        /// </summary>
        public const int DefaultMinimumWindSpeedLimitKmh = 5;
        public const int DefaultMaximumWindSpeedLimitKmh = 100;
        public const int DefaultMinimumTemperatureLimitCelsius = -30;
        public const int DefaultMaximumTemperatureLimitCelsius = 70;
        public const int DefaultMinimumDewPointDifferentialTemperatureLimitCelsius = 0;
        public const int DefaultMaximumDewPointDifferentialTemperatureLimitCelsius = 20;

        public const int WindSpeedsInKmhBelowWhichGustIndexIsIgnored = 10; // If wind is below this value, ignore the gust index calc.  This stops high-abled aircraft from being limited at otherwise normal wind strengths.
    }

    /// <summary>
    /// Thresholds come in pairs per measure: wind 10/20 km/h, gust differential 20/30 %,
    /// precipitation 70/80 %, overall safety 80/100 %, visibility 500/1000 m, dew point
    /// differential 2/5 °C.
    /// </summary>
    public static class CommonConstants
    {
        public const int DefaultDewPointMinDifferentialCelsius = 2;
        public const int DefaultDewPointSafeDifferentialCelsius = 5;
        public const int DefaultGustDifferentialAmberLimitPerc = 30;
        public const int DefaultGustDifferentialGreenLimitPerc = 20;
        public const int DefaultMaximumFlyableTemperatureCelsius = 50;
        public const int DefaultMaxRegulatoryAltitudeInMetres = 121;
        public const int DefaultMinimumFlyableTemperatureCelsius = -5;
        public const int DefaultOverallSafetyGreenLimitPerc = 100;
        public const int DefaultOverallSafetyRedLimitPerc = 80;
        public const int DefaultPrecipitationProbabilityAmberLimitPerc = 80;
        public const int DefaultPrecipitationProbabilityGreenLimitPerc = 70;
        public const int DefaultVisibilityMinMetres = 500;
        public const int DefaultVisibilitySafeMetres = 1000;
        public const int DefaultWindSpeedAmberLimitKmh = 20;
        public const int DefaultWindSpeedGreenLimitKmh = 10;
    }

    public static class DialogConstants
    {
        public const string Ok = "OK";
    }

    public static class ErrorMessageConstants
    {
        public const string NoAircraftSelected = "No aircraft selected. Please select an aircraft and try again.";
    }

    public static class ImageConstants
    {
        public const string SwitchNo = "no.png";
        public const string SwitchNoSubtle = "noSubtle.png";
        public const string SwitchYes = "yes.png";
    }
}
