/*
 * Code-behind for a popup page where the user tunes the weather safety index for one weather item,
 * factor by factor, with sliders and ignore switches. The constructor sets each factor control's
 * slider ranges, builds and binds the view model, and subscribes the page's handlers to the
 * controls' events. Ignore toggles recalculate the shared weather item through WeatherHelper, help
 * clicks push a help popup, and closing saves the user settings before popping the page and
 * raising WindowClosed. Dispose detaches the handlers and disposes the child dialogs and the view
 * model, so it belongs after the dialog has closed.
 */
namespace GarveRen.Screens.Dialogs
{
    using System;
    using Alvoro.Helpers;
    using Alvoro.Models;
    using Alvoro.ViewModels;
    using GarveRen.DataObjects;
    using GarveRen.Screens.Dialogs.Weather;
    using Rg.Plugins.Popup.Extensions;
    using Rg.Plugins.Popup.Pages;
    using System.Runtime.CompilerServices;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeatherSafetyIndexSettingsDialog : PopupPage, IDisposable
    {
        /// <summary>
        /// Container passed on to the view model and to every help dialog this page creates.
        /// </summary>
        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// The layout fields hold the named XAML layouts so that SetCurrentLayout can switch
        /// between the overall view and each factor's view.
        /// </summary>
        private readonly StackLayout _layoutDewPoint;
        private readonly StackLayout _layoutGust;
        private readonly StackLayout _layoutOverall;
        private readonly StackLayout _layoutPrecipitation;
        private readonly StackLayout _layoutPrecipitationProbability;
        private readonly StackLayout _layoutSun;
        private readonly StackLayout _layoutTemperature;
        private readonly StackLayout _layoutUvIndex;
        private readonly StackLayout _layoutVisibility;
        private readonly StackLayout _layoutWind;
        /// <summary>
        /// View model owned by this page: it is the binding context, it saves settings on close,
        /// and it is disposed in Dispose.
        /// </summary>
        private readonly WeatherSafetyIndexSettingsDialogViewModel _model;
        /// <summary>
        /// Weather item taken from the calling weather dialog's view model; slider limits are read
        /// from its data point, and recalculations run on it.
        /// </summary>
        private readonly WeatherItemExtended _weatherItem;
        /// <summary>
        /// Holds the most recently opened help dialog so that Dispose can release it.
        /// </summary>
        private WeatherSafetyIndexHelpDialog _weatherSafetyIndexHelpDialog;
        /// <summary>
        /// Stays null unless assigned elsewhere; the null-conditional call in Dispose covers that
        /// case.
        /// </summary>
        private WeatherSafetyIndexKeyDialog _weatherSafetyIndexKeyDialog;

        /// <summary>
        /// Control-bound setup must follow InitializeComponent, because the XAML-generated control
        /// fields are null until it has run.
        /// </summary>
        public WeatherSafetyIndexSettingsDialog(IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
        {
            // Records a telemetry event named after the runtime type, so a subclass would report
            // under its own name.
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();

            _iocContainer = iocContainer;
            // The item is read once here and reused by the view model and by every recalculation.
            _weatherItem = weatherDialogViewModel.WeatherItem;

            // Wind speed sliders take their range from the data point's minimum and maximum wind
            // speed limits, in km/h, and the safe and unsafe sliders share the same range.
            controlWindSafetyIndex.SetWindSafeSliderMaximum(_weatherItem.DataPoint.MaximumWindSpeedLimitKmh);
            controlWindSafetyIndex.SetWindSafeSliderMinimum(_weatherItem.DataPoint.MinimumWindSpeedLimitKmh);
            controlWindSafetyIndex.SetWindUnsafeSliderMaximum(_weatherItem.DataPoint.MaximumWindSpeedLimitKmh);
            controlWindSafetyIndex.SetWindUnsafeSliderMinimum(_weatherItem.DataPoint.MinimumWindSpeedLimitKmh);

            // Gust sliders use a fixed range of 0 to 100, unlike wind speed, which comes from the
            // data point.
            controlWindGustSafetyIndex.SetWindGustSafeSliderMaximum(100);
            controlWindGustSafetyIndex.SetWindGustSafeSliderMinimum(0);
            controlWindGustSafetyIndex.SetWindGustUnsafeSliderMaximum(100);
            controlWindGustSafetyIndex.SetWindGustUnsafeSliderMinimum(0);

            controlTemperatureSafetyIndex.SetTemperatureSafeSliderMaximum(_weatherItem.DataPoint.MaximumWindSpeedLimitKmh);
            controlTemperatureSafetyIndex.SetTemperatureSafeSliderMinimum(_weatherItem.DataPoint.MinimumWindSpeedLimitKmh);
            // These later calls set the safe slider's final range from the temperature limits in
            // degrees Celsius, and the unsafe slider below gets the same range.
            controlTemperatureSafetyIndex.SetTemperatureSafeSliderMaximum(_weatherItem.DataPoint.MaximumTemperatureLimitCelsius);
            controlTemperatureSafetyIndex.SetTemperatureSafeSliderMinimum(_weatherItem.DataPoint.MinimumTemperatureLimitCelsius);
            controlTemperatureSafetyIndex.SetTemperatureUnsafeSliderMaximum(_weatherItem.DataPoint.MaximumTemperatureLimitCelsius);
            controlTemperatureSafetyIndex.SetTemperatureUnsafeSliderMinimum(_weatherItem.DataPoint.MinimumTemperatureLimitCelsius);

            // Dew point sliders span the data point's dew point differential limits, in degrees
            // Celsius.
            controlDewPointSafetyIndex.SetDewPointSafeSliderMaximum(_weatherItem.DataPoint.MaximumDewPointDifferentialTemperatureLimitCelsius);
            controlDewPointSafetyIndex.SetDewPointSafeSliderMinimum(_weatherItem.DataPoint.MinimumDewPointDifferentialTemperatureLimitCelsius);
            controlDewPointSafetyIndex.SetDewPointUnsafeSliderMaximum(_weatherItem.DataPoint.MaximumDewPointDifferentialTemperatureLimitCelsius);
            controlDewPointSafetyIndex.SetDewPointUnsafeSliderMinimum(_weatherItem.DataPoint.MinimumDewPointDifferentialTemperatureLimitCelsius);

            // Precipitation probability is a percentage, so both sliders span 0 to 100.
            controlPrecipitationProbabilitySafetyIndex.SetPrecipitationProbabilitySafeSliderMaximum(100);
            controlPrecipitationProbabilitySafetyIndex.SetPrecipitationProbabilitySafeSliderMinimum(0);
            controlPrecipitationProbabilitySafetyIndex.SetPrecipitationProbabilityUnsafeSliderMaximum(100);
            controlPrecipitationProbabilitySafetyIndex.SetPrecipitationProbabilityUnsafeSliderMinimum(0);

            // Visibility sliders use a fixed range of 0 to 2000 for both the safe and the unsafe
            // threshold.
            controlVisibilitySafetyIndex.SetVisibilitySafeSliderMaximum(2000);
            controlVisibilitySafetyIndex.SetVisibilitySafeSliderMinimum(0);
            controlVisibilitySafetyIndex.SetVisibilityUnsafeSliderMaximum(2000);
            controlVisibilitySafetyIndex.SetVisibilityUnsafeSliderMinimum(0);

            // Back arrow and share actions on the title bar are routed to this page; Dispose
            // removes both.
            controlTitleView.LeftArrowClicked += LeftArrowClicked;
            controlTitleView.ShareClicked += ShareClicked;

            // The view model is built only after the slider ranges are set, and then becomes the
            // binding context for the XAML bindings.
            _model = new WeatherSafetyIndexSettingsDialogViewModel(_iocContainer, _weatherItem);
            BindingContext = _model;

            // Copies the XAML-named layouts into readonly fields before the first SetCurrentLayout
            // call below uses them.
            _layoutOverall = layoutOverall;
            _layoutWind = layoutWind;
            _layoutGust = layoutGust;
            _layoutTemperature = layoutTemperature;
            _layoutDewPoint = layoutDewPoint;
            _layoutPrecipitation = layoutPrecipitation;
            _layoutPrecipitationProbability = layoutPrecipitationProbability;
            _layoutSun = layoutSun;
            _layoutVisibility = layoutVisibility;
            _layoutUvIndex = layoutUvIndex;

            // Each slider factor exposes a default button, an ignore toggle, a help button, and
            // both Changed and ValueChanged events for its safe and unsafe sliders.
            controlWindSafetyIndex.DefaultWindClicked += DefaultWindClicked;
            controlWindSafetyIndex.IgnoreWindSpeedIndexToggled += IgnoreWindSpeedIndexToggled;
            controlWindSafetyIndex.HelpClicked += WindSpeedIndexHelpClicked;
            controlWindSafetyIndex.WindSafeSliderChanged += WindSafeSliderChanged;
            controlWindSafetyIndex.WindSafeSliderValueChanged += WindSafeSliderValueChanged;
            controlWindSafetyIndex.WindUnsafeSliderChanged += WindUnsafeSliderChanged;
            controlWindSafetyIndex.WindUnsafeSliderValueChanged += WindUnsafeSliderValueChanged;

            controlWindGustSafetyIndex.DefaultWindGustClicked += DefaultWindGustClicked;
            controlWindGustSafetyIndex.IgnoreWindGustIndexToggled += IgnoreWindGustIndexToggled;
            controlWindGustSafetyIndex.HelpClicked += WindGustIndexHelpClicked;
            controlWindGustSafetyIndex.WindGustSafeSliderChanged += WindGustSafeSliderChanged;
            controlWindGustSafetyIndex.WindGustSafeSliderValueChanged += WindGustSafeSliderValueChanged;
            controlWindGustSafetyIndex.WindGustUnsafeSliderChanged += WindGustUnsafeSliderChanged;
            controlWindGustSafetyIndex.WindGustUnsafeSliderValueChanged += WindGustUnsafeSliderValueChanged;

            controlTemperatureSafetyIndex.DefaultTemperatureClicked += DefaultTemperatureClicked;
            controlTemperatureSafetyIndex.IgnoreTemperatureIndexToggled += IgnoreTemperatureIndexToggled;
            controlTemperatureSafetyIndex.HelpClicked += TemperatureHelpClicked;
            controlTemperatureSafetyIndex.TemperatureSafeSliderChanged += TemperatureSafeSliderChanged;
            controlTemperatureSafetyIndex.TemperatureSafeSliderValueChanged += TemperatureSafeSliderValueChanged;
            controlTemperatureSafetyIndex.TemperatureUnsafeSliderChanged += TemperatureUnsafeSliderChanged;
            controlTemperatureSafetyIndex.TemperatureUnsafeSliderValueChanged += TemperatureUnsafeSliderValueChanged;

            controlDewPointSafetyIndex.DefaultDewPointClicked += DefaultDewPointClicked;
            controlDewPointSafetyIndex.IgnoreDewPointIndexToggled += IgnoreDewPointIndexToggled;
            controlDewPointSafetyIndex.DewPointHelpClicked += DewPointHelpClicked;
            controlDewPointSafetyIndex.DewPointSafeSliderChanged += DewPointSafeSliderChanged;
            controlDewPointSafetyIndex.DewPointSafeSliderValueChanged += DewPointSafeSliderValueChanged;
            controlDewPointSafetyIndex.DewPointUnsafeSliderChanged += DewPointUnsafeSliderChanged;
            controlDewPointSafetyIndex.DewPointUnsafeSliderValueChanged += DewPointUnsafeSliderValueChanged;

            controlPrecipitationProbabilitySafetyIndex.DefaultPrecipitationProbabilityClicked += DefaultPrecipitationProbabilityClicked;
            controlPrecipitationProbabilitySafetyIndex.IgnorePrecipitationProbabilityIndexToggled += IgnorePrecipitationProbabilityIndexToggled;
            controlPrecipitationProbabilitySafetyIndex.HelpClicked += PrecipitationProbabilityHelpClicked;
            controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilitySafeSliderChanged += PrecipitationProbabilitySafeSliderChanged;
            controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilitySafeSliderValueChanged += PrecipitationProbabilitySafeSliderValueChanged;
            controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilityUnsafeSliderChanged += PrecipitationProbabilityUnsafeSliderChanged;
            controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilityUnsafeSliderValueChanged += PrecipitationProbabilityUnsafeSliderValueChanged;

            controlVisibilitySafetyIndex.DefaultVisibilityClicked += DefaultVisibilityClicked;
            controlVisibilitySafetyIndex.IgnoreVisibilityIndexToggled += IgnoreVisibilityIndexToggled;
            controlVisibilitySafetyIndex.VisibilityHelpClicked += VisibilityHelpClicked;
            controlVisibilitySafetyIndex.VisibilitySafeSliderChanged += VisibilitySafeSliderChanged;
            controlVisibilitySafetyIndex.VisibilitySafeSliderValueChanged += VisibilitySafeSliderValueChanged;
            controlVisibilitySafetyIndex.VisibilityUnsafeSliderChanged += VisibilityUnsafeSliderChanged;
            controlVisibilitySafetyIndex.VisibilityUnsafeSliderValueChanged += VisibilityUnsafeSliderValueChanged;

            // Sun and UV index have no sliders here, only an ignore toggle and a help button.
            controlSunSafetyIndex.IgnoreSunIndexToggled += IgnoreSunIndexToggled;
            controlSunSafetyIndex.SunHelpClicked += SunHelpClicked;

            controlUvIndexSafetyIndex.IgnoreUvIndexToggled += IgnoreUvIndexToggled;
            controlUvIndexSafetyIndex.HelpClicked += UvIndexHelpClicked;

            // The dialog always opens on the overall layout.
            SetCurrentLayout(_layoutOverall);
        }

        /// <summary>
        /// Raised with no arguments after the settings have been saved and the popup has been
        /// popped.
        /// </summary>
        public event EventHandler WindowClosed;

        /// <summary>
        /// Undoes the constructor's subscriptions so that the child controls no longer hold
        /// delegates to this page.
        /// </summary>
        public void Dispose()
        {
            controlTitleView.LeftArrowClicked -= LeftArrowClicked;
            controlTitleView.ShareClicked -= ShareClicked;
            controlWindSafetyIndex.DefaultWindClicked -= DefaultWindClicked;
            controlWindSafetyIndex.IgnoreWindSpeedIndexToggled -= IgnoreWindSpeedIndexToggled;
            controlWindSafetyIndex.HelpClicked -= WindSpeedIndexHelpClicked;
            controlWindSafetyIndex.WindSafeSliderChanged -= WindSafeSliderChanged;
            controlWindSafetyIndex.WindSafeSliderValueChanged -= WindSafeSliderValueChanged;
            controlWindSafetyIndex.WindUnsafeSliderChanged -= WindUnsafeSliderChanged;
            controlWindSafetyIndex.WindUnsafeSliderValueChanged -= WindUnsafeSliderValueChanged;
            controlTemperatureSafetyIndex.DefaultTemperatureClicked -= DefaultTemperatureClicked;
            controlTemperatureSafetyIndex.IgnoreTemperatureIndexToggled -= IgnoreTemperatureIndexToggled;
            controlTemperatureSafetyIndex.HelpClicked -= TemperatureHelpClicked;
            controlTemperatureSafetyIndex.TemperatureSafeSliderChanged -= TemperatureSafeSliderChanged;
            controlTemperatureSafetyIndex.TemperatureSafeSliderValueChanged -= TemperatureSafeSliderValueChanged;
            controlTemperatureSafetyIndex.TemperatureUnsafeSliderChanged -= TemperatureUnsafeSliderChanged;
            controlTemperatureSafetyIndex.TemperatureUnsafeSliderValueChanged -= TemperatureUnsafeSliderValueChanged;
            controlDewPointSafetyIndex.DefaultDewPointClicked -= DefaultDewPointClicked;
            controlDewPointSafetyIndex.IgnoreDewPointIndexToggled -= IgnoreDewPointIndexToggled;
            controlDewPointSafetyIndex.DewPointHelpClicked -= DewPointHelpClicked;
            controlDewPointSafetyIndex.DewPointSafeSliderChanged -= DewPointSafeSliderChanged;
            controlDewPointSafetyIndex.DewPointSafeSliderValueChanged -= DewPointSafeSliderValueChanged;
            controlDewPointSafetyIndex.DewPointUnsafeSliderChanged -= DewPointUnsafeSliderChanged;
            controlDewPointSafetyIndex.DewPointUnsafeSliderValueChanged -= DewPointUnsafeSliderValueChanged;
            controlPrecipitationProbabilitySafetyIndex.DefaultPrecipitationProbabilityClicked -= DefaultPrecipitationProbabilityClicked;
            controlPrecipitationProbabilitySafetyIndex.IgnorePrecipitationProbabilityIndexToggled -= IgnorePrecipitationProbabilityIndexToggled;
            controlPrecipitationProbabilitySafetyIndex.HelpClicked -= PrecipitationProbabilityHelpClicked;
            controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilitySafeSliderChanged -= PrecipitationProbabilitySafeSliderChanged;
            controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilitySafeSliderValueChanged -= PrecipitationProbabilitySafeSliderValueChanged;
            controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilityUnsafeSliderChanged -= PrecipitationProbabilityUnsafeSliderChanged;
            controlPrecipitationProbabilitySafetyIndex.PrecipitationProbabilityUnsafeSliderValueChanged -= PrecipitationProbabilityUnsafeSliderValueChanged;
            controlVisibilitySafetyIndex.DefaultVisibilityClicked -= DefaultVisibilityClicked;
            controlVisibilitySafetyIndex.IgnoreVisibilityIndexToggled -= IgnoreVisibilityIndexToggled;
            controlVisibilitySafetyIndex.VisibilityHelpClicked -= VisibilityHelpClicked;
            controlVisibilitySafetyIndex.VisibilitySafeSliderChanged -= VisibilitySafeSliderChanged;
            controlVisibilitySafetyIndex.VisibilitySafeSliderValueChanged -= VisibilitySafeSliderValueChanged;
            controlVisibilitySafetyIndex.VisibilityUnsafeSliderChanged -= VisibilityUnsafeSliderChanged;
            controlVisibilitySafetyIndex.VisibilityUnsafeSliderValueChanged -= VisibilityUnsafeSliderValueChanged;
            controlSunSafetyIndex.IgnoreSunIndexToggled -= IgnoreSunIndexToggled;
            controlSunSafetyIndex.SunHelpClicked -= SunHelpClicked;
            controlUvIndexSafetyIndex.IgnoreUvIndexToggled -= IgnoreUvIndexToggled;
            controlUvIndexSafetyIndex.HelpClicked -= UvIndexHelpClicked;

            // Either child dialog may never have been opened, so both use null-conditional calls.
            _weatherSafetyIndexKeyDialog?.Dispose();
            _weatherSafetyIndexHelpDialog?.Dispose();

            // The view model goes last, after the handlers that could reach it have been detached.
            _model.Dispose();
        }

        private void SunHelpClicked()
        {
            // Each click builds a new help dialog from a title, a reason and an explanation of how
            // the percentage is given, and overwrites the field.
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(_iocContainer, "SUN SAFETY INDEX",
                "Ensuring there is enough day-light before flying is an important safety consideration, since it is generally against the regulations to fly at night, before sunrise or after sunset.",
                "The sun safety index is based on if there is enough day-light left to fly or not, expressed as a %. If there is less than 10 minutes left before sunset, results in an index of 0%. If there is less than 20 minutes left before sunset, results in an index of 95%. If there is enough day-light left to fly, results in an index of 100%.");
            // The push is marshalled to the main thread, because popup navigation is UI work, and
            // the handler returns without waiting for the popup to appear.
            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog); });
        }

        private void IgnoreSunIndexToggled()
        {
            // After the sun ignore switch changes, the whole weather item is recalculated so its
            // indexes reflect the new setting.
            WeatherHelper.Recalculate(_weatherItem);
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the platform does no default back
        /// navigation and the close goes through CloseDialog, which saves.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CloseDialog();
            return true;
        }

        /// <summary>
        /// Returning false keeps a tap outside the popup from closing it, so the dialog cannot
        /// close without passing through CloseDialog.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        /// <summary>
        /// The order matters: settings are saved first, then the page is popped, and WindowClosed
        /// fires only after both have completed.
        /// </summary>
        private async void CloseDialog()
        {
            await _model.SaveUserSettingsIfNecessary();
            await Navigation.PopPopupAsync();
            WindowClosed?.Invoke();
        }
    }
}
