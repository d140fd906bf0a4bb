using System;
using System.Collections.Generic;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

namespace GarveRen.Screens.Dialogs{
    /// <inheritdoc cref="PopupPage" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AbsoluteNoFlyZoneDialog : PopupPage, IDisposable
    {
        
        #region Construction

        /// constructor
        public AbsoluteNoFlyZoneDialog(IIocContainer iocContainer, string flightLatitude, string flightLongitude, IEnumerable<LegalLocationItem> illegalLocations, NoFlyZoneItem noFlyZoneItem, bool isHistorical, bool isPermissionSelectionVisible)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
            _iocContainer = iocContainer;
            _illegalLocations = illegalLocations;
            _isHistorical = isHistorical;

            if (_isHistorical)
            {
                // For past flights the row states a recorded fact instead of offering a choice,
                // and the warning banner is hidden below.
                PermissionText.Text = "Had permission";
            }

            WarningFrame.IsVisible = !_isHistorical;

            // Only the coordinates and the zone item feed this view model; the other inputs are
            // not used by this dialog.
            _model = new NoFlyZoneDialogViewModel(flightLatitude, flightLongitude, null, null, noFlyZoneItem, null, null, null, null)
            {
                IsPermissionSelectionVisible = isPermissionSelectionVisible
            };

            BindingContext = _model;
        }

        #endregion

        #region Interface / Abstract

        /// <inheritdoc />
        public void Dispose()
        {
            // The child map popup is released first, since it holds a handler that points back to
            // this instance.
            DisposeViolatedLocationMapDialog();
            _model?.Dispose();
            _model = null;
        }
        #endregion

        #region Overridden Methods

        /// Called when [back button pressed].
        protected override bool OnBackButtonPressed()
        {
            // Hardware back behaves like OK: it pops the popup and raises Selected, and returning
            // true stops the platform from also handling the press.
            DialogSelected();
            return true;
        }

        /// Called when [back ground clicked].
        protected override bool OnBackgroundClicked()
        {
            //do not dispose on background click                     
            return false;
        }
        #endregion




        #region Event Handlers

        /// <summary>
        /// Handles the OnClicked event of the Map control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Map_OnClicked(object sender, EventArgs e)
        {
            // A new map popup is built on every tap. Any earlier one is only disposed through its
            // Cancelled event or through Dispose here.
            _violatedLocationMapDialog = new ViolatedLocationMapDialog(_iocContainer, _model.FlightLatitude, _model.FlightLongitude, _illegalLocations, null, _model.NoFlyZoneItem);

            _violatedLocationMapDialog.Cancelled += ViolatedLocationMapDialogCancelled;

            // The push is sent to the main thread because the tap handler does not await it and
            // navigation must run on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_violatedLocationMapDialog);
            });

        }

        /// <summary>
        /// Handles the Clicked event of the OK button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OK_OnClicked(object sender, EventArgs e)
        {
            DialogSelected();
        }

        /// <summary>
        /// Handles the Tapped event of the Permission control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private async void Permission_OnClicked(object sender, EventArgs e)
        {
            // Historical flights are read-only: the toggle is refused here even if the permission
            // row is visible, and the popup stays open.
            if (_isHistorical)
            {
                await DisplayAlert("Information", "Flight is READ ONLY - you may not change permission/s for an historical flight.", "OK");
                return;
            }

            // Each tap flips the flag on the shared NoFlyZoneItem in place, and the popup then
            // closes, so one tap records exactly one change for the Selected subscriber.
            _model.NoFlyZoneItem.HavePermission = !_model.NoFlyZoneItem.HavePermission;
            _model.SetupPermissionSwitchImage();
            DialogSelected();
        }

        /// <summary>
        /// Dialogs the cancelled.
        /// </summary>
        private void ViolatedLocationMapDialogCancelled()
        {
            DisposeViolatedLocationMapDialog();
        }

        #endregion

        #region Delegates and Events

        /// Selection event handler
        /// <param name="noFlyZoneItem"></param>
        public delegate void SelectionEventHandler(NoFlyZoneItem noFlyZoneItem);

        /// Occurs when Selected Event is run.
        public event SelectionEventHandler Selected;

        #endregion

        #region Misc Methods

        /// <summary>
        /// Dialogs the selected.
        /// </summary>
        private async void DialogSelected()
        {
            // The item is read before the pop so the subscriber gets the same instance even if the
            // popup is torn down while the pop is awaited.
            NoFlyZoneItem noFlyZoneItem = _model.NoFlyZoneItem;
            // The popup is removed before Selected fires, so a handler that opens another popup
            // does not stack it on top of this one.
            await Navigation.PopPopupAsync();
            Selected?.Invoke(noFlyZoneItem);
        }

        /// <summary>
        /// Disposes the violated location map dialog.
        /// </summary>
        private void DisposeViolatedLocationMapDialog()
        {
            if (_violatedLocationMapDialog == null)
            {
                return;
            }

            // Unhooking before disposing stops a late Cancelled event from calling back into this
            // popup after the map dialog is gone.
            _violatedLocationMapDialog.Cancelled -= ViolatedLocationMapDialogCancelled;
            _violatedLocationMapDialog.Dispose();
            _violatedLocationMapDialog = null;
        }

        #endregion



        #region Fields

        private readonly IEnumerable<LegalLocationItem> _illegalLocations;
        private readonly IIocContainer _iocContainer;
        private readonly bool _isHistorical;
        private NoFlyZoneDialogViewModel _model;
        private ViolatedLocationMapDialog _violatedLocationMapDialog;

        #endregion
    }
}
