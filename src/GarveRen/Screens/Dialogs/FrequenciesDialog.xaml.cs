/*
 * Shows an airport's radio frequencies in a popup, building one styled row per frequency in code
 * from the view model it is given. The popup closes through the back button or the OK button. Both
 * paths pop the dialog and then raise Cancelled. Tapping outside the popup does not close it.
 */
using System;
using System.Collections.Generic;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrequenciesDialog : PopupPage, IDisposable
    {
        public delegate void CancelledEventHandler();

        public FrequenciesDialog(AirportDialogViewModel airportDialogViewModel)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

			InitializeComponent();

            var viewModel = airportDialogViewModel;

            BindingContext = viewModel;

            // This runs after InitializeComponent because ListLayout comes from the XAML. An empty
            // collection leaves the list blank.
            SetupList(viewModel.AirportItem.AirportFrequencies);
		}

        public event CancelledEventHandler Cancelled;

        public void Dispose()
        {
        }

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true stops the default back handling, so the popup closes only through
            // CancelDialog.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the dialog open when the area outside it is tapped.
            return false;
        }

        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            // Handlers run only after the pop has been awaited, so the dialog is already gone when
            // they are called.
            Cancelled?.Invoke();
        }

        private void SetupList(IEnumerable<AirportFrequencyItem> frequencies)
        {
            foreach (var frequency in frequencies)
            {
                var frequencyLayout = new StackLayout
                {
                    Style = (Style)Application.Current.Resources["chooser"],
                    Margin = new Thickness(0)
                };

                var frequencyLabel = new Label
                                         {
                                             Text = $"{frequency.Description} : {frequency.FrequencyMhz}",
                                             Style = (Style) Application.Current.Resources["chooserText"],
                                             FontSize = 15
                                         };

                frequencyLayout.Children.Add(frequencyLabel);

                ListLayout.Children.Add(frequencyLayout);
            }
        }

        private void OK_OnClicked(object sender, System.EventArgs e)
        {
            CancelDialog();
        }
    }
}
