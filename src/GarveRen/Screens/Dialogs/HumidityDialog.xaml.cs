/*
 * Shows a popup of humidity forecasts for the weather item and location taken from the parent
 * weather dialog's view model, with four views: daily graph, daily grid, hourly graph and hourly
 * grid. The constructor wires title-bar, navigation-bar and bottom-button events to handlers;
 * these swap which view sits in the master layout and update the view model's day index. Tapping a
 * forecast row opens a nested WeatherDialog for that data point. Dispose detaches the same
 * handlers, disposes the nested dialog and disposes the view model.
 */
using System;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using GarveRen.DataObjects;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HumidityDialog : IDisposable
    {
        private readonly IIocContainer _iocContainer;

        private readonly StackLayout _layoutDailyForecastGraph;
        private readonly StackLayout _layoutDailyForecastGrid;
        private readonly StackLayout _layoutHourlyForecastGraph;
        private readonly StackLayout _layoutHourlyForecastGrid;

        private readonly HumidityDialogViewModel _model;

        /// <summary>
        /// Holds the most recently opened nested dialog so that Dispose can dispose it.
        /// </summary>
        private WeatherDialog _weatherDialog;

        private readonly WeatherDialogViewModel _weatherDialogViewModel;

        public HumidityDialog(IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _iocContainer = iocContainer;
            _weatherDialogViewModel = weatherDialogViewModel;

            // The view model gets the weather item and location from the parent dialog's view
            // model, so both dialogs show the same place and data.
            _model = new HumidityDialogViewModel(_iocContainer, weatherDialogViewModel.WeatherItem, weatherDialogViewModel.Location)
            {
            };

            BindingContext = _model;

            _layoutHourlyForecastGraph = layoutHourlyForecastGraph;
            // The daily graph view is the first child of the named element, not the element
            // itself, so it is this inner layout that is swapped into the master layout.
            _layoutDailyForecastGraph = (StackLayout)layoutDailyForecastGraph.Children[0];
            _layoutDailyForecastGrid = layoutDailyForecastGrid;
            _layoutHourlyForecastGrid = layoutHourlyForecastGrid;

            controlTitleView.LeftArrowClicked += LeftArrowClicked;
            controlTitleView.ShareClicked += ShareClicked;

            controlWeatherNavigationBarView.LeftNavigationClicked += LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked += RightNavigationClicked;

            // The daily graph is the starting view, before any bottom button is tapped.
            SetCurrentLayout(_layoutDailyForecastGraph);

            bottomButtons.DailyForecastGraphTapped += DailyForecastGraphTapped;
            bottomButtons.DailyForecastGridTapped += DailyForecastGridTapped;
            bottomButtons.HourlyForecastGraphTapped += HourlyForecastGraphTapped;
            bottomButtons.HourlyForecastGridTapped += HourlyForecastGridTapped;
        }

        /// <summary>
        /// Detaches every handler attached in the constructor, so the child controls no longer hold
        /// references back to this dialog.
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
        /// Returning true marks the back press as handled, so the popup closes only through
        /// CloseDialog, after settings are saved.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CloseDialog();
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false means a tap outside the popup does not close it.
            return false;
        }

        /// <summary>
        /// Saves the user settings before popping the popup. Callers do not wait for either step to
        /// finish.
        /// </summary>
        private async void CloseDialog()
        {
            await _model.SaveUserSettingsIfNecessary();
            await Navigation.PopPopupAsync();
        }

        private void RemoveMasterLayoutChildren()
        {
            // Removes from the front until the list is empty, so any number of children is
            // cleared.
            while (layoutMaster.Children.Count > 0)
            {
                layoutMaster.Children.RemoveAt(0);
            }
        }

        private void SetCurrentLayout(StackLayout layout)
        {
            RemoveMasterLayoutChildren();

            // The navigation bar is added back before the chosen layout, so it stays above
            // whichever forecast view is shown.
            layoutMaster.Children.Add(controlWeatherNavigationBarView);
            layoutMaster.Children.Add(layout);
        }

        protected void DailyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            // Builds an extended weather item for the tapped day and the current user, then opens
            // it in a nested WeatherDialog titled with the day's short description in upper case.
            WeatherDataPointExtended dataPointExtended = e.Item as WeatherDataPointExtended;
            WeatherItemExtended weatherItemExtended = WeatherHelper.CreateExtendedWeatherItem(dataPointExtended, _iocContainer.DatabaseManager.CurrentUser());

            _weatherDialog = new WeatherDialog(_iocContainer, weatherItemExtended, _weatherDialogViewModel.Location, dataPointExtended.DayShortDescription.ToUpperInvariant(), true);

            // The push is queued on the main thread because it changes the UI.
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_weatherDialog); });
        }

        protected void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            WeatherDataPointExtended dataPointExtended = e.Item as WeatherDataPointExtended;
            WeatherItemExtended weatherItemExtended = WeatherHelper.CreateExtendedWeatherItem(dataPointExtended, _iocContainer.DatabaseManager.CurrentUser());

            // The title joins the day and hour descriptions with a space, both in upper case, so
            // hourly entries on different days can be told apart.
            _weatherDialog = new WeatherDialog(_iocContainer, weatherItemExtended, _weatherDialogViewModel.Location,
                dataPointExtended.DayShortDescription.ToUpperInvariant() + " " + dataPointExtended.HourShortDescription.ToUpperInvariant(),
                                                                                                                                  true);

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_weatherDialog); });
        }

        private void DailyForecastGraphTapped()
        {
            // Each bottom button stores its own layout code on the view model along with swapping
            // the view.
            _model.CurrentLayout = 100;
            SetCurrentLayout(_layoutDailyForecastGraph);
        }

        private void DailyForecastGridTapped()
        {
            _model.CurrentLayout = 103;
            SetCurrentLayout(_layoutDailyForecastGrid);

            // Only the daily grid sets a sub-heading. The other views leave whatever value was set
            // before.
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
            // The day index stays in the range 0 to 6, so there are seven day positions. A step
            // past either end is ignored, and SetCurrentWeatherDay is called only after the index
            // has changed.
            if (_model.CurrentWeatherDay <= 0)
                return;

            _model.CurrentWeatherDay--;
            _model.SetCurrentWeatherDay();
        }

        private void RightNavigationClicked()
        {
            if (_model.CurrentWeatherDay >= 6)
                return;

            _model.CurrentWeatherDay++;
            _model.SetCurrentWeatherDay();
        }

        private void ShareClicked()
        {
            _iocContainer.ShareManager.ShareScreenShot();
        }
    }
}
