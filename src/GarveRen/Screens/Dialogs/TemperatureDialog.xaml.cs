/*
 * A popup page shows temperature forecasts and a temperature safety index for one weather item,
 * built from the item and location of the given WeatherDialogViewModel. The constructor creates
 * and binds a TemperatureDialogViewModel, seeds the safety-index sliders from the item's data
 * point limits, subscribes to the child controls' events and shows the daily forecast graph first.
 * Bottom-button handlers record a layout code in the view model and swap which content layout sits
 * under the navigation bar in layoutMaster. Slider, reset and toggle handlers change the shared
 * WeatherItemExtended through WeatherHelper, and most of them then ask the view model to rebuild
 * the current day and graphs. Dispose detaches every handler subscribed here and disposes the
 * child dialogs and the view model.
 */
using System;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using GarveRen.DataObjects;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TemperatureDialog : PopupPage, IDisposable
    {
        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// The five layout fields hold the XAML-named content layouts that SetCurrentLayout places
        /// under the navigation bar, one at a time.
        /// </summary>
        private readonly StackLayout _layoutDailyForecastGraph;
        private readonly StackLayout _layoutDailyForecastGrid;
        private readonly StackLayout _layoutHourlyForecastGraph;
        private readonly StackLayout _layoutHourlyForecastGrid;
        private readonly StackLayout _layoutSafetyIndex;
        private readonly TemperatureDialogViewModel _model;
        /// <summary>
        /// Holds only the most recently opened detail dialog, because each list tap overwrites it,
        /// so Dispose reaches only that one.
        /// </summary>
        private WeatherDialog _weatherDialog;
        private readonly WeatherDialogViewModel _weatherDialogViewModel;
        private readonly WeatherItemExtended _weatherItem;
        private WeatherSafetyIndexHelpDialog _weatherSafetyIndexHelpDialog;

        public TemperatureDialog(IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();

            _iocContainer = iocContainer;
            _weatherDialogViewModel = weatherDialogViewModel;
            _weatherItem = weatherDialogViewModel.WeatherItem;
            _model = new TemperatureDialogViewModel(_iocContainer, weatherDialogViewModel.WeatherItem, weatherDialogViewModel.Location);
            BindingContext = _model;

            _layoutHourlyForecastGraph = layoutHourlyForecastGraph;
            _layoutDailyForecastGraph = layoutDailyForecastGraph;
            _layoutDailyForecastGrid = layoutDailyForecastGrid;
            _layoutHourlyForecastGrid = layoutHourlyForecastGrid;
            _layoutSafetyIndex = layoutSafetyIndex;

            // The safe and unsafe sliders get the same bounds: the data point's maximum and
            // minimum temperature limits in Celsius.
            controlTemperatureSafetyIndex.SetTemperatureSafeSliderMaximum(_weatherItem.DataPoint.MaximumTemperatureLimitCelsius);
            controlTemperatureSafetyIndex.SetTemperatureSafeSliderMinimum(_weatherItem.DataPoint.MinimumTemperatureLimitCelsius);
            controlTemperatureSafetyIndex.SetTemperatureUnsafeSliderMaximum(_weatherItem.DataPoint.MaximumTemperatureLimitCelsius);
            controlTemperatureSafetyIndex.SetTemperatureUnsafeSliderMinimum(_weatherItem.DataPoint.MinimumTemperatureLimitCelsius);

            controlTemperatureSafetyIndex.DefaultTemperatureClicked += DefaultTemperatureClicked;
            controlTemperatureSafetyIndex.IgnoreTemperatureIndexToggled += IgnoreTemperatureIndexToggled;
            controlTemperatureSafetyIndex.HelpClicked += TemperatureHelpClicked;
            controlTemperatureSafetyIndex.TemperatureSafeSliderChanged += TemperatureSafeSliderChanged;
            controlTemperatureSafetyIndex.TemperatureSafeSliderValueChanged += TemperatureSafeSliderValueChanged;
            controlTemperatureSafetyIndex.TemperatureUnsafeSliderChanged += TemperatureUnsafeSliderChanged;
            controlTemperatureSafetyIndex.TemperatureUnsafeSliderValueChanged += TemperatureUnsafeSliderValueChanged;

            controlTitleView.LeftArrowClicked += LeftArrowClicked;
            controlTitleView.ShareClicked += ShareClicked;

            controlWeatherNavigationBarView.LeftNavigationClicked += LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked += RightNavigationClicked;

            // The view model's CurrentLayout is not set here, so it keeps its starting value until
            // a bottom button is tapped.
            SetCurrentLayout(_layoutDailyForecastGraph);

            bottomButtons.DailyForecastGraphTapped += DailyForecastGraphTapped;
            bottomButtons.DailyForecastGridTapped += DailyForecastGridTapped;
            bottomButtons.HourlyForecastGraphTapped += HourlyForecastGraphTapped;
            bottomButtons.HourlyForecastGridTapped += HourlyForecastGridTapped;
            bottomButtons.SafetyIndexTapped += SafetyIndexTapped;
        }

        /// <summary>
        /// Unsubscribes the same handlers the constructor added, so the child controls no longer
        /// hold references back to this page.
        /// </summary>
        public void Dispose()
        {
            bottomButtons.DailyForecastGraphTapped -= DailyForecastGraphTapped;
            bottomButtons.DailyForecastGridTapped -= DailyForecastGridTapped;
            bottomButtons.HourlyForecastGraphTapped -= HourlyForecastGraphTapped;
            bottomButtons.HourlyForecastGridTapped -= HourlyForecastGridTapped;
            bottomButtons.SafetyIndexTapped -= SafetyIndexTapped;

            controlWeatherNavigationBarView.LeftNavigationClicked -= LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked -= RightNavigationClicked;

            controlTemperatureSafetyIndex.DefaultTemperatureClicked -= DefaultTemperatureClicked;
            controlTemperatureSafetyIndex.IgnoreTemperatureIndexToggled -= IgnoreTemperatureIndexToggled;
            controlTemperatureSafetyIndex.HelpClicked -= TemperatureHelpClicked;
            controlTemperatureSafetyIndex.TemperatureSafeSliderChanged -= TemperatureSafeSliderChanged;
            controlTemperatureSafetyIndex.TemperatureSafeSliderValueChanged -= TemperatureSafeSliderValueChanged;
            controlTemperatureSafetyIndex.TemperatureUnsafeSliderChanged -= TemperatureUnsafeSliderChanged;
            controlTemperatureSafetyIndex.TemperatureUnsafeSliderValueChanged -= TemperatureUnsafeSliderValueChanged;

            controlTitleView.LeftArrowClicked -= LeftArrowClicked;
            controlTitleView.ShareClicked -= ShareClicked;

            _weatherSafetyIndexHelpDialog?.Dispose();
            _weatherSafetyIndexHelpDialog = null;

            _weatherDialog?.Dispose();
            _weatherDialog = null;

            _model.Dispose();
        }

        /// <summary>
        /// Returning true consumes the back press; the page closes itself through CloseDialog so
        /// that user settings are saved before it pops.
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
        /// The save is awaited before the pop, so the settings are written before the page leaves
        /// the popup stack. As async void, any exception cannot be awaited by callers.
        /// </summary>
        private async void CloseDialog()
        {
            await _model.SaveUserSettingsIfNecessary();
            await Navigation.PopPopupAsync();
        }

        private void RemoveMasterLayoutChildren()
        {
            // Removes the first child until none remain, which empties the container whatever its
            // count.
            while (layoutMaster.Children.Count > 0)
            {
                layoutMaster.Children.RemoveAt(0);
            }
        }

        /// <summary>
        /// After this call layoutMaster holds exactly two children: the navigation bar first, then
        /// the chosen layout.
        /// </summary>
        private void SetCurrentLayout(StackLayout layout)
        {
            RemoveMasterLayoutChildren();

            layoutMaster.Children.Add(controlWeatherNavigationBarView);
            layoutMaster.Children.Add(layout);
        }

        /// <summary>
        /// The tapped item must be a WeatherDataPointExtended; any other type makes dataPoint null
        /// and the description access below throws. The detail dialog's title is the day's short
        /// description in upper case.
        /// </summary>
        protected void DailyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            var dataPoint = e.Item as WeatherDataPointExtended;
            var item = WeatherHelper.CreateExtendedWeatherItem(dataPoint, _iocContainer.DatabaseManager.CurrentUser());
            _weatherDialog = new WeatherDialog(_iocContainer, item, _weatherDialogViewModel.Location, dataPoint.DayShortDescription.ToUpperInvariant(), true);
            // The push is queued on the main thread, and the dialog is kept in _weatherDialog so
            // Dispose can release it.
            Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_weatherDialog));
        }

        protected void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            var dataPoint = e.Item as WeatherDataPointExtended;
            var item = WeatherHelper.CreateExtendedWeatherItem(dataPoint, _iocContainer.DatabaseManager.CurrentUser());
            // The title here joins the upper-cased day and hour short descriptions with a single
            // space.
            _weatherDialog = new WeatherDialog(_iocContainer, item, _weatherDialogViewModel.Location, $"{dataPoint.DayShortDescription.ToUpperInvariant()} {dataPoint.HourShortDescription.ToUpperInvariant()}", true);
            Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_weatherDialog));
        }

        private void DailyForecastGraphTapped()
        {
            // The layout codes are paired as follows: 100 daily graph, 101 hourly graph, 102
            // safety index, 103 daily grid, 104 hourly grid.
            _model.CurrentLayout = 100;
            SetCurrentLayout(_layoutDailyForecastGraph);
        }

        private void DailyForecastGridTapped()
        {
            _model.CurrentLayout = 103;
            SetCurrentLayout(_layoutDailyForecastGrid);
        }

        private async void DefaultTemperatureClicked()
        {
            // If the user answers No, the method returns and the item is not changed.
            var dialogResult = await DisplayAlert("Confirmation", "Would you like to reset the safety index temperatures to the default settings?", "Yes", "No");
            if (!dialogResult) return;

            // The reset changes the shared item in place, so the model must rebuild the day and
            // graphs afterwards to show the new values.
            WeatherHelper.ResetTemperatureSafetyIndexSettings(_weatherItem, true);
            _model.SetCurrentWeatherDayAndGraphs();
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

        private void IgnoreTemperatureIndexToggled()
        {
            // The item is recalculated only; the view model is not asked to rebuild the day and
            // graphs here.
            WeatherHelper.Recalculate(_weatherItem);
        }

        private void LeftArrowClicked()
        {
            CloseDialog();
        }

        private void LeftNavigationClicked()
        {
            // CurrentWeatherDay stays within 0 to 6 (seven days). For example, at 0 a left tap
            // does nothing, and at 3 it moves to 2 and then refreshes the view model.
            if (_model.CurrentWeatherDay <= 0) return;

            _model.CurrentWeatherDay -= 1;
            _model.SetCurrentWeatherDay();
        }

        private void RightNavigationClicked()
        {
            // At 6 a right tap does nothing; at 3 it moves to 4 before SetCurrentWeatherDay
            // refreshes the view model.
            if (_model.CurrentWeatherDay >= 6) return;

            _model.CurrentWeatherDay += 1;
            _model.SetCurrentWeatherDay();
        }

        private void SafetyIndexTapped()
        {
            _model.CurrentLayout = 102;
            SetCurrentLayout(_layoutSafetyIndex);
        }

        private void ShareClicked()
        {
            _iocContainer.ShareManager.ShareScreenShot();
        }

        private void TemperatureHelpClicked()
        {
            // A new help dialog is created on every tap and kept in the field, so Dispose releases
            // only the last one.
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(_iocContainer,
                                                                             "TEMPERATURE SAFETY INDEX",
                                                                             @"The ambient air temperature is an important safety consideration before flying, because the internal electronics to your aircraft will typically have a maximum and minimum temperature at which they can be safely operated - manufacturers of the electronics internal to your aircraft usually state their operating temperature limits. It can be unsafe to fly your aircraft outside these temperature limits. Consider also that ambient air-temperature reduces with altitude, and will not be the same as what you experience at ground level.",
                                                                             @"The temperature safety index depends on if the temperature falls within the MIN and MAX settings, expressed as a %. Below the MIN or above the MAX setting results in an index of 95%. Between the MIN and MAX settings results in an index of 100%.");
            Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog));
        }

        private void TemperatureSafeSliderChanged()
        {
            // After recalculating, the slider is set back to the data point's
            // TemperatureMinimumCelsius, so it shows the value the item now holds, and then the
            // graphs are rebuilt.
            WeatherHelper.Recalculate(_weatherItem);
            controlTemperatureSafetyIndex.SetTemperatureSafeSliderValue(_weatherItem.DataPoint.TemperatureMinimumCelsius);
            _model.SetCurrentWeatherDayAndGraphs();
        }

        private void TemperatureSafeSliderValueChanged()
        {
            // Only the minimum's description text is updated here; recalculation and the graph
            // rebuild happen in TemperatureSafeSliderChanged.
            _weatherItem.DataPoint.SetTemperatureMinimumDescription();
        }

        /// <summary>
        /// The signature matches a XAML click handler; it asks the view model to switch the
        /// temperature unit.
        /// </summary>
        private void TemperatureUnit_OnClicked(object sender, EventArgs e)
        {
            _model.ToggleTemperatureUnit();
        }

        private void TemperatureUnsafeSliderChanged()
        {
            // This mirrors the safe-slider handler for the upper bound: recalculate, set the
            // slider back to TemperatureMaximumCelsius, then rebuild.
            WeatherHelper.Recalculate(_weatherItem);
            controlTemperatureSafetyIndex.SetTemperatureUnsafeSliderValue(_weatherItem.DataPoint.TemperatureMaximumCelsius);
            _model.SetCurrentWeatherDayAndGraphs();
        }

        private void TemperatureUnsafeSliderValueChanged()
        {
            // Only the maximum's description text is refreshed, with no recalculation.
            _weatherItem.DataPoint.SetTemperatureMaximumDescription();
        }
    }
}
