/*
 * Code-behind for a ContentView defined in XAML and compiled at build time, whose constructor only
 * loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class WeatherOutlookDayHeadingsContentView : ContentView
    {
        public WeatherOutlookDayHeadingsContentView()
        {
            // Builds the child elements declared in the paired XAML; without this call the view
            // stays empty.
            InitializeComponent();
        }
    }
}
