/*
 * Xamarin.Forms view whose XAML layout is compiled at build time and built by the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeatherHourlyForecastNotAvailableContentView : ContentView
    {
        public WeatherHourlyForecastNotAvailableContentView()
        {
            // Skipping this call leaves the view without its XAML-declared children.
            this.InitializeComponent();
        }
    }
}
