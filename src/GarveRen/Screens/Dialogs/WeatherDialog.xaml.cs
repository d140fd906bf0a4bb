/*
 * Shows a weather pop-up for one location, built on a view model that is bound to the page and
 * shared with every detail dialog this page opens. Five prebuilt layouts are swapped in and out of
 * masterLayout by the tab handlers, and each swap also saves user settings. The WeatherManager's
 * status event keeps the model's availability flags and status text current, and a 50 ms timer
 * spins the progress image while a fetch runs. Tapping a forecast row or a flyability cell opens a
 * nested drill-down WeatherDialog. Dispose unhooks every event, disposes the child dialogs and
 * stops the timer.
 */
using System;
using System.Linq;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using GarveRen.DataObjects;
using GarveRen.Helpers;
using GarveRen.Interfaces;
using GarveRen.Managers;
using GarveRen.Screens.Dialogs.Weather;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WeatherDialog : PopupPage, IDisposable
	{
		/// <summary>
		/// Each dialog field holds the most recently opened dialog of its kind, so that Dispose can
		/// release it.
		/// </summary>
		private CloudCoverDialog _cloudCoverDialog;
		private DewPointDialog _dewPointDialog;
		private HumidityDialog _humidityDialog;
		private readonly IIocContainer _iocContainer;
		/// <summary>
		/// The layouts are kept in fields because RemoveMasterLayoutChildren detaches them from
		/// masterLayout, and SetCurrentLayout needs to add them back later.
		/// </summary>
		private readonly StackLayout _layoutConditions;
		private readonly StackLayout _layoutDailyForecast;
		private readonly StackLayout _layoutFlyability;
		private readonly StackLayout _layoutHourlyForecast;
		private readonly StackLayout _layoutUnits;
		private readonly string _location;
		private readonly WeatherDialogViewModel _model;
		private OzoneDialog _ozoneDialog;
		private PrecipitationDialog _precipitationDialog;
		private PressureDialog _pressureDialog;
		private SunDialog _sunDialog;
		private TemperatureDialog _temperatureDialog;
		private UvIndexDialog _uvIndexDialog;
		private VisibilityDialog _visibilityDialog;
		private WeatherDialog _weatherDialog;
		/// <summary>
		/// This is the item the constructor received. FlyabilityItem_Tapped indexes its
		/// WeatherDayHours directly rather than going through the model.
		/// </summary>
		private WeatherItemExtended _weatherItem;
		private WeatherSafetyDialog _weatherSafetyDialog;
		private WeatherSafetyIndexSettingsDialog _weatherSafetyIndexSettingsDialog;
		private WindDialog _windDialog;
		private WindGustDialog _windGustDialog;
		/// <summary>
		/// Set first thing in Dispose; the next timer tick sees it and returns false, which ends
		/// the timer.
		/// </summary>
		private bool _isDisposed;

		/// <summary>
		/// Only loads the XAML. The container, the model and the event hooks stay unset, so the
		/// other members that use them cannot run on an instance made this way.
		/// </summary>
		public WeatherDialog()
		{
			InitializeComponent();
		}

		public WeatherDialog(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location, string dateDescription, bool isDrillDown)
		{
			TelemetryHelper.TrackEvent(GetType().Name);
			InitializeComponent();
			_iocContainer = iocContainer;
			_weatherItem = weatherItem;
			_location = location;
			// The model has to exist before WeatherStatusChanged runs, because that method reads
			// and writes _model.CurrentLayout and its flags.
			_model = new WeatherDialogViewModel(_iocContainer, weatherItem, location, dateDescription, isDrillDown);
			// Called once before subscribing, so the flags and status text show the current status
			// even if the event never fires while the dialog is open.
			WeatherStatusChanged();
			_iocContainer.WeatherManager.WeatherStatusChanged += WeatherStatusChanged;
			_model.SetupFlyability();
			BindingContext = _model;
			_layoutFlyability = layoutFlyability;
			_layoutConditions = layoutConditions;
			_layoutDailyForecast = layoutDailyForecastGrid;
			_layoutHourlyForecast = layoutHourlyForecastGrid;
			_layoutUnits = layoutUnits;
			listViewDailyForecastGrid.ItemTemplate = LoadDataTemplate();
			controlTitleView.LeftArrowClicked += LeftArrowClicked;
			controlTitleView.ShareClicked += ShareClicked;
			controlWeatherNavigationBarView.LeftNavigationClicked += LeftNavigationClicked;
			controlWeatherNavigationBarView.RightNavigationClicked += RightNavigationClicked;
			// A top-level dialog opens on the flyability layout and keeps the model's
			// CurrentLayout as it was. A drill-down sets CurrentLayout to Conditions first, so the
			// model agrees with the layout that is shown.
			if (!isDrillDown)
			{
				SetCurrentLayout(_layoutFlyability);
			}
			else
			{
				_model.CurrentLayout = (short)WeatherDialogViewModel.WeatherDialogLayoutType.Conditions;
				SetCurrentLayout(_layoutConditions);
			}
			// The image starts upside down. Because it is a multiple of 4, the +4 steps in
			// AnimateProgress still land exactly on 356 and wrap to 0.
			progressImage.Rotation = 180;
			// Ticks every 50 ms for as long as AnimateProgress returns true, which it does until
			// the dialog is disposed.
			Device.StartTimer(new TimeSpan(0, 0, 0, 0, 50), AnimateProgress);
		}

		/// <summary>
		/// Each tick advances the image by 4 degrees, but only while the model reports no weather
		/// and a fetch is running. Otherwise the image stays at its last angle and the timer keeps
		/// ticking. A full turn is 90 ticks, 360 / 4, which is 4.5 s at 50 ms. Trace: 352 goes to
		/// 356, then 356 goes to 0.
		/// </summary>
		private bool AnimateProgress()
		{
			if (_isDisposed)
			{
				return false;
			}
			if (_model.IsWeatherNotAvailable && _iocContainer.WeatherManager.WeatherStatus == (short)WeatherManager.WeatherAvailability.FetchingWeather)
			{
				if (progressImage.Rotation >= 356)
				{
					progressImage.Rotation = 0;
				}
				else
				{
					progressImage.Rotation = progressImage.Rotation + 4;
				}
			}
			return true;
		}

		private void WeatherStatusChanged()
		{
			// IsWeatherAvailable has to be set before the bottom-heading test below, which reads
			// it.
			_model.IsWeatherAvailable = _iocContainer.WeatherManager.WeatherStatus == (short)WeatherManager.WeatherAvailability.HasWeather;
			_model.IsProgressImageVisible = _iocContainer.WeatherManager.WeatherStatus == (short)WeatherManager.WeatherAvailability.FetchingWeather;
			// On the units layout the bottom heading is always hidden, whatever the status.
			// Elsewhere it shows only for a top-level dialog that has weather.
			if (_model.CurrentLayout == (short)WeatherDialogViewModel.WeatherDialogLayoutType.Units)
			{
				_model.BottomHeadingIsVisible = false;
			}
			else
			{
				_model.BottomHeadingIsVisible = _model.IsNotDrillDown && _model.IsWeatherAvailable;
			}
			// A status that matches no case leaves the previous description in place.
			switch (_iocContainer.WeatherManager.WeatherStatus)
			{
				case (short)WeatherManager.WeatherAvailability.NotAvailable:
					_model.WeatherStatusDescription = "No weather available";
					break;
				case (short)WeatherManager.WeatherAvailability.NoConnectivity:
					_model.WeatherStatusDescription = "No connectivity";
					break;
				case (short)WeatherManager.WeatherAvailability.NoGpsLock:
					_model.WeatherStatusDescription = "No GPS lock";
					break;
				case (short)WeatherManager.WeatherAvailability.HasWeather:
					_model.WeatherStatusDescription = "Weather available";
					// A fetch replaces the forecast's hours, so the shown day is taken from it again.
					_model.SetCurrentWeatherDay();
					break;
				case (short)WeatherManager.WeatherAvailability.FetchingWeather:
					_model.WeatherStatusDescription = "Fetching latest weather...";
					break;
				case (short)WeatherManager.WeatherAvailability.ProblemFetchWeather:
					_model.WeatherStatusDescription = "Problem fetching weather";
					break;
			}
		}

		/// <summary>
		/// Unhooks from WeatherManager, whose event would otherwise keep calling this handler after
		/// the pop-up is gone. Disposing _weatherDialog runs Dispose on the nested drill-down as
		/// well, so a whole chain of open drill-downs is released from here.
		/// </summary>
		public void Dispose()
		{
			_isDisposed = true;
			_iocContainer.WeatherManager.WeatherStatusChanged -= WeatherStatusChanged;
			controlTitleView.LeftArrowClicked -= LeftArrowClicked;
			controlTitleView.ShareClicked -= ShareClicked;
			controlWeatherNavigationBarView.LeftNavigationClicked -= LeftNavigationClicked;
			controlWeatherNavigationBarView.RightNavigationClicked -= RightNavigationClicked;
			_weatherSafetyDialog?.Dispose();
			_weatherSafetyDialog = null;
			_windGustDialog?.Dispose();
			_windGustDialog = null;
			_windDialog?.Dispose();
			_windDialog = null;
			_dewPointDialog?.Dispose();
			_dewPointDialog = null;
			_cloudCoverDialog?.Dispose();
			_cloudCoverDialog = null;
			_precipitationDialog?.Dispose();
			_precipitationDialog = null;
			_humidityDialog?.Dispose();
			_humidityDialog = null;
			_temperatureDialog?.Dispose();
			_temperatureDialog = null;
			_ozoneDialog?.Dispose();
			_ozoneDialog = null;
			_uvIndexDialog?.Dispose();
			_uvIndexDialog = null;
			_visibilityDialog?.Dispose();
			_visibilityDialog = null;
			_pressureDialog?.Dispose();
			_pressureDialog = null;
			_sunDialog?.Dispose();
			_sunDialog = null;
			_weatherDialog?.Dispose();
			_weatherDialog = null;
			// WindowClosed is detached before the settings dialog is disposed, so its close can no
			// longer trigger the recalculation in WeatherSafetyIndexSettingsWindowClosed.
			if (_weatherSafetyIndexSettingsDialog != null)
			{
				_weatherSafetyIndexSettingsDialog.WindowClosed -= WeatherSafetyIndexSettingsWindowClosed;
			}
			_weatherSafetyIndexSettingsDialog?.Dispose();
			_weatherSafetyIndexSettingsDialog = null;
			// The model goes last because the child dialogs above were built with it.
			_model.Dispose();
		}

		/// <summary>
		/// Returning true marks the back press as handled. The pop-up is then removed only by
		/// CloseDialog, after its settings save.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			CloseDialog();
			return true;
		}

		/// <summary>
		/// Returning false keeps the pop-up open when the area outside it is tapped.
		/// </summary>
		protected override bool OnBackgroundClicked()
		{
			return false;
		}

		private async void CloseDialog()
		{
			// Syncing is allowed again before the save; the pop-up is closed only once the
			// settings save has finished, and is then disposed, which stops its timers, since
			// a closed weather dialog is never shown again.
			_iocContainer.LockManager.SetSynchingIsAllowed(true);
			await _model.SaveUserSettingsIfNecessary();
			await Navigation.PopPopupAsync();
			Dispose();
		}

		/// <summary>
		/// Clears every child, including anything the XAML placed in masterLayout at the start, so
		/// that exactly one layout is shown after SetCurrentLayout.
		/// </summary>
		private void RemoveMasterLayoutChildren()
		{
			while (masterLayout.Children.Count > 0)
			{
				masterLayout.Children.RemoveAt(0);
			}
		}

		/// <summary>
		/// The layout swap happens at once; the settings save then runs without the caller waiting.
		/// Because the constructor calls this method, opening the dialog also triggers a save.
		/// </summary>
		private async void SetCurrentLayout(StackLayout layout)
		{
			RemoveMasterLayoutChildren();
			masterLayout.Children.Add(layout);
			await _model.SaveUserSettingsIfNecessary();
		}

		/// <summary>
		/// Builds an extended weather item for the tapped day using the current user, then opens it
		/// in a drill-down WeatherDialog. The title is the day's short description in upper case.
		/// </summary>
		protected void DailyForecast_Tapped(object sender, ItemTappedEventArgs e)
		{
			var weatherDataPointExtended = e.Item as WeatherDataPointExtended;
			WeatherItemExtended weatherItemExtended = WeatherHelper.CreateExtendedWeatherItem(weatherDataPointExtended, _iocContainer.DatabaseManager.CurrentUser());
			_weatherDialog = new WeatherDialog(_iocContainer, weatherItemExtended, _location, weatherDataPointExtended.DayShortDescription.ToUpperInvariant(), true);
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PushPopupAsync(_weatherDialog);
			});
		}

		protected void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e)
		{
			var weatherDataPointExtended = e.Item as WeatherDataPointExtended;
			WeatherItemExtended weatherItemExtended = WeatherHelper.CreateExtendedWeatherItem(weatherDataPointExtended, _iocContainer.DatabaseManager.CurrentUser());
			// The title joins the day and hour descriptions with a space, both in upper case, so
			// an hourly drill-down names the hour as well as the day.
			_weatherDialog = new WeatherDialog(_iocContainer, weatherItemExtended, _model.Location, weatherDataPointExtended.DayShortDescription.ToUpperInvariant() + " " + weatherDataPointExtended.HourShortDescription.ToUpperInvariant(), true);
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PushPopupAsync(_weatherDialog);
			});
			// Clearing the selection lets the same row be tapped again to open another drill-down.
			listViewHourlyForecastGrid.SelectedItem = null;
		}

		/// <summary>
		/// Each unit toggle is followed by SetMetricImperialButtonColor, which recolours the metric
		/// and imperial buttons to match the units now chosen.
		/// </summary>
		private void AltitudeUnit_OnClicked(object sender, EventArgs e)
		{
			_model.ToggleAltitudeUnit();
			_model.SetMetricImperialButtonColor();
		}

		/// <summary>
		/// The detail dialogs share this page's model. They open only when the model's
		/// IsNotDrillDown is true; otherwise the tap does nothing.
		/// </summary>
		private void CloudCover_OnClicked(object sender, EventArgs e)
		{
			if (_model.IsNotDrillDown)
			{
				_cloudCoverDialog = new CloudCoverDialog(_iocContainer, _model);
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushPopupAsync(_cloudCoverDialog);
				});
			}
		}

		private void Conditions_OnClicked(object sender, EventArgs e)
		{
			_model.CurrentLayout = (short)WeatherDialogViewModel.WeatherDialogLayoutType.Conditions;
			SetCurrentLayout(_layoutConditions);
		}

		private void DailyForecast_OnClicked(object sender, EventArgs e)
		{
			_model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.DailyForecastGrid;
			SetCurrentLayout(_layoutDailyForecast);
		}

		private void DewPoint_OnClicked(object sender, EventArgs e)
		{
			if (_model.IsNotDrillDown)
			{
				_dewPointDialog = new DewPointDialog(_iocContainer, _model);
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushPopupAsync(_dewPointDialog);
				});
			}
		}

		private void Flyability_OnClicked(object sender, EventArgs e)
		{
			_model.CurrentLayout = (short)WeatherDialogViewModel.WeatherDialogLayoutType.Flyability;
			SetCurrentLayout(_layoutFlyability);
		}

		/// <summary>
		/// Opens a drill-down for one day and hour cell of the flyability grid. The title names
		/// only the day.
		/// </summary>
		private void FlyabilityItem_Tapped(object sender, EventArgs e)
		{
			var layout = (StackLayout)sender;
			// ClassId must hold two integers joined by '_', hour of the day first and day second:
			// "9_1" selects 9:00 of day 1, as SetupFlyability coloured it. Without a '_' the
			// Substring call throws; an hour the day has no forecast for opens nothing.
			int separatorIndex = layout.ClassId.IndexOf('_');
			string first = layout.ClassId.Substring(0, separatorIndex);
			string second = layout.ClassId.Substring(separatorIndex + 1);
			// Convert.ToInt32 throws if either part is not a number. A day index outside
			// WeatherDayHours also throws at the lookup below.
			int hourIndex = Convert.ToInt32(first);
			int dayIndex = Convert.ToInt32(second);
			WeatherDayHoursExtended weatherDayHours = _weatherItem.WeatherDayHours[dayIndex];
			WeatherDataPointExtended weatherDataPointExtended = weatherDayHours.HourlyDataPoints.FirstOrDefault(point => point.Time.Hour == hourIndex);
			if (weatherDataPointExtended == null) return;
			WeatherItemExtended weatherItemExtended = WeatherHelper.CreateExtendedWeatherItem(weatherDataPointExtended, _iocContainer.DatabaseManager.CurrentUser());
			_weatherDialog = new WeatherDialog(_iocContainer, weatherItemExtended, _location, weatherDataPointExtended.DayShortDescription.ToUpperInvariant(), true);
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PushPopupAsync(_weatherDialog);
			});
		}

		private void HourlyForecast_OnClicked(object sender, EventArgs e)
		{
			_model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.HourlyForecastGrid;
			SetCurrentLayout(_layoutHourlyForecast);
		}

		private void Humidity_OnClicked(object sender, EventArgs e)
		{
			if (_model.IsNotDrillDown)
			{
				_humidityDialog = new HumidityDialog(_iocContainer, _model);
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushPopupAsync(_humidityDialog);
				});
			}
		}

		private void Imperial_OnClicked(object sender, EventArgs e)
		{
			_model.SetUnitsToImperial();
		}

		/// <summary>
		/// The title bar's back arrow closes the dialog the same way as the hardware back button.
		/// </summary>
		private void LeftArrowClicked()
		{
			CloseDialog();
		}

		/// <summary>
		/// CurrentWeatherDay is kept within 0 to 6, seven days in all. At 0 this does nothing;
		/// otherwise it steps back one day and rebuilds the shown day from the model.
		/// </summary>
		private void LeftNavigationClicked()
		{
			if (_model.CurrentWeatherDay > 0)
			{
				_model.CurrentWeatherDay--;
				_model.SetCurrentWeatherDay();
			}
		}

		private void Metric_OnClicked(object sender, EventArgs e)
		{
			_model.SetUnitsToMetric();
		}

		private void Ozone_OnClicked(object sender, EventArgs e)
		{
			if (_model.IsNotDrillDown)
			{
				_ozoneDialog = new OzoneDialog(_iocContainer, _model);
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushPopupAsync(_ozoneDialog);
				});
			}
		}

		private void Precipitation_OnClicked(object sender, EventArgs e)
		{
			if (_model.IsNotDrillDown)
			{
				_precipitationDialog = new PrecipitationDialog(_iocContainer, _model);
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushPopupAsync(_precipitationDialog);
				});
			}
		}

		private void Pressure_OnClicked(object sender, EventArgs e)
		{
			if (_model.IsNotDrillDown)
			{
				_pressureDialog = new PressureDialog(_iocContainer, _model);
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushPopupAsync(_pressureDialog);
				});
			}
		}

		private void PressureUnit_OnClicked(object sender, EventArgs e)
		{
			_model.TogglePressureUnit();
			_model.SetMetricImperialButtonColor();
		}

		/// <summary>
		/// This is the upper bound: from day 5 a click moves to day 6, and at 6 further clicks are
		/// ignored.
		/// </summary>
		private void RightNavigationClicked()
		{
			if (_model.CurrentWeatherDay < 6)
			{
				_model.CurrentWeatherDay++;
				_model.SetCurrentWeatherDay();
			}
		}

		private void SafetyIndex_OnClicked(object sender, EventArgs e)
		{
			if (_model.IsNotDrillDown)
			{
				_weatherSafetyDialog = new WeatherSafetyDialog(_iocContainer, _model);
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushPopupAsync(_weatherSafetyDialog);
				});
			}
		}

		/// <summary>
		/// Unlike most detail handlers, this one opens even in a drill-down. Its WindowClosed event
		/// drives the recalculation in WeatherSafetyIndexSettingsWindowClosed.
		/// </summary>
		private void Settings_OnClicked(object sender, EventArgs e)
		{
			_weatherSafetyIndexSettingsDialog = new WeatherSafetyIndexSettingsDialog(_iocContainer, _model);
			_weatherSafetyIndexSettingsDialog.WindowClosed += WeatherSafetyIndexSettingsWindowClosed;
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PushPopupAsync(_weatherSafetyIndexSettingsDialog);
			});
		}

		/// <summary>
		/// Sharing goes through the container's ShareManager, which shares a screenshot.
		/// </summary>
		private void ShareClicked()
		{
			_iocContainer.ShareManager.ShareScreenShot();
		}

		private void Sun_OnClicked(object sender, EventArgs e)
		{
			if (_model.IsNotDrillDown)
			{
				_sunDialog = new SunDialog(_iocContainer, _model);
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushPopupAsync(_sunDialog);
				});
			}
		}

		private void Temperature_OnClicked(object sender, EventArgs e)
		{
			if (_model.IsNotDrillDown)
			{
				_temperatureDialog = new TemperatureDialog(_iocContainer, _model);
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushPopupAsync(_temperatureDialog);
				});
			}
		}

		private void TemperatureUnit_OnClicked(object sender, EventArgs e)
		{
			_model.ToggleTemperatureUnit();
			_model.SetMetricImperialButtonColor();
		}

		/// <summary>
		/// The buttons are recoloured before the switch so the units layout shows the current
		/// choice as soon as it appears.
		/// </summary>
		private void Units_OnClicked(object sender, EventArgs e)
		{
			_model.CurrentLayout = (short)WeatherDialogViewModel.WeatherDialogLayoutType.Units;
			_model.SetMetricImperialButtonColor();
			SetCurrentLayout(_layoutUnits);
		}

		private void UvIndex_OnClicked(object sender, EventArgs e)
		{
			if (_model.IsNotDrillDown)
			{
				_uvIndexDialog = new UvIndexDialog(_iocContainer, _model);
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushPopupAsync(_uvIndexDialog);
				});
			}
		}

		private void Visibility_OnClicked(object sender, EventArgs e)
		{
			if (_model.IsNotDrillDown)
			{
				_visibilityDialog = new VisibilityDialog(_iocContainer, _model);
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushPopupAsync(_visibilityDialog);
				});
			}
		}

		private void VisibilityUnit_OnClicked(object sender, EventArgs e)
		{
			_model.ToggleVisibilityUnit();
			_model.SetMetricImperialButtonColor();
		}

		/// <summary>
		/// Runs when the safety-index settings window closes. The model's item first takes the
		/// master safety settings and is recalculated, and only then are the current day, the daily
		/// graph and the flyability grid rebuilt, so that they read the new values.
		/// </summary>
		private void WeatherSafetyIndexSettingsWindowClosed()
		{
			WeatherHelper.CopySafetySettingsFromMasterAndRecalculateAll(_model.WeatherItem);
			_model.SetCurrentWeatherDay();
			_model.SetupDailyForecastGraph();
			_model.SetupFlyability();
		}

		/// <summary>
		/// There is no drill-down check here, so the wind dialog also opens from nested dialogs.
		/// </summary>
		private void Wind_OnClicked(object sender, EventArgs e)
		{
			_windDialog = new WindDialog(_iocContainer, _model);
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PushPopupAsync(_windDialog);
			});
		}

		private void WindGust_OnClicked(object sender, EventArgs e)
		{
			if (_model.IsNotDrillDown)
			{
				_windGustDialog = new WindGustDialog(_iocContainer, _model);
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushPopupAsync(_windGustDialog);
				});
			}
		}

		/// <summary>
		/// Like the other unit toggles, this changes one unit only and then recolours the metric
		/// and imperial buttons.
		/// </summary>
		private void WindSpeedUnit_OnClicked(object sender, EventArgs e)
		{
			_model.ToggleWindSpeedUnit();
			_model.SetMetricImperialButtonColor();
		}
	}
}
