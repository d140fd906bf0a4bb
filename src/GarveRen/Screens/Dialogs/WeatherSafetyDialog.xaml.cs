/*
 * Shows a weather safety forecast for one location in a popup, with daily and hourly views, each
 * as a graph or a grid, swapped into a single master layout. The constructor builds its view model
 * from the given weather view model's item and location, binds it, wires the title and navigation
 * bar events, and starts on the daily graph. Day navigation is clamped to 0–6 and passed to the
 * view model. Tapping a list item opens a nested weather popup, and closing the settings popup
 * refreshes the day and the daily graph. Closing saves user settings before popping, and Dispose
 * unhooks the events and disposes the nested dialogs and the model.
 */
using System;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using GarveRen.Screens.Dialogs.Weather;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeatherSafetyDialog : PopupPage, IDisposable
    {
        private readonly IIocContainer _iocContainer;

        /// <summary>
        /// The four switchable layouts are held here so they stay reachable after being removed
        /// from layoutMaster.
        /// </summary>
        private readonly StackLayout _layoutDailyForecastGraph;
        private readonly StackLayout _layoutDailyForecastGrid;
        private readonly StackLayout _layoutHourlyForecastGraph;
        private readonly StackLayout _layoutHourlyForecastGrid;

        private readonly WeatherSafetyDialogViewModel _model;
        private WeatherDialog _weatherDialog;

        private readonly WeatherDialogViewModel _weatherDialogViewModel;
        private WeatherSafetyIndexHelpDialog _weatherSafetyIndexHelpDialog;
        private WeatherSafetyIndexSettingsDialog _weatherSafetyIndexSettingsDialog;

        public WeatherSafetyDialog(IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _iocContainer = iocContainer;
            _weatherDialogViewModel = weatherDialogViewModel;
            _model = new WeatherSafetyDialogViewModel(_iocContainer, weatherDialogViewModel.WeatherItem, weatherDialogViewModel.Location);

            BindingContext = _model;

            _layoutHourlyForecastGraph = layoutHourlyForecastGraph;
            // Only the first child of the daily graph element is kept, so switching to this view
            // shows that inner stack rather than its container.
            _layoutDailyForecastGraph = (StackLayout) layoutDailyForecastGraph.Children[0];
            _layoutDailyForecastGrid = layoutDailyForecastGrid;
            _layoutHourlyForecastGrid = layoutHourlyForecastGrid;

            controlTitleView.LeftArrowClicked += LeftArrowClicked;
            controlTitleView.ShareClicked += ShareClicked;

            controlWeatherNavigationBarView.LeftNavigationClicked += LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked += RightNavigationClicked;

            SetCurrentLayout(_layoutDailyForecastGraph);
        }

        public void Dispose()
        {
            controlWeatherNavigationBarView.LeftNavigationClicked -= LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked -= RightNavigationClicked;
            controlTitleView.LeftArrowClicked -= LeftArrowClicked;
            controlTitleView.ShareClicked -= ShareClicked;
            // The settings dialog's WindowClosed handler is removed before that dialog is
            // disposed, so a late close no longer calls into this page's model.
            _weatherSafetyIndexHelpDialog?.Dispose();
            _weatherSafetyIndexHelpDialog = null;

            if (_weatherSafetyIndexSettingsDialog != null)
            {
                _weatherSafetyIndexSettingsDialog.WindowClosed -= WeatherSafetyIndexSettingsWindowClosed;
                _weatherSafetyIndexSettingsDialog.Dispose();
                _weatherSafetyIndexSettingsDialog = null;
            }

            _weatherDialog?.Dispose();
            _weatherDialog = null;
            _model?.Dispose();
        }

        private void WeatherSafetyIndexSettingsWindowClosed()
        {
            // Reapplies the selected day first, then rebuilds the daily graph so that changed
            // settings appear in it.
            _model.SetCurrentWeatherDay();
            _model.SetupDailyForecastGraph();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page closes through
            // CloseDialog, which saves settings first.
            CloseDialog();
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open on a background tap, so it closes only by the
            // back button or the title's left arrow.
            return false;
        }

        private async void CloseDialog()
        {
            // The save is awaited before the pop, so settings are stored before the page leaves
            // the popup stack.
            await _model.SaveUserSettingsIfNecessary();
            await Navigation.PopPopupAsync();
        }

        private void RemoveMasterLayoutChildren()
        {
            // Removes index 0 until the collection is empty.
            while (layoutMaster.Children.Count > 0)
            {
                layoutMaster.Children.RemoveAt(0);
            }
        }

        private void SetCurrentLayout(StackLayout layout)
        {
            RemoveMasterLayoutChildren();
            // The navigation bar is re-added first on every switch, so it stays above the chosen
            // layout and layoutMaster ends with exactly these two children.
            layoutMaster.Children.Add(controlWeatherNavigationBarView);
            layoutMaster.Children.Add(layout);
        }

        protected void DailyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            WeatherDataPointExtended item = e.Item as WeatherDataPointExtended;
            var weatherItem = WeatherHelper.CreateExtendedWeatherItem(item, _iocContainer.DatabaseManager.CurrentUser());

            // The field is replaced on each tap, so Dispose only reaches the most recently opened
            // weather dialog. The push is queued on the main thread.
            _weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location, item.DayShortDescription.ToUpperInvariant(), true);
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherDialog);
            });
        }

        protected void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            WeatherDataPointExtended item = e.Item as WeatherDataPointExtended;
            var weatherItem = WeatherHelper.CreateExtendedWeatherItem(item, _iocContainer.DatabaseManager.CurrentUser());

            // The hourly title joins the day and hour descriptions with a space, both upper-cased.
            _weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location, item.DayShortDescription.ToUpperInvariant() + " " + item.HourShortDescription.ToUpperInvariant(), true);
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherDialog);
            });
        }

        private void DailyForecastGraph_OnClicked(object sender, EventArgs e)
        {
            // Each view stores its own code in the model's CurrentLayout. Of the four handlers,
            // only the daily grid also sets a SubHeading.
            _model.CurrentLayout = 100;
            SetCurrentLayout(_layoutDailyForecastGraph);
        }

        private void DailyForecastGrid_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = 103;
            SetCurrentLayout(_layoutDailyForecastGrid);
            _model.SubHeading = "AVERAGE DAILY FORECAST";
        }

        private void HourlyForecastGraph_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = 101;
            SetCurrentLayout(_layoutHourlyForecastGraph);
        }

        private void HourlyForecastGrid_OnClicked(object sender, EventArgs e)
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
            // Day 0 is the lower bound, so a left click on day 0 does nothing. The model is
            // updated only after the index changes.
            if (_model.CurrentWeatherDay <= 0) return;
            _model.CurrentWeatherDay -= 1;
            _model.SetCurrentWeatherDay();
        }

        private void RightNavigationClicked()
        {
            // Day 6 is the upper bound, so the reachable days run from 0 to 6, seven in all.
            if (_model.CurrentWeatherDay >= 6) return;
            _model.CurrentWeatherDay += 1;
            _model.SetCurrentWeatherDay();
        }

        private void Settings_OnClicked(object sender, EventArgs e)
        {
            // Each click creates a new settings dialog and hooks its WindowClosed event, so
            // closing it refreshes this page through WeatherSafetyIndexSettingsWindowClosed.
            _weatherSafetyIndexSettingsDialog = new WeatherSafetyIndexSettingsDialog(_iocContainer, _weatherDialogViewModel);
            _weatherSafetyIndexSettingsDialog.WindowClosed += WeatherSafetyIndexSettingsWindowClosed;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherSafetyIndexSettingsDialog);
            });
        }

        private void ShareClicked()
        {
            // Sharing goes through the container's share manager, which takes a screenshot.
            _iocContainer.ShareManager.ShareScreenShot();
        }
    }
}
