/*
 * Handles the private behaviour of a popup page that edits the weather safety index settings of
 * one shared _weatherItem and its DataPoint. Section buttons store a layout index on _model and
 * replace the single child of masterLayout, and the user settings are then saved if needed. Slider
 * handlers come in pairs: a ValueChanged handler refreshes the matching description text while the
 * slider moves, and a Changed handler recalculates the item through WeatherHelper and then writes
 * the stored limit back into the slider. Reset handlers restore defaults only after the user
 * confirms, and the help, key and share handlers open secondary popups or share a screenshot.
 */
using Alvoro.Constants;
using Alvoro.Helpers;
using Alvoro.Managers;
using Alvoro.ViewModels;
using GarveRen.DataObjects;
using GarveRen.Screens.Dialogs.Weather;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    public partial class WeatherSafetyIndexSettingsDialog : Rg.Plugins.Popup.Pages.PopupPage
    {
        #region Private Methods

        /// <summary>
        /// Gives the handlers below one shared recalculation call on the dialog's current weather
        /// item. Several handlers call WeatherHelper.Recalculate directly on the same item instead,
        /// with the same argument.
        /// </summary>
        private void RecalculateWeatherItem()
        {
            WeatherHelper.Recalculate(_weatherItem);
        }

        /// <summary>
        /// Empties masterLayout so that it holds only the layout added next. Removing index 0
        /// repeatedly works because each removal lowers Children.Count by one. The loop therefore
        /// runs once per existing child, and it does nothing when the layout is already empty.
        /// </summary>
        private void RemoveMasterLayoutChildren()
        {
            while (masterLayout.Children.Count > 0)
            {
                masterLayout.Children.RemoveAt(0);
            }
        }

        /// <summary>
        /// Restores the dew-point differential limits from the CommonConstants defaults. The reset
        /// wrappers in this group only write limits and none of them recalculates, so a caller must
        /// recalculate afterwards, as Default_OnClicked does once after all of them.
        /// </summary>
        private void ResetDewPointSafetyIndexSettings()
        {
            WeatherHelper.SetDewPointDifferentialLimits(_weatherItem, true, CommonConstants.DefaultDewPointSafeDifferentialCelsius, CommonConstants.DefaultDewPointMinDifferentialCelsius);
        }

        private void ResetGustSafetyIndexSettings()
        {
            WeatherHelper.SetGustDifferentialLimits(_weatherItem, true, CommonConstants.DefaultGustDifferentialGreenLimitPerc, CommonConstants.DefaultGustDifferentialAmberLimitPerc);
        }

        /// <summary>
        /// Passes false as the boolean argument, while the other reset wrappers here pass true. The
        /// green and red default percentages come from CommonConstants.
        /// </summary>
        private void ResetOverallSafetyIndexSettings()
        {
            WeatherHelper.SetOverallSafetyLimits(_weatherItem, false, CommonConstants.DefaultOverallSafetyGreenLimitPerc, CommonConstants.DefaultOverallSafetyRedLimitPerc);
        }

        private void ResetPrecipitationProbabilitySafetyIndexSettings()
        {
            WeatherHelper.SetPrecipitationProbabilityLimits(_weatherItem, true, CommonConstants.DefaultPrecipitationProbabilityGreenLimitPerc, CommonConstants.DefaultPrecipitationProbabilityAmberLimitPerc);
        }

        /// <summary>
        /// Sets IgnorePrecipitationIndex to true before restoring the limits, so the flag is true
        /// after a reset whatever it was before. No limit values are passed here, unlike the
        /// temperature or visibility resets.
        /// </summary>
        private void ResetPrecipitationSafetyIndexSettings()
        {
            _weatherItem.DataPoint.IgnorePrecipitationIndex = true;

            WeatherHelper.SetPrecipitationLimits(_weatherItem, true);
        }

        /// <summary>
        /// Like the UV reset below, this passes no limit values and leaves them to WeatherHelper.
        /// </summary>
        private void ResetSunSafetyIndexSettings()
        {
            WeatherHelper.SetSunSafetyLimits(_weatherItem, true);
        }

        private void ResetTemperatureSafetyIndexSettings()
        {
            WeatherHelper.SetTemperatureSafetyLimits(_weatherItem, true, CommonConstants.DefaultMinimumFlyableTemperatureCelsius, CommonConstants.DefaultMaximumFlyableTemperatureCelsius);
        }

        private void ResetUvSafetyIndexSettings()
        {
            WeatherHelper.SetUvIndexSafetyLimits(_weatherItem, true);
        }

        private void ResetVisibilitySafetyIndexSettings()
        {
            WeatherHelper.SetVisibilitySafetyLimits(_weatherItem, true, CommonConstants.DefaultVisibilitySafeMetres, CommonConstants.DefaultVisibilityMinMetres);
        }

        /// <summary>
        /// Shows one section by replacing everything in masterLayout with the given layout, then
        /// awaits the settings save. Because it is async void, the calling click handlers cannot
        /// await it. The layout swap finishes before the handler returns, while the save completes
        /// later on its own.
        /// </summary>
        private async void SetCurrentLayout(StackLayout layout)
        {
            // Clearing first keeps masterLayout to one section. Adding without clearing would
            // stack sections one under another.
            RemoveMasterLayoutChildren();

            masterLayout.Children.Add(layout);

            // Runs after the swap, so the layout index the caller stored on _model is already set
            // when this save starts.
            await _model.SaveUserSettingsIfNecessary();
        }

        #endregion Private Methods

        #region Private EventHandlers

        /// <summary>
        /// Whole-dialog reset. DisplayAlert returns true only for the "Yes" button, so answering
        /// "No" leaves every setting untouched.
        /// </summary>
        private async void Default_OnClicked(object sender, EventArgs e)
        {
            var dialogResult = await DisplayAlert("Confirmation", "Would you like to reset the weather safety index settings to the default settings?", "Yes", "No");

            if (!dialogResult) return;

            // All ten indices have their limits reset first, and recalculation runs once at the
            // end, so the item is recomputed from a complete set of defaults. Wind uses
            // WeatherHelper directly with false, while the per-index wind button passes true to
            // the same helper.
            ResetOverallSafetyIndexSettings();
            WeatherHelper.ResetWindSpeedSafetyIndexSettings(_weatherItem, false);
            ResetGustSafetyIndexSettings();
            ResetTemperatureSafetyIndexSettings();
            ResetDewPointSafetyIndexSettings();
            ResetPrecipitationSafetyIndexSettings();
            ResetPrecipitationProbabilitySafetyIndexSettings();
            ResetSunSafetyIndexSettings();
            ResetVisibilitySafetyIndexSettings();
            ResetUvSafetyIndexSettings();

            // The reset calls above only set limits. This single call recomputes the item from the
            // new values.
            RecalculateWeatherItem();
        }

        /// <summary>
        /// Per-index reset for dew-point, confirmed the same way. It passes true to WeatherHelper's
        /// reset and, unlike Default_OnClicked, makes no recalculation call of its own.
        /// </summary>
        private async void DefaultDewPointClicked()
        {
            var dialogResult = await DisplayAlert("Confirmation", "Would you like to reset the dew-point safety index settings to the default settings?", "Yes", "No");

            if (!dialogResult) return;

            WeatherHelper.ResetDewPointSafetyIndexSettings(_weatherItem, true);
        }

        /// <summary>
        /// Same confirm-then-reset pattern for precipitation probability, with true passed to the
        /// helper.
        /// </summary>
        private async void DefaultPrecipitationProbabilityClicked()
        {
            var dialogResult = await DisplayAlert("Confirmation", "Would you like to reset the precipitation probability safety index settings to the default settings?", "Yes", "No");

            if (!dialogResult) return;

            WeatherHelper.ResetPrecipitationProbabilitySafetyIndexSettings(_weatherItem, true);
        }

        /// <summary>
        /// Same pattern for the temperature limits.
        /// </summary>
        private async void DefaultTemperatureClicked()
        {
            var dialogResult = await DisplayAlert("Confirmation", "Would you like to reset the safety index temperatures to the default settings?", "Yes", "No");

            if (!dialogResult) return;

            WeatherHelper.ResetTemperatureSafetyIndexSettings(_weatherItem, true);
        }

        /// <summary>
        /// Same pattern for the visibility limits.
        /// </summary>
        private async void DefaultVisibilityClicked()
        {
            var dialogResult = await DisplayAlert("Confirmation", "Would you like to reset the visibility safety index settings to the default settings?", "Yes", "No");

            if (!dialogResult) return;

            WeatherHelper.ResetVisibilitySafetyIndexSettings(_weatherItem, true);
        }

        /// <summary>
        /// Wind reset with true, whereas the whole-dialog reset passes false to this same helper.
        /// </summary>
        private async void DefaultWindClicked()
        {
            var dialogResult = await DisplayAlert("Confirmation", "Would you like to reset the wind safety index speeds to the default settings?", "Yes", "No");

            if (!dialogResult) return;

            WeatherHelper.ResetWindSpeedSafetyIndexSettings(_weatherItem, true);
        }

        /// <summary>
        /// Same pattern for the wind-gust percentages, through the gust-specific helper.
        /// </summary>
        private async void DefaultWindGustClicked()
        {
            var dialogResult = await DisplayAlert("Confirmation", "Would you like to reset the wind-gust safety index percentages to the default settings?", "Yes", "No");

            if (!dialogResult) return;

            WeatherHelper.ResetWindGustSpeedSafetyIndexSettings(_weatherItem, true);
        }

        /// <summary>
        /// The dew-point section is layout index 4. The section buttons use 0 overall, 1 wind, 2
        /// gust, 3 temperature, 4 dew point, 5 precipitation type, 6 precipitation probability, 7
        /// sun, 8 visibility and 9 UV. The index is set before SetCurrentLayout, so the save that
        /// follows runs after the change.
        /// </summary>
        private void DewPoint_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = 4;

            SetCurrentLayout(_layoutDewPoint);
        }

        /// <summary>
        /// Builds a new help popup on each click and replaces the one held in
        /// _weatherSafetyIndexHelpDialog. The popup gets a title, a hazard explanation and a
        /// description of how the index is scored. The push is queued on the main thread through
        /// Device.BeginInvokeOnMainThread, so the method returns before the popup appears.
        /// </summary>
        private void DewPointHelpClicked()
        {
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(
                _iocContainer,
                "DEW-POINT SAFETY INDEX",
                "The dew-point is an important safety consideration before flying, because it can adversely affect the on-board electronics of your aircraft and/or transmitter. Dew-point is defined as the temperature to which air must be cooled to become saturated with water vapor. When further cooled, the airborne water vapor will condense to form liquid water (dew). Flying when the ambient air-temperature is close to the dew-point temperature, could mean your aircraft will accumulate moisture on its surfaces, and more importantly, may accumulate moisture internally on its electronics which could disable your aircraft whilst flying, or cause it to lose contact with your transmitter. Consider also that the ambient air-temperature reduces with altitude, and will get closer to the dew-point temperature as altitude increases, and the ambient air-temperatures at altitude are not the same as may be experienced at ground level.",
                "The dew-point safety index is based on the differential between the ambient air-temperature and the dew-point temperature, expressed as a %. Above the SAFE DIFFERENTIAL setting, results in an index of 100%. Below the MIN DIFFERENTIAL setting, results in an index of 0%. A differential between the SAFE DIFFERENTIAL setting and the MIN DIFFERENTIAL setting results in an index of 80%.");

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog); });
        }

        /// <summary>
        /// Changed handler for the dew-point safe slider. It recalculates first and then writes
        /// DewPointSafeDifferentialCelsius back into the control, so the slider shows the stored
        /// value after recalculation rather than the raw drag position. Every slider pair below
        /// uses the same recalculate-then-write-back order.
        /// </summary>
        private void DewPointSafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlDewPointSafetyIndex.SetDewPointSafeSliderValue(_weatherItem.DataPoint.DewPointSafeDifferentialCelsius);
        }

        /// <summary>
        /// Runs as the value moves. It only refreshes the description text and leaves recalculation
        /// to the Changed handler.
        /// </summary>
        private void DewPointSafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetDewPointSafeDifferentialDescription();
        }

        /// <summary>
        /// The unsafe slider is tied to the minimum differential, DewPointMinDifferentialCelsius.
        /// </summary>
        private void DewPointUnsafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlDewPointSafetyIndex.SetDewPointUnsafeSliderValue(_weatherItem.DataPoint.DewPointMinDifferentialCelsius);
        }

        private void DewPointUnsafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetDewPointMinDifferentialDescription();
        }

        /// <summary>
        /// Gust section, layout index 2.
        /// </summary>
        private void Gust_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = 2;

            SetCurrentLayout(_layoutGust);
        }

        /// <summary>
        /// Does not touch the flag itself. The recalculation uses whatever value the data point
        /// holds when this runs.
        /// </summary>
        private void IgnoreDewPointIndexToggled()
        {
            WeatherHelper.Recalculate(_weatherItem);
        }

        /// <summary>
        /// Wired as a standard Toggled event, unlike the parameterless callbacks used for the other
        /// ignore switches.
        /// </summary>
        private void IgnorePrecipitationIndex_Toggled(object sender, ToggledEventArgs e)
        {
            RecalculateWeatherItem();
        }

        private void IgnorePrecipitationProbabilityIndexToggled()
        {
            WeatherHelper.Recalculate(_weatherItem);
        }

        /// <summary>
        /// Master ignore switch. It reads the DataPoint flag rather than e.Value, so it depends on
        /// the flag already holding the new state.
        /// </summary>
        private void IgnoreSafetyIndex_Toggled(object sender, ToggledEventArgs e)
        {
            // Turning the master switch on sets all nine per-index ignore flags. Turning it off
            // leaves each per-index flag as it was, so indices must be re-enabled one at a time.
            if (_weatherItem.DataPoint.IgnoreSafetyIndex)
            {
                _weatherItem.DataPoint.IgnoreDewPointIndex = true;
                _weatherItem.DataPoint.IgnoreGustSpeedIndex = true;
                _weatherItem.DataPoint.IgnorePrecipitationIndex = true;
                _weatherItem.DataPoint.IgnorePrecipitationProbabilityIndex = true;
                _weatherItem.DataPoint.IgnoreSunIndex = true;
                _weatherItem.DataPoint.IgnoreTemperatureIndex = true;
                _weatherItem.DataPoint.IgnoreUvIndex = true;
                _weatherItem.DataPoint.IgnoreVisibilityIndex = true;
                _weatherItem.DataPoint.IgnoreWindSpeedIndex = true;
            }

            // Recalculates in both branches, so the result reflects the switch whether it was
            // turned on or off.
            RecalculateWeatherItem();
        }

        /// <summary>
        /// Like the other single-index ignore toggles, this only recalculates.
        /// </summary>
        private void IgnoreTemperatureIndexToggled()
        {
            WeatherHelper.Recalculate(_weatherItem);
        }

        private void IgnoreUvIndexToggled()
        {
            WeatherHelper.Recalculate(_weatherItem);
        }

        private void IgnoreVisibilityIndexToggled()
        {
            WeatherHelper.Recalculate(_weatherItem);
        }

        private void IgnoreWindGustIndexToggled()
        {
            WeatherHelper.Recalculate(_weatherItem);
        }

        private void IgnoreWindSpeedIndexToggled()
        {
            WeatherHelper.Recalculate(_weatherItem);
        }

        /// <summary>
        /// The key popup takes no arguments and is created anew on each click. It is then pushed on
        /// the main thread in the same way as the help popups.
        /// </summary>
        private void Key_OnClicked(object sender, EventArgs e)
        {
            _weatherSafetyIndexKeyDialog = new WeatherSafetyIndexKeyDialog();

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_weatherSafetyIndexKeyDialog); });
        }

        /// <summary>
        /// The back arrow closes the whole dialog instead of returning to a previous section.
        /// </summary>
        private void LeftArrowClicked()
        {
            CloseDialog();
        }

        /// <summary>
        /// Overall section, layout index 0.
        /// </summary>
        private void Overall_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = 0;

            SetCurrentLayout(_layoutOverall);
        }

        /// <summary>
        /// Precipitation type section, layout index 5.
        /// </summary>
        private void Precipitation_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = 5;

            SetCurrentLayout(_layoutPrecipitation);
        }

        /// <summary>
        /// Same help-popup pattern, but wired as a standard Clicked event handler rather than a
        /// parameterless callback.
        /// </summary>
        private void PrecipitationHelp_OnClicked(object sender, EventArgs e)
        {
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(
                _iocContainer,
                "PRECIP. TYPE SAFETY INDEX",
                "If there is precipitation, it is unsafe to fly not only because you may lose visibility of your aircraft during flight, but the internal electronics to your aircraft may get wet and malfunction, causing your aircraft to crash.",
                "The precipitation type safety index is based on the probability of precipitation occuring during your flight, expressed as a %. If there is a low or no precipitation probability, it results in an index of 100%, otherwise if there is a high probability of precipitation, it results in an index of 0%.");

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog); });
        }

        /// <summary>
        /// Precipitation probability section, layout index 6.
        /// </summary>
        private void PrecipitationProbability_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = 6;

            SetCurrentLayout(_layoutPrecipitationProbability);
        }

        /// <summary>
        /// Help popup for precipitation probability, pushed on the main thread.
        /// </summary>
        private void PrecipitationProbabilityHelpClicked()
        {
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(
                _iocContainer,
                "PRECIP. PROB. SAFETY INDEX",
                "The probability of precipitation is an important safety consideration before flying, because should precipitation occur during flight, it will affect your visibility of the aircraft and also could cause the internal electronics of your aircraft to malfunction causing your aircraft to crash.",
                "The precipitation probability safety index is based on how the precipitation probability compares to the SAFE and MAX settings, expressed as a %. Above the MAX setting results in an index of 0%. Below the SAFE setting results in an index of 100%. Between the SAFE and MAX settings results in an index of 95%.");

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog); });
        }

        /// <summary>
        /// Writes PrecipitationProbabilityGreenLimitPerc back after recalculation. The unsafe
        /// slider below uses the amber limit.
        /// </summary>
        private void PrecipitationProbabilitySafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlPrecipitationProbabilitySafetyIndex.SetPrecipitationProbabilitySafeSliderValue(_weatherItem.DataPoint.PrecipitationProbabilityGreenLimitPerc);
        }

        /// <summary>
        /// Refreshes only the green-limit description while moving.
        /// </summary>
        private void PrecipitationProbabilitySafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetPrecipitationProbabilityGreenLimitPercDescription();
        }

        private void PrecipitationProbabilityUnsafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlPrecipitationProbabilitySafetyIndex.SetPrecipitationProbabilityUnsafeSliderValue(_weatherItem.DataPoint.PrecipitationProbabilityAmberLimitPerc);
        }

        private void PrecipitationProbabilityUnsafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetPrecipitationProbabilityAmberLimitPercDescription();
        }

        /// <summary>
        /// Overall safe slider, wired directly as a page event. It recalculates and then sets
        /// safeSlider.Value to OverallSafetyGreenLimitPerc, so the slider shows the stored green
        /// limit after recalculation.
        /// </summary>
        private void safeSlider_Changed(object sender, EventArgs args)
        {
            RecalculateWeatherItem();

            safeSlider.Value = _weatherItem.DataPoint.OverallSafetyGreenLimitPerc;
        }

        /// <summary>
        /// Updates only the green-limit description during dragging.
        /// </summary>
        private void safeSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            _weatherItem.DataPoint.SetOverallSafetyGreenLimitDescription();
        }

        /// <summary>
        /// Shares a screenshot through the container's ShareManager.
        /// </summary>
        private void ShareClicked()
        {
            _iocContainer.ShareManager.ShareScreenShot();
        }

        /// <summary>
        /// Sun section, layout index 7.
        /// </summary>
        private void Sun_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = 7;

            SetCurrentLayout(_layoutSun);
        }

        /// <summary>
        /// Temperature section, layout index 3.
        /// </summary>
        private void Temperature_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = 3;

            SetCurrentLayout(_layoutTemperature);
        }

        /// <summary>
        /// Help popup for temperature, pushed on the main thread.
        /// </summary>
        private void TemperatureHelpClicked()
        {
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(
                _iocContainer,
                "TEMPERATURE SAFETY INDEX",
                "The ambient air temperature is an important safety consideration before flying, because the internal electronics to your aircraft will typically have a maximum and minimum temperature at which they can be safely operated - manufacturers of the electronics internal to your aircraft usually state their operating temperature limits. It can be unsafe to fly your aircraft outside these temperature limits. Consider also that ambient air-temperature reduces with altitude, and will not be the same as what you experience at ground level.",
                "The temperature safety index depends on if the temperature falls within the MIN and MAX settings, expressed as a %. Below the MIN or above the MAX setting results in an index of 95%. Between the MIN and MAX settings results in an index of 100%.");

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog); });
        }

        /// <summary>
        /// For temperature, the safe slider is bound to TemperatureMinimumCelsius and the unsafe
        /// slider to TemperatureMaximumCelsius. Here safe and unsafe therefore mean the lower and
        /// upper bounds of one range.
        /// </summary>
        private void TemperatureSafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlTemperatureSafetyIndex.SetTemperatureSafeSliderValue(_weatherItem.DataPoint.TemperatureMinimumCelsius);
        }

        /// <summary>
        /// Refreshes only the minimum-temperature description.
        /// </summary>
        private void TemperatureSafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetTemperatureMinimumDescription();
        }

        private void TemperatureUnsafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlTemperatureSafetyIndex.SetTemperatureUnsafeSliderValue(_weatherItem.DataPoint.TemperatureMaximumCelsius);
        }

        private void TemperatureUnsafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetTemperatureMaximumDescription();
        }

        /// <summary>
        /// Overall unsafe slider. It mirrors safeSlider_Changed but writes back
        /// OverallSafetyRedLimitPerc.
        /// </summary>
        private void unSafeSlider_Changed(object sender, EventArgs args)
        {
            RecalculateWeatherItem();

            unSafeSlider.Value = _weatherItem.DataPoint.OverallSafetyRedLimitPerc;
        }

        /// <summary>
        /// Updates only the red-limit description during dragging.
        /// </summary>
        private void unSafeSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            _weatherItem.DataPoint.SetOverallSafetyRedLimitDescription();
        }

        /// <summary>
        /// UV section, layout index 9.
        /// </summary>
        private void UvIndex_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = 9;

            SetCurrentLayout(_layoutUvIndex);
        }

        /// <summary>
        /// Help popup for the UV index, pushed on the main thread.
        /// </summary>
        private void UvIndexHelpClicked()
        {
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(
                _iocContainer,
                "ULTA-VIOLET SAFETY INDEX",
                "Ultra-violet light can be a danger to your health and is an important safety consideration when you are standing outside in control of your aircraft, even if there is cloud cover.",
                "The ultra-violet safety index is based on the potential danger to your health, expressed as a %. A UV index of less than 3 results in a safety index of 100%. A UV index of between 3 and 6 results in a safety index of 95%. A UV index higher than 6 results in a safety index of 0%.");

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog); });
        }

        /// <summary>
        /// Visibility section, layout index 8.
        /// </summary>
        private void Visibility_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = 8;

            SetCurrentLayout(_layoutVisibility);
        }

        /// <summary>
        /// Help popup for visibility, pushed on the main thread.
        /// </summary>
        private void VisibilityHelpClicked()
        {
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(
                _iocContainer,
                "VISIBILITY SAFETY INDEX",
                "Visibility is an important safety consideration before flying, because it can adversely affect how you see your aircraft during flight, causing you to possibly lose sight of it and there-after lose control and possibly causing your aircraft to crash.",
                "The visibility safety index is based on if you will be able to see your aircaft at a distance during flight or not, expressed as a %. Above the SAFE setting, results in an index of 100%. Below the MIN setting, results in an index of 0%. Between the SAFE setting and the MIN setting results in an index of 90%.");

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog); });
        }

        /// <summary>
        /// The visibility safe slider writes back VisibilitySafeMetres, and the unsafe one writes
        /// back VisibilityMinMetres.
        /// </summary>
        private void VisibilitySafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlVisibilitySafetyIndex.SetVisibilitySafeSliderValue(_weatherItem.DataPoint.VisibilitySafeMetres);
        }

        private void VisibilitySafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetVisibilitySafeDescription();
        }

        private void VisibilityUnsafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlVisibilitySafetyIndex.SetVisibilityUnsafeSliderValue(_weatherItem.DataPoint.VisibilityMinMetres);
        }

        private void VisibilityUnsafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetVisibilityMinDescription();
        }

        /// <summary>
        /// Wind section, layout index 1.
        /// </summary>
        private void Wind_OnClicked(object sender, EventArgs e)
        {
            _model.CurrentLayout = 1;

            SetCurrentLayout(_layoutWind);
        }

        /// <summary>
        /// Unlike the other help popups, the scoring text here is built at click time from the
        /// current speed unit. ClientConstants.WindSpeedsInKmhBelowWhichGustIndexIsIgnored is
        /// converted from km/h into DataPoint.WindSpeedUnit, formatted with "##0" under the
        /// invariant culture, and followed by the unit description. That format prints a whole
        /// number without grouping, so a converted 12.6 shows as "13" and 0.4 shows as "0".
        /// </summary>
        private void WindGustIndexHelpClicked()
        {
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(
                _iocContainer,
                "WIND-GUST SAFETY INDEX",
                "The way the wind is gusting (varying) from the wind-speed is an important safety consideration before flying, because the greater the gusts (and momentary variance from the wind-speed), the more skill will be required in piloting your aircraft, since stable flight is less possible without automated stability augmentation. Even with automated stability augmentation, depending on the gust differential, automated stability augmentation systems may also struggle to keep your aircraft stable during flight. Wind gusts are also a form of wind-shear.",
                "The wind-gust safety index is based on the % differential between the wind-speed and the wind-gust speed, expressed as a %. Below a safe differential results in an index of 0%. A marginal differential results in an index of 80%. A safe differential results in an index of 100%. If the wind and gust speeds are below " +
                UnitConversionHelper.SpeedConversion(ClientConstants.WindSpeedsInKmhBelowWhichGustIndexIsIgnored, 3, _weatherItem.DataPoint.WindSpeedUnit).ToString("##0", CultureInfo.InvariantCulture).Trim() + " " + _weatherItem.DataPoint.WindSpeedUnitDescription + ", it results in an index of 100%.");

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog); });
        }

        /// <summary>
        /// The gust sliders write back GustDifferentialGreenLimitPerc for safe and
        /// GustDifferentialAmberLimitPerc for unsafe.
        /// </summary>
        private void WindGustSafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlWindGustSafetyIndex.SetWindGustSafeSliderValue(_weatherItem.DataPoint.GustDifferentialGreenLimitPerc);
        }

        /// <summary>
        /// Refreshes only the gust green-limit description.
        /// </summary>
        private void WindGustSafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetGustDifferentialGreenLimitDescription();
        }

        private void WindGustUnsafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlWindGustSafetyIndex.SetWindGustUnsafeSliderValue(_weatherItem.DataPoint.GustDifferentialAmberLimitPerc);
        }

        private void WindGustUnsafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetGustDifferentialAmberLimitDescription();
        }

        /// <summary>
        /// The wind sliders write back the km/h fields, WindSpeedGreenLimitKmh for safe and
        /// WindSpeedAmberLimitKmh for unsafe, whatever unit the description shows.
        /// </summary>
        private void WindSafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlWindSafetyIndex.SetWindSafeSliderValue(_weatherItem.DataPoint.WindSpeedGreenLimitKmh);
        }

        private void WindSafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetWindSpeedGreenLimitDescription();
        }

        /// <summary>
        /// Help popup for wind speed, pushed on the main thread.
        /// </summary>
        private void WindSpeedIndexHelpClicked()
        {
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(
                _iocContainer,
                "WIND SAFETY INDEX",
                "How much the wind is blowing is an important safety consideration before flying, because depending on your piloting skill, higher wind-speeds may be difficult to contend with to maintain your aircraft's stability during flight, since stable flight is less possible without automated stability augmentation. Even with automated stability augmentation, depending on the wind-speed, automated stability augmentation systems may also struggle to keep your aircraft stable during flight.",
                "The wind safety index is based on the wind speed in comparison to the SAFE and MAX settings, expressed as a %. Above the MAX setting results in an index of 0%. Below the SAFE setting results in an index of 100%. Between the SAFE and MAX settings results in an index of 95%.");

            Device.BeginInvokeOnMainThread(async () => { await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog); });
        }

        private void WindUnsafeSliderChanged()
        {
            WeatherHelper.Recalculate(_weatherItem);

            controlWindSafetyIndex.SetWindUnsafeSliderValue(_weatherItem.DataPoint.WindSpeedAmberLimitKmh);
        }

        /// <summary>
        /// Refreshes only the wind amber-limit description while the slider moves.
        /// </summary>
        private void WindUnsafeSliderValueChanged()
        {
            _weatherItem.DataPoint.SetWindSpeedAmberLimitDescription();
        }

        #endregion Private EventHandlers
    }
}
