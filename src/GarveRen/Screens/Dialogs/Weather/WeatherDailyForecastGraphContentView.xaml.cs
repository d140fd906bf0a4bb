/*
 * Code-behind for a Xamarin.Forms view whose layout is declared in compiled XAML; the constructor
 * only loads that markup and adds no behaviour.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
    /// <summary>
    /// Interaction logic for WeatherDailyForecastGraphContentView.xaml
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeatherDailyForecastGraphContentView : ContentView
    {
        #region Constructors

        public WeatherDailyForecastGraphContentView()
        {
            // Creates the XAML-declared child elements; skipping it leaves the view empty.
            InitializeComponent();
        }

        #endregion
    }
}
