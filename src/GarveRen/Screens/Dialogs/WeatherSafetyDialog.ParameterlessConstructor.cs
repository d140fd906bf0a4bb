using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;



using Rg.Plugins.Popup.Pages;
using GarveRen.Helpers;
using GarveRen.Screens.Dialogs.Weather;
using GarveRen.Managers;

using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Annotations;

namespace GarveRen.Screens.Dialogs
{
	public partial class WeatherSafetyDialog : PopupPage, IDisposable
	{
        #region Constructor

        /// <summary>
        /// Builds the page only (InitializeComponent in WeatherSafetyDialog.Layout.cs); the dialog's
        /// callers use the constructor that takes the container and the weather view model.
        /// </summary>
        public WeatherSafetyDialog ()
		{
			// Builds the XAML tree; must run before any named element is touched.
			InitializeComponent ();
        }

        #endregion

        #region Over-Ridden Functions

        protected override void OnAppearingAnimationEnd()
        {
            
            base.OnAppearingAnimationEnd();
           
        }

        #endregion
    }
}
