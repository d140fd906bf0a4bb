using System;
using Xamarin.Forms;
using Alvoro.Interfaces;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Plugin.Share;
using Plugin.Share.Abstractions;

namespace GarveRen.Screens
{
    public partial class About
    {
        private readonly IIocContainer _iocContainer;

        public About(IIocContainer iocContainer)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();

            // The labels set below are resolved by InitializeComponent, so these assignments must
            // stay after that call.
            _iocContainer = iocContainer;
            TitleText.Text = _iocContainer.AppContextManager.AppTitle();
            CopyrightMessage.Text = _iocContainer.AppContextManager.AppCopyright();
            WebSiteMain.Text = _iocContainer.AppContextManager.AppWebSite();
            var viewModel = new AboutViewModel(iocContainer);
            BindingContext = viewModel;
        }

        private void Sharing_OnClicked(object sender, EventArgs e)
        {
            // Unlike the other two handlers, sharing records no telemetry event.
            _iocContainer.ShareManager.ShareScreenShot();
        }

        private async void Rate_OnClicked(object sender, EventArgs e)
        {
            TelemetryHelper.TrackEvent(GetType().Name + " - RATE THIS APP");

            var url = _iocContainer.AppContextManager.PlaystoreUrl();
            // Setting UseSafariWebViewController to false asks the share plugin for the system
            // browser rather than an in-app Safari view on iOS.
            await CrossShare.Current.OpenBrowser(url, new BrowserOptions
            {
                UseSafariWebViewController = false
            });
        }

        private async void DarkSky_OnClicked(object sender, EventArgs e)
        {
            TelemetryHelper.TrackEvent(GetType().Name + " - DARK SKY");

            var url = "https://darksky.net/poweredby/";
            await CrossShare.Current.OpenBrowser(url, new BrowserOptions
            {
                UseSafariWebViewController = false
            });
        }
    }
}
