/*
 * Wraps the precipitation-probability safety controls. Public setters push integer ranges and
 * positions into a safe slider and an unsafe slider. Each private handler re-raises its control's
 * event as a parameterless event of this view, so subscribers learn only that something happened
 * and get no values from these events.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrecipitationProbabilitySafetyIndexContentView : ContentView
    {
        /// <summary>
        /// EventHandler here resolves to the nested parameterless delegate declared at the bottom,
        /// not System.EventHandler, so subscribers attach handlers taking no sender or args.
        /// </summary>
        public event EventHandler DefaultPrecipitationProbabilityClicked;
        public event EventHandler HelpClicked;
        public event EventHandler IgnorePrecipitationProbabilityIndexToggled;
        public event EventHandler PrecipitationProbabilitySafeSliderChanged;
        public event EventHandler PrecipitationProbabilitySafeSliderValueChanged;
        public event EventHandler PrecipitationProbabilityUnsafeSliderChanged;
        public event EventHandler PrecipitationProbabilityUnsafeSliderValueChanged;

        public PrecipitationProbabilitySafetyIndexContentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The int is widened to double for the slider's Maximum, and the safe and unsafe sliders
        /// each keep their own range.
        /// </summary>
        public void SetPrecipitationProbabilitySafeSliderMaximum(int maximumValue)
        {
            precipitationProbabilitySafeSlider.Maximum = maximumValue;
        }

        public void SetPrecipitationProbabilitySafeSliderMinimum(int minimumValue)
        {
            precipitationProbabilitySafeSlider.Minimum = minimumValue;
        }

        /// <summary>
        /// A Xamarin.Forms Slider clamps Value into its current Minimum..Maximum, so set the range
        /// first. For example, with a range of 0..50, passing 80 leaves the value at 50.
        /// </summary>
        public void SetPrecipitationProbabilitySafeSliderValue(int sliderValue)
        {
            precipitationProbabilitySafeSlider.Value = sliderValue;
        }

        public void SetPrecipitationProbabilityUnsafeSliderMaximum(int maximumValue)
        {
            precipitationProbabilityUnsafeSlider.Maximum = maximumValue;
        }

        public void SetPrecipitationProbabilityUnsafeSliderMinimum(int minimumValue)
        {
            precipitationProbabilityUnsafeSlider.Minimum = minimumValue;
        }

        public void SetPrecipitationProbabilityUnsafeSliderValue(int sliderValue)
        {
            precipitationProbabilityUnsafeSlider.Value = sliderValue;
        }

        /// <summary>
        /// Sender and args are dropped, and the null-conditional invoke makes this a no-op when
        /// nobody has subscribed.
        /// </summary>
        private void DefaultPrecipitationProbability_OnClicked(object sender, EventArgs e)
        {
            DefaultPrecipitationProbabilityClicked?.Invoke();
        }

        private void IgnorePrecipitationProbabilityIndex_Toggled(object sender, ToggledEventArgs e)
        {
            IgnorePrecipitationProbabilityIndexToggled?.Invoke();
        }

        private void PrecipitationProbabilityHelp_OnClicked(object sender, EventArgs e)
        {
            HelpClicked?.Invoke();
        }

        private void precipitationProbabilitySafeSlider_Changed(object sender, EventArgs args)
        {
            PrecipitationProbabilitySafeSliderChanged?.Invoke();
        }

        private void precipitationProbabilitySafeSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            PrecipitationProbabilitySafeSliderValueChanged?.Invoke();
        }

        private void precipitationProbabilityUnsafeSlider_Changed(object sender, EventArgs args)
        {
            PrecipitationProbabilityUnsafeSliderChanged?.Invoke();
        }

        private void precipitationProbabilityUnsafeSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            PrecipitationProbabilityUnsafeSliderValueChanged?.Invoke();
        }

        /// <summary>
        /// Declared inside the class, this delegate shadows System.EventHandler for every event
        /// above, so changing it changes the signature all subscribers must match.
        /// </summary>
        public delegate void EventHandler();
    }
}
