/*
 * Shows a release-notes popup that logs a telemetry event when created and closes only through the
 * back button or the OK button; both paths run CancelDialog, which pops the popup and then raises
 * Cancelled. The rate button logs its own event and opens the store address, taken from the
 * container's AppContextManager, in the device browser.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Alvoro.Helpers;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReleaseNotesDialog : PopupPage, IDisposable
    {
        public delegate void CancelledEventHandler();

        private readonly IIocContainer _iocContainer;

        [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
        public ReleaseNotesDialog(IIocContainer iocContainer)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            _iocContainer = iocContainer;
            InitializeComponent();
        }

        public event CancelledEventHandler Cancelled;

        public void Dispose()
        {
        }

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true marks the back press as handled, so the platform does not navigate
            // back a second time on top of CancelDialog's pop.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area around it is tapped.
            return false;
        }

        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            // Raised only after the pop has finished, so subscribers run once the popup is already
            // gone.
            Cancelled?.Invoke();
        }

        private void OK_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void Rate_OnClicked(object sender, EventArgs e)
        {
            TelemetryHelper.TrackEvent(GetType().Name + " - RATE THIS APP");
            var url = _iocContainer.AppContextManager.PlaystoreUrl();
            await CrossShare.Current.OpenBrowser(url,
                new BrowserOptions
                {
                    UseSafariWebViewController = false
                });
        }
    }
}
