/*
 * Shows a popup dialog where the user toggles five aircraft filter flags and gets the result back.
 * Each button click flips one boolean on a view model that the constructor creates and binds as
 * the binding context. OK copies all five values, closes the popup, then raises Selected with
 * them. Cancel or the back button closes it and raises Cancelled. Dispose releases the view model
 * and sets it to null, so no click handler may run after it.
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
    public partial class AircraftFilterDialog : PopupPage, IDisposable
    {
        #region Fields

        private AircraftFilterDialogViewModel _model;

        #endregion

        #region Constructor

        public AircraftFilterDialog(IIocContainer iocContainer)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _model = new AircraftFilterDialogViewModel(iocContainer);
            BindingContext = _model;
        }

        #endregion

        #region Events

        public event SelectionEventHandler Selected;
        public event CancelledEventHandler Cancelled;

        #endregion

        #region Delegates

        public delegate void SelectionEventHandler(bool active, bool retired, bool fixedWing, bool rotaryWing, bool multiRotor);

        public delegate void CancelledEventHandler();

        #endregion

        #region IDisposable impl

        public void Dispose()
        {
            _model?.Dispose();
            _model = null;
        }

        #endregion

        #region Overrides

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true marks the back press as handled, so the platform does not navigate
            // back by default; CancelDialog closes the popup instead.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped.
            return false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Cancelled is raised only after the popup has been removed, so handlers see the dialog
        /// already closed.
        /// </summary>
        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }

        private void Active_OnClicked(object sender, EventArgs e)
        {
            _model.Active = !_model.Active;
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void OK_OnClicked(object sender, EventArgs e)
        {
            // The flags are copied before the awaited pop, so Selected receives the values as they
            // were when OK was clicked.
            var active = _model.Active;
            var retired = _model.Retired;
            var fixedWing = _model.FixedWing;
            var rotaryWing = _model.RotaryWing;
            var multiRotor = _model.MultiRotor;

            await Navigation.PopPopupAsync();
            Selected?.Invoke(active, retired, fixedWing, rotaryWing, multiRotor);
        }

        private void FixedWing_OnClicked(object sender, EventArgs e)
        {
            _model.FixedWing = !_model.FixedWing;
        }

        private void MultiRotor_OnClicked(object sender, EventArgs e)
        {
            _model.MultiRotor = !_model.MultiRotor;
        }

        private void Retired_OnClicked(object sender, EventArgs e)
        {
            _model.Retired = !_model.Retired;
        }

        private void RotaryWing_OnClicked(object sender, EventArgs e)
        {
            _model.RotaryWing = !_model.RotaryWing;
        }

        #endregion
    }
}
