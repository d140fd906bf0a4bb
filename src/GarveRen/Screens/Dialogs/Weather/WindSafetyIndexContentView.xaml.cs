/*
 * A Xamarin.Forms content view whose handlers, wired from its XAML, relay button clicks, a switch
 * toggle and changes on two sliders as argument-free events to the hosting screen. The host sets
 * each slider's range and value through the setter methods. The view keeps no state of its own,
 * and its events pass no sender or value.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WindSafetyIndexContentView : ContentView
    {
        /// <summary>
        /// Within this class, this parameterless delegate hides System.EventHandler, so every event
        /// below takes no arguments.
        /// </summary>
        public delegate void EventHandler();

        public event EventHandler DefaultWindClicked;
        public event EventHandler HelpClicked;
        public event EventHandler IgnoreWindSpeedIndexToggled;
        public event EventHandler WindSafeSliderChanged;
        public event EventHandler WindSafeSliderValueChanged;
        public event EventHandler WindUnsafeSliderChanged;
        public event EventHandler WindUnsafeSliderValueChanged;

        public WindSafetyIndexContentView()
        {
            // This must run before any setter, because it loads the XAML that creates the sliders
            // the setters use.
            InitializeComponent();
        }

        public void SetWindSafeSliderMaximum(int maximumSpeedLimitKmh)
        {
            windSafeSlider.Maximum = maximumSpeedLimitKmh;
        }

        public void SetWindSafeSliderMinimum(int minimumSpeedLimitKmh)
        {
            windSafeSlider.Minimum = minimumSpeedLimitKmh;
        }

        /// <summary>
        /// Slider clamps Value to its current Minimum and Maximum, so set the range first or the
        /// value may be cut to the old range.
        /// </summary>
        public void SetWindSafeSliderValue(int greenLimitKmh)
        {
            windSafeSlider.Value = greenLimitKmh;
        }

        public void SetWindUnsafeSliderMaximum(int maximumSpeedLimitKmh)
        {
            windUnsafeSlider.Maximum = maximumSpeedLimitKmh;
        }

        public void SetWindUnsafeSliderMinimum(int minimumSpeedLimitKmh)
        {
            windUnsafeSlider.Minimum = minimumSpeedLimitKmh;
        }

        public void SetWindUnsafeSliderValue(int amberLimitKmh)
        {
            windUnsafeSlider.Value = amberLimitKmh;
        }

        void DefaultWind_OnClicked(object sender, EventArgs e)
        {
            // The null-conditional call means a click with no subscriber does nothing.
            DefaultWindClicked?.Invoke();
        }

        void IgnoreWindSpeedIndex_Toggled(object sender, ToggledEventArgs e)
        {
            // switch has been toggled
            IgnoreWindSpeedIndexToggled?.Invoke();
        }

        void WindHelp_OnClicked(object sender, EventArgs e)
        {
            HelpClicked?.Invoke();
        }

        /// <summary>
        /// Kept apart from the ValueChanged relay below, so hosts can subscribe to either
        /// separately.
        /// </summary>
        void windSafeSlider_Changed(object sender, EventArgs args)
        {
            WindSafeSliderChanged?.Invoke();
        }

        void windSafeSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            WindSafeSliderValueChanged?.Invoke();
        }

        void windUnsafeSlider_Changed(object sender, EventArgs args)
        {
            WindUnsafeSliderChanged?.Invoke();
        }

        void windUnsafeSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            WindUnsafeSliderValueChanged?.Invoke();
        }
    }
}
