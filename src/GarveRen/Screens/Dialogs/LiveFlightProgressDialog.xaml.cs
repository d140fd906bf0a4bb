/*
 * A popup shown during a live flight lets the user cancel the flight or end it; both paths close
 * the popup and report the outcome through the CancelAndDelete or LandingSelected events. Ending a
 * flight stops it on the view model, asks whether to keep it if it lasted under a minute, and
 * saves it. For wing type 1 a successful save finishes the flight at once; other wing types then
 * open a landing selection dialog, whose Selected callback stores the landing, saves again and
 * raises LandingSelected. The view model is shared by every step and is also the binding context.
 */
using System;
using System.Threading.Tasks;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveFlightProgressDialog : PopupPage, IDisposable
    {
        public delegate void SelectionEventHandler();

        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// Holds the landing selection dialog from its creation until its Selected callback, so
        /// that callback can detach and dispose it; it is null otherwise.
        /// </summary>
        private LandingSelectionDialog _landingSelectionDialog;
        private readonly LiveFlightDialogViewModel _model;

        public event SelectionEventHandler CancelAndDelete;

        public event SelectionEventHandler LandingSelected;

        public LiveFlightProgressDialog(IIocContainer iocContainer, LiveFlightDialogViewModel model)
        {
            Alvoro.Helpers.TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _iocContainer = iocContainer;
            _model = model;
            BindingContext = _model;
        }

        public void Dispose() {}

        /// <summary>
        /// Returning true marks the back press as handled, so the hardware back button cannot close
        /// the live flight popup.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        private async Task<bool> SaveFlight(bool showToast)
        {
            // IsNew is cleared before every save, including the second save made after a landing
            // is chosen.
            _model.IsNew = false;

            _iocContainer.LockManager.WaitForOfflineSyncIfNecessary();
            var result = await _model.Save();
            if (result.IsValid())
            {
                if (showToast)
                {
                    _iocContainer.ToastManager.ShortAlert("Flight saved");
                }
                return true;
            }
            // A failed save shows the result's text and returns false, which EndFlight treats like
            // a cancellation.
            await DisplayAlert("Error", result.ToString(), "OK");
            return false;
        }

        private async void ButtonCancel_OnClicked(object sender, EventArgs e)
        {
            var result = await DisplayAlert("Confirmation", "Are you sure you would like to cancel the flight?", "Yes", "No");
            if (!result) return;
            await Navigation.PopPopupAsync();
            if (CancelAndDelete != null)
            {
                CancelAndDelete();
            }
        }

        private async void EndFlight_OnClicked(object sender, EventArgs e)
        {
            _model.LiveFlightDialogViewModelHelper.EndFlight();

            // A duration of 45 seconds gives TotalSeconds 45, which is below 60 and triggers the
            // prompt; exactly 60 seconds does not.
            if (_model.Duration.TotalSeconds < 60)
            {
                var result = await DisplayAlert("Confirmation", "The flight was less than 1 minute. Would you like to keep the flight?", "Yes", "No");
                if (!result)
                {
                    if (CancelAndDelete != null)
                    {
                        CancelAndDelete();
                    }
                    await Navigation.PopPopupAsync();
                    return;
                }
            }

            // The toast is shown only for wing type 1, because other wing types save again with a
            // toast once a landing is chosen.
            var flightSaved = await SaveFlight(_model.WingType == 1);
            if (flightSaved)
            {
                if (_model.WingType == 1)
                {
                    await Navigation.PopPopupAsync();
                    // No landing to ask for: the flight's end is reported and the live flight
                    // dialog closes as after a landing.
                    LandingSelected?.Invoke();
                }
                else
                {
                    // The landing values are read into locals before the popup is popped and are
                    // then passed to the new landing dialog.
                    var landingType = _model.Model.LandingType;
                    var wasCrossWindLanding = _model.Model.WasCrossWindLanding;
                    var wasDeadStickLanding = _model.Model.WasDeadStickLanding;
                    var wingType = _model.WingType;
                    await Navigation.PopPopupAsync();

                    _landingSelectionDialog = new LandingSelectionDialog(_iocContainer, landingType, wasCrossWindLanding, wasDeadStickLanding, wingType, false);
                    _landingSelectionDialog.Selected += LandingSelectionDialogSelected;
                    // The push is queued on the main thread and runs after this popup has been
                    // removed.
                    Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_landingSelectionDialog));
                }
            }
            else
            {
                await Navigation.PopPopupAsync();
                if (CancelAndDelete != null)
                {
                    CancelAndDelete();
                }
            }
        }

        private async void LandingSelectionDialogSelected(short? landingType, bool? wasCrossWindLanding,
            bool? wasDeadStickLanding)
        {
            // The dialog is detached and disposed first, so the field is null again before the
            // landing is saved.
            DisposeLandingSelectionDialog();

            _model.SetLanding(landingType, wasCrossWindLanding, wasDeadStickLanding);
            await SaveFlight(true);

            // LandingSelected is raised whether or not the second save succeeded, because the
            // result of SaveFlight is not checked here.
            if (LandingSelected != null)
            {
                LandingSelected();
            }
        }

        private void DisposeLandingSelectionDialog()
        {
            // A second call finds the field null and does nothing.
            if (_landingSelectionDialog == null) return;
            _landingSelectionDialog.Selected -= LandingSelectionDialogSelected;
            _landingSelectionDialog.Dispose();
            _landingSelectionDialog = null;
        }
    }
}
