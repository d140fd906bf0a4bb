/*
 * A Xamarin.Forms content view with a safe and an unsafe wind-gust slider, a default button, a
 * help button and a toggle. The setters push km/h bounds and values into the sliders. The private
 * handlers re-raise each control event as a parameterless public event, so subscribers must read
 * any state they need themselves.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WindGustSafetyIndexContentView : ContentView {
        /// <summary>
        /// This nested delegate hides System.EventHandler inside the class, so every event below
        /// takes no sender or arguments.
        /// </summary>
        public delegate void EventHandler();

        public event EventHandler DefaultWindGustClicked;
        public event EventHandler HelpClicked;
        public event EventHandler IgnoreWindGustIndexToggled;
        public event EventHandler WindGustSafeSliderChanged;
        public event EventHandler WindGustSafeSliderValueChanged;
        public event EventHandler WindGustUnsafeSliderChanged;
        public event EventHandler WindGustUnsafeSliderValueChanged;

        public WindGustSafetyIndexContentView() {
            InitializeComponent();
        }

        /// <summary>
        /// Slider rejects a Maximum at or below its current Minimum, so when moving a range,
        /// callers must order the Maximum and Minimum setters to keep Minimum below Maximum.
        /// </summary>
        public void SetWindGustSafeSliderMaximum(int maximumSpeedLimitKmh) {
            this.windGustSafeSlider.Maximum = maximumSpeedLimitKmh;
        }

        public void SetWindGustSafeSliderMinimum(int minimumSpeedLimitKmh) {
            this.windGustSafeSlider.Minimum = minimumSpeedLimitKmh;
        }

        /// <summary>
        /// The slider clamps the value into its range, so call this after setting the bounds. A
        /// changed Value also raises the slider's ValueChanged, so code can trigger the
        /// value-changed events, not only the user.
        /// </summary>
        public void SetWindGustSafeSliderValue(int greenLimitKmh) {
            this.windGustSafeSlider.Value = greenLimitKmh;
        }

        public void SetWindGustUnsafeSliderMaximum(int maximumSpeedLimitKmh) {
            this.windGustUnsafeSlider.Maximum = maximumSpeedLimitKmh;
        }

        public void SetWindGustUnsafeSliderMinimum(int minimumSpeedLimitKmh) {
            this.windGustUnsafeSlider.Minimum = minimumSpeedLimitKmh;
        }

        public void SetWindGustUnsafeSliderValue(int amberLimitKmh) {
            this.windGustUnsafeSlider.Value = amberLimitKmh;
        }

        private void DefaultWindGust_OnClicked(object sender, EventArgs e) {
            // The null-conditional invoke makes a click with no subscriber a no-op.
            this.DefaultWindGustClicked?.Invoke();
        }

        private void IgnoreWindGustIndex_Toggled(object sender, ToggledEventArgs e) {
            this.IgnoreWindGustIndexToggled?.Invoke();
        }

        private void WindGustHelp_OnClicked(object sender, EventArgs e) {
            this.HelpClicked?.Invoke();
        }

        private void windGustSafeSlider_Changed(object sender, EventArgs args) {
            this.WindGustSafeSliderChanged?.Invoke();
        }

        private void windGustSafeSlider_ValueChanged(object sender, ValueChangedEventArgs e) {
            this.WindGustSafeSliderValueChanged?.Invoke();
        }

        private void windGustUnsafeSlider_Changed(object sender, EventArgs args) {
            this.WindGustUnsafeSliderChanged?.Invoke();
        }

        private void windGustUnsafeSlider_ValueChanged(object sender, ValueChangedEventArgs e) {
            this.WindGustUnsafeSliderValueChanged?.Invoke();
        }
    }
}
