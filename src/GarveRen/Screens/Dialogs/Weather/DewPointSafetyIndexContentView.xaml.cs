/*
 * Wraps a Xamarin.Forms content view whose XAML-built sliders, buttons and toggle pass their UI
 * events on as parameterless events, while public setters let the owner set each slider's range
 * and position. Listeners get no sender or values, so they must read the state themselves.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class DewPointSafetyIndexContentView : ContentView
	{
		/// <summary>
		/// This delegate takes no arguments and hides System.EventHandler inside the class, so none
		/// of the events below carry a sender or event data.
		/// </summary>
		public delegate void EventHandler ();
		public event EventHandler DefaultDewPointClicked;
		public event EventHandler DewPointHelpClicked;
		public event EventHandler IgnoreDewPointIndexToggled;
		public event EventHandler DewPointSafeSliderChanged;
		public event EventHandler DewPointSafeSliderValueChanged;
		public event EventHandler DewPointUnsafeSliderChanged;
		public event EventHandler DewPointUnsafeSliderValueChanged;

		public DewPointSafetyIndexContentView ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// A Slider throws if Minimum would exceed Maximum, so when moving a range upward, set the
		/// maximum first; Value is clamped to the current range, so set it last.
		/// </summary>
		public void SetDewPointSafeSliderMaximum (int maximumValue)
		{
			dewPointSafeSlider.Maximum = maximumValue;
		}

		public void SetDewPointSafeSliderMinimum (int minimumValue)
		{
			dewPointSafeSlider.Minimum = minimumValue;
		}

		public void SetDewPointSafeSliderValue (int sliderValue)
		{
			// Assigning a different value raises ValueChanged, which
			// dewPointSafeSlider_ValueChanged passes on just as it does for a user drag.
			dewPointSafeSlider.Value = sliderValue;
		}

		public void SetDewPointUnsafeSliderMaximum (int maximumValue)
		{
			dewPointUnsafeSlider.Maximum = maximumValue;
		}

		public void SetDewPointUnsafeSliderMinimum (int minimumValue)
		{
			dewPointUnsafeSlider.Minimum = minimumValue;
		}

		public void SetDewPointUnsafeSliderValue (int sliderValue)
		{
			dewPointUnsafeSlider.Value = sliderValue;
		}

		void DefaultDewPoint_OnClicked (object sender, System.EventArgs e)
		{
			// With no subscribers, the null-conditional call does nothing.
			DefaultDewPointClicked?.Invoke ();
		}

		void IgnoreDewPointIndex_Toggled (object sender, ToggledEventArgs e)
		{
			IgnoreDewPointIndexToggled?.Invoke ();
		}

		void DewPointHelp_OnClicked (object sender, System.EventArgs e)
		{
			DewPointHelpClicked?.Invoke ();
		}

		void dewPointSafeSlider_Changed (object sender, System.EventArgs args)
		{
			DewPointSafeSliderChanged?.Invoke ();
		}

		void dewPointSafeSlider_ValueChanged (object sender, ValueChangedEventArgs e)
		{
			DewPointSafeSliderValueChanged?.Invoke ();
		}

		void dewPointUnsafeSlider_Changed (object sender, System.EventArgs args)
		{
			DewPointUnsafeSliderChanged?.Invoke();
		}

		void dewPointUnsafeSlider_ValueChanged (object sender, ValueChangedEventArgs e)
		{
			DewPointUnsafeSliderValueChanged?.Invoke();
		}
	}
}
