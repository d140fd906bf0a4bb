/*
 * Shows a popup listing the airports and no-fly zones a flight location falls foul of, one
 * tappable row per location, red without permission and green with it. Tapping a row opens a
 * detail popup chosen by the location's type and zone category. When that popup reports back, the
 * row is found again by its description text and recoloured, and the view model refreshes its
 * permission switch image. Each child popup is held in a field until its callback or Dispose
 * unsubscribes, disposes and clears it. Closing by OK, back or the permission toggle pops this
 * popup and raises Selected with whether every location has permission.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using Alvoro.ViewModels;
using GarveRen.Helpers;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViolatedLocationsDialog : IDisposable
    {
        #region Instance Variables

        /// <summary>
        /// Each child popup field is set just before it is pushed and stays set until its Selected
        /// or Cancelled callback, or Dispose, releases it.
        /// </summary>
        private AbsoluteNoFlyZoneDialog _absoluteNoFlyZoneDialog;
        private AirportDialog _airportDialog;
        /// <summary>
        /// Kept as passed in so the map popup can be opened with the constructor's own sequence
        /// rather than the model's copy.
        /// </summary>
        private readonly IEnumerable<LegalLocationItem> _illegalLocations;
        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// Puts the dialog into read-only mode: it changes the header texts and the confirmation
        /// wording, and it blocks the permission toggle.
        /// </summary>
        private readonly bool _isHistorical;
        private ILegalLocationHelper _legalLocationHelper;
        /// <summary>
        /// Holds the flight coordinates, the illegal locations and the permission state; set to
        /// null by Dispose.
        /// </summary>
        private ViolatedLocationsDialogViewModel _model;
        private NoFlyZoneDialog _noFlyZoneDialog;
        private ViolatedLocationMapDialog _violatedLocationMapDialog;

        #endregion

        /// <summary>
        /// Receives the model's HaveAllPermissions value as it stood when the popup was closed.
        /// </summary>
        public delegate void SelectionEventHandler(bool allLocationsHavePermission);

        #region Events

        public event SelectionEventHandler Selected;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The two coordinate strings are handed straight to the view model, which every child
        /// popup later reads them back from.
        /// </summary>
        public ViolatedLocationsDialog(IIocContainer iocContainer, string flightLatitude, string flightLongitude,
            IEnumerable<LegalLocationItem> illegalLocations, bool isHistorical, bool isPermissionSelectionVisible)
        {
            // Records one telemetry event per dialog opened, named after the runtime type.
            TelemetryHelper.TrackEvent(GetType().Name);

            // Must run before the header labels are touched, because PermissionText and LegalText
            // exist only once the XAML is loaded.
            InitializeComponent();

            _iocContainer = iocContainer;
            _illegalLocations = illegalLocations;
            _isHistorical = isHistorical;

            // For a past flight the wording switches to past tense; the default texts come from
            // the XAML.
            if (_isHistorical)
            {
                PermissionText.Text = "Had all permissions / Under ATC control";
                LegalText.Text = "It was unsafe / illegal to fly at the location for the following reason/s:";
            }

            _legalLocationHelper = new LegalLocationHelper();
            // The same helper instance is shared with the model and is used later for range texts
            // and for tap lookups.
            _model = new ViolatedLocationsDialogViewModel(flightLatitude, flightLongitude, _illegalLocations,
                _legalLocationHelper);
            _model.IsPermissionSelectionVisible = isPermissionSelectionVisible;

            // The model is bound before SetupList, which builds its rows from the model's
            // IllegalLocations.
            BindingContext = _model;
            SetupList();
        }

        #endregion

        #region Public methods

        #region IDisposable implementation

        /// <summary>
        /// Child popups are released before the model, so their callbacks are unhooked before the
        /// model they would touch is disposed and set to null.
        /// </summary>
        public void Dispose()
        {
            _legalLocationHelper = null;
            DisposeViolatedLocationMapDialog();
            DisposeAbsoluteNoFlyZoneDialog();
            DisposeNoFlyZoneDialog();
            DisposeAirportDialog();
            _model?.Dispose();
            _model = null;
        }

        #endregion

        #endregion

        #region Event handling

        /// <summary>
        /// Returning true marks the hardware back press as handled, so the default navigation does
        /// not run and the popup closes through DialogSelected, which also raises Selected.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            DialogSelected();

            return true;
        }

        /// <summary>
        /// Returning false keeps the popup open when the area outside it is tapped, so the popup
        /// cannot be dismissed that way without Selected being raised.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        /// <summary>
        /// The permission flag is read before the await, so the value passed to Selected is the one
        /// from the moment the user closed the popup, not from after the pop finished.
        /// </summary>
        private async void DialogSelected()
        {
            var haveAllPermissions = _model.HaveAllPermissions;

            await Navigation.PopPopupAsync();

            Selected?.Invoke(haveAllPermissions);
        }

        /// <summary>
        /// Unhooking Selected before disposing stops a late callback from reaching this dialog;
        /// clearing the field lets the next tap create a new popup.
        /// </summary>
        private void DisposeAbsoluteNoFlyZoneDialog()
        {
            if (_absoluteNoFlyZoneDialog == null)
            {
                return;
            }

            _absoluteNoFlyZoneDialog.Selected -= AbsoluteNoFlyZoneSelectedFromDialog;
            _absoluteNoFlyZoneDialog.Dispose();
            _absoluteNoFlyZoneDialog = null;
        }

        private void DisposeAirportDialog()
        {
            if (_airportDialog == null)
            {
                return;
            }

            _airportDialog.Selected -= AirportDialogSelected;
            _airportDialog.Dispose();
            _airportDialog = null;
        }

        private void DisposeNoFlyZoneDialog()
        {
            if (_noFlyZoneDialog == null)
            {
                return;
            }

            _noFlyZoneDialog.Selected -= NoFlyZoneDialogSelected;
            _noFlyZoneDialog.Dispose();
            _noFlyZoneDialog = null;
        }

        private void DisposeViolatedLocationMapDialog()
        {
            if (_violatedLocationMapDialog == null)
            {
                return;
            }

            _violatedLocationMapDialog.Cancelled -= ViolatedLocationMapDialogCancelled;
            _violatedLocationMapDialog.Dispose();
            _violatedLocationMapDialog = null;
        }

        /// <summary>
        /// Relies on the row shape that SetupList builds: row child 1 is the description stack, and
        /// that stack's child 0 is the description label. The search stops and returns null at the
        /// first row whose slot is not a Label. If two locations share a description, the first
        /// matching row is returned.
        /// </summary>
        private StackLayout FindViolatedAirport(AirportItem airportItem)
        {
            foreach (var view in ListLayout.Children)
            {
                var stackLayout = view as StackLayout;
                var stackLayoutInsideStackLayout = stackLayout.Children[1] as StackLayout;
                var labelInsideStackLayout = stackLayoutInsideStackLayout.Children[0] as Label;

                if (labelInsideStackLayout == null)
                {
                    return null;
                }

                if (labelInsideStackLayout.Text == airportItem.Description)
                {
                    return stackLayout;
                }
            }

            return null;
        }

        /// <summary>
        /// Works the same way as FindViolatedAirport, but compares against the no-fly zone's
        /// description.
        /// </summary>
        private StackLayout FindViolatedNoFlyZone(NoFlyZoneItem noFlyZoneItem)
        {
            foreach (var view in ListLayout.Children)
            {
                var stackLayout = view as StackLayout;
                var stackLayoutInsideStackLayout = stackLayout.Children[1] as StackLayout;
                var labelInsideStackLayout = stackLayoutInsideStackLayout.Children[0] as Label;

                if (labelInsideStackLayout == null)
                {
                    return null;
                }

                if (labelInsideStackLayout.Text == noFlyZoneItem.Description)
                {
                    return stackLayout;
                }
            }

            return null;
        }

        /// <summary>
        /// Shared path for every non-absolute no-fly zone category: the caller supplies the title,
        /// icon and the why, do and don't lists, and this method picks the acknowledge wording and
        /// opens the popup.
        /// </summary>
        private void NoFlyZoneDialog(string title, string icon, NoFlyZoneItem noFlyZoneItem, List<string> whyList,
            List<string> doList, List<string> dontList)
        {
            var confirmationAcknowledgeText = "I understand & agree";

            if (_isHistorical)
            {
                confirmationAcknowledgeText = "Understood & agreed";
            }

            _noFlyZoneDialog = new NoFlyZoneDialog(_iocContainer, _model.FlightLatitude, _model.FlightLongitude,
                _model.IllegalLocations,
                title, icon, noFlyZoneItem, whyList, doList, dontList, confirmationAcknowledgeText, _isHistorical,
                _model.IsPermissionSelectionVisible);
            _noFlyZoneDialog.Selected += NoFlyZoneDialogSelected;

            // The push is queued on the main thread, and the click handler returns without waiting
            // for it.
            Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_noFlyZoneDialog));
        }

        /// <summary>
        /// Used when one toggle sets permission for every location at once; children that are not
        /// StackLayouts are skipped.
        /// </summary>
        private void SetColorOfAllLocations(Color color)
        {
            foreach (var view in ListLayout.Children)
            {
                var stackLayout = view as StackLayout;

                if (stackLayout == null)
                {
                    continue;
                }

                stackLayout.BackgroundColor = color;
            }
        }

        /// <summary>
        /// Each row is a horizontal chooser StackLayout with three children: the icon at 0, a
        /// vertical stack at 1 holding the description label and then the range label, and the
        /// arrow at 2. ItemClicked and both Find methods index into this shape, so changing the
        /// order breaks tap handling and recolouring.
        /// </summary>
        private void SetupList()
        {
            foreach (var illegalLocation in _model.IllegalLocations)
            {
                var stackLayout = new StackLayout {Style = (Style) Application.Current.Resources["chooser"]};
                // Every row starts red; only a location whose item already has HavePermission is
                // switched to green below.
                stackLayout.BackgroundColor = Color.Red;

                // This is the same object as stackLayout under a second name, so changes made
                // through either one affect the row that is added at the end.
                var stackLayoutTap = stackLayout;
                var tapGestureRecognizer = new TapGestureRecognizer();
                // Every row shares the ItemClicked handler, which receives the tapped row as its
                // sender.
                tapGestureRecognizer.Tapped += ItemClicked;
                stackLayoutTap.GestureRecognizers.Add(tapGestureRecognizer);

                switch (illegalLocation.ItemType)
                {
                    case (int)Alvoro.Enumerations.LegalLocationEnumerations.ItemType.Airport:
                        // Airport types other than the three matched below keep the generic
                        // airport icon.
                        var iconToUse = "menuAirport.png";

                        if (illegalLocation.AirportItem.HavePermission)
                        {
                            stackLayoutTap.BackgroundColor = Color.Green;
                        }

                        switch (illegalLocation.AirportItem.AirportType)
                        {
                            case (short)Alvoro.Common.Enumerations.AirportEnumerations.AirportType.BalloonPort:
                                iconToUse = "menuBalloonPort.png";
                                break;
                            case (short)Alvoro.Common.Enumerations.AirportEnumerations.AirportType.Heliport:
                                iconToUse = "menuHeliport.png";
                                break;
                            case (short)Alvoro.Common.Enumerations.AirportEnumerations.AirportType.SeaPlaneBase:
                                iconToUse = "menuWaterPort.png";
                                break;
                        }

                        var icon = new Image {Source = iconToUse};
                        stackLayoutTap.Children.Add(icon);

                        var stackLayoutDescription = new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            HorizontalOptions = LayoutOptions.FillAndExpand
                        };

                        // This text is the key used later to find both the location (through
                        // FindIllegalLocation) and its row, so it must match the item's
                        // Description exactly.
                        var labelDescription = new Label
                        {
                            Text = illegalLocation.AirportItem.Description,
                            Style = (Style) Application.Current.Resources["chooserText"],
                            FontSize = 12,
                            Margin = new Thickness(10, 10, 5, 0)
                        };
                        stackLayoutDescription.Children.Add(labelDescription);

                        var labelRange = new Label
                        {
                            Text = _legalLocationHelper.AirportRangeDescription(illegalLocation.AirportItem),
                            Style = (Style) Application.Current.Resources["chooserText"],
                            FontSize = 10,
                            Margin = new Thickness(10, -5, 5, 10)
                        };
                        stackLayoutDescription.Children.Add(labelRange);

                        stackLayoutTap.Children.Add(stackLayoutDescription);
                        break;
                    case (int)Alvoro.Enumerations.LegalLocationEnumerations.ItemType.NoFlyZone:
                        if (illegalLocation.NoFlyZoneItem.HavePermission)
                        {
                            stackLayoutTap.BackgroundColor = Color.Green;
                        }

                        // Absolute zones and any category not listed below both end up with the
                        // closed icon.
                        var noFlyZoneIcon = "menuClosed.png";

                        switch (illegalLocation.NoFlyZoneItem.ZoneCategory)
                        {
                            case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.AbsoluteNoFlyZone:
                                noFlyZoneIcon = "menuClosed.png";
                                break;
                            case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.Hospital:
                                noFlyZoneIcon = "menuHospital.png";
                                break;
                            case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.NationalKeyPoint:
                                noFlyZoneIcon = "menuNationalKeyPoint.png";
                                break;
                            case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.MilitaryBase:
                                noFlyZoneIcon = "menuMilitaryBase.png";
                                break;
                            case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.CorrectionalFacility:
                                noFlyZoneIcon = "menuCorrectionalFacility.png";
                                break;
                            case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.Courthouse:
                                noFlyZoneIcon = "menuCourtHouse.png";
                                break;
                            case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.PowerStation:
                                noFlyZoneIcon = "menuPowerStation.png";
                                break;
                            default:
                                noFlyZoneIcon = "menuClosed.png";
                                break;
                        }

                        var noFlyZoneicon = new Image {Source = noFlyZoneIcon};
                        stackLayoutTap.Children.Add(noFlyZoneicon);

                        var noFlyZoneStackLayoutDescription = new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            HorizontalOptions = LayoutOptions.FillAndExpand
                        };

                        var noFlyZoneLabelDescription = new Label
                        {
                            Text = illegalLocation.NoFlyZoneItem.Description,
                            Style = (Style) Application.Current.Resources["chooserText"],
                            FontSize = 12,
                            Margin = new Thickness(10, 10, 5, 0)
                        };
                        noFlyZoneStackLayoutDescription.Children.Add(noFlyZoneLabelDescription);

                        var noFlyZoneLabelRange = new Label
                        {
                            Text = _legalLocationHelper.NoFlyZoneItemRangeDescription(illegalLocation.NoFlyZoneItem),
                            Style = (Style) Application.Current.Resources["chooserText"],
                            FontSize = 10,
                            Margin = new Thickness(10, -5, 5, 10)
                        };
                        noFlyZoneStackLayoutDescription.Children.Add(noFlyZoneLabelRange);

                        stackLayoutTap.Children.Add(noFlyZoneStackLayoutDescription);
                        break;
                }

                // The arrow is added after the type-specific children, so it lands at index 2
                // after the icon and the description stack.
                var arrowImage = new Image {Style = (Style) Application.Current.Resources["rightArrow"]};
                stackLayoutTap.Children.Add(arrowImage);

                ListLayout.Children.Add(stackLayout);
            }
        }

        private void AbsoluteNoFlyZoneSelectedFromDialog(NoFlyZoneItem noFlyZoneItem)
        {
            DisposeAbsoluteNoFlyZoneDialog();

            var foundStackLayout = FindViolatedNoFlyZone(noFlyZoneItem);

            if (foundStackLayout != null)
            {
                foundStackLayout.BackgroundColor = noFlyZoneItem.HavePermission ? Color.Green : Color.Red;
            }

            _model.SetupPermissionSwitchImage();
        }

        private void AirportDialogSelected(AirportItem airportItem)
        {
            DisposeAirportDialog();

            var foundStackLayout = FindViolatedAirport(airportItem);

            if (foundStackLayout != null)
            {
                foundStackLayout.BackgroundColor = airportItem.HavePermission ? Color.Green : Color.Red;
            }

            _model.SetupPermissionSwitchImage();
        }

        /// <summary>
        /// The row is found through the sender, and the location through the description text. If
        /// either lookup fails, the tap does nothing.
        /// </summary>
        private void ItemClicked(object sender, EventArgs e)
        {
            var stackLayoutTap = sender as StackLayout;
            var stackLayoutDescription = stackLayoutTap?.Children[1] as StackLayout;
            var labelDescription = stackLayoutDescription?.Children[0] as Label;

            if (labelDescription == null)
            {
                return;
            }

            var foundIllegalLocation = _legalLocationHelper.FindIllegalLocation(labelDescription.Text,
                _model.IllegalLocations);

            if (foundIllegalLocation == null)
            {
                return;
            }

            // Airports and absolute no-fly zones each get their own popup type and callback. Every
            // other no-fly zone category goes through NoFlyZoneDialog with its own title, icon and
            // guidance lists.
            switch (foundIllegalLocation.ItemType)
            {
                case (int)Alvoro.Enumerations.LegalLocationEnumerations.ItemType.Airport:
                    _airportDialog = new AirportDialog(_iocContainer, _model.FlightLatitude,
                        _model.FlightLongitude,
                        _model.IllegalLocations,
                        foundIllegalLocation.AirportItem, _isHistorical, _model.IsPermissionSelectionVisible);
                    _airportDialog.Selected += AirportDialogSelected;

                    Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_airportDialog));
                    break;
                case (int)Alvoro.Enumerations.LegalLocationEnumerations.ItemType.NoFlyZone:
                    switch (foundIllegalLocation.NoFlyZoneItem.ZoneCategory)
                    {
                        // Absolute zones are handled apart from the other categories and report
                        // back through AbsoluteNoFlyZoneSelectedFromDialog rather than
                        // NoFlyZoneDialogSelected.
                        case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.AbsoluteNoFlyZone:
                            _absoluteNoFlyZoneDialog = new AbsoluteNoFlyZoneDialog(_iocContainer,
                                _model.FlightLatitude,
                                _model.FlightLongitude,
                                _model
                                    .IllegalLocations,
                                foundIllegalLocation
                                    .NoFlyZoneItem, _isHistorical, _model.IsPermissionSelectionVisible);
                            _absoluteNoFlyZoneDialog.Selected += AbsoluteNoFlyZoneSelectedFromDialog;

                            Device.BeginInvokeOnMainThread(
                                async () => await Navigation.PushPopupAsync(_absoluteNoFlyZoneDialog));
                            break;
                        case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.Hospital:
                            NoFlyZoneDialog("HOSPITAL", "menuHospital.png", foundIllegalLocation.NoFlyZoneItem,
                                HospitalHelper.WhyList(), HospitalHelper.DoList(), HospitalHelper.DontList());
                            break;
                        case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.NationalKeyPoint:
                            NoFlyZoneDialog("NATIONAL KEY POINT", "menuNationalKeyPoint.png",
                                foundIllegalLocation.NoFlyZoneItem,
                                NationalKeyPointHelper.WhyList(), NationalKeyPointHelper.DoList(),
                                NationalKeyPointHelper.DontList());
                            break;
                        case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.MilitaryBase:
                            NoFlyZoneDialog("MILITARY BASE", "menuMilitaryBase.png",
                                foundIllegalLocation.NoFlyZoneItem, MilitaryBaseHelper.WhyList(),
                                MilitaryBaseHelper.DoList(), MilitaryBaseHelper.DontList());
                            break;
                        case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.CorrectionalFacility:
                            NoFlyZoneDialog("CORRECTIONAL FACILITY", "menuCorrectionalFacility.png",
                                foundIllegalLocation.NoFlyZoneItem,
                                CorrectionalFacilityHelper.WhyList(), CorrectionalFacilityHelper.DoList(),
                                CorrectionalFacilityHelper.DontList());
                            break;
                        case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.Courthouse:
                            NoFlyZoneDialog("COURT HOUSE", "menuCourtHouse.png", foundIllegalLocation.NoFlyZoneItem,
                                CourtHouseHelper.WhyList(), CourtHouseHelper.DoList(), CourtHouseHelper.DontList());
                            break;
                        case (short)Alvoro.Enumerations.NoFlyZoneEnumerations.NoFlyZoneType.PowerStation:
                            NoFlyZoneDialog("POWER STATION", "menuPowerStation.png",
                                foundIllegalLocation.NoFlyZoneItem,
                                PowerStationHelper.WhyList(), PowerStationHelper.DoList(),
                                PowerStationHelper.DontList());
                            break;
                        // Categories not listed above get the generic no-fly zone title, icon and
                        // guidance lists.
                        default: // all other no fly zones
                            NoFlyZoneDialog("NO FLY ZONE", "menuNoFlyZone.png", foundIllegalLocation.NoFlyZoneItem,
                                NoFlyZoneHelper.WhyList(), NoFlyZoneHelper.DoList(), NoFlyZoneHelper.DontList());
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Opens a map of the flight point and the illegal locations. Only a cancel callback is
        /// wired, so the map popup is released only through that callback or through Dispose.
        /// </summary>
        private void Map_OnClicked(object sender, EventArgs e)
        {
            _violatedLocationMapDialog = new ViolatedLocationMapDialog(_iocContainer, _model.FlightLatitude,
                _model.FlightLongitude,
                _illegalLocations, null, null);
            _violatedLocationMapDialog.Cancelled += ViolatedLocationMapDialogCancelled;

            Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_violatedLocationMapDialog));
        }

        /// <summary>
        /// Each detail callback follows the same order: release the child popup, recolour the
        /// matching row from the item's updated HavePermission, then let the model recompute the
        /// switch image. If no row matches, only the image is refreshed.
        /// </summary>
        private void NoFlyZoneDialogSelected(NoFlyZoneItem noFlyZoneItem)
        {
            DisposeNoFlyZoneDialog();

            var foundStackLayout = FindViolatedNoFlyZone(noFlyZoneItem);

            if (foundStackLayout != null)
            {
                foundStackLayout.BackgroundColor = noFlyZoneItem.HavePermission ? Color.Green : Color.Red;
            }

            _model.SetupPermissionSwitchImage();
        }

        private void OK_OnClicked(object sender, EventArgs e)
        {
            DialogSelected();
        }

        /// <summary>
        /// For a historical flight an alert is shown and nothing changes.
        /// </summary>
        private async void Permission_OnClicked(object sender, EventArgs e)
        {
            if (_isHistorical)
            {
                await DisplayAlert("Information",
                    "Flight is READ ONLY - you may not change permission/s for an historical flight.",
                    "OK");
                return;
            }

            // Acts as a toggle keyed on the current image: if it shows "yes.png", every permission
            // is set to false; otherwise every permission is set to true.
            _model.SetAllPermissions(_model.PermissionSwitchImage != "yes.png");

            // All rows take one colour from the model's overall flag, not from each item, so after
            // the toggle the list is either all green or all red.
            SetColorOfAllLocations(_model.HaveAllPermissions ? Color.Green : Color.Red);

            // Toggling also closes the popup at once and raises Selected with the new overall
            // flag.
            DialogSelected();
        }

        private void ViolatedLocationMapDialogCancelled()
        {
            DisposeViolatedLocationMapDialog();
        }

        #endregion
    }
}
