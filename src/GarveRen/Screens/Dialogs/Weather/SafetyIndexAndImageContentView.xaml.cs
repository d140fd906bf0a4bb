using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
    /// <summary>
    /// The overall safety index of a forecast row: its percentage above its image, bound to the
    /// row's data point.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SafetyIndexAndImageContentView : ContentView
    {
        public SafetyIndexAndImageContentView()
        {
            InitializeComponent();
        }
    }
}
