/*
 * Adds a nested delegate type to the partial popup dialog class, with no logic.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
	public partial class GeneralRegulationsDialog : PopupPage, IDisposable
	{
        


        /// <summary>
        /// Handlers get no arguments and return nothing.
        /// </summary>
        public delegate void CancelledEventHandler();


    }
}
