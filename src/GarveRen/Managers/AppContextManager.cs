using Alvoro.Common.Enumerations;
using Alvoro.Interfaces;
using GarveRen.Managers;
using Xamarin.Forms;

[assembly: Dependency(typeof(AppContextManager))]

namespace GarveRen.Managers
{
    /// <summary>
    /// What this app is: its names, texts, links and the codes it reports to the service.
    /// </summary>
    public class AppContextManager : IAppContextManager
    {
        /// <summary>
        /// Image shown beside the aircraft entry of the menu.
        /// </summary>
        public string AircraftMenuImage() => "drone.png";

        /// <summary>
        /// Word for several aircraft.
        /// </summary>
        public string AircraftPluralText() => "Drones";

        /// <summary>
        /// Word for one aircraft.
        /// </summary>
        public string AircraftSingularText() => "Drone";

        /// <summary>
        /// Copyright line of the About page.
        /// </summary>
        public string AppCopyright() => "Copyright © GarveRen";

        /// <summary>
        /// Device type code (UserEnumerations.DeviceType) taken from the idiom the platform reports.
        /// </summary>
        public short AppDeviceType()
        {
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone:
                    return (short)UserEnumerations.DeviceType.Phone;
                case TargetIdiom.Tablet:
                    return (short)UserEnumerations.DeviceType.Tablet;
                case TargetIdiom.Desktop:
                    return (short)UserEnumerations.DeviceType.Desktop;
                default:
                    return (short)UserEnumerations.DeviceType.Unknown;
            }
        }

        /// <summary>
        /// Operating system code (UserEnumerations.OperatingSystem) taken from the platform.
        /// </summary>
        public short AppOs()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return (short)UserEnumerations.OperatingSystem.Android;
                case Device.iOS:
                    return (short)UserEnumerations.OperatingSystem.Ios;
                default:
                    return (short)UserEnumerations.OperatingSystem.Unknown;
            }
        }

        /// <summary>
        /// Source code (UserEnumerations.SourceType) of this app.
        /// </summary>
        public short AppSource() => (short)UserEnumerations.SourceType.GarveRenApp;

        /// <summary>
        /// Title shown on the start page and the menu.
        /// </summary>
        public string AppTitle() => "GarveRen";

        /// <summary>
        /// The app's web site, without scheme.
        /// </summary>
        public string AppWebSite() => "www.logbook.example";

        /// <summary>
        /// Wing type (AircraftEnumerations.WingType) of a new aircraft.
        /// </summary>
        public short DefaultWingType() => (short)AircraftEnumerations.WingType.MultiRotor;

        /// <summary>
        /// Store page of the app, for rating it.
        /// </summary>
        public string PlaystoreUrl() => "https://store.example/apps/garveren";
    }
}
