/*
 * Shows a precipitation forecast for one weather item as a popup. It swaps one of five prebuilt
 * layouts into a master layout, always behind the weather navigation bar. The constructor makes a
 * PrecipitationDialogViewModel as the binding context and subscribes to the child controls'
 * events. Dispose must be called to unsubscribe them, dispose any child dialogs and dispose the
 * model. Slider, toggle and reset handlers change the shared weather item through WeatherHelper,
 * and most of them then ask the model to refresh its day and graphs. Closing saves user settings
 * before the popup is popped.
 */
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using GarveRen.DataObjects;
using Rg.Plugins.Popup.Extensions;
using System;

using Xamarin.Forms;

using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PrecipitationDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
	{
		private readonly IIocContainer _iocContainer;
		/// <summary>
		/// Holds the first child of the XAML daily graph element, not the element itself, so that
		/// inner StackLayout is what gets swapped into the master layout.
		/// </summary>
		private readonly StackLayout _layoutDailyForecastGraph;
		private readonly StackLayout _layoutDailyForecastGrid;
		private readonly StackLayout _layoutHourlyForecastGraph;
		private readonly StackLayout _layoutHourlyForecastGrid;
		private readonly StackLayout _layoutSafetyIndex;
		private readonly PrecipitationDialogViewModel _model;
		/// <summary>
		/// Replaced each time a forecast row is tapped; Dispose releases whichever dialog it holds
		/// at that point.
		/// </summary>
		private WeatherDialog _weatherDialog;
		private readonly WeatherDialogViewModel _weatherDialogViewModel;
		/// <summary>
		/// Same instance as the view model's WeatherItem, so handlers that change it also change
		/// the data the model displays.
		/// </summary>
		private readonly WeatherItemExtended _weatherItem;
		private WeatherSafetyIndexHelpDialog _weatherSafetyIndexHelpDialog;

		public PrecipitationDialog(IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
		{
			TelemetryHelper.TrackEvent(GetType().Name);
			InitializeComponent();

			_iocContainer = iocContainer;
			_weatherDialogViewModel = weatherDialogViewModel;
			_weatherItem = weatherDialogViewModel.WeatherItem;
			_model = new PrecipitationDialogViewModel(_iocContainer, weatherDialogViewModel.WeatherItem, weatherDialogViewModel.Location);
			BindingContext = _model;

			_layoutHourlyForecastGraph = layoutHourlyForecastGraph;
			// The cast throws InvalidCastException if the element's first child is not a
			// StackLayout.
			_layoutDailyForecastGraph = (StackLayout)layoutDailyForecastGraph.Children[0];
			_layoutDailyForecastGrid = layoutDailyForecastGrid;
			_layoutHourlyForecastGrid = layoutHourlyForecastGrid;
			_layoutSafetyIndex = layoutSafetyIndex;

			// Both the safe and unsafe sliders cover 0 to 100, the percentage range of
			// precipitation probability.
			controlPrecipitationProbabilitySafetyIndex.SetPrecipitationProbabilitySafeSliderMaximum(100);
			controlPrecipitationProbabilitySafetyIndex.SetPrecipitationProbabilitySafeSliderMinimum(0);
			controlPrecipitationProbabilitySafetyIndex.SetPrecipitationProbabilityUnsafeSliderMaximum(100);
			controlPrecipitationProbabilitySafetyIndex.SetPrecipitationProbabilityUnsafeSliderMinimum(0);

			controlPrecipitationProbabilitySafetyIndex.DefaultPrecipitationProbabilityClicked += DefaultPrecipitationProbabilityClicked;
			controlPrecipitationProbabilitySafetyIndex.IgnorePrecipitationProbabilityIndexToggled += IgnorePrecipitationProbabilityIndexToggled;
			controlPrecipitationProbabilitySafetyIndex.HelpClicked += PrecipitationProbabilityHelpClicked;
			controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilitySafeSliderChanged += PrecipitationProbabilitySafeSliderChanged;
			controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilitySafeSliderValueChanged += PrecipitationProbabilitySafeSliderValueChanged;
			controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilityUnsafeSliderChanged += PrecipitationProbabilityUnsafeSliderChanged;
			controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilityUnsafeSliderValueChanged += PrecipitationProbabilityUnsafeSliderValueChanged;
			controlTitleView.LeftArrowClicked += LeftArrowClicked;
			controlTitleView.ShareClicked += ShareClicked;
			controlWeatherNavigationBarView.LeftNavigationClicked += LeftNavigationClicked;
			controlWeatherNavigationBarView.RightNavigationClicked += RightNavigationClicked;

			// Shows the daily graph first, before the bottom buttons are wired;
			// _model.CurrentLayout is not set here.
			SetCurrentLayout(_layoutDailyForecastGraph);

			bottomButtons.DailyForecastGraphTapped += DailyForecastGraphTapped;
			bottomButtons.DailyForecastGridTapped += DailyForecastGridTapped;
			bottomButtons.HourlyForecastGraphTapped += HourlyForecastGraphTapped;
			bottomButtons.HourlyForecastGridTapped += HourlyForecastGridTapped;
			bottomButtons.SafetyIndexTapped += SafetyIndexTapped;
		}


		/// <summary>
		/// Unsubscribes the same handlers the constructor attached, then releases the child dialogs
		/// and finally the model.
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

			controlPrecipitationProbabilitySafetyIndex.DefaultPrecipitationProbabilityClicked -= DefaultPrecipitationProbabilityClicked;
			controlPrecipitationProbabilitySafetyIndex.IgnorePrecipitationProbabilityIndexToggled -= IgnorePrecipitationProbabilityIndexToggled;
			controlPrecipitationProbabilitySafetyIndex.HelpClicked -= PrecipitationProbabilityHelpClicked;
			controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilitySafeSliderChanged -= PrecipitationProbabilitySafeSliderChanged;
			controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilitySafeSliderValueChanged -= PrecipitationProbabilitySafeSliderValueChanged;
			controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilityUnsafeSliderChanged -= PrecipitationProbabilityUnsafeSliderChanged;
			controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilityUnsafeSliderValueChanged -= PrecipitationProbabilityUnsafeSliderValueChanged;
			controlTitleView.LeftArrowClicked -= LeftArrowClicked;
			controlTitleView.ShareClicked -= ShareClicked;

			_weatherSafetyIndexHelpDialog?.Dispose();
			_weatherSafetyIndexHelpDialog = null;

			_weatherDialog?.Dispose();
			_weatherDialog = null;

			_model.Dispose();
		}


		/// <summary>
		/// Returning true suppresses the default back handling, so closing always goes through
		/// CloseDialog and its settings save.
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
		/// Runs as async void, so callers cannot await it; the settings save finishes before the
		/// popup is popped.
		/// </summary>
		private async void CloseDialog()
		{
			await _model.SaveUserSettingsIfNecessary();
			
			await Navigation.PopPopupAsync();
		}


		private void RemoveMasterLayoutChildren()
		{
			// Removes children from the front until none remain.
			while (layoutMaster.Children.Count > 0)
			{
				layoutMaster.Children.RemoveAt(0);
			}
		}


		/// <summary>
		/// Clearing first means only one content layout is ever attached, and the navigation bar is
		/// re-added each time so it stays first.
		/// </summary>
		private void SetCurrentLayout(StackLayout layout)
		{
			RemoveMasterLayoutChildren();
			layoutMaster.Children.Add(controlWeatherNavigationBarView);
			layoutMaster.Children.Add(layout);
		}

		protected void DailyForecastList_Tapped(object sender, ItemTappedEventArgs e) 
		{
			var dailyForecast = e.Item as WeatherDataPointExtended;
			var weatherItem = WeatherHelper.CreateExtendedWeatherItem(dailyForecast, _iocContainer.DatabaseManager.CurrentUser());

			// Builds a detail dialog for the tapped day, titled with the upper-cased day
			// description; the final true is passed through unchanged.
			_weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location, dailyForecast.DayShortDescription.ToUpperInvariant(), true);

			// The push is posted to the main thread because popup navigation touches the UI.
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PushPopupAsync(_weatherDialog);
			});
		}

		protected void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e) 
		{
			var hourlyForecast = e.Item as WeatherDataPointExtended;
			var weatherItem = WeatherHelper.CreateExtendedWeatherItem(hourlyForecast, _iocContainer.DatabaseManager.CurrentUser());

			// The title joins the upper-cased day and hour descriptions with a single space.
			_weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location, hourlyForecast.DayShortDescription.ToUpperInvariant() + " " + hourlyForecast.HourShortDescription.ToUpperInvariant(), true);

			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PushPopupAsync(_weatherDialog);
			});
		}

		private void DailyForecastGraphTapped()
		{
			// Layout codes kept in the model: 100 daily graph, 101 hourly graph, 102 safety index,
			// 103 daily grid, 104 hourly grid.
			_model.CurrentLayout = 100;
			SetCurrentLayout(_layoutDailyForecastGraph);
		}


		private void DailyForecastGridTapped()
		{
			_model.CurrentLayout = 103;
			SetCurrentLayout(_layoutDailyForecastGrid);
			// Only the daily grid handler sets SubHeading; the other layouts leave whatever value
			// it last had.
			_model.SubHeading = "AVERAGE DAILY FORECAST";
		}


		private async void DefaultPrecipitationProbabilityClicked()
		{
			// DisplayAlert returns true for the "Yes" button and false for "No".
			var dialogResult = await DisplayAlert("Confirmation",
				"Would you like to reset the precipitation probability safety index settings to the default settings?", "Yes",
				"No");

			if (!dialogResult) return;

			// Resets the settings on the shared weather item first, so the refresh that follows
			// reads the default values.
			WeatherHelper.ResetPrecipitationProbabilitySafetyIndexSettings(_weatherItem, true);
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


		private void IgnorePrecipitationProbabilityIndexToggled()
		{
			// Only recalculates the weather item; unlike the slider handlers it does not refresh
			// the model's day and graphs.
			WeatherHelper.Recalculate(_weatherItem);
		}


		private void LeftArrowClicked()
		{
			CloseDialog();
		}


		private void LeftNavigationClicked()
		{
			// Keeps CurrentWeatherDay at 0 or above; for example, at day 0 a left tap does
			// nothing.
			if (_model.CurrentWeatherDay <= 0) return;

			_model.CurrentWeatherDay -= 1;
			_model.SetCurrentWeatherDay();
		}


		private void RightNavigationClicked()
		{
			// Caps CurrentWeatherDay at 6, giving days 0 to 6; at day 6 a right tap does nothing.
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


		private void PrecipitationProbabilityHelpClicked()
		{
			// The help text describes the index: a probability above MAX gives 0%, below SAFE
			// gives 100% and between them gives 95%.
			_weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(_iocContainer, "PRECIP. PROB. SAFETY INDEX",
				"The probability of precipitation is an important safety consideration before flying, because should precipitation occur during flight, it will affect your visibility of the aircraft and also could cause the internal electronics of your aircraft to malfunction causing your aircraft to crash.",
				"The precipitation probability safety index is based on how the precipitation probability compares to the SAFE and MAX settings, expressed as a %. Above the MAX setting results in an index of 0%. Below the SAFE setting results in an index of 100%. Between the SAFE and MAX settings results in an index of 95%.");

			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog);
			});
		}


		/// <summary>
		/// Recalculates, then writes the resulting green limit back into the safe slider before
		/// refreshing the graphs, so the slider shows the value the item now holds.
		/// </summary>
		private void PrecipitationProbabilitySafeSliderChanged()
		{
			WeatherHelper.Recalculate(_weatherItem);
			controlPrecipitationProbabilitySafetyIndex.SetPrecipitationProbabilitySafeSliderValue(_weatherItem.DataPoint.PrecipitationProbabilityGreenLimitPerc);
			_model.SetCurrentWeatherDayAndGraphs();
		}


		private void PrecipitationProbabilitySafeSliderValueChanged()
		{
			// Only refreshes the green limit description text; recalculation happens in the
			// Changed handler.
			_weatherItem.DataPoint.SetPrecipitationProbabilityGreenLimitPercDescription();
		}


		private void PrecipitationProbabilityUnsafeSliderChanged()
		{
			WeatherHelper.Recalculate(_weatherItem);
			// Mirrors the safe slider handler, using the amber limit for the unsafe slider.
			controlPrecipitationProbabilitySafetyIndex.SetPrecipitationProbabilityUnsafeSliderValue(_weatherItem.DataPoint.PrecipitationProbabilityAmberLimitPerc);
			_model.SetCurrentWeatherDayAndGraphs();
		}


		private void PrecipitationProbabilityUnsafeSliderValueChanged()
		{
			// Only refreshes the amber limit description; no recalculation is done here.
			_weatherItem.DataPoint.SetPrecipitationProbabilityAmberLimitPercDescription();
		}
	}
}
