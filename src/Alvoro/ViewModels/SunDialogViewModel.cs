/*
 * Daylight dialog view model that overrides no graph methods of its own. It sets a DAY-LIGHT title
 * and carries the sun safety-index ignore flag back to the user.
 */
using System;
using System.Threading.Tasks;
using Alvoro.Helpers;
using GarveRen;
using GarveRen.DataObjects;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace Alvoro.ViewModels
{
    public class SunDialogViewModel : BaseWeatherDialogViewModel
    {
        public SunDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location)
                                         : base(iocContainer, weatherItem, location)
        {
            Title = iocContainer.AppContextManager.AppTitle() + " - DAY-LIGHT";
        }

        
        public override async Task SaveUserSettingsIfNecessary()
        {
            if (CurrentUser != null)
            {
                // Only the ignore flag is copied, and only when it differs. With no CurrentUser,
                // the base save step still runs.
                if (CurrentUser.IgnoreWeatherSunSafetyIndex != WeatherItem.DataPoint.IgnoreSunIndex)
                {
                    CurrentUser.IgnoreWeatherSunSafetyIndex = WeatherItem.DataPoint.IgnoreSunIndex;
                }
            }

            await base.SaveUserSettingsIfNecessary();
        }

    }
}
