/*
 * Shows a popup where the user views or edits a landing type and two flags, crosswind and
 * dead-stick, all held in a view model built in the constructor and bound to the page. Tapping the
 * landing type opens a nested list popup, and the item picked there is written back to the model.
 * OK and the back button both close the popup and then raise Selected with the model's current
 * values. Dispose releases the nested list popup and the model.
 */
using Alvoro.Helpers;
using Alvoro.ViewModels;
using JetBrains.Annotations;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingSelectionDialog : IDisposable
    {
        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// Set only while the nested list popup is open; DisposeLandingListDialog unhooks its
        /// handlers and clears it.
        /// </summary>
        private ListDialog _landingListDialog;
        private LandingSelectionDialogViewModel _model;

        public LandingSelectionDialog(IIocContainer iocContainer, short landingType, bool wasCrossWindLanding, bool wasDeadStickLanding, short wingType, bool isReadOnly = false)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();

            _iocContainer = iocContainer;
            _model = new LandingSelectionDialogViewModel(_iocContainer, landingType, wasCrossWindLanding, wasDeadStickLanding, wingType, isReadOnly);
            BindingContext = _model;
        }

        public event SelectionEventHandler Selected;

        public void Dispose()
        {
            DisposeLandingListDialog();
            _model?.Dispose();
            _model = null;
        }

        protected override bool OnBackButtonPressed()
        {
            // Back closes the dialog the same way OK does, so the values are still reported, and
            // returning true marks the press as handled.
            DialogSelected();
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped.
            return false;
        }

        private async void DialogSelected()
        {
            // The values are copied before the await, so raising the event does not read _model
            // afterwards, when it may already have been disposed and set to null.
            var landingType = _model.LandingType;
            var wasCrossWindLanding = _model.WasCrossWindLanding;
            var wasDeadStickLanding = _model.WasDeadStickLanding;

            await Navigation.PopPopupAsync();
            Selected?.Invoke(landingType, wasCrossWindLanding, wasDeadStickLanding);
        }

        private void DisposeLandingListDialog()
        {
            if (_landingListDialog == null)
                return;

            // The handlers are removed before disposal so that neither one can run on a released
            // dialog.
            _landingListDialog.Selected -= LandingListDialogSelected;
            _landingListDialog.Cancelled -= LandingListDialogCancelled;
            _landingListDialog.Dispose();
            _landingListDialog = null;
        }

        [UsedImplicitly]
        private void CrossWind_OnClicked(object sender, EventArgs e)
        {
            if (_model.IsNotReadOnly)
                _model.ToggleCrossWind();
        }

        [UsedImplicitly]
        private void DeadStick_OnClicked(object sender, EventArgs e)
        {
            if (_model.IsNotReadOnly)
                _model.ToggleDeadStick();
        }

        private void LandingListDialogCancelled()
        {
            DisposeLandingListDialog();
        }

        private void LandingListDialogSelected(string selection)
        {
            DisposeLandingListDialog();
            _model.SetLandingType(selection);
        }

        [UsedImplicitly]
        private void LandingType_OnClicked(object sender, EventArgs e)
        {
            // In read-only mode the tap is ignored and no list popup opens.
            if (!_model.IsNotReadOnly)
                return;

            // The options offered depend on the model's wing type.
            _landingListDialog = new ListDialog("SELECT LANDING TYPE", _iocContainer.FlightHelper.LandingTypeSelection(_model.WingType), true);
            _landingListDialog.Selected += LandingListDialogSelected;
            _landingListDialog.Cancelled += LandingListDialogCancelled;

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_landingListDialog); });
        }

        [UsedImplicitly]
        private void OK_OnClicked(object sender, EventArgs e)
        {
            DialogSelected();
        }

        /// <summary>
        /// The parameters are nullable, but this dialog always passes the model's values.
        /// </summary>
        public delegate void SelectionEventHandler(short? landingType, bool? wasCrossWindLanding, bool? wasDeadStickLanding);
    }
}
