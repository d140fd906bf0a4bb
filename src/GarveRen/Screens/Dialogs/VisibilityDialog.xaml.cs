/*
 * Shows visibility weather data for one weather item as a popup, and lets the user switch among
 * five layouts: daily and hourly graphs, daily and hourly grids, and a safety index panel. The
 * constructor builds a VisibilityDialogViewModel from the item and location of the passed
 * WeatherDialogViewModel, binds it, and subscribes to events from the safety index control, title
 * view, navigation bar and bottom buttons; Dispose removes those same handlers and disposes the
 * child dialogs and the model. Slider and toggle handlers recalculate _weatherItem through
 * WeatherHelper, then ask the model to refresh its day and graphs. Closing saves user settings
 * before the popup is popped.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

using GarveRen.DataObjects;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.ViewModels;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisibilityDialog : PopupPage, IDisposable
    {
        #region Private Fields
        private IIocContainer _iocContainer;
        /// <summary>
        /// Held so that a layout taken out of layoutMaster can be added back on a later
        /// bottom-button tap.
        /// </summary>
        private StackLayout _layoutDailyForecastGraph;
        private StackLayout _layoutDailyForecastGrid;
        private StackLayout _layoutHourlyForecastGraph;
        private StackLayout _layoutHourlyForecastGrid;
        private StackLayout _layoutSafetyIndex;
        private VisibilityDialogViewModel _model;
        /// <summary>
        /// Holds the forecast detail dialog opened most recently; each list tap replaces it, and
        /// Dispose disposes whichever one is current.
        /// </summary>
        private WeatherDialog _weatherDialog;
        private WeatherDialogViewModel _weatherDialogViewModel;
        /// <summary>
        /// Read from the same WeatherItem property that is passed to the model; the slider and
        /// toggle handlers recalculate it and read its DataPoint back.
        /// </summary>
        private WeatherItemExtended _weatherItem;
        /// <summary>
        /// Replaced on each help click, like _weatherDialog, and disposed in Dispose.
        /// </summary>
        private WeatherSafetyIndexHelpDialog _weatherSafetyIndexHelpDialog;
        #endregion

        #region Constructors
        public VisibilityDialog(IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
        {
            // Logs the runtime type name before any UI is built.
            TelemetryHelper.TrackEvent(GetType().Name);

            // Must run before the named controls below are used, because it creates them from the
            // XAML.
            InitializeComponent();

            _iocContainer = iocContainer;
            _weatherDialogViewModel = weatherDialogViewModel;

            _weatherItem = weatherDialogViewModel.WeatherItem;

            _model = new VisibilityDialogViewModel(_iocContainer, weatherDialogViewModel.WeatherItem, weatherDialogViewModel.Location);

            BindingContext = _model;

            _layoutHourlyForecastGraph = layoutHourlyForecastGraph;
            _layoutDailyForecastGraph = layoutDailyForecastGraph;
            _layoutDailyForecastGrid = layoutDailyForecastGrid;
            _layoutHourlyForecastGrid = layoutHourlyForecastGrid;
            _layoutSafetyIndex = layoutSafetyIndex;

            // Both sliders span 0 to 2000; the handlers later push the data point's
            // VisibilitySafeMetres and VisibilityMinMetres values into them.
            controlVisibilitySafetyIndex.SetVisibilitySafeSliderMaximum(2000);
            controlVisibilitySafetyIndex.SetVisibilitySafeSliderMinimum(0);

            controlVisibilitySafetyIndex.SetVisibilityUnsafeSliderMaximum(2000);
            controlVisibilitySafetyIndex.SetVisibilityUnsafeSliderMinimum(0);

            controlVisibilitySafetyIndex.DefaultVisibilityClicked += DefaultVisibilityClicked;
            controlVisibilitySafetyIndex.IgnoreVisibilityIndexToggled += IgnoreVisibilityIndexToggled;
            controlVisibilitySafetyIndex.VisibilityHelpClicked += VisibilityHelpClicked;
            controlVisibilitySafetyIndex.VisibilitySafeSliderChanged += VisibilitySafeSliderChanged;
            controlVisibilitySafetyIndex.VisibilitySafeSliderValueChanged += VisibilitySafeSliderValueChanged;
            controlVisibilitySafetyIndex.VisibilityUnsafeSliderChanged += VisibilityUnsafeSliderChanged;
            controlVisibilitySafetyIndex.VisibilityUnsafeSliderValueChanged += VisibilityUnsafeSliderValueChanged;

            controlTitleView.LeftArrowClicked += LeftArrowClicked;
            controlTitleView.ShareClicked += ShareClicked;

            controlWeatherNavigationBarView.LeftNavigationClicked += LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked += RightNavigationClicked;

            // The daily graph is shown before the bottom buttons are wired, so no tap handler runs
            // for it and _model.CurrentLayout is not set here.
            SetCurrentLayout(_layoutDailyForecastGraph);

            bottomButtons.DailyForecastGraphTapped += DailyForecastGraphTapped;
            bottomButtons.DailyForecastGridTapped += DailyForecastGridTapped;
            bottomButtons.HourlyForecastGraphTapped += HourlyForecastGraphTapped;
            bottomButtons.HourlyForecastGridTapped += HourlyForecastGridTapped;
            bottomButtons.SafetyIndexTapped += SafetyIndexTapped;
        }

        /// <summary>
        /// Unhooks every handler the constructor added, in reverse groups, then disposes the child
        /// dialogs and the model.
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
			
			controlVisibilitySafetyIndex.DefaultVisibilityClicked -= DefaultVisibilityClicked;
			controlVisibilitySafetyIndex.IgnoreVisibilityIndexToggled -= IgnoreVisibilityIndexToggled;
			controlVisibilitySafetyIndex.VisibilityHelpClicked -= VisibilityHelpClicked;
			controlVisibilitySafetyIndex.VisibilitySafeSliderChanged -= VisibilitySafeSliderChanged;
			controlVisibilitySafetyIndex.VisibilitySafeSliderValueChanged -= VisibilitySafeSliderValueChanged;
			controlVisibilitySafetyIndex.VisibilityUnsafeSliderChanged -= VisibilityUnsafeSliderChanged;
			controlVisibilitySafetyIndex.VisibilityUnsafeSliderValueChanged -= VisibilityUnsafeSliderValueChanged;

			_weatherSafetyIndexHelpDialog?.Dispose();
			_weatherSafetyIndexHelpDialog = null;

			_weatherDialog?.Dispose();
			_weatherDialog = null;

			// Needs no null check, because the constructor always assigns the model.
			_model.Dispose();
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Returning true marks the back press as handled, so the page closes only through
		/// CloseDialog, which saves settings first.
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
        #endregion

        #region Private Methods
        /// <summary>
        /// Saving is awaited before the pop, so any settings changed on the sliders are stored
        /// before the page leaves the stack.
        /// </summary>
        private async void CloseDialog()
        {            
			await _model.SaveUserSettingsIfNecessary();

            await Navigation.PopPopupAsync();
        }

        private void RemoveMasterLayoutChildren()
        {
            // Removes from the front until the collection is empty.
            while (layoutMaster.Children.Count > 0)
            {
                layoutMaster.Children.RemoveAt(0);
            }
        }

        private void SetCurrentLayout(StackLayout layout)
        {
            RemoveMasterLayoutChildren();

            // The navigation bar is added back first each time, so it always sits above whichever
            // layout is shown.
            layoutMaster.Children.Add(controlWeatherNavigationBarView);
            layoutMaster.Children.Add(layout);
        }
        #endregion

        #region Protected Methods
        protected void DailyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            // e.Item is cast with "as", so an item of another type gives null.
            WeatherDataPointExtended selectedDataPoint = e.Item as WeatherDataPointExtended;

			Alvoro.Models.LoginUser currentuser = _iocContainer.DatabaseManager.CurrentUser();
			// Builds a fresh extended item for the tapped point using the current database user,
			// instead of reusing _weatherItem.
			WeatherItemExtended weatherItem = WeatherHelper.CreateExtendedWeatherItem(selectedDataPoint, currentuser);
            string heading = selectedDataPoint.DayShortDescription.ToUpperInvariant();

            // The final true argument is passed as given; its meaning lies with WeatherDialog.
            _weatherDialog = new WeatherDialog(_iocContainer,
                                               weatherItem,
                                               _weatherDialogViewModel.Location,
                                               heading,
                                               true);

            // Pushes the popup on the UI thread.
            Device.BeginInvokeOnMainThread(async () => {
                await Navigation.PushPopupAsync(_weatherDialog);
            });
        }

        protected void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            WeatherDataPointExtended selectedDataPoint = e.Item as WeatherDataPointExtended;

            Alvoro.Models.LoginUser currentuser = _iocContainer.DatabaseManager.CurrentUser();
			WeatherItemExtended weatherItem = WeatherHelper.CreateExtendedWeatherItem(selectedDataPoint, currentuser);

			// Differs from the daily handler only in adding the hour to the heading, for example a
			// day part followed by a space and an hour part, both in upper case.
			string heading = selectedDataPoint.DayShortDescription.ToUpperInvariant() + " " + selectedDataPoint.HourShortDescription.ToUpperInvariant();

            _weatherDialog = new WeatherDialog(_iocContainer,
                                               weatherItem,
                                               _weatherDialogViewModel.Location,
                                               heading,
                                               true);

            Device.BeginInvokeOnMainThread(async () => {
                await Navigation.PushPopupAsync(_weatherDialog);
            });
        }

        private void DailyForecastGraphTapped()
        {
            // Layout codes used here: 100 daily graph, 101 hourly graph, 102 safety index, 103
            // daily grid, 104 hourly grid.
            _model.CurrentLayout = 100;
            SetCurrentLayout(_layoutDailyForecastGraph);
        }

        private void DailyForecastGridTapped()
        {
            _model.CurrentLayout = 103;
            SetCurrentLayout(_layoutDailyForecastGrid);
            // Only the daily grid sets SubHeading, so other layouts keep whatever value it last
            // held.
            _model.SubHeading = "AVERAGE DAILY FORECAST";
        }

        private async void DefaultVisibilityClicked()
        {
            // If the user answers No, the settings are left unchanged.
            bool dialogResult = await DisplayAlert("Confirmation", "Would you like to reset the visibility safety index settings to the default settings?", "Yes", "No");

            if (!dialogResult)
                return;

            // The graphs are refreshed after the reset, so they show the default thresholds.
            WeatherHelper.ResetVisibilitySafetyIndexSettings(_weatherItem, true);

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

        private void IgnoreVisibilityIndexToggled()
        {
            // Only recalculates the item; unlike the slider handlers, it does not refresh the
            // model's graphs.
            WeatherHelper.Recalculate(_weatherItem);
        }

        private void LeftArrowClicked()
        {
            CloseDialog();
        }

        private void LeftNavigationClicked()
        {
            // Days are kept within 0 to 6; at day 0 a left tap does nothing.
            if (_model.CurrentWeatherDay > 0)
            {
                _model.CurrentWeatherDay -= 1;
                _model.SetCurrentWeatherDay();
            }
        }

        private void RightNavigationClicked()
        {
            // At day 6 a right tap does nothing, so at most seven days can be reached.
            if (_model.CurrentWeatherDay < 6)
            {
                _model.CurrentWeatherDay += 1;
                _model.SetCurrentWeatherDay();
            }
        }

        private void SafetyIndexTapped()
        {
            _model.CurrentLayout = 102;
            SetCurrentLayout(_layoutSafetyIndex);
        }

        private void ShareClicked()
        {
            // Shares a screenshot through the container's share manager.
            _iocContainer.ShareManager.ShareScreenShot();
        }

        private void VisibilityHelpClicked()
        {
                // Title, description and rule text for the help popup: above SAFE gives 100%,
                // below MIN gives 0%, and between them gives 90%.
                _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(_iocContainer,
                                                                                 "VISIBILITY SAFETY INDEX",
                                                                                 "Visibility is an important safety consideration before flying, because it can adversely affect how you see your aircraft during flight, causing you to possibly lose sight of it and there-after lose control and possibly causing your aircraft to crash.",
                                                                                 "The visibility safety index is based on if you will be able to see your aircaft at a distance during flight or not, expressed as a %. Above the SAFE setting, results in an index of 100%. Below the MIN setting, results in an index of 0%. Between the SAFE setting and the MIN setting results in an index of 90%.");
            Device.BeginInvokeOnMainThread(async () => {
                await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog);
            });
        }

        private void VisibilitySafeSliderChanged()
        {
            // Order matters: recalculate first, then write the data point's safe value back into
            // the slider, then redraw the day and graphs from the updated item.
            WeatherHelper.Recalculate(_weatherItem);

            controlVisibilitySafetyIndex.SetVisibilitySafeSliderValue(_weatherItem.DataPoint.VisibilitySafeMetres);

            _model.SetCurrentWeatherDayAndGraphs();
        }

        private void VisibilitySafeSliderValueChanged()
        {
            // Runs while the slider value changes and only refreshes the description text; the
            // full recalculation happens in VisibilitySafeSliderChanged.
            _weatherItem.DataPoint.SetVisibilitySafeDescription();
        }

        private void VisibilityUnit_OnClicked(object sender, EventArgs e)
        {
			// Wired from the XAML; the model toggles the unit used for display.
			_model.ToggleVisibilityUnit();
        }

        private void VisibilityUnsafeSliderChanged()
        {
            // Same sequence as the safe slider, but it writes VisibilityMinMetres back into the
            // unsafe slider.
            WeatherHelper.Recalculate(_weatherItem);

            controlVisibilitySafetyIndex.SetVisibilityUnsafeSliderValue(_weatherItem.DataPoint.VisibilityMinMetres);

            _model.SetCurrentWeatherDayAndGraphs();
        }

        private void VisibilityUnsafeSliderValueChanged()
        {
            // Updates only the minimum description text, without recalculating the item.
            _weatherItem.DataPoint.SetVisibilityMinDescription();
        }
        #endregion
    }
}
