/*
 * Code-behind for a XAML content view that forwards its left and right click handlers to
 * subscribers as two argument-free events.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeatherNavigationBarContentView : ContentView
    {
        /// <summary>
        /// Inside this class the name EventHandler means this parameterless delegate rather than
        /// System.EventHandler, so subscribers receive no sender or event data.
        /// </summary>
        public delegate void EventHandler();
        public event EventHandler LeftNavigationClicked;
        public event EventHandler RightNavigationClicked;

        public WeatherNavigationBarContentView()
        {
            InitializeComponent();
        }

        private void LeftTitleNavigation_OnClicked(object sender, EventArgs e)
        {
            // With no subscribers the event is null, so nothing is raised.
            LeftNavigationClicked?.Invoke();
        }

        private void RightTitleNavigation_OnClicked(object sender, EventArgs e)
        {
            RightNavigationClicked?.Invoke();
        }
    }
}
