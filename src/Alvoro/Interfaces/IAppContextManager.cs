using static Alvoro.Common.Enumerations.AircraftEnumerations;

namespace Alvoro.Interfaces
{
    public interface IAppContextManager
    {
        string AircraftMenuImage();
        string AircraftPluralText();
        string AircraftSingularText();
        string AppCopyright();
        /// <summary>
        /// These codes are returned as short rather than enum types.
        /// </summary>
        short AppDeviceType();
        short AppOs();
        short AppSource();
        string AppTitle();
        string AppWebSite();
        short DefaultWingType();
        string PlaystoreUrl();
    }
}
