using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
    /// <summary>
    /// A form for the display of the short description of the day and hour.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeatherDayHourContentView : ContentView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WeatherDayHourContentView"/> class.
        /// </summary>
        public WeatherDayHourContentView()
        {
            // The InitializeComponent method instantiates all the controls are defined into the XAML
            // file and necessary to create the user interface.
            this.InitializeComponent();
        }
    }
}
