/*
 * Lets the user edit flight filters (date range, private users, last flight per user, wing types
 * and photo options) in a popup whose state lives in a view model built from the constructor's
 * values. The date range, photo and wing type buttons each open a child popup. Its Selected and
 * Cancelled events go to handlers that unhook and dispose it, and on Selected they copy the chosen
 * values into the model. OK snapshots the model, closes this popup and then raises Selected.
 * Cancel and the back button close it and raise Cancelled. Dispose tears down any open child popup
 * and then the model.
 */
using System;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlightFilterDialog : PopupPage, IDisposable
    {
        /// <summary>
        /// Each child popup field holds the popup opened by its button, or null once its Dispose
        /// helper has run.
        /// </summary>
        private DateRangeDialog _dateRangeDialog;
        private FlightFilterDialogViewModel _model;
        private PhotoFilterDialog _photoFilterDialog;
        private WingTypeSelectionDialog _wingTypeSelectionDialog;
        /// <summary>
        /// Kept after construction only so that the photo filter popup can be created with it
        /// later.
        /// </summary>
        private readonly IIocContainer _iocContainer;
        public delegate void CancelledEventHandler();

        /// <summary>
        /// The argument order is the one OK_OnClicked uses when raising Selected, and it mirrors
        /// the constructor's leading filter parameters.
        /// </summary>
        public delegate void SelectionEventHandler(short dateFilterType, bool includePrivateUsers, bool onlyLastFlightPerUser, bool fixedWing,
            bool rotaryWing, bool multiRotor, bool onlyUsersWithPhotos, bool onlyAircraftWithPhotos, DateTime startDate, DateTime stopDate);

        public event CancelledEventHandler Cancelled;
        public event SelectionEventHandler Selected;

        /// <summary>
        /// The visibility and selectable flags are passed only to the view model, and the three
        /// optional ones default to true.
        /// </summary>
        public FlightFilterDialog(IIocContainer iocContainer, short dateFilterType, bool includePrivateUsers, bool onlyLastFlightPerUser,
            bool fixedWing, bool rotaryWing, bool multiRotor, bool onlyUsersWithPhotos, bool onlyAircraftWithPhotos, DateTime startDate, DateTime stopDate,
            bool realTimeButtonVisible, bool wingTypeSelectable, bool includePrivateUsersSelectable = true,
            bool onlyLastFlightPerUserSelectable = true, bool photosSelectable = true)
        {
            Alvoro.Helpers.TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
            _iocContainer = iocContainer;
            _model = new FlightFilterDialogViewModel(iocContainer, dateFilterType, includePrivateUsers, onlyLastFlightPerUser, fixedWing,
                rotaryWing, multiRotor, onlyUsersWithPhotos, onlyAircraftWithPhotos, startDate, stopDate, realTimeButtonVisible, wingTypeSelectable, 
                includePrivateUsersSelectable, onlyLastFlightPerUserSelectable, photosSelectable);
            // Set after InitializeComponent so that the XAML bindings resolve against the model.
            BindingContext = _model;
        }

        public void Dispose()
        {
            // Child popups are torn down first, which unhooks their events before the model is
            // disposed and nulled.
            DisposePhotoFilterDialog();
            DisposeWingTypeSelectionDialog();
            DisposeDateRangeDialog();
            _model?.Dispose();
            _model = null;
        }

        /// <summary>
        /// Returning true stops the default back handling, so the popup closes through CancelDialog
        /// and Cancelled is still raised.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            return true;
        }

        /// <summary>
        /// Returning false keeps the popup open when the user taps outside it, so it closes only
        /// through OK, Cancel or back.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        /// <summary>
        /// Cancelled is raised only after the pop completes, so handlers run once this popup is off
        /// the stack.
        /// </summary>
        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }

        private void DisposeDateRangeDialog()
        {
            // The null guard makes a second call a no-op, for example when Dispose runs after a
            // child handler has already cleared the field.
            if (_dateRangeDialog == null) return;
            _dateRangeDialog.Selected -= DateRangeDialogSelected;
            _dateRangeDialog.Cancelled -= DateRangeDialogCancelled;
            _dateRangeDialog?.Dispose();
            _dateRangeDialog = null;
        }

        private void DisposePhotoFilterDialog()
        {
            if (_photoFilterDialog == null) return;
            _photoFilterDialog.Selected -= PhotoFilterDialogSelected;
            _photoFilterDialog.Cancelled -= PhotoFilterDialogCancelled;
            _photoFilterDialog.Dispose();
            _photoFilterDialog = null;
        }

        private void DisposeWingTypeSelectionDialog()
        {
            if (_wingTypeSelectionDialog == null) return;
            _wingTypeSelectionDialog.Selected -= WingTypeSelectionDialogSelected;
            _wingTypeSelectionDialog.Cancelled -= WingTypeSelectionDialogCancelled;
            _wingTypeSelectionDialog?.Dispose();
            _wingTypeSelectionDialog = null;
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private void DateRangeDialogCancelled()
        {
            DisposeDateRangeDialog();
        }

        private void DateRangeDialogSelected(short selectionType, DateTime startDate, DateTime stopDate)
        {
            // The child is detached before the model is updated, so it no longer calls into this
            // page.
            DisposeDateRangeDialog();
            _model.SetDateRangeFilter(selectionType, startDate,stopDate);
        }

        private void DateRangeOnClicked_OnClicked(object sender, EventArgs e)
        {
            // The child starts from the model's current range and is told whether to show its
            // real-time option.
            _dateRangeDialog = new DateRangeDialog(_model.StartDate,_model.StopDate, _model.RealTimeButtonVisible);
            _dateRangeDialog.Selected += DateRangeDialogSelected;
            _dateRangeDialog.Cancelled += DateRangeDialogCancelled;
            // The push is queued onto the main thread, so the popup appears after this click
            // handler returns.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_dateRangeDialog);
            });
        }

        private void IncludePrivateUsers_OnClicked(object sender, EventArgs e)
        {
            _model.ToggleIncludePrivateUsers();
        }

        private async void OK_OnClicked(object sender, EventArgs e)
        {
            // All values are read before the await, so Selected carries the settings as they were
            // when OK was tapped, even if _model is nulled by Dispose during the pop.
            var fixedWing = _model.FixedWing;
            var rotaryWing = _model.RotaryWing;
            var multiRotor = _model.MultiRotor;
            var startDate = _model.StartDate;
            var stopDate = _model.StopDate;
            var dateFilterType = _model.DateFilterType;
            var includePrivateUsers = _model.IncludePrivateUsers;
            var onlyLastFlightPerUser = _model.OnlyLastFlightPerUser;
            var onlyUsersWithPhotos = _model.OnlyUsersWithPhotos;
            var onlyAircraftWithPhotos = _model.OnlyAircraftWithPhotos;
            // The popup is closed before Selected fires, mirroring CancelDialog, so subscribers
            // act after it is gone.
            await Navigation.PopPopupAsync();
            Selected?.Invoke(dateFilterType, includePrivateUsers, onlyLastFlightPerUser, fixedWing, rotaryWing, multiRotor, onlyUsersWithPhotos,
                onlyAircraftWithPhotos, startDate, stopDate);
        }

        private void OnlyLastFlightPerUser_OnClicked(object sender, EventArgs e)
        {
            _model.ToggleOnlyLastFlightPerUser();
        }

        private void PhotoFilterDialogCancelled()
        {
            DisposePhotoFilterDialog();
        }

        /// <summary>
        /// Both photo flags are overwritten together. For example, (true, false) leaves only the
        /// users-with-photos filter on.
        /// </summary>
        private void PhotoFilterDialogSelected(bool onlyUsersWithPhotos, bool onlyAircraftWithPhotos)
        {
            DisposePhotoFilterDialog();
            _model.OnlyUsersWithPhotos = onlyUsersWithPhotos;
            _model.OnlyAircraftWithPhotos = onlyAircraftWithPhotos;
        }

        private void Photos_OnClicked(object sender, EventArgs e)
        {
            // The child is seeded with the model's current photo flags, so it opens showing the
            // active choice.
            _photoFilterDialog = new PhotoFilterDialog(_iocContainer, _model.OnlyUsersWithPhotos, _model.OnlyAircraftWithPhotos);
            _photoFilterDialog.Selected += PhotoFilterDialogSelected;
            _photoFilterDialog.Cancelled += PhotoFilterDialogCancelled;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_photoFilterDialog);
            });
        }

        private void WingType_OnClicked(object sender, EventArgs e)
        {
            // The child is seeded with the three current wing flags.
            _wingTypeSelectionDialog = new WingTypeSelectionDialog(_model.FixedWing, _model.RotaryWing, _model.MultiRotor);
            _wingTypeSelectionDialog.Selected += WingTypeSelectionDialogSelected;
            _wingTypeSelectionDialog.Cancelled += WingTypeSelectionDialogCancelled;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_wingTypeSelectionDialog);
            });
        }

        private void WingTypeSelectionDialogCancelled()
        {
            DisposeWingTypeSelectionDialog();
        }

        /// <summary>
        /// All three flags are replaced at once. For example, (true, false, false) leaves only
        /// fixed wing selected in the model.
        /// </summary>
        private void WingTypeSelectionDialogSelected(bool fixedwing, bool rotarywing, bool multirotor)
        {
            DisposeWingTypeSelectionDialog();
            _model.FixedWing = fixedwing;
            _model.RotaryWing = rotarywing;
            _model.MultiRotor = multirotor;
        }
    }
}
