/*
 * Shows a popup dialog that logs a telemetry event named after its runtime type when it is
 * created. The OK button and the back button both pop it with animation, while background taps
 * return false.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

using GarveRen.Helpers;

using Alvoro.Helpers;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeatherSafetyIndexKeyDialog : PopupPage, IDisposable
    {
        public WeatherSafetyIndexKeyDialog()
        {
            TelemetryHelper.TrackEvent(this.GetType().Name);

            InitializeComponent();
        }

        public void Dispose()
        {

        }

        protected override bool OnBackButtonPressed()
        {
            CloseDialog();
            // Returning true marks the back press as handled, so the page underneath is not also
            // navigated back.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            //not allowed
            return false;
        }

        private async void CloseDialog()
        {
            await Navigation.PopPopupAsync(true);
        }

        private void OK_OnClicked(object sender, EventArgs e)
        {
            CloseDialog();
        }
    }
}
