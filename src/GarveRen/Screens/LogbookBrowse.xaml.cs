/*
 * Code-behind for a tabbed logbook page. It binds a LogbookBrowseViewModel, adds toolbar commands
 * and opens popup dialogs for filtering flights and starting a live flight. Each dialog is kept in
 * a field while it is open, and its events are wired when it is created. When the dialog is
 * cancelled or a selection is made, or when the page's Dispose is called, those events are unwired
 * and the dialog is disposed and cleared.
 */
using System;
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.ViewModels;
using GarveRen.Screens.Dialogs;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens
{
    public partial class LogbookBrowse : IDisposable
    {
        /// <summary>
        /// Non-null only while the filter popup is open; DisposeLogbookFilterDialog clears it after
        /// cancel, selection or Dispose.
        /// </summary>
        private FlightFilterDialog _flightFilterDialog;
        private readonly IIocContainer _iocContainer;
        private LiveFlightDialog _liveFlightDialog;
        /// <summary>
        /// Disposed and set to null in Dispose; the handlers below use it without a null check, so
        /// they rely on the page not yet being disposed.
        /// </summary>
        private LogbookBrowseViewModel _model;

        public LogbookBrowse(IIocContainer iocContainer)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _iocContainer = iocContainer;

            _model = new LogbookBrowseViewModel(_iocContainer);

            BindingContext = _model;

            SetupMenu();

            SetupLandingChart();

            Title = "Logbook";
        }

        public void Dispose()
        {
            DisposeLogbookFilterDialog();

            DisposeLiveFlightDialog();
            
            // Dialogs are released before the view model, and the null checks here and in both
            // helpers let Dispose run more than once.
            _model?.Dispose();
            _model = null;
        }

        private void DisposeLiveFlightDialog()
        {
            if (_liveFlightDialog == null) return;

            // The handler is detached before disposal so the dialog no longer references this
            // page.
            _liveFlightDialog.Cancelled -= LiveFlightDialogCancelled;

            _liveFlightDialog.Dispose();
            _liveFlightDialog = null;
        }

        private void DisposeLogbookFilterDialog()
        {
            if (_flightFilterDialog == null) return;

            _flightFilterDialog.Selected -= FlightFilterDialogSelected;
            _flightFilterDialog.Cancelled -= FlightFilterDialogCancelled;

            _flightFilterDialog.Dispose();
            _flightFilterDialog = null;
        }

        private async void FlyNow()
        {
            // Without an active aircraft an alert is shown and no dialog is created.
            if (!_iocContainer.DatabaseManager.HasActiveAircraft())
            {
                await DisplayAlert("No aircraft", "No aircraft defined. First define an aircraft and then try again.", "OK");
                return;
            }

            _liveFlightDialog = new LiveFlightDialog(_iocContainer, string.Empty);
            
            _liveFlightDialog.Cancelled += LiveFlightDialogCancelled;
            // The push is queued on the main thread, so FlyNow can return before the popup is
            // visible.
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_liveFlightDialog); });
        }

        private void Print()
        {
            // With an empty MasterList a toast is shown and no PDF is generated.
            if (_model.MasterList.Count == 0)
            {
                _iocContainer.ToastManager.ShortAlert("Nothing to print");
                return;
            }

            var pdfHelper = new PdfHelper(_iocContainer);

            pdfHelper.GenerateAndDisplayLogbook(_model);
        }

        private void SetupLandingChart()
        {
        }

        private void SetupMenu()
        {
            var flyNow = new ToolbarItem
            {
                Text = "Fly Now!",
                Order = ToolbarItemOrder.Secondary,
                Command = new Command(FlyNow)
            };

            var printMenu = new ToolbarItem
            {
                Text = "Print",
                Order = ToolbarItemOrder.Secondary,
                Command = new Command(Print)
            };

            // The same flyNow item is added to both tabs, so Fly Now appears on the logbook and
            // metrics tabs while Print appears only on the logbook tab.
            LogbookTab.ToolbarItems.Add(flyNow);
            LogbookTab.ToolbarItems.Add(printMenu);

            MetricsTab.ToolbarItems.Add(flyNow);
        }

        protected async void Logbook_Tapped(object sender, ItemTappedEventArgs e)
        {
            // Taps while the view model is busy are ignored.
            if (_model.IsBusy) return;

            // Only AircraftFlight items open the editor, which receives both the flight and
            // aircraft ids.
            if (e.Item is AircraftFlight aircraftFlight)
            {
                await Navigation.PushAsync(new EditAircraftFlight(_iocContainer, aircraftFlight.Id, aircraftFlight.AircraftId));
            }
        }

        private async void Add_OnClicked(object sender, EventArgs e)
        {
            if (_model.IsBusy) return;

            await Navigation.PushAsync(new NewAircraftFlight(_iocContainer, "", ""));
        }

        private void Filter_OnClicked(object sender, EventArgs e)
        {
            // The dialog is pre-filled from the view model's current date filter type, date range
            // and aircraft category flags.
            _flightFilterDialog = new FlightFilterDialog(_iocContainer, _model.DateFilterType, true, true, _model.IncludeAircraft,  _model.IncludeRotaryWing, _model.IncludeMultiRotor, true, true, _model.StartDate, _model.StopDate, false, _iocContainer.AppContextManager.AppSource() != 3 && _iocContainer.AppContextManager.AppSource() != 5, false, false, false);

            _flightFilterDialog.Selected += FlightFilterDialogSelected;
            _flightFilterDialog.Cancelled += FlightFilterDialogCancelled;

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_flightFilterDialog); });
        }

        private void FlightFilterDialogCancelled()
        {
            DisposeLogbookFilterDialog();
        }

        // ReSharper disable once FunctionComplexityOverflow
        private async void FlightFilterDialogSelected(short dateFilterType, bool includePrivateUsers, bool onlyLastFlightPerUser, bool fixedWing, bool rotaryWing, bool multiRotor, bool onlyUsersWithPhotos, bool onlyAircraftWithPhotos, DateTime startDate, DateTime stopDate)
        {
            // The popup is released before the awaited save, so its handlers are detached even if
            // saving is slow.
            DisposeLogbookFilterDialog();

            // Only the date type, the three category flags and the date range are kept; the other
            // values the dialog reports are not passed on.
            await _model.SaveCurrentFilterToUserProfile((short) dateFilterType, fixedWing, rotaryWing, multiRotor, startDate, stopDate);

            // The filter is applied only after the profile save completes.
            _model.SetFilter(dateFilterType, fixedWing, rotaryWing, multiRotor, startDate, stopDate);
        }

        private void LiveFlightDialogCancelled()
        {
            DisposeLiveFlightDialog();
        }
    }
}
