/*
 * Shows a popup where the user toggles three wing-type flags, starting from the values passed to
 * the constructor and kept in a view model bound to the page. Each toggle button forwards to the
 * model. OK reads the three flags, closes the popup, then raises Selected with them. Cancel or the
 * back button closes it and raises Cancelled.
 */
using System;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WingTypeSelectionDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
    {
        private WingTypeSelectionDialogViewModel _model;

        public delegate void CancelledEventHandler();

        public event CancelledEventHandler Cancelled;

        public delegate void SelectionEventHandler(bool fixedWing, bool rotaryWing, bool multiRotor);

        public event SelectionEventHandler Selected;

        public WingTypeSelectionDialog(bool fixedWing, bool rotaryWing, bool multiRotor)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
            _model = new WingTypeSelectionDialogViewModel(fixedWing, rotaryWing, multiRotor);
            BindingContext = _model;
        }

        public void Dispose()
        {
            _model?.Dispose();
            _model = null;
        }

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true stops the platform's default back handling, so closing goes through
            // CancelDialog and Cancelled is raised.
            return true;
        }

        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            // Raised only after the popup has finished closing.
            Cancelled?.Invoke();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped.
            return false;
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void OK_OnClicked(object sender, EventArgs e)
        {
            // The flags are captured before the popup is popped, so Selected receives the values
            // present when OK was tapped.
            var fixedWing = _model.FixedWing;
            var rotaryWing = _model.RotaryWing;
            var multiRotor = _model.MultiRotor;
            await Navigation.PopPopupAsync();
            Selected?.Invoke(fixedWing, rotaryWing, multiRotor);
        }

        private void FixedWing_OnClicked(object sender, EventArgs e)
        {
            _model.ToggleFixedWing();
        }
        private void MultiRotor_OnClicked(object sender, EventArgs e)
        {
            _model.ToggleMultiRotor();
        }
        private void RotaryWing_OnClicked(object sender, EventArgs e)
        {
            _model.ToggleRotaryWing();
        }
    }
}
