using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VisibilitySafetyIndexContentView : ContentView
	{
		public VisibilitySafetyIndexContentView ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Parameterless delegate that hides System.EventHandler inside this class, so none of the
		/// events below carry a sender or the new value; subscribers must read the state they need
		/// themselves.
		/// </summary>
		public delegate void EventHandler ();
		
		public event EventHandler DefaultVisibilityClicked;

		public event EventHandler IgnoreVisibilityIndexToggled;

		public event EventHandler VisibilityHelpClicked;

		/// <summary>
		/// Raised from the slider's TouchUpInside event, while VisibilitySafeSliderValueChanged
		/// follows its ValueChanged event.
		/// </summary>
		public event EventHandler VisibilitySafeSliderChanged;

		public event EventHandler VisibilitySafeSliderValueChanged;

		/// <summary>
		/// Same split as the safe slider: TouchUpInside here, ValueChanged on the next event.
		/// </summary>
		public event EventHandler VisibilityUnsafeSliderChanged;

		public event EventHandler VisibilityUnsafeSliderValueChanged;
		
		/// <summary>
		/// Sets the slider maximum.
		/// </summary>
		/// <param name="maximumValue">Maximum value.</param>
		public void SetVisibilitySafeSliderMaximum(int maximumValue) {

			// Replaces the Maximum of 2000 declared in the XAML; the int parameter allows only
			// whole-number bounds.
			visibilitySafeSlider.Maximum = maximumValue;
		}
		
		/// <summary>
		/// Sets the slider minimum.
		/// </summary>
		/// <param name="minimumValue">Minimum value.</param>
		public void SetVisibilitySafeSliderMinimum(int minimumValue) {

			// Replaces the XAML Minimum of 0.
			visibilitySafeSlider.Minimum = minimumValue;
		}
		
		/// <summary>
		/// Sets the slider value.
		/// </summary>
		/// <param name="sliderValue">Slider value.</param>
		public void SetVisibilitySafeSliderValue(int sliderValue) {
			
			visibilitySafeSlider.Value = sliderValue;
		}
		
		/// <summary>
		/// Sets the slider maximum.
		/// </summary>
		/// <param name="maximumValue">Maximum value.</param>
		public void SetVisibilityUnsafeSliderMaximum(int maximumValue) {
			
			visibilityUnsafeSlider.Maximum = maximumValue;
		}
		
		/// <summary>
		/// Sets the slider minimum.
		/// </summary>
		/// <param name="minimumValue">Minimum value.</param>
		public void SetVisibilityUnsafeSliderMinimum(int minimumValue) {
			
			visibilityUnsafeSlider.Minimum = minimumValue;
		}
		
		/// <summary>
		/// Sets the slider value.
		/// </summary>
		/// <param name="sliderValue">Slider value.</param>
		public void SetVisibilityUnsafeSliderValue(int sliderValue) {
			
			visibilityUnsafeSlider.Value = sliderValue;
		}
		
		/// <summary>
		/// On default visibility click.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void DefaultVisibility_OnClicked (System.Object sender, EventArgs e) {

			// The null-conditional call makes each handler do nothing until the hosting screen
			// subscribes.
			DefaultVisibilityClicked?.Invoke();
		}

		/// <summary>
		/// On ignore visibility index toggled.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void IgnoreVisibilityIndex_Toggled(object sender, ToggledEventArgs e) {

			// The new switch state in e is dropped, so listeners must read it from the
			// IgnoreVisibilityIndex value that IsToggled is bound to.
			IgnoreVisibilityIndexToggled?.Invoke();
		}

		/// <summary>
		/// On visibility help clicked.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void VisibilityHelp_OnClicked(System.Object sender, EventArgs e) {

			VisibilityHelpClicked?.Invoke();
		}

		/// <summary>
		/// On visibility safe slider changed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Args.</param>
		void visibilitySafeSlider_Changed(System.Object sender, System.EventArgs args) {
			
			VisibilitySafeSliderChanged?.Invoke();
		}

		/// <summary>
		/// On visibility safe slider value changed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void visibilitySafeSlider_ValueChanged(object sender, ValueChangedEventArgs e){
			
			VisibilitySafeSliderValueChanged?.Invoke();
		}
		
		/// <summary>
		/// On visibility unsafe slider changed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Args.</param>
		void visibilityUnsafeSlider_Changed(System.Object sender, System.EventArgs args) {
			
			VisibilityUnsafeSliderChanged?.Invoke();
		}
		
		/// <summary>
		/// On visibility unsafe slider value changed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void visibilityUnsafeSlider_ValueChanged(object sender, ValueChangedEventArgs e){
			
			VisibilityUnsafeSliderValueChanged?.Invoke();
		}
	}
}
