using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using HockeyApp;


using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Services;
using GarveRen.Helpers;
using GarveRen.Screens.Dialogs.Weather;
using GarveRen.Managers;

using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Annotations;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WeatherSafetyDialog : PopupPage, IDisposable
	{
        #region Constructor

        /// <summary>
        /// Popup dialog whose layout lives entirely in the XAML; this class adds no bindings or
        /// items of its own, so the list and its cells are populated from outside.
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
