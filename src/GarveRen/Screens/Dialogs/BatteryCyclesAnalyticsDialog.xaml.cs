/*
 * Shows a popup that presents battery cycle analytics through a view model built from a title, a
 * cycle list and a voltage range, and bound as the page's binding context. Closing by back button
 * or Cancel button pops the popup first, then raises Cancelled. The Cycles button opens another
 * instance of this same dialog with the same data. It listens for that child's Cancelled and then
 * unsubscribes and disposes it. Dispose releases any child first, then the view model.
 */
using System;
using System.Collections.ObjectModel;
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatteryCyclesAnalyticsDialog : PopupPage, IDisposable
    {
        public delegate void CancelledEventHandler();
        public event CancelledEventHandler Cancelled;

        private BatteryCyclesAnalyticsDialogViewModel _model;
        /// <summary>
        /// Child opened by Cycles_OnClicked; kept so its Cancelled handler can be removed and the
        /// child disposed.
        /// </summary>
        private BatteryCyclesAnalyticsDialog _batteryCyclesAnalyticsDialog;

        public BatteryCyclesAnalyticsDialog(string title, ObservableCollection<BatteryCycleListItem> batteryCycles, decimal maxVoltage, decimal minVoltage)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _model = new BatteryCyclesAnalyticsDialogViewModel(title, batteryCycles, maxVoltage, minVoltage);

            BindingContext = _model;
        }

        public void Dispose()
        {
            DisposeBatteryCyclesAnalyticsDialog();

            _model?.Dispose();
            _model = null;
        }

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true marks the back press as handled, so the page's default back
            // navigation does not run alongside CancelDialog.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        async void CancelDialog()
        {
            await Navigation.PopPopupAsync();

            // Raised only after the popup has left the stack, so a parent's handler disposes a
            // dialog that is already off screen.
            Cancelled?.Invoke();
        }

        void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        void Cycles_OnClicked(object sender, EventArgs e)
        {
            // The child takes its values from this dialog's model, so it shows the same title,
            // cycles and voltage limits.
            _batteryCyclesAnalyticsDialog = new BatteryCyclesAnalyticsDialog(_model.Title, _model.BatteryCycles, _model.MaxVoltage, _model.MinVoltage);
            _batteryCyclesAnalyticsDialog.Cancelled += BatteryCyclesAnalyticsDialogCancelled;
            Device.BeginInvokeOnMainThread(
                async () => await Navigation.PushPopupAsync(_batteryCyclesAnalyticsDialog));
        }

        void BatteryCyclesAnalyticsDialogCancelled()
        {
            DisposeBatteryCyclesAnalyticsDialog();
        }

        void DisposeBatteryCyclesAnalyticsDialog()
        {
            // The null check makes repeated calls harmless, for example Dispose after the child
            // has already been cancelled.
            if (_batteryCyclesAnalyticsDialog == null) return;

            _batteryCyclesAnalyticsDialog.Cancelled -= BatteryCyclesAnalyticsDialogCancelled;
            _batteryCyclesAnalyticsDialog.Dispose();
            _batteryCyclesAnalyticsDialog = null;
        }
    }
}
