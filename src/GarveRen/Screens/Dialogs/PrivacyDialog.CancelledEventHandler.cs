/*
 * Declares a parameterless, void-returning delegate type nested inside the PrivacyDialog popup
 * page.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace GarveRen.Screens.Dialogs
{
    public partial class PrivacyDialog : PopupPage, IDisposable
    {
        public delegate void CancelledEventHandler();
    }
}
