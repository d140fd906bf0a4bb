using Rg.Plugins.Popup.Pages;
using System;

namespace GarveRen.Screens.Dialogs
{
    public partial class WeatherSafetyIndexSettingsDialog : PopupPage, IDisposable
    {
        /***
         * Event handler
         ***/
        public delegate void EventHandler();
    }
}
