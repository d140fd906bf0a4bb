/*
 * Shows a popup page of dew-point forecasts for one weather item, with daily and hourly graph and
 * grid views plus an editor for the dew-point safety index. The constructor builds a
 * DewPointDialogViewModel from the passed view model's item and location, binds it, sets the
 * slider ranges from the item's data point and subscribes to the child controls' events. Dispose
 * removes those same handlers and then disposes the child dialogs and the model. Slider and reset
 * handlers change the shared _weatherItem through WeatherHelper and then have the model rebuild
 * its day and graphs. Closing goes through CloseDialog, which saves settings before the popup is
 * removed.
 */
using System;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.ViewModels;
using GarveRen.DataObjects;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DewPointDialog : PopupPage, IDisposable
    {
        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// Holds the five content layouts taken from the XAML so SetCurrentLayout can swap them in
        /// and out of layoutMaster while they stay reachable outside the visual tree.
        /// </summary>
        private readonly StackLayout _layoutDailyForecastGraph;
        private readonly StackLayout _layoutDailyForecastGrid;
        private readonly StackLayout _layoutHourlyForecastGraph;
        private readonly StackLayout _layoutHourlyForecastGrid;
        private readonly StackLayout _layoutSafetyIndex;
        private readonly DewPointDialogViewModel _model;
        /// <summary>
        /// Holds the latest detail popup opened from a list tap; each tap replaces the reference,
        /// and Dispose disposes whatever it holds at that moment.
        /// </summary>
        private WeatherDialog _weatherDialog;
        private readonly WeatherDialogViewModel _weatherDialogViewModel;
        /// <summary>
        /// Set from weatherDialogViewModel.WeatherItem; the slider, toggle and reset handlers
        /// change it in place.
        /// </summary>
        private readonly WeatherItemExtended _weatherItem;
        private WeatherSafetyIndexHelpDialog _weatherSafetyIndexHelpDialog;

        public DewPointDialog(IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
        {
            TelemetryHelper.TrackEvent(GetType().Name);            

            InitializeComponent();

            _iocContainer = iocContainer;
            _weatherDialogViewModel = weatherDialogViewModel;
            _weatherItem = weatherDialogViewModel.WeatherItem;

            // The model receives the same WeatherItem reference that is stored in _weatherItem.
            _model = new DewPointDialogViewModel(_iocContainer, weatherDialogViewModel.WeatherItem, weatherDialogViewModel.Location);

            BindingContext = _model;

            _layoutHourlyForecastGraph = layoutHourlyForecastGraph;
            _layoutDailyForecastGraph = layoutDailyForecastGraph;
            _layoutDailyForecastGrid = layoutDailyForecastGrid;
            _layoutHourlyForecastGrid = layoutHourlyForecastGrid;
            _layoutSafetyIndex = layoutSafetyIndex;

            // The safe and unsafe sliders get the same range, from the data point's minimum to its
            // maximum differential limit.
            controlDewPointSafetyIndex.SetDewPointSafeSliderMaximum(_weatherItem.DataPoint
                .MaximumDewPointDifferentialTemperatureLimitCelsius);
            controlDewPointSafetyIndex.SetDewPointSafeSliderMinimum(_weatherItem.DataPoint
                .MinimumDewPointDifferentialTemperatureLimitCelsius);
            controlDewPointSafetyIndex.SetDewPointUnsafeSliderMaximum(_weatherItem.DataPoint
                .MaximumDewPointDifferentialTemperatureLimitCelsius);
            controlDewPointSafetyIndex.SetDewPointUnsafeSliderMinimum(_weatherItem.DataPoint
                .MinimumDewPointDifferentialTemperatureLimitCelsius);

            // Every subscription made here has a matching removal in Dispose, so a handler added
            // here must also be removed there.
            controlDewPointSafetyIndex.DefaultDewPointClicked += DefaultDewPointClicked;
            controlDewPointSafetyIndex.IgnoreDewPointIndexToggled += IgnoreDewPointIndexToggled;
            controlDewPointSafetyIndex.DewPointHelpClicked += DewPointHelpClicked;

            controlDewPointSafetyIndex.DewPointSafeSliderChanged += DewPointSafeSliderChanged;
            controlDewPointSafetyIndex.DewPointSafeSliderValueChanged += DewPointSafeSliderValueChanged;

            controlDewPointSafetyIndex.DewPointUnsafeSliderChanged += DewPointUnsafeSliderChanged;
            controlDewPointSafetyIndex.DewPointUnsafeSliderValueChanged += DewPointUnsafeSliderValueChanged;

            controlTitleView.LeftArrowClicked += LeftArrowClicked;
            controlTitleView.ShareClicked += ShareClicked;

            controlWeatherNavigationBarView.LeftNavigationClicked += LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked += RightNavigationClicked;

            // Starts on the daily graph view before the bottom buttons are wired up.
            SetCurrentLayout(_layoutDailyForecastGraph);

            bottomButtons.DailyForecastGraphTapped += DailyForecastGraphTapped;
            bottomButtons.DailyForecastGridTapped += DailyForecastGridTapped;
            bottomButtons.HourlyForecastGraphTapped += HourlyForecastGraphTapped;
            bottomButtons.HourlyForecastGridTapped += HourlyForecastGridTapped;
            bottomButtons.SafetyIndexTapped += SafetyIndexTapped;
        }

        /// <summary>
        /// Removes handlers in the reverse group order of the constructor, so no control event
        /// reaches the model after the model is disposed at the end.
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
            controlTitleView.LeftArrowClicked -= LeftArrowClicked;
            controlTitleView.ShareClicked -= ShareClicked;

            controlDewPointSafetyIndex.DefaultDewPointClicked -= DefaultDewPointClicked;
            controlDewPointSafetyIndex.IgnoreDewPointIndexToggled -= IgnoreDewPointIndexToggled;
            controlDewPointSafetyIndex.DewPointHelpClicked -= DewPointHelpClicked;

            controlDewPointSafetyIndex.DewPointSafeSliderChanged -= DewPointSafeSliderChanged;
            controlDewPointSafetyIndex.DewPointSafeSliderValueChanged -= DewPointSafeSliderValueChanged;

            controlDewPointSafetyIndex.DewPointUnsafeSliderChanged -= DewPointUnsafeSliderChanged;
            controlDewPointSafetyIndex.DewPointUnsafeSliderValueChanged -= DewPointUnsafeSliderValueChanged;

            // The help dialog and detail dialog may never have been created, so both are disposed
            // null-conditionally and then cleared.
            _weatherSafetyIndexHelpDialog?.Dispose();
            _weatherSafetyIndexHelpDialog = null;

            _weatherDialog?.Dispose();
            _weatherDialog = null;

            _model.Dispose();
        }

        /// <summary>
        /// Sends the hardware back button through CloseDialog so settings are saved first;
        /// returning true stops the default back handling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CloseDialog();
            return true;
        }

        /// <summary>
        /// Returning false keeps the popup open when the background is tapped, so the page only
        /// closes through CloseDialog.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        /// <summary>
        /// Awaits the settings save before popping, so the save finishes while the page is still on
        /// the popup stack.
        /// </summary>
        private async void CloseDialog()
        {
            await _model.SaveUserSettingsIfNecessary();
            await Navigation.PopPopupAsync();
        }

        private void RemoveMasterLayoutChildren()
        {
            while (layoutMaster.Children.Count > 0) layoutMaster.Children.RemoveAt(0);
        }

        /// <summary>
        /// The navigation bar is added back first on every swap, so it always sits above the chosen
        /// content layout.
        /// </summary>
        private void SetCurrentLayout(StackLayout layout)
        {
            RemoveMasterLayoutChildren();

            layoutMaster.Children.Add(controlWeatherNavigationBarView);
            layoutMaster.Children.Add(layout);
        }

        #region Layout

        /// <summary>
        /// Expects the tapped item to be a WeatherDataPointExtended, builds an extended item for
        /// the current user and opens a WeatherDialog titled with the upper-cased day, for example
        /// "tue" becomes "TUE". The push is posted to the main thread.
        /// </summary>
        protected void DailyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            var weatherData = e.Item as WeatherDataPointExtended;

            var weatherItem = WeatherHelper.CreateExtendedWeatherItem(weatherData,
                _iocContainer.DatabaseManager.CurrentUser());

            _weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location,
                weatherData.DayShortDescription.ToUpperInvariant(), true);

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherDialog);
            });
        }

        /// <summary>
        /// Works like the daily tap, but the title joins the day and hour with a space, for example
        /// "tue" and "9am" become "TUE 9AM".
        /// </summary>
        protected void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            var weatherData = e.Item as WeatherDataPointExtended;

            var weatherItem = WeatherHelper.CreateExtendedWeatherItem(weatherData,
                _iocContainer.DatabaseManager.CurrentUser());

            _weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location,
                weatherData.DayShortDescription.ToUpperInvariant() + " " + weatherData.HourShortDescription.ToUpperInvariant(), true);

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherDialog);
            });
        }

        #endregion Layout

        #region User Interaction

        /// <summary>
        /// Each layout handler stores the layout enum as a short in the model and then swaps the
        /// visible layout.
        /// </summary>
        private void DailyForecastGraphTapped()
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.DailyForecastGraph;
            SetCurrentLayout(_layoutDailyForecastGraph);
        }

        private void DailyForecastGridTapped()
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.DailyForecastGrid;
            SetCurrentLayout(_layoutDailyForecastGrid);

            // Only the daily grid view sets SubHeading; the other layout handlers leave it as it
            // is.
            _model.SubHeading = "AVERAGE DAILY FORECAST";
        }

        /// <summary>
        /// If the user answers No, nothing changes; on Yes the item's dew-point settings are reset
        /// and the model rebuilds the current day and graphs.
        /// </summary>
        private async void DefaultDewPointClicked()
        {
            var dialogResult = await DisplayAlert("Confirmation",
                "Would you like to reset the dew-point safety index settings to the default settings?", "Yes", "No");

            if (!dialogResult) return;

            WeatherHelper.ResetDewPointSafetyIndexSettings(_weatherItem, true);
            _model.SetCurrentWeatherDayAndGraphs();
        }

        /// <summary>
        /// Opens a help popup with a title and two passages, keeping it in
        /// _weatherSafetyIndexHelpDialog so Dispose can release it.
        /// </summary>
        private void DewPointHelpClicked()
        {
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(_iocContainer, "DEW-POINT SAFETY INDEX",
                @"The dew-point is an important safety consideration before flying, because it can adversely affect the on-board electronics of your aircraft and/or transmitter. Dew-point is defined as the temperature to which air must be cooled to become saturated with water vapor. When further cooled, the airborne water vapor will condense to form liquid water (dew). Flying when the ambient air-temperature is close to the dew-point temperature, could mean your aircraft will accumulate moisture on its surfaces, and more importantly, may accumulate moisture internally on its electronics which could disable your aircraft whilst flying, or cause it to lose contact with your transmitter. Consider also that the ambient air-temperature reduces with altitude, and will get closer to the dew-point temperature as altitude increases, and the ambient air-temperatures at altitude are not the same as may be experienced at ground level.",
                "The dew-point safety index is based on the differential between the ambient air-temperature and the dew-point temperature, expressed as a %. Above the SAFE DIFFERENTIAL setting, results in an index of 100%. Below the MIN DIFFERENTIAL setting, results in an index of 0%. A differential between the SAFE DIFFERENTIAL setting and the MIN DIFFERENTIAL setting results in an index of 80%.");

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog);
            });
        }

        /// <summary>
        /// Recalculates the item, sets the safe slider to the data point's recalculated safe
        /// differential, and rebuilds the day and graphs.
        /// </summary>
        private void DewPointSafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);
            controlDewPointSafetyIndex.SetDewPointSafeSliderValue(_weatherItem.DataPoint
                .DewPointSafeDifferentialCelsius);
            _model.SetCurrentWeatherDayAndGraphs();
        }

        /// <summary>
        /// Only refreshes the safe differential description; it does no recalculation or graph
        /// rebuild.
        /// </summary>
        private void DewPointSafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetDewPointSafeDifferentialDescription();
        }

        /// <summary>
        /// Mirrors the safe slider handler, but sets the unsafe slider to the recalculated minimum
        /// differential.
        /// </summary>
        private void DewPointUnsafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);
            controlDewPointSafetyIndex.SetDewPointUnsafeSliderValue(_weatherItem.DataPoint
                .DewPointMinDifferentialCelsius);
            _model.SetCurrentWeatherDayAndGraphs();
        }

        /// <summary>
        /// Only refreshes the minimum differential description text.
        /// </summary>
        private void DewPointUnsafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetDewPointMinDifferentialDescription();
        }

        private void HourlyForecastGraphTapped()
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.HourlyForecastGraph;
            SetCurrentLayout(_layoutHourlyForecastGraph);
        }

        private void HourlyForecastGridTapped()
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.HourlyForecastGrid;
            SetCurrentLayout(_layoutHourlyForecastGrid);
        }

        /// <summary>
        /// Recalculates the item but, unlike the slider handlers, does not ask the model to rebuild
        /// the graphs.
        /// </summary>
        private void IgnoreDewPointIndexToggled()
        {
            WeatherHelper.Recalculate(_weatherItem);
        }

        private void LeftArrowClicked()
        {
            CloseDialog();
        }

        /// <summary>
        /// The day index is kept within 0 to 6; at 0 a left tap does nothing, and from 3 it moves
        /// to 2 and the model reloads that day.
        /// </summary>
        private void LeftNavigationClicked()
        {
            if (_model.CurrentWeatherDay <= 0) return;
            _model.CurrentWeatherDay -= 1;
            _model.SetCurrentWeatherDay();
        }

        /// <summary>
        /// At 6 a right tap does nothing, so at most seven days can be shown.
        /// </summary>
        private void RightNavigationClicked()
        {
            if (_model.CurrentWeatherDay >= 6) return;
            _model.CurrentWeatherDay += 1;
            _model.SetCurrentWeatherDay();
        }

        private void SafetyIndexTapped()
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.SafetyIndex;
            SetCurrentLayout(_layoutSafetyIndex);
        }

        private void ShareClicked()
        {
            // Shares a screenshot through the container's share manager.
            _iocContainer.ShareManager.ShareScreenShot();
        }

        /// <summary>
        /// Handler named from the XAML; it only asks the model to toggle the temperature unit.
        /// </summary>
        private void TemperatureUnit_OnClicked(object sender, EventArgs e)
        {
            _model.ToggleTemperatureUnit();
        }

        #endregion User Interaction
    }
}
