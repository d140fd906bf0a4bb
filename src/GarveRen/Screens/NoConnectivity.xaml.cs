/*
 * Shows the no-connectivity page, logging a telemetry event under the type name and setting the
 * title text from the container's app title.
 */
using Alvoro.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoConnectivity : ContentPage
    {
        /// <summary>
        /// No connectivity screen.
        /// </summary>
        public NoConnectivity(IIocContainer iocContainer)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();
            TitleText.Text = iocContainer.AppContextManager.AppTitle();
        }
    }
}
