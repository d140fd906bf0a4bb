/*
 * Popup page that records its type name as a telemetry event when built and closes through the
 * back button or the OK handler, both of which pop it and then raise Cancelled.
 */
using System;





using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;

using Xamarin.Forms.Xaml;



namespace GarveRen.Screens.Dialogs

{
    using Alvoro.Helpers;



    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class GeneralRegulationsDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable

    {

        public GeneralRegulationsDialog()

        {

            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

        }

        public event CancelledEventHandler Cancelled;



        public void Dispose()

        {

        }



        protected override bool OnBackButtonPressed()

        {

            CancelDialog();

            return true;

        }



        /// <summary>
        /// Returning false keeps the popup open when the background is tapped.
        /// </summary>
        protected override bool OnBackgroundClicked() => false;



        private async void CancelDialog()

        {

            await Navigation.PopPopupAsync(true);

            // Raised only after the awaited pop, so handlers run once the popup is gone.
            Cancelled?.Invoke();

        }



        private void OK_OnClicked(object sender, EventArgs e)

        {

            this.CancelDialog();

        }

    }

}
