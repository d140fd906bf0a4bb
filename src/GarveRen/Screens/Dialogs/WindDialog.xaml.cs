/*
 * Shows a wind forecast popup for one weather item and location. The user can switch between daily
 * and hourly graphs and grids, an altitude profile and a safety index, step through days, and tune
 * the wind safety thresholds. The constructor builds a WindDialogViewModel from the weather
 * dialog's item and location, binds it, keeps the XAML layouts and wires control events; Dispose
 * unhooks those same handlers and disposes child dialogs and the model. Switching layout swaps
 * what sits under layoutMaster, with the navigation bar kept on top. Slider edits recalculate the
 * shared weather item and then refresh the model's day and graphs.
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
    public partial class WindDialog : PopupPage, IDisposable
    {
        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// The layouts are held in fields because SetCurrentLayout detaches them from layoutMaster
        /// and later reattaches them.
        /// </summary>
        private readonly StackLayout _layoutAltitudeProfile;
        private readonly StackLayout _layoutDailyForecastGraph;
        private readonly StackLayout _layoutDailyForecastGrid;
        private readonly StackLayout _layoutHourlyForecastGraph;
        private readonly StackLayout _layoutHourlyForecastGrid;
        private readonly StackLayout _layoutSafetyIndex;
        private readonly WindDialogViewModel _model;
        /// <summary>
        /// Each forecast tap replaces this reference, so Dispose reaches only the most recently
        /// opened detail dialog.
        /// </summary>
        private WeatherDialog _weatherDialog;
        private readonly WeatherDialogViewModel _weatherDialogViewModel;
        /// <summary>
        /// This is the same reference passed to the view model at construction, and the safety
        /// index handlers change its DataPoint in place.
        /// </summary>
        private readonly WeatherItemExtended _weatherItem;
        /// <summary>
        /// A new help dialog is created on each Help click and kept so that Dispose can release it.
        /// </summary>
        private WeatherSafetyIndexHelpDialog _weatherSafetyIndexHelpDialog;

        public WindDialog(IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            // This must run before any named XAML element below is read, or those fields are still
            // null.
            InitializeComponent();

            _iocContainer = iocContainer;
            _weatherDialogViewModel = weatherDialogViewModel;
            _weatherItem = weatherDialogViewModel.WeatherItem;

            _model = new WindDialogViewModel(_iocContainer, weatherDialogViewModel.WeatherItem, weatherDialogViewModel.Location);

            BindingContext = _model;

            _layoutHourlyForecastGraph = layoutHourlyForecastGraph;
            _layoutDailyForecastGraph = layoutDailyForecastGraph;
            _layoutDailyForecastGrid = layoutDailyForecastGrid;
            _layoutHourlyForecastGrid = layoutHourlyForecastGrid;
            _layoutAltitudeProfile = layoutAltitudeProfile;
            _layoutSafetyIndex = layoutSafetyIndex;

            // The daily grid takes its cells from WindItemTemplate's loader, and the other two
            // lists build theirs through factory methods on this page.
            listViewDailyForecastGrid.ItemTemplate = new DataTemplate(new WindItemTemplate().LoadDataTemplate);
            listViewHourlyForecastGrid.ItemTemplate = new DataTemplate(CreateWindItemCell);
            listViewAltitudeProfile.ItemTemplate = new DataTemplate(CreateAltitudeProfileCell);

            // Both the safe and the unsafe sliders get the same range, the data point's minimum to
            // maximum wind limit in km/h, so both thresholds move within one span.
            controlSafetyIndex.SetWindSafeSliderMaximum(_weatherItem.DataPoint.MaximumWindSpeedLimitKmh);
            controlSafetyIndex.SetWindSafeSliderMinimum(_weatherItem.DataPoint.MinimumWindSpeedLimitKmh);

            controlSafetyIndex.SetWindUnsafeSliderMaximum(_weatherItem.DataPoint.MaximumWindSpeedLimitKmh);
            controlSafetyIndex.SetWindUnsafeSliderMinimum(_weatherItem.DataPoint.MinimumWindSpeedLimitKmh);

            // Every handler attached here is detached in Dispose, so add or remove handlers in
            // both places together.
            controlSafetyIndex.DefaultWindClicked += DefaultWindClicked;
            controlSafetyIndex.IgnoreWindSpeedIndexToggled += IgnoreWindSpeedIndexToggled;
            controlSafetyIndex.HelpClicked += HelpClicked;
            controlSafetyIndex.WindSafeSliderChanged += WindSafeSliderChanged;
            controlSafetyIndex.WindSafeSliderValueChanged += WindSafeSliderValueChanged;
            controlSafetyIndex.WindUnsafeSliderChanged += WindUnsafeSliderChanged;
            controlSafetyIndex.WindUnsafeSliderValueChanged += WindUnsafeSliderValueChanged;

            controlTitleView.LeftArrowClicked += LeftArrowClicked;
            controlTitleView.ShareClicked += ShareClicked;

            // Set up info bar
            controlWeatherNavigationBarView.LeftNavigationClicked += LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked += RightNavigationClicked;

            // The page opens on the daily forecast graph.
            SetCurrentLayout(_layoutDailyForecastGraph);
        }

        private void LeftNavigationClicked()
        {
            // The day index cannot go below 0, so Left on the first day does nothing.
            if (_model.CurrentWeatherDay > 0)
            {
                _model.CurrentWeatherDay--;
                _model.SetCurrentWeatherDay();
            }
        }

        private void RightNavigationClicked()
        {
            // Days run from 0 to 6, seven in all, so from 5 one Right step reaches 6 and further
            // clicks are ignored.
            if (_model.CurrentWeatherDay < 6)
            {
                _model.CurrentWeatherDay++;
                _model.SetCurrentWeatherDay();
            }
        }

        public void Dispose()
        {
            controlWeatherNavigationBarView.LeftNavigationClicked -= LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked -= RightNavigationClicked;

            controlTitleView.LeftArrowClicked -= LeftArrowClicked;
            controlTitleView.ShareClicked -= ShareClicked;

            controlSafetyIndex.DefaultWindClicked -= DefaultWindClicked;
            controlSafetyIndex.IgnoreWindSpeedIndexToggled -= IgnoreWindSpeedIndexToggled;
            controlSafetyIndex.HelpClicked -= HelpClicked;
            controlSafetyIndex.WindSafeSliderChanged -= WindSafeSliderChanged;
            controlSafetyIndex.WindSafeSliderValueChanged -= WindSafeSliderValueChanged;
            controlSafetyIndex.WindUnsafeSliderChanged -= WindUnsafeSliderChanged;
            controlSafetyIndex.WindUnsafeSliderValueChanged -= WindUnsafeSliderValueChanged;

            // Child dialogs are disposed and the fields cleared, so a second Dispose skips them.
            _weatherSafetyIndexHelpDialog?.Dispose();
            _weatherSafetyIndexHelpDialog = null;

            _weatherDialog?.Dispose();
            _weatherDialog = null;

            // The model is disposed last, after nothing else on this page can call into it.
            _model.Dispose();
        }

        /// <summary>
        /// The hardware back button goes through CloseDialog so settings are saved, and returning
        /// true tells the popup framework that the press was handled.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CloseDialog();

            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open on a background tap, so it cannot be dismissed
            // in a way that skips the settings save.
            return false;
        }

        private async void CloseDialog()
        {
            // This needs to be first otherwise the onclose navigation get cancelled...
            await _model.SaveUserSettingsIfNecessary();

            // The popup is removed only after the save has completed.
            await Navigation.PopPopupAsync();
        }

        private void RemoveMasterLayoutChildren()
        {
            // Children are removed from the front one at a time until none are left.
            while (layoutMaster.Children.Count > 0)
            {
                layoutMaster.Children.RemoveAt(0);
            }
        }

        private void SetCurrentLayout(StackLayout layout)
        {
            RemoveMasterLayoutChildren();

            // The navigation bar is added back first on every switch, so it always sits above the
            // chosen layout.
            layoutMaster.Children.Add(controlWeatherNavigationBarView);
            layoutMaster.Children.Add(layout);
        }

        protected void DailyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as WeatherDataPointExtended;
            // The tapped data point becomes a full weather item for the current user, which
            // WeatherDialog then shows.
            var weatherItem = WeatherHelper.CreateExtendedWeatherItem(item, _iocContainer.DatabaseManager.CurrentUser());

            // The title is the day's short description in upper case.
            _weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location, item.DayShortDescription.ToUpperInvariant(), true);

            // The push is queued on the main thread because popup navigation has to run on the UI
            // thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherDialog, true);
            });
        }

        protected void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as WeatherDataPointExtended;
            var weatherItem = WeatherHelper.CreateExtendedWeatherItem(item, _iocContainer.DatabaseManager.CurrentUser());

            // For an hourly row, the title joins the day and hour descriptions with a single
            // space.
            _weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location,
                item.DayShortDescription.ToUpperInvariant() + " " + item.HourShortDescription.ToUpperInvariant(), true);

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherDialog, true);
            });
        }

        private async void AltitudeProfile_OnClicked(object sender, EventArgs e)
        {
            // This layout uses the wind dialog's own layout type rather than the shared base type.
            _model.CurrentLayout = (short)WindDialogViewModel.WindDialogLayoutType.AltitudeProfile;
            SetCurrentLayout(_layoutAltitudeProfile);

            // Unlike the other layout handlers, this one saves user settings straight away.
            await _model.SaveUserSettingsIfNecessary();
        }

        private void DailyForecastGraph_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.DailyForecastGraph;
            SetCurrentLayout(_layoutDailyForecastGraph);
        }

        private void DailyForecastGrid_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.DailyForecastGrid;
            SetCurrentLayout(_layoutDailyForecastGrid);
        }

        private async void DefaultWindClicked()
        {
            var dialogResult = await DisplayAlert("Confirmation",
                "Would you like to reset the wind safety index speeds to the default settings?", "Yes",
                "No");

            // Answering No returns with no settings changed.
            if (!dialogResult) return;

            // After the reset, the model redraws the current day and its graphs.
            WeatherHelper.ResetWindSpeedSafetyIndexSettings(_weatherItem, true);

            _model.SetCurrentWeatherDayAndGraphs();
        }

        private void HelpClicked()
        {
            // The arguments are a dialog title, an explanation of why wind matters, and a
            // description of how the index maps wind speed to a percentage.
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(_iocContainer, "WIND SAFETY INDEX",
                "How much the wind is blowing is an important safety consideration before flying, because depending on your piloting skill, higher wind-speeds may be difficult to contend with to maintain your aircraft's stability during flight, since stable flight is less possible without automated stability augmentation. Even with automated stability augmentation, depending on the wind-speed, automated stability augmentation systems may also struggle to keep your aircraft stable during flight.",
                "The wind safety index is based on the wind speed in comparison to the SAFE and MAX settings, expressed as a %. Above the MAX setting results in an index of 0%. Below the SAFE setting results in an index of 100%. Between the SAFE and MAX settings results in an index of 95%.");

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog, true);
            });
        }

        private void HourlyForecastGraph_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.HourlyForecastGraph;
            SetCurrentLayout(_layoutHourlyForecastGraph);
        }

        private void HourlyForecastGrid_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.HourlyForecastGrid;
            SetCurrentLayout(_layoutHourlyForecastGrid);
        }

        private void IgnoreWindSpeedIndexToggled()
        {
            // This recalculates the item only, without redrawing the model's graphs the way the
            // slider handlers do.
            WeatherHelper.Recalculate(_weatherItem);
        }

        private void LeftArrowClicked()
        {
            CloseDialog();
        }

        private void SafetyIndex_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.SafetyIndex;
            SetCurrentLayout(_layoutSafetyIndex);
        }

        private void ShareClicked()
        {
            // The share action shares a screenshot of the screen.
            _iocContainer.ShareManager.ShareScreenShot();
        }

        private void WindSafeSliderChanged()
        {
            // The item is recalculated first, then the slider is set to the green limit the data
            // point now holds, and only then are the day and graphs redrawn.
            WeatherHelper.Recalculate(_weatherItem);
            controlSafetyIndex.SetWindSafeSliderValue(_weatherItem.DataPoint.WindSpeedGreenLimitKmh);

            _model.SetCurrentWeatherDayAndGraphs();
        }

        private void WindSafeSliderValueChanged()
        {
            // While the slider is moving, only the green limit's description text is updated; the
            // recalculation waits for WindSafeSliderChanged.
            _weatherItem.DataPoint.SetWindSpeedGreenLimitDescription();
        }

        private void WindSpeedUnit_OnClicked(object sender, EventArgs e)
        {
            // The model switches the wind speed unit.
            _model.ToggleWindSpeedUnit();
        }

        private void WindUnsafeSliderChanged()
        {
            // This works like WindSafeSliderChanged but for the unsafe slider, which is set back
            // to the data point's amber limit.
            WeatherHelper.Recalculate(_weatherItem);
            controlSafetyIndex.SetWindUnsafeSliderValue(_weatherItem.DataPoint.WindSpeedAmberLimitKmh);

            _model.SetCurrentWeatherDayAndGraphs();
        }

        private void WindUnsafeSliderValueChanged()
        {
            // During a drag, only the amber limit's description is refreshed.
            _weatherItem.DataPoint.SetWindSpeedAmberLimitDescription();
        }
    }
}
