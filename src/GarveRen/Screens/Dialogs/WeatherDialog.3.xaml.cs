using System;

using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeatherDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
    {
    }
}
