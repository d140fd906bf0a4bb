/*
 * Shows a popup help dialog that binds to a view model built from a title and two texts, logs a
 * telemetry event when created, and closes only through the back button or OK.
 */
using System;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeatherSafetyIndexHelpDialog : PopupPage, IDisposable
    {
        private WeatherSafetyIndexHelpDialogViewModel _model;

        public WeatherSafetyIndexHelpDialog(IIocContainer iocContainer, string title, string why, string how)
        {
            // The event name is the runtime type name, so a subclass would report its own name.
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
            _model = new WeatherSafetyIndexHelpDialogViewModel(iocContainer, title, why, how);
            BindingContext = _model;
        }

        public void Dispose()
        {
            _model.Dispose();
        }

        protected override bool OnBackButtonPressed()
        {
            CloseDialog();
            // Returning true marks the back press as handled, so only CloseDialog closes the
            // popup.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the dialog open when the area outside it is tapped.
            return false;
        }

        private async void CloseDialog()
        {
            // Callers do not await this pop; it runs without blocking them.
            await Navigation.PopPopupAsync();
        }

        private void OK_OnClicked(object sender, EventArgs e)
        {
            CloseDialog();
        }
    }
}
