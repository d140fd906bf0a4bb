/*
 * Relays the XAML view's ignore-UV-index toggle and help button clicks to subscribers as
 * parameterless events, dropping the sender and event arguments.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UvIndexSafetyIndexContentView : ContentView
    {
        public UvIndexSafetyIndexContentView()
        {
            InitializeComponent();
        }

        private void IgnoreUvIndex_Toggled(object sender, ToggledEventArgs e)
        {
	        IgnoreUvIndexToggled?.Invoke();
        }

        private void UvIndexHelp_OnClicked(object sender, System.EventArgs e)
        {
	        HelpClicked?.Invoke();
        }

        public event EventHandler HelpClicked;
        public event EventHandler IgnoreUvIndexToggled;

        /// <summary>
        /// This nested parameterless delegate takes the place of System.EventHandler within this
        /// class, so subscribers receive no sender or arguments.
        /// </summary>
        public delegate void EventHandler();
    }
}
