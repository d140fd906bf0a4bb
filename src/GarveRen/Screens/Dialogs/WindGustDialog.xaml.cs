/*
 * Shows wind-gust forecasts for one location as a popup page that swaps five layouts (daily graph,
 * daily grid, hourly graph, hourly grid, safety index) into layoutMaster beneath a navigation bar.
 * The constructor builds a WindGustDialogViewModel from the weather item and location of the
 * supplied WeatherDialogViewModel, binds it, and subscribes to events from the safety index
 * control, title view, navigation bar and bottom buttons; Dispose unsubscribes the same handlers
 * and disposes the child dialogs and the model. Slider edits recalculate the shared weather item,
 * push the resulting limit back into the slider and refresh the model's day and graphs. Closing
 * awaits the model's settings save before popping the popup.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarveRen.DataObjects;
using Alvoro.Constants;
using Alvoro.DataObjects;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

using Alvoro.ViewModels;
using Alvoro.Helpers;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WindGustDialog : PopupPage, IDisposable
    {
        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// Holds the first child of the XAML element layoutDailyForecastGraph, not that element
        /// itself, unlike the other layout fields.
        /// </summary>
        private readonly StackLayout _layoutDailyForecastGraph;
        private readonly StackLayout _layoutDailyForecastGrid;
        private readonly StackLayout _layoutHourlyForecastGraph;
        private readonly StackLayout _layoutHourlyForecastGrid;
        private readonly StackLayout _layoutSafetyIndex;
        private readonly WindGustDialogViewModel _model;
        /// <summary>
        /// Holds only the most recently opened forecast detail dialog; each list tap replaces it,
        /// and Dispose disposes whichever one is held then.
        /// </summary>
        private WeatherDialog _weatherDialog;
        private readonly WeatherDialogViewModel _weatherDialogViewModel;
        /// <summary>
        /// Read from the same WeatherItem property that is passed to the model, so recalculations
        /// here act on the item the model was built with.
        /// </summary>
        private readonly WeatherItemExtended _weatherItem;
        private WeatherSafetyIndexHelpDialog _weatherSafetyIndexHelpDialog;

        public WindGustDialog(IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
        {
            // Records the class name as a telemetry event each time the dialog is constructed.
            TelemetryHelper.TrackEvent(GetType().Name);

            // Must run before any named XAML element below is read, since those elements are
            // created by this call.
            InitializeComponent();

            _iocContainer = iocContainer;
            _weatherDialogViewModel = weatherDialogViewModel;
            _weatherItem = weatherDialogViewModel.WeatherItem;
            _model = new WindGustDialogViewModel(_iocContainer, weatherDialogViewModel.WeatherItem, weatherDialogViewModel.Location);

            // XAML bindings resolve against the view model, not against the page.
            BindingContext = _model;

            _layoutHourlyForecastGraph = layoutHourlyForecastGraph;
            // The cast expects the first child to be a StackLayout; any other element type throws
            // InvalidCastException here.
            _layoutDailyForecastGraph = (StackLayout)layoutDailyForecastGraph.Children[0];
            _layoutDailyForecastGrid = layoutDailyForecastGrid;
            _layoutHourlyForecastGrid = layoutHourlyForecastGrid;
            _layoutSafetyIndex = layoutSafetyIndex;

            // Both sliders span 0 to 100 because the limits they edit are percentages.
            controlSafetyIndex.SetWindGustSafeSliderMaximum(100);
            controlSafetyIndex.SetWindGustSafeSliderMinimum(0);

            controlSafetyIndex.SetWindGustUnsafeSliderMaximum(100);
            controlSafetyIndex.SetWindGustUnsafeSliderMinimum(0);

            // Every subscription in this constructor has a matching removal in Dispose; add or
            // remove them in pairs.
            controlSafetyIndex.DefaultWindGustClicked += DefaultWindGustClicked;
            controlSafetyIndex.IgnoreWindGustIndexToggled += IgnoreWindGustIndexToggled;
            controlSafetyIndex.HelpClicked += HelpClicked;
            controlSafetyIndex.WindGustSafeSliderChanged += WindGustSafeSliderChanged;
            controlSafetyIndex.WindGustSafeSliderValueChanged += WindGustSafeSliderValueChanged;
            controlSafetyIndex.WindGustUnsafeSliderChanged += WindGustUnsafeSliderChanged;
            controlSafetyIndex.WindGustUnsafeSliderValueChanged += WindGustUnsafeSliderValueChanged;

            controlTitleView.LeftArrowClicked += LeftArrowClicked;
            controlTitleView.ShareClicked += ShareClicked;

            controlWeatherNavigationBarView.LeftNavigationClicked += LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked += RightNavigationClicked;

            // Starts on the daily graph view; unlike the tap handlers, this does not write
            // CurrentLayout to the model.
            SetCurrentLayout(_layoutDailyForecastGraph);

            bottomButtons.DailyForecastGraphTapped += DailyForecastGraphTapped;
            bottomButtons.DailyForecastGridTapped += DailyForecastGridTapped;
            bottomButtons.HourlyForecastGraphTapped += HourlyForecastGraphTapped;
            bottomButtons.HourlyForecastGridTapped += HourlyForecastGridTapped;
            bottomButtons.SafetyIndexTapped += SafetyIndexTapped;
        }

        /// <summary>
        /// Detaches every handler attached in the constructor so the controls no longer reference
        /// this page, then disposes the child dialogs and the model.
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

            controlSafetyIndex.DefaultWindGustClicked -= DefaultWindGustClicked;
            controlSafetyIndex.IgnoreWindGustIndexToggled -= IgnoreWindGustIndexToggled;
            controlSafetyIndex.HelpClicked -= HelpClicked;
            controlSafetyIndex.WindGustSafeSliderChanged -= WindGustSafeSliderChanged;
            controlSafetyIndex.WindGustSafeSliderValueChanged -= WindGustSafeSliderValueChanged;
            controlSafetyIndex.WindGustUnsafeSliderChanged -= WindGustUnsafeSliderChanged;
            controlSafetyIndex.WindGustUnsafeSliderValueChanged -= WindGustUnsafeSliderValueChanged;

            _weatherSafetyIndexHelpDialog?.Dispose();
            _weatherSafetyIndexHelpDialog = null;

            _weatherDialog?.Dispose();
            _weatherDialog = null;

            _model.Dispose();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so closing goes only through CloseDialog
        /// and its settings save.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CloseDialog();

            return true;
        }

        /// <summary>
        /// Returning false keeps the popup open when the user taps outside it.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        /// <summary>
        /// The save is awaited before the pop, so settings are written before the page leaves the
        /// popup stack; being async void, its exceptions cannot be awaited by callers.
        /// </summary>
        private async void CloseDialog()
        {
            await _model.SaveUserSettingsIfNecessary();
            await Navigation.PopPopupAsync();
        }

        /// <summary>
        /// Removes index 0 repeatedly until the collection is empty, detaching the navigation bar
        /// and whichever layout was shown.
        /// </summary>
        private void RemoveMasterLayoutChildren()
        {
            while (layoutMaster.Children.Count > 0)
            {
                layoutMaster.Children.RemoveAt(0);
            }
        }

        /// <summary>
        /// The navigation bar is re-added first on every switch so it always sits above the chosen
        /// layout; layouts removed here survive because the fields keep them.
        /// </summary>
        private void SetCurrentLayout(StackLayout layout)
        {
            RemoveMasterLayoutChildren();
            layoutMaster.Children.Add(controlWeatherNavigationBarView);
            layoutMaster.Children.Add(layout);
        }

        /// <summary>
        /// Builds an extended weather item for the tapped day using the current user from the
        /// database manager, titles the detail dialog with the day's short description in upper
        /// case, and pushes it on the main thread.
        /// </summary>
        protected void DailyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            WeatherDataPointExtended weatherDataPointExtended = e.Item as WeatherDataPointExtended;
            WeatherItemExtended weatherItemExtended = WeatherHelper.CreateExtendedWeatherItem(weatherDataPointExtended, _iocContainer.DatabaseManager.CurrentUser());

            _weatherDialog = new WeatherDialog(_iocContainer, weatherItemExtended, _weatherDialogViewModel.Location, weatherDataPointExtended.DayShortDescription.ToUpperInvariant(), true);
            Device.BeginInvokeOnMainThread(async () => {
                await Navigation.PushPopupAsync(_weatherDialog);
            });
        }

        /// <summary>
        /// Same as the daily handler, but the title joins the upper-cased day and hour descriptions
        /// with a single space.
        /// </summary>
        protected void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            WeatherDataPointExtended weatherDataPointExtended = e.Item as WeatherDataPointExtended;
            WeatherItemExtended weatherItemExtended = WeatherHelper.CreateExtendedWeatherItem(weatherDataPointExtended, _iocContainer.DatabaseManager.CurrentUser());

            _weatherDialog = new WeatherDialog(_iocContainer, weatherItemExtended, _weatherDialogViewModel.Location, weatherDataPointExtended.DayShortDescription.ToUpperInvariant() + " " + weatherDataPointExtended.HourShortDescription.ToUpperInvariant(), true);
            Device.BeginInvokeOnMainThread(async () => {
                await Navigation.PushPopupAsync(_weatherDialog);
            });
        }

        /// <summary>
        /// Each layout handler stores the layout type in the model as a short and then swaps the
        /// matching view into layoutMaster.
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
        }

        /// <summary>
        /// Asks for confirmation first; answering No returns with nothing changed, while Yes resets
        /// the wind-gust limits on the weather item and redraws the day and graphs.
        /// </summary>
        private async void DefaultWindGustClicked()
        {
            bool dialogResult = await DisplayAlert("Confirmation", "Would you like to reset the wind-gust safety index percentages to the default settings?", "Yes", "No");

            if (!dialogResult)
            {
                return;
            }

            WeatherHelper.ResetWindGustSpeedSafetyIndexSettings(_weatherItem, true);

            _model.SetCurrentWeatherDayAndGraphs();
        }

        /// <summary>
        /// The help text quotes the gust-ignore threshold converted from km/h into the item's own
        /// wind speed unit and formatted with "##0" in invariant culture, so a converted value of
        /// 10.6 is shown as "11" followed by the unit description.
        /// </summary>
        private void HelpClicked()
        {
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(_iocContainer, "WIND-GUST SAFETY INDEX", "The way the wind is gusting (varying) from the wind-speed is an important safety consideration before flying, because the greater the gusts (and momentary variance from the wind-speed), the more skill will be required in piloting your aircraft, since stable flight is less possible without automated stability augmentation. Even with automated stability augmentation, depending on the gust differential, automated stability augmentation systems may also struggle to keep your aircraft stable during flight. Wind gusts are also a form of wind-shear.", "The wind-gust safety index is based on the % differential between the wind-speed and the wind-gust speed, expressed as a %. Below a safe differential results in an index of 0%. A marginal differential results in an index of 80%. A safe differential results in an index of 100%. If the wind and gust speeds are below " + UnitConversionHelper.SpeedConversion(ClientConstants.WindSpeedsInKmhBelowWhichGustIndexIsIgnored, (short)Alvoro.Enumerations.UnitEnumerations.Speed.KilometresPerHour, _weatherItem.DataPoint.WindSpeedUnit).ToString("##0", System.Globalization.CultureInfo.InvariantCulture).Trim() + " " + _weatherItem.DataPoint.WindSpeedUnitDescription + ", it results in an index of 100%.");

            Device.BeginInvokeOnMainThread(async () => {
                await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog);
            });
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
        /// Only recalculates the weather item; unlike the slider handlers it neither writes back
        /// slider values nor refreshes the graphs.
        /// </summary>
        private void IgnoreWindGustIndexToggled()
        {
            WeatherHelper.Recalculate(_weatherItem);
        }

        private void LeftArrowClicked()
        {
            CloseDialog();
        }

        private void LeftNavigationClicked()
        {
            // CurrentWeatherDay stays within 0 to 6, seven days in all: left stops at 0 and right
            // stops at 6, so a press at either end does nothing.
            if (_model.CurrentWeatherDay > 0)
            {
                _model.CurrentWeatherDay -= 1;

                _model.SetCurrentWeatherDay();
            }
        }

        private void RightNavigationClicked()
        {
            if (_model.CurrentWeatherDay < 6)
            {
                _model.CurrentWeatherDay += 1;

                _model.SetCurrentWeatherDay();
            }
        }

        private void SafetyIndexTapped()
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.SafetyIndex;
            SetCurrentLayout(_layoutSafetyIndex);
        }

        /// <summary>
        /// Hands the screenshot sharing to the share manager from the container.
        /// </summary>
        private void ShareClicked()
        {
            _iocContainer.ShareManager.ShareScreenShot();
        }

        /// <summary>
        /// Recalculates first and then sets the slider to GustDifferentialGreenLimitPerc as stored
        /// after recalculation, so the slider shows the stored limit rather than the raw drag
        /// position; the refresh comes last so the graphs use the recalculated item.
        /// </summary>
        private void WindGustSafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlSafetyIndex.SetWindGustSafeSliderValue(_weatherItem.DataPoint.GustDifferentialGreenLimitPerc);

            _model.SetCurrentWeatherDayAndGraphs();
        }

        /// <summary>
        /// Only refreshes the description text of the safe limit; no recalculation or graph refresh
        /// happens here.
        /// </summary>
        private void WindGustSafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetGustDifferentialGreenLimitDescription();
        }

        /// <summary>
        /// Mirrors the safe slider handler but for GustDifferentialAmberLimitPerc, keeping the same
        /// order: recalculate, write back, refresh.
        /// </summary>
        private void WindGustUnsafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlSafetyIndex.SetWindGustUnsafeSliderValue(_weatherItem.DataPoint.GustDifferentialAmberLimitPerc);

            _model.SetCurrentWeatherDayAndGraphs();
        }

        /// <summary>
        /// Only refreshes the description text of the unsafe limit, matching the safe slider's
        /// value-changed handler.
        /// </summary>
        private void WindGustUnsafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetGustDifferentialAmberLimitDescription();
        }
    }
}
