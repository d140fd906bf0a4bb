using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
    /// <summary>
    /// A form for the display of the hourly forecast graph.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeatherHourlyForecastGraphContentView : ContentView
    {
        #region Constructors and destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WeatherHourlyForecastGraphContentView"/> class.
        /// </summary>
        public WeatherHourlyForecastGraphContentView()
        {
            // The InitializeComponent method instantiates all the controls are defined into the XAML
            // file and necessary to create the user interface.
            this.InitializeComponent();
        }
        #endregion
    }
}
