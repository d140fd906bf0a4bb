/*
 * A terms popup that closes only through its OK button or the back button; both pop the popup and
 * then raise Cancelled, so subscribers hear of it after dismissal.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsDialog : PopupPage, IDisposable
    {
        public TermsDialog()
        {
            // Records the runtime type name before the XAML loads.
            Alvoro.Helpers.TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
        }

        public delegate void CancelledEventHandler();

        public event CancelledEventHandler Cancelled;

        protected override bool OnBackButtonPressed()
        {
            // to disable Android's back button
            CancelDialog();
            // True marks the press handled, so the platform does no navigation of its own.
            return true;
        }

        /// <summary>
        /// Callers cannot await this async void, so Cancelled fires only after the pop completes.
        /// </summary>
        async void CancelDialog()
        {
            // first close the dialog
            await Navigation.PopPopupAsync(true);

            // fire Cancel event if needed
            if (Cancelled != null)
                Cancelled();
        }

        protected override bool OnBackgroundClicked()
        {
            // to disable closing by clicking outside the dialog
            return false;
        }

        /// <summary>
        /// OK takes the same path as cancelling.
        /// </summary>
        void OK_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        public void Dispose()
        {

        }
    }
}
