/*
 * Shows a popup describing a no-fly zone with why, do and don't guidance lists, lets the user
 * toggle permission for the zone, and reports the zone item back through the Selected event. The
 * constructor builds a view model from the flight position and texts, binds it, then fills three
 * stack layouts with wrapped labels. Closing by OK, back button or permission toggle pops the
 * popup first and only then raises Selected with the item read beforehand. A map popup of the
 * illegal locations can be pushed on top; it is unsubscribed and disposed when it cancels or when
 * this dialog is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvoro.ViewModels;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;

namespace GarveRen.Screens.Dialogs
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class NoFlyZoneDialog : PopupPage, IDisposable
    {
        /// <summary>
        /// Delegate and event declarations for no-fly zone selection OK button
        /// Param is selected NoFlyZoneItem
        /// </summary>
        public delegate void SelectionEventHandler(NoFlyZoneItem noFlyZoneItem);

        #region Declarations/Constructor

        /// <summary>
        /// Kept only to hand on to the map popup opened from Map_OnClicked.
        /// </summary>
        private readonly IEnumerable<LegalLocationItem> _illegalLocations;
        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// When true, Permission_OnClicked refuses to change permission and only shows an alert.
        /// </summary>
        private readonly bool _isHistorical;
        private NoFlyZoneDialogViewModel _model;
        /// <summary>
        /// Holds the open map popup so its Cancelled handler can be detached and it can be
        /// disposed; null when none is open.
        /// </summary>
        private ViolatedLocationMapDialog _violatedLocationMapDialog;

        /// <summary>
		/// Constructor
		/// </summary>
        public NoFlyZoneDialog(
            IIocContainer iocContainer,
            string flightLatitude,
            string flightLongitude,
            IEnumerable<LegalLocationItem> illegalLocations,
            string description,
            string icon,
            NoFlyZoneItem noFlyZoneItem,
            List<string> whyList,
            List<string> doList,
            List<string> dontList,
            string permissionText,
            bool isHistorical,
            bool isPermissionSelectionVisible
        )
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _iocContainer = iocContainer;
            _illegalLocations = illegalLocations;
            _isHistorical = isHistorical;

            // The view model must exist before binding and before SetupLists, which reads its
            // three lists.
            _model = new NoFlyZoneDialogViewModel(flightLatitude, flightLongitude, description, icon, noFlyZoneItem, whyList, doList, dontList, permissionText);
            _model.IsPermissionSelectionVisible = isPermissionSelectionVisible;

            BindingContext = _model;

            // Runs after InitializeComponent because the target stack layouts are created from the
            // XAML.
            SetupLists();
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Dialog selection event - fires when user selects a no-fly zone to use for legality verification
        /// </summary>
        public event SelectionEventHandler Selected;

        #endregion

        #region Housekeeping methods

        public void Dispose()
        {
            DisposeViolatedLocationMapDialog();

            // Nulling the model means a repeated Dispose call skips it; the map popup likewise
            // returns early once null.
            _model?.Dispose();
            _model = null;
        }
        #endregion

        #region Override methods
        protected override bool OnBackButtonPressed()
        {
            // Back acts like OK, closing and reporting the item; returning true stops the
            // platform's own back navigation.
            DialogSelected();
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open on a background tap, so it closes only through
            // OK, back or permission.
            return false;
        }

        #endregion

        #region Private methods
        private void AddListToStackLayout(StackLayout stackLayout, List<string> list)
        {
            // Each string becomes one word-wrapped label; an empty list adds nothing.
            foreach (var item in list)
            {
                var label = new Label
                {
                    Text = item,
                    Style = (Style)Application.Current.Resources["labelStandardNoMargin"],
                    Margin = new Thickness(10, 0, 10, 0),
                    LineBreakMode = LineBreakMode.WordWrap
                };
                stackLayout.Children.Add(label);
            }
        }

        /// <summary>
		/// Dialog selection event - fires when user selects a no-fly zone to use for legality verification and returns this no-fly zone the the calling parent.
		/// </summary>
		private async void DialogSelected()
        {
            // Read before awaiting the pop so the handler receives the item current when closing
            // began.
            var item = _model.NoFlyZoneItem;

            await Navigation.PopPopupAsync();

            // Raised after the popup is removed; with no subscribers nothing happens.
            Selected?.Invoke(item);
        }

        /// <summary>
        /// Close map dialog and dispose of it...
        /// </summary>
        private void DisposeViolatedLocationMapDialog()
        {
            //Check to see if we are still referencing this dialog
            if (_violatedLocationMapDialog == null)
                return;

            //Detach the event handler from the map dialog
            _violatedLocationMapDialog.Cancelled -= ViolatedLocationMapDialogCancelled;

            //Dispose of this dialog and set to null
            _violatedLocationMapDialog.Dispose();
            _violatedLocationMapDialog = null;
        }
        private void SetupLists()
        {
            AddListToStackLayout(WhyStackLayout, _model.WhyList);
            AddListToStackLayout(DoStackLayout, _model.DoList);
            AddListToStackLayout(DontStackLayout, _model.DontList);
        }

        #endregion

        #region ClickEvents

        private void Map_OnClicked(object sender, EventArgs e)
        {
            // A new map popup is built on each click from the model's flight position and zone
            // item.
            _violatedLocationMapDialog = new ViolatedLocationMapDialog(
                _iocContainer,
                _model.FlightLatitude,
                _model.FlightLongitude,
                _illegalLocations,
                null,
                _model.NoFlyZoneItem
            );

            _violatedLocationMapDialog.Cancelled += ViolatedLocationMapDialogCancelled;

            // Pushing is posted to the main thread because navigation must run on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_violatedLocationMapDialog);
            });
        }

        private void OK_OnClicked(object sender, EventArgs e)
        {
            DialogSelected();
        }

        private async void Permission_OnClicked(object sender, EventArgs e)
        {
            if (_isHistorical)
            {
                // Historical flights are read only, so the dialog stays open and the item is left
                // unchanged.
                await DisplayAlert("Information", "Flight is READ ONLY - you may not change permission/s for an historical flight.", "OK");
            }
            else
            {
                // Flips the flag, for example false to true, refreshes the switch image to match,
                // then closes and reports at once.
                _model.NoFlyZoneItem.HavePermission = !_model.NoFlyZoneItem.HavePermission;
                _model.SetupPermissionSwitchImage();

                DialogSelected();
            }
        }

        #endregion ClickEvents

        #region Dialog Events

        private void ViolatedLocationMapDialogCancelled()
        {
            // A cancelled map popup is released here so it is not kept or handled again.
            DisposeViolatedLocationMapDialog();
        }
        #endregion Dialog Events
    }
}
