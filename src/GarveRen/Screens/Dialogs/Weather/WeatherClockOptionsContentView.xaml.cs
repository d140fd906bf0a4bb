/*
 * Code-behind for a Xamarin.Forms view whose layout lives in XAML, compiled at build time; it adds
 * no logic beyond loading that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{   
    /// <summary>
    /// Interaction logic for WeatherClockOptionsContentView.xaml  
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeatherClockOptionsContentView : ContentView
    {
        #region Constructors

        public WeatherClockOptionsContentView()
        {
            // Builds the controls declared in the XAML; without this call the view would have no
            // content.
            InitializeComponent();
        }

        #endregion
    }
}
