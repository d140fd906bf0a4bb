/*
 * Wraps a temperature safety index panel with two sliders, one for a safe and one for an unsafe
 * threshold. Callers set each slider's range and position through the public setters. The private
 * handlers turn control events into parameterless events of this class, so subscribers get no
 * sender or new value and must read any state they need themselves.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValueChangedEventArgs = Xamarin.Forms.ValueChangedEventArgs;

namespace GarveRen.Screens.Dialogs.Weather
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TemperatureSafetyIndexContentView : ContentView
	{
		#region Constructor

		public TemperatureSafetyIndexContentView()
		{
			// Creates the named controls, such as temperatureSafeSlider, that the setters below
			// write to.
			InitializeComponent();
		}

		#endregion

		#region Delegates

		/// <summary>
		/// This nested delegate hides System.EventHandler inside the class, so every event below
		/// has no arguments.
		/// </summary>
		public delegate void EventHandler();

		public event EventHandler DefaultTemperatureClicked;
		public event EventHandler HelpClicked;
		public event EventHandler IgnoreTemperatureIndexToggled;
		public event EventHandler TemperatureSafeSliderChanged;
		public event EventHandler TemperatureSafeSliderValueChanged;
		public event EventHandler TemperatureUnsafeSliderChanged;
		public event EventHandler TemperatureUnsafeSliderValueChanged;

		#endregion

		#region Public Methods

		/// <summary>
		/// Xamarin.Forms Slider throws if Minimum would exceed Maximum. When moving a range from
		/// 0–100 up to 150–200, set the maximum first.
		/// </summary>
		public void SetTemperatureSafeSliderMaximum(int maximumValue)
		{
			temperatureSafeSlider.Maximum = maximumValue;
		}

		public void SetTemperatureSafeSliderMinimum(int minimumValue)
		{
			temperatureSafeSlider.Minimum = minimumValue;
		}

		public void SetTemperatureSafeSliderValue(int sliderValue)
		{
			// The slider clamps the value to its range, so 120 on a 0–100 slider becomes 100.
			temperatureSafeSlider.Value = sliderValue;
		}

		public void SetTemperatureUnsafeSliderMaximum(int maximumValue)
		{
			temperatureUnsafeSlider.Maximum = maximumValue;
		}

		public void SetTemperatureUnsafeSliderMinimum(int minimumValue)
		{
			temperatureUnsafeSlider.Minimum = minimumValue;
		}

		public void SetTemperatureUnsafeSliderValue(int sliderValue)
		{
			temperatureUnsafeSlider.Value = sliderValue;
		}

		#endregion

		#region Private Class Methods

		private void DefaultTemperature_OnClicked(object sender, EventArgs e)
		{
			// The null-conditional call does nothing when no handler is subscribed.
			DefaultTemperatureClicked?.Invoke();
		}

		private void IgnoreTemperatureIndex_Toggled(object sender, ToggledEventArgs e)
		{
			IgnoreTemperatureIndexToggled?.Invoke();
		}

		private void TemperatureHelp_OnClicked(object sender, EventArgs e)
		{
			HelpClicked?.Invoke();
		}

		private void temperatureSafeSlider_Changed(object sender, EventArgs args)
		{
			TemperatureSafeSliderChanged?.Invoke();
		}

		private void temperatureSafeSlider_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			// Fires for programmatic changes made through SetTemperatureSafeSliderValue as well as
			// for user drags.
			TemperatureSafeSliderValueChanged?.Invoke();
		}

		private void temperatureUnsafeSlider_Changed(object sender, EventArgs args)
		{
			TemperatureUnsafeSliderChanged?.Invoke();
		}

		private void temperatureUnsafeSlider_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			TemperatureUnsafeSliderValueChanged?.Invoke();
		}

		#endregion
	}
}
