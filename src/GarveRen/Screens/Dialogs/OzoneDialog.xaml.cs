/*
 * Shows a popup with ozone forecasts for the location and weather item of a parent weather dialog.
 * The popup switches among daily and hourly views, each as a graph or a grid, by swapping the
 * content of a master layout. The constructor builds and binds the view model, caches the four
 * layouts and hooks the control events, and Dispose unhooks the same events and disposes the child
 * dialog and the model. Tapping a forecast row opens a nested weather dialog. Every close path
 * saves user settings before the popup is popped.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

using Alvoro.ViewModels;
using Alvoro.Helpers;
using Alvoro.DataObjects;
using GarveRen.DataObjects;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OzoneDialog : PopupPage, IDisposable
    {
        /// <summary>
        /// Layout codes stored in the view model's CurrentLayout when the user picks a view. Each
        /// value is distinct, so the model can tell the four views apart.
        /// </summary>
        private const int OZONE_DAILY_FORECAST_GRAPH = 100;
        private const int OZONE_HOURLY_FORECAST_GRAPH = 101;
        private const int OZONE_DAILY_FORECAST_GRID = 103;
        private const int OZONE_HOURLY_FORECAST_GRID = 104;

        private readonly IIocContainer _iocContainer;
        private readonly StackLayout _layoutDailyForecastGraph;
        private readonly StackLayout _layoutDailyForecastGrid;
        private readonly StackLayout _layoutHourlyForecastGraph;
        private readonly StackLayout _layoutHourlyForecastGrid;
        private readonly OzoneDialogViewModel _model;
        /// <summary>
        /// Holds the latest drill-down dialog so Dispose can dispose it. Each row tap replaces it
        /// with a new one.
        /// </summary>
        private WeatherDialog _weatherDialog;
        private readonly WeatherDialogViewModel _weatherDialogViewModel;

        public OzoneDialog(IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
        {
            // The event is recorded under the runtime type name, so a subclass would report its
            // own name.
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _iocContainer = iocContainer;
            _weatherDialogViewModel = weatherDialogViewModel;

            // The model is built from the parent view model's weather item and location, not from
            // its own arguments.
            _model = new OzoneDialogViewModel(_iocContainer, weatherDialogViewModel.WeatherItem, weatherDialogViewModel.Location);

            BindingContext = _model;

            _layoutHourlyForecastGraph = layoutHourlyForecastGraph;
            // The daily graph uses the first child of the named element, cast to StackLayout,
            // rather than the element itself. The cast throws if that child is not a StackLayout.
            _layoutDailyForecastGraph = (StackLayout)layoutDailyForecastGraph.Children[0];
            _layoutDailyForecastGrid = layoutDailyForecastGrid;
            _layoutHourlyForecastGrid = layoutHourlyForecastGrid;

            controlTitleView.LeftArrowClicked += LeftArrowClicked;
            controlTitleView.ShareClicked += ShareClicked;
            controlWeatherNavigationBarView.LeftNavigationClicked += LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked += RightNavigationClicked;

            // This sets the first view without updating _model.CurrentLayout, unlike the tap
            // handlers below.
            SetCurrentLayout(_layoutDailyForecastGraph);

            bottomButtons.DailyForecastGraphTapped += DailyForecastGraphTapped;
            bottomButtons.DailyForecastGridTapped += DailyForecastGridTapped;
            bottomButtons.HourlyForecastGraphTapped += HourlyForecastGraphTapped;
            bottomButtons.HourlyForecastGridTapped += HourlyForecastGridTapped;
        }

        /// <summary>
        /// Detaches exactly the eight handlers the constructor attached.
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

        protected override bool OnBackButtonPressed()
        {
            CloseDialog();

            // Returning true marks the hardware back press as handled, so the popup closes only
            // through CloseDialog, after settings are saved.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the user taps outside it.
            return false;
        }

        private async void CloseDialog()
        {
            // The settings save is awaited before the pop, so it runs while the page and the model
            // are still live.
            await _model.SaveUserSettingsIfNecessary();

            await Navigation.PopPopupAsync();
        }

        private void RemoveMasterLayoutChildren()
        {
            // Removes from the front until the list is empty, which clears the navigation bar too.
            // SetCurrentLayout adds it back.
            while (layoutMaster.Children.Count > 0)
            {
                layoutMaster.Children.RemoveAt(0);
            }
        }

        private void SetCurrentLayout(StackLayout layout)
        {
            RemoveMasterLayoutChildren();

            // Adding the navigation bar before the layout keeps the bar above the content in every
            // view.
            layoutMaster.Children.Add(controlWeatherNavigationBarView);
            layoutMaster.Children.Add(layout);
        }

        protected void DailyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped item must be a WeatherDataPointExtended, because the as-cast yields null
            // for any other type.
            var weatherDataPoint = e.Item as WeatherDataPointExtended;
            WeatherItemExtended weatherItemExtended = WeatherHelper.CreateExtendedWeatherItem(weatherDataPoint, _iocContainer.DatabaseManager.CurrentUser());

            _weatherDialog = new WeatherDialog(_iocContainer, weatherItemExtended, _weatherDialogViewModel.Location, weatherDataPoint.DayShortDescription.ToUpperInvariant(), true);

            // The push is queued on the main thread.
            Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_weatherDialog));
        }

        protected void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            var weatherDataPoint = e.Item as WeatherDataPointExtended;
            WeatherItemExtended weatherItemExtended = WeatherHelper.CreateExtendedWeatherItem(weatherDataPoint, _iocContainer.DatabaseManager.CurrentUser());

            // The title joins day and hour, so "mon" and "3pm" become "MON 3PM".
            _weatherDialog = new WeatherDialog(_iocContainer, weatherItemExtended, _weatherDialogViewModel.Location, weatherDataPoint.DayShortDescription.ToUpperInvariant() + " " + weatherDataPoint.HourShortDescription.ToUpperInvariant(), true);

            Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_weatherDialog));
        }

		private void DailyForecastGraphTapped()
		{
            _model.CurrentLayout = OZONE_DAILY_FORECAST_GRAPH;

            SetCurrentLayout(_layoutDailyForecastGraph);
        }

        private void DailyForecastGridTapped()
        {
            _model.CurrentLayout = OZONE_DAILY_FORECAST_GRID;

            SetCurrentLayout(_layoutDailyForecastGrid);

            // Only the daily grid sets a subheading, so the other views keep whatever value the
            // model last held.
            _model.SubHeading = "AVERAGE DAILY FORECAST";
        }

        private void HourlyForecastGraphTapped()
        {
            _model.CurrentLayout = OZONE_HOURLY_FORECAST_GRAPH;

            SetCurrentLayout(_layoutHourlyForecastGraph);
        }

        private void HourlyForecastGridTapped()
        {
            _model.CurrentLayout = OZONE_HOURLY_FORECAST_GRID;

            SetCurrentLayout(_layoutHourlyForecastGrid);
        }

        private void LeftArrowClicked()
        {
            CloseDialog();
        }

        private void LeftNavigationClicked()
        {
            // Days run from 0 to 6. At day 0 a left tap does nothing, while at day 3 it sets day 2
            // and then calls SetCurrentWeatherDay to apply the change.
            int currentDay = _model.CurrentWeatherDay;
            if (currentDay > 0)
            {
                _model.CurrentWeatherDay = (short)(currentDay - 1);
                _model.SetCurrentWeatherDay();
            }
        }

        private void RightNavigationClicked()
        {
            int currentDay = _model.CurrentWeatherDay;
            // This is the upper bound of the same range. At day 6 a right tap does nothing, while
            // at day 5 it moves to day 6.
            if (currentDay < 6)
            {
                _model.CurrentWeatherDay = (short)(currentDay + 1);
                _model.SetCurrentWeatherDay();
            }
        }

        private void ShareClicked()
        {
            _iocContainer.ShareManager.ShareScreenShot();
        }
    }
}
