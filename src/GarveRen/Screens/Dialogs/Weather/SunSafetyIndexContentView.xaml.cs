/*
 * Forwards a toggle handler and a click handler to two parameterless events, so a hosting dialog
 * can react without reaching into the view's controls.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SunSafetyIndexContentView : ContentView
    {
        /// <summary>
        /// This nested delegate hides System.EventHandler here, so subscribers receive neither
        /// sender nor toggle state.
        /// </summary>
        public delegate void EventHandler();

        public event EventHandler IgnoreSunIndexToggled;
        public event EventHandler SunHelpClicked;

        public SunSafetyIndexContentView()
        {
            InitializeComponent();
        }

        void IgnoreSunIndex_Toggled(object sender, ToggledEventArgs e)
        {
            // Raising is skipped when no handler is attached.
            IgnoreSunIndexToggled?.Invoke();
        }

        void SunHelp_OnClicked(object sender, System.EventArgs e)
        {
            SunHelpClicked?.Invoke();
        }
    }
}
