/*
 * A bottom-menu view that turns each of five click handlers into its own event, so a host can
 * subscribe to each option separately and learns which one was chosen only from which event fires.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeatherItemStandardBottomMenuContentView : ContentView
    {

        public WeatherItemStandardBottomMenuContentView()
        {
            // Loads the compiled XAML layout, so its controls exist only after this call.
            InitializeComponent();
        }

        public event WeatherItemStandardBottomMenuContentView.EventHandler DailyForecastGraphTapped;

        private void DailyForecastGraph_OnClicked(object sender, EventArgs e)
        {
            // With no subscriber the null-conditional call does nothing instead of throwing; every
            // handler below behaves the same way.
            DailyForecastGraphTapped?.Invoke();
        }

        public event WeatherItemStandardBottomMenuContentView.EventHandler DailyForecastGridTapped;
        private void DailyForecastGrid_OnClicked(object sender, EventArgs e)
        {
            DailyForecastGridTapped?.Invoke();
        }

        public event WeatherItemStandardBottomMenuContentView.EventHandler HourlyForecastGraphTapped;
        private void HourlyForecastGraph_OnClicked(object sender, EventArgs e)
        {
            HourlyForecastGraphTapped?.Invoke();
        }

        public event WeatherItemStandardBottomMenuContentView.EventHandler HourlyForecastGridTapped;
        private void HourlyForecastGrid_OnClicked(object sender, EventArgs e)
        {
            HourlyForecastGridTapped?.Invoke();
        }

        public event WeatherItemStandardBottomMenuContentView.EventHandler SafetyIndexTapped;
        private void SafetyIndex_OnClicked(object sender, EventArgs e)
        {
            SafetyIndexTapped?.Invoke();
        }

        /// <summary>
        /// This nested delegate takes no parameters, so subscribers get no sender or event
        /// arguments.
        /// </summary>
        public delegate void EventHandler();
    }
}
