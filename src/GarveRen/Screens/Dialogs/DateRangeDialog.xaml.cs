/*
 * A popup for picking a date range. The constructor records a telemetry event and binds a view
 * model seeded with the caller's dates. Each button handler first closes the popup and then raises
 * Selected with a numeric code and a start/stop pair, or raises Cancelled. Preset ranges are
 * computed from the current local time, while OK passes on the model's dates. Dispose releases the
 * model and clears the field.
 */
using Alvoro.Helpers;
using System;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DateRangeDialog : PopupPage, IDisposable
	{
        public delegate void CancelledEventHandler();
		public event CancelledEventHandler Cancelled;
        /// <summary>
        /// The handlers below use these selectionType codes: 0 all time, 1 last 24 hours, 2 last
        /// week, 3 last month, 4 last year, 5 custom (OK), 6 real time.
        /// </summary>
        public delegate void SelectionEventHandler(short selectionType, DateTime startDate, DateTime stopDate);
	    public event SelectionEventHandler Selected;

		private DateRangeDialogViewModel _model;
	    
	    public DateRangeDialog(DateTime startDate, DateTime stopDate, bool realTimeButtonVisible)
	    {
	        TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent ();

	        _model = new DateRangeDialogViewModel(startDate, stopDate, realTimeButtonVisible);
			
			BindingContext = _model;
        }

	    public void Dispose()
	    {
	        _model?.Dispose();
	        _model = null;
	    }

        /// <summary>
        /// Returning true consumes the hardware back press, so closing goes through CancelDialog
        /// and Cancelled is still raised.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            return true;
        }

        /// <summary>
        /// Returning false keeps the popup open when the area outside it is tapped, so the user
        /// must pick an option or cancel.
        /// </summary>
        protected override bool OnBackgroundClicked()
		{
			return false;
		}

		private async void CancelDialog()
		{
			// The popup is removed before subscribers run, so any navigation they start happens
			// from the underlying page.
			await Navigation.PopPopupAsync();
			Cancelled?.Invoke();
		}

		private void Cancel_OnClicked(object sender, EventArgs e)
		{
			CancelDialog();
		}

        private async void AllTime_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();

            DateTime now = DateTime.Now;

            // Going 100 years either side of now gives a 200-year window that stands in for an
            // unbounded range.
            DateTime startDate = now.AddYears(-100);
            DateTime stopDate = now.AddYears(100);

            Selected?.Invoke(0, startDate, stopDate);
        }

        private async void Last24Hrs_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();

            DateTime now = DateTime.Now;

            // AddDays(-1) goes back exactly 24 hours from now, not to the start of yesterday.
            DateTime startDate = now.AddDays(-1);
            DateTime stopDate = now;

            Selected?.Invoke(1, startDate, stopDate);
        }

        private async void LastWeek_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();

            DateTime now = DateTime.Now;

            DateTime startDate = now.AddDays(-7);
            DateTime stopDate = now;

            Selected?.Invoke(2, startDate, stopDate);
        }

        private async void LastMonth_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();

            DateTime now = DateTime.Now;

            // AddMonths clamps the day to the target month's length, so going back one month from
            // March 31 lands on the last day of February.
            DateTime startDate = now.AddMonths(-1);
            DateTime stopDate = now;

            Selected?.Invoke(3, startDate, stopDate);
        }

        private async void LastYear_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();

            DateTime now = DateTime.Now;

            DateTime startDate = now.AddYears(-1);
            DateTime stopDate = now;

            Selected?.Invoke(4, startDate, stopDate);
        }

        private async void RealTime_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();

            DateTime now = DateTime.Now;

            // This is the same window as All Time, and only code 6 tells the two apart.
            DateTime startDate = now.AddYears(-100);
            DateTime stopDate = now.AddYears(100);

            Selected?.Invoke(6, startDate, stopDate);
        }

        private async void OK_OnClicked(object sender, EventArgs e)
        {
            // Equal dates pass this check. On failure the popup stays open and no event is raised.
            if (_model.StopDate < _model.StartDate)
            {
                await DisplayAlert("Error", "Stop date must be greater than start date", "OK");
            }
            else
            {
                await Navigation.PopPopupAsync();

                Selected?.Invoke(5, _model.StartDate, _model.StopDate);
            }
        }
    }
}
