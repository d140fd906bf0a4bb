/*
 * Shows cloud cover forecasts in a popup that switches between four views, daily or hourly as a
 * graph or grid, by swapping what sits under the navigation bar in a master layout. The
 * constructor builds its own view model from the item and location of the weather dialog view
 * model, wires the title, navigation and bottom-button events, and starts on the daily graph.
 * Dispose unhooks those same handlers. Tapping a forecast row opens a nested WeatherDialog.
 * Closing saves user settings before the popup is removed.
 */
using System;

using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.Managers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloudCoverDialog : IDisposable
    {
        private readonly IIocContainer _iocContainer;
        private readonly StackLayout _layoutDailyForecastGraph;
        private readonly StackLayout _layoutDailyForecastGrid;
        private readonly StackLayout _layoutHourlyForecastGraph;
        private readonly StackLayout _layoutHourlyForecastGrid;
        private readonly CloudCoverDialogViewModel _model;
        /// <summary>
        /// Keeps the most recently opened nested dialog so Dispose can release it; each row tap
        /// replaces it.
        /// </summary>
        private WeatherDialog _weatherDialog;
        private readonly WeatherDialogViewModel _weatherDialogViewModel;

        public CloudCoverDialog(IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
            _iocContainer = iocContainer;
            _weatherDialogViewModel = weatherDialogViewModel;
            _model = new CloudCoverDialogViewModel(_iocContainer, weatherDialogViewModel.WeatherItem, weatherDialogViewModel.Location);
            BindingContext = _model;
            _layoutHourlyForecastGraph = layoutHourlyForecastGraph;
            // Unlike the other three views, the daily graph is the first child of its XAML element
            // rather than the element itself.
            _layoutDailyForecastGraph = (StackLayout)layoutDailyForecastGraph.Children[0];
            _layoutDailyForecastGrid = layoutDailyForecastGrid;
            _layoutHourlyForecastGrid = layoutHourlyForecastGrid;
            controlTitleView.LeftArrowClicked += LeftArrowClicked;
            controlTitleView.ShareClicked += ShareClicked;
            controlWeatherNavigationBarView.LeftNavigationClicked += LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked += RightNavigationClicked;
            // The model's CurrentLayout is not set here; only the bottom-button handlers assign
            // it.
            SetCurrentLayout(_layoutDailyForecastGraph);
            bottomButtons.DailyForecastGraphTapped += DailyForecastGraphTapped;
            bottomButtons.DailyForecastGridTapped += DailyForecastGridTapped;
            bottomButtons.HourlyForecastGraphTapped += HourlyForecastGraphTapped;
            bottomButtons.HourlyForecastGridTapped += HourlyForecastGridTapped;
        }

        public void Dispose()
        {
            bottomButtons.DailyForecastGraphTapped -= DailyForecastGraphTapped;
            bottomButtons.DailyForecastGridTapped -= DailyForecastGridTapped;
            bottomButtons.HourlyForecastGraphTapped -= HourlyForecastGraphTapped;
            bottomButtons.HourlyForecastGridTapped -= HourlyForecastGridTapped;
            controlWeatherNavigationBarView.LeftNavigationClicked -= LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked -= RightNavigationClicked;
            controlTitleView.LeftArrowClicked -= LeftArrowClicked;
            controlTitleView.ShareClicked -= ShareClicked;
            // Null-conditional because no row may have been tapped before disposal.
            _weatherDialog?.Dispose();
            _weatherDialog = null;
            _model.Dispose();
        }

        /// <summary>
        /// Returning true marks the back press as handled so the popup does not close itself;
        /// CloseDialog closes it after the settings save.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CloseDialog();
            return true;
        }

        /// <summary>
        /// Returning false keeps the popup open when the area outside it is tapped.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        /// <summary>
        /// Settings are awaited before the pop, so the model is still live while saving; as async
        /// void, its exceptions cannot reach callers.
        /// </summary>
        private async void CloseDialog()
        {
            await _model.SaveUserSettingsIfNecessary();
            await Navigation.PopPopupAsync();
        }

        private void RemoveMasterLayoutChildren()
        {
            // Removes everything, the navigation bar included, which SetCurrentLayout adds back.
            while (layoutMaster.Children.Count > 0)
            {
                layoutMaster.Children.RemoveAt(0);
            }
        }

        /// <summary>
        /// Afterwards the master layout holds exactly two children: the navigation bar first, then
        /// the chosen view.
        /// </summary>
        private void SetCurrentLayout(StackLayout layout)
        {
            RemoveMasterLayoutChildren();
            layoutMaster.Children.Add(controlWeatherNavigationBarView);
            layoutMaster.Children.Add(layout);
        }

        protected void DailyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            // Rows in both lists are expected to hold WeatherDataPointExtended items.
            var weatherDataPointExtended = e.Item as WeatherDataPointExtended;
            var weatherItem = WeatherHelper.CreateExtendedWeatherItem(weatherDataPointExtended, _iocContainer.DatabaseManager.CurrentUser());
            _weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location, weatherDataPointExtended.DayShortDescription.ToUpperInvariant(), true);
            // The push is queued on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherDialog);
            });
        }

        protected void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            var weatherDataPointExtended = e.Item as WeatherDataPointExtended;
            var weatherItem = WeatherHelper.CreateExtendedWeatherItem(weatherDataPointExtended, _iocContainer.DatabaseManager.CurrentUser());
            // Joins day and hour with a space, so "mon" and "3pm" give the heading "MON 3PM".
            var heading = weatherDataPointExtended.DayShortDescription.ToUpperInvariant() + " " + weatherDataPointExtended.HourShortDescription.ToUpperInvariant();
            _weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location, heading, true);
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherDialog);
            });
        }

        private void DailyForecastGraphTapped()
        {
            // The codes written to CurrentLayout are 100, 103, 101 and 104 for the daily graph,
            // daily grid, hourly graph and hourly grid.
            _model.CurrentLayout = 100;
            SetCurrentLayout(_layoutDailyForecastGraph);
        }

        private void DailyForecastGridTapped()
        {
            _model.CurrentLayout = 103;
            SetCurrentLayout(_layoutDailyForecastGrid);
            // Of the four handlers, only the daily grid sets SubHeading.
            _model.SubHeading = "AVERAGE DAILY FORECAST";
        }

        private void HourlyForecastGraphTapped()
        {
            _model.CurrentLayout = 101;
            SetCurrentLayout(_layoutHourlyForecastGraph);
        }

        private void HourlyForecastGridTapped()
        {
            _model.CurrentLayout = 104;
            SetCurrentLayout(_layoutHourlyForecastGrid);
        }

        private void LeftArrowClicked()
        {
            CloseDialog();
        }

        private void LeftNavigationClicked()
        {
            // CurrentWeatherDay stays within 0 to 6: at 0 a left press does nothing, and from 3 it
            // goes to 2. The cast is needed because the subtraction yields an int.
            if (_model.CurrentWeatherDay <= 0) return;
            _model.CurrentWeatherDay = (short)(_model.CurrentWeatherDay - 1);
            // Called after the day changes so the model refreshes for the new day.
            _model.SetCurrentWeatherDay();
        }

        private void RightNavigationClicked()
        {
            // Upper bound of the same 0 to 6 range; at 6 a right press is ignored.
            if (_model.CurrentWeatherDay >= 6) return;
            _model.CurrentWeatherDay = (short)(_model.CurrentWeatherDay + 1);
            _model.SetCurrentWeatherDay();
        }

        private void ShareClicked()
        {
            _iocContainer.ShareManager.ShareScreenShot();
        }
    }
}
