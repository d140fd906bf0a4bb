/*
 * Shows pressure forecasts for one location in a popup page, in one of four swappable layouts:
 * daily or hourly, as a graph or a grid. The view model is built from the item and location of the
 * weather dialog's view model that is passed in. The constructor hooks up the title bar, day
 * navigation and bottom-button events, and Dispose unhooks those same handlers, then disposes any
 * nested dialog and the view model. Choosing a layout rebuilds layoutMaster, while the view model
 * tracks the layout code and the day index. Tapping a forecast row opens a nested WeatherDialog,
 * and closing saves user settings before the page is popped.
 */
using System;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using GarveRen.DataObjects;
using GarveRen.Screens.Dialogs.Weather;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PressureDialog : PopupPage, IDisposable
    {
        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// These keep the four XAML layouts alive while they are detached from layoutMaster, so
        /// they can be added back when the user switches to them again.
        /// </summary>
        private readonly StackLayout _layoutDailyForecastGraph;
        private readonly StackLayout _layoutDailyForecastGrid;
        private readonly StackLayout _layoutHourlyForecastGraph;
        private readonly StackLayout _layoutHourlyForecastGrid;
        private readonly PressureDialogViewModel _model;
        /// <summary>
        /// Each list tap replaces this with a new dialog, so Dispose only reaches the most recently
        /// opened one.
        /// </summary>
        private WeatherDialog _weatherDialog;
        private readonly WeatherDialogViewModel _weatherDialogViewModel;

        public PressureDialog(IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();

            _iocContainer = iocContainer;
            _weatherDialogViewModel = weatherDialogViewModel;

            _model = new PressureDialogViewModel(_iocContainer, weatherDialogViewModel.WeatherItem, weatherDialogViewModel.Location);
            BindingContext = _model;

            _layoutHourlyForecastGraph = layoutHourlyForecastGraph;
            _layoutDailyForecastGraph = layoutDailyForecastGraph;
            _layoutDailyForecastGrid = layoutDailyForecastGrid;
            _layoutHourlyForecastGrid = layoutHourlyForecastGrid;

            controlTitleView.LeftArrowClicked += LeftArrowClicked;
            controlTitleView.ShareClicked += ShareClicked;

            controlWeatherNavigationBarView.LeftNavigationClicked += LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked += RightNavigationClicked;

            // Starts on the daily graph without setting _model.CurrentLayout. The bottom-button
            // handlers are attached only after this call.
            SetCurrentLayout(_layoutDailyForecastGraph);

            bottomButtons.DailyForecastGraphTapped += DailyForecastGraphTapped;
            bottomButtons.DailyForecastGridTapped += DailyForecastGridTapped;
            bottomButtons.HourlyForecastGraphTapped += HourlyForecastGraphTapped;
            bottomButtons.HourlyForecastGridTapped += HourlyForecastGridTapped;
        }

        /// <summary>
        /// Removes every handler the constructor added, so the child controls no longer call back
        /// into this page. It then disposes the last nested dialog and the view model.
        /// </summary>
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

            _weatherDialog?.Dispose();
            _weatherDialog = null;

            _model.Dispose();
        }

        /// <summary>
        /// Returning true stops the platform's default back handling, so the page closes only
        /// through CloseDialog, after settings are saved.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CloseDialog();
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the user taps outside it.
            return false;
        }

        /// <summary>
        /// The pop waits until the settings save finishes. Because the method is async void,
        /// callers cannot await it or catch its exceptions.
        /// </summary>
        private async void CloseDialog()
        {
            await _model.SaveUserSettingsIfNecessary();
            await Navigation.PopPopupAsync(true);
        }

        private void RemoveMasterLayoutChildren()
        {
            // Removes index 0 until the collection is empty, detaching every child including the
            // navigation bar.
            while (layoutMaster.Children.Count > 0)
            {
                layoutMaster.Children.RemoveAt(0);
            }
        }

        /// <summary>
        /// The navigation bar is always the first child and the chosen layout the second. For
        /// example, after tapping hourly grid, the children are the navigation bar followed by the
        /// hourly grid layout.
        /// </summary>
        private void SetCurrentLayout(StackLayout layout)
        {
            RemoveMasterLayoutChildren();
            layoutMaster.Children.Add(controlWeatherNavigationBarView);
            layoutMaster.Children.Add(layout);
        }

        protected void DailyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            var forecast = e.Item as Alvoro.DataObjects.WeatherDataPointExtended;
            var weatherItem = WeatherHelper.CreateExtendedWeatherItem(forecast, _iocContainer.DatabaseManager.CurrentUser());

            // The nested dialog's title is the day's short description in upper case.
            _weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location, forecast.DayShortDescription.ToUpperInvariant(), true);

            // The push is posted to the main thread, so this handler returns before the dialog
            // appears.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherDialog);
            });
        }

        protected void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            var forecast = e.Item as Alvoro.DataObjects.WeatherDataPointExtended;
            var weatherItem = WeatherHelper.CreateExtendedWeatherItem(forecast, _iocContainer.DatabaseManager.CurrentUser());

            // For hourly rows the title appends the hour, with a space between day and hour.
            _weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location, forecast.DayShortDescription.ToUpperInvariant() + " " + forecast.HourShortDescription.ToUpperInvariant(), true);

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherDialog);
            });
        }

        private void DailyForecastGraphTapped()
        {
            // Layout codes kept in the view model are 100 for the daily graph, 101 for the hourly
            // graph, 103 for the daily grid and 104 for the hourly grid.
            _model.CurrentLayout = 100;
            SetCurrentLayout(_layoutDailyForecastGraph);
        }

        private void DailyForecastGridTapped()
        {
            _model.CurrentLayout = 103;
            SetCurrentLayout(_layoutDailyForecastGrid);
            // Only the daily grid sets SubHeading, so the other layouts keep whatever heading was
            // last assigned.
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
            // The day index stays within 0 to 6. At 0 this tap does nothing, otherwise it steps
            // back one day and SetCurrentWeatherDay applies the new index.
            if (_model.CurrentWeatherDay > 0)
            {
                _model.CurrentWeatherDay--;
                _model.SetCurrentWeatherDay();
            }
        }

        private void PressureUnit_OnClicked(object sender, EventArgs e)
        {
            _model.TogglePressureUnit();
        }

        private void RightNavigationClicked()
        {
            // This mirrors the left handler. At day 6 the tap is ignored, and from 5 it moves to 6
            // and reapplies.
            if (_model.CurrentWeatherDay < 6)
            {
                _model.CurrentWeatherDay++;
                _model.SetCurrentWeatherDay();
            }
        }

        private void ShareClicked()
        {
            _iocContainer.ShareManager.ShareScreenShot();
        }
    }
}
