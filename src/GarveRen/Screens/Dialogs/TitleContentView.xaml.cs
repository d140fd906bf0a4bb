/*
 * Title bar view that passes taps on its left-arrow and share controls to parent code through two
 * events that carry no arguments.
 */
using System;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TitleContentView : Xamarin.Forms.ContentView
    {
        public TitleContentView()
        {
            InitializeComponent();
        }

        // Raised to the parent when one of the title bar icons is tapped.
        public delegate void EventHandler();

        /// <summary>
        /// Both events use the nested delegate, not System.EventHandler, so handlers take no
        /// parameters.
        /// </summary>
        public event EventHandler LeftArrowClicked, ShareClicked;

        private void LeftArrow_OnClicked(object sender, EventArgs e)
        {
            // The null-conditional call means a tap with no subscriber does nothing.
            LeftArrowClicked?.Invoke();
        }

        private void Share_OnClicked(object sender, EventArgs e)
        {
            ShareClicked?.Invoke();
        }
    }
}
