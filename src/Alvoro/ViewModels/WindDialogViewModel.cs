/*
 * Builds the wind dialog: a list of rows for fixed altitudes, each with estimated wind and gust,
 * temperature, cloud state and a safety score, plus daily and hourly wind/gust graphs shaded by
 * the user's green and amber wind limits. Every calculation reads the shared WeatherItem and its
 * current DataPoint, so a change of unit or sort order on that item must be followed by a rebuild.
 * The constructor copies the sort order from WeatherItem and fills the list. ToggleWindSpeedUnit
 * cycles the unit and rebuilds the list, the current day and the daily graph.
 * SaveUserSettingsIfNecessary copies any changed settings onto CurrentUser before the base save
 * runs.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Annotations;

using Xamarin.Forms;

using GarveRen;
using GarveRen.DataObjects;

using Alvoro.Helpers;
using Alvoro.DataObjects;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Extends the shared weather dialog model with the altitude profile; the graph methods replace
    /// the base hooks and draw into the base's WindPlotModel8Day and WindPlotModelHourly.
    /// </summary>
    public class WindDialogViewModel : BaseWeatherDialogViewModel
    {
        #region Public Definitions

        /// <summary>
        /// Its values are compared with CurrentLayout, cast to int, in SetCurrentLayout;
        /// AltitudeProfile is layout 0.
        /// </summary>
        public enum WindDialogLayoutType
        {
            /// <summary>
            /// Any other layout index falls to the default branch of SetCurrentLayout.
            /// </summary>
            AltitudeProfile = 0
        };

        #endregion Public Definitions


        #region Private Properties

        /// <summary>
        /// Created here so SetAltitudeProfile can call Clear on it during the constructor; the rows
        /// are cleared and refilled in place, never replaced.
        /// </summary>
        private ObservableCollection<WeatherAltitudeDataPoint> _altitudeProfile = new ObservableCollection<WeatherAltitudeDataPoint>();
            /// <summary>
            /// A colour resource string, set by SetCurrentLayout.
            /// </summary>
            private string _altitudeProfileColor;
        /// <summary>
        /// Mirrors WeatherItem.AltitudeProfileIsAscending; the property setter keeps the two in
        /// step.
        /// </summary>
        private bool _altitudeProfileIsAscending;

        #endregion Private Properties


        #region Constructor

        public WindDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location)
                    : base(iocContainer, weatherItem, location)
        {
            // Sets the Title shown in the dialog.
            Title = iocContainer.AppContextManager.AppTitle() + " - WIND PROFILE";

            // The backing field starts false, so when the stored value is true the setter fires,
            // writes it back and rebuilds the profile.
            AltitudeProfileIsAscending = WeatherItem.AltitudeProfileIsAscending;
            // Needed for the false case, where the setter above sees no change and builds nothing.
            SetAltitudeProfile();
        }

        #endregion Constructor


        #region Public Properties

        /// <summary>
        /// The rows the view binds to, one per altitude, in the order chosen by
        /// AltitudeProfileIsAscending.
        /// </summary>
        public ObservableCollection<WeatherAltitudeDataPoint> AltitudeProfile
        {
            get
            {
                return _altitudeProfile;
            }
            set
            {
                // Raises the change notice on every set, even when the same collection is assigned
                // again.
                _altitudeProfile = value;
                NotifyPropertyChanged("AltitudeProfile");
            }
        }

        /// <summary>
        /// Notifies only when the string actually changes, so repeated SetCurrentLayout calls with
        /// the same layout raise no events.
        /// </summary>
        public string AltitudeProfileColor
        {
            get
            {
                return _altitudeProfileColor;
            }
            set
            {
                // A plain string comparison: resource strings with equal text count as unchanged.
                if (_altitudeProfileColor != value)
                {
                    _altitudeProfileColor = value;
                    NotifyPropertyChanged("AltitudeProfileColor");
                }
            }
        }

        /// <summary>
        /// Sort order of the altitude rows; SaveUserSettingsIfNecessary compares it with
        /// CurrentUser.
        /// </summary>
        public bool AltitudeProfileIsAscending
        {
            get
            {
                return _altitudeProfileIsAscending;
            }
            set
            {
                // Setting the current value does nothing, so there is no rebuild and no
                // write-back.
                if (value != _altitudeProfileIsAscending)
                {
                    _altitudeProfileIsAscending = value;
                    NotifyPropertyChanged("AltitudeProfileIsAscending");

                    // Stores the order on the shared item as well, where
                    // SaveUserSettingsIfNecessary's sibling settings also live.
                    WeatherItem.AltitudeProfileIsAscending = AltitudeProfileIsAscending;
                    // Refills the rows so the list flips between ascending and descending at once.
                    SetAltitudeProfile();
                }
            }
        }

        #endregion Public Properties


        #region Public Methods

        /// <summary>
        /// Copies the sort order, speed unit and wind limits to CurrentUser only when at least one
        /// of them differs. The base then saves the user.
        /// </summary>
        public override async Task SaveUserSettingsIfNecessary()
        {
            // With no CurrentUser nothing is copied, but the base save is still awaited below.
            if (CurrentUser != null)
            {
                //Only save if anything has changed
                if (CurrentUser.AltitudeProfileIsAscending != AltitudeProfileIsAscending ||
                    CurrentUser.SpeedUnit != WeatherItem.DataPoint.WindSpeedUnit ||
                    CurrentUser.WeatherWindSpeedGreenLimitKmh != WeatherItem.DataPoint.WindSpeedGreenLimitKmh ||
                    CurrentUser.WeatherWindSpeedAmberLimitKmh != WeatherItem.DataPoint.WindSpeedAmberLimitKmh ||
                    CurrentUser.IgnoreWeatherWindSpeedIndex != WeatherItem.DataPoint.IgnoreWindSpeedIndex)
                {
                    CurrentUser.IgnoreWeatherWindSpeedIndex = WeatherItem.DataPoint.IgnoreWindSpeedIndex;
                    CurrentUser.WeatherWindSpeedGreenLimitKmh = WeatherItem.DataPoint.WindSpeedGreenLimitKmh;
                    CurrentUser.WeatherWindSpeedAmberLimitKmh = WeatherItem.DataPoint.WindSpeedAmberLimitKmh;
                    CurrentUser.SpeedUnit = WeatherItem.DataPoint.WindSpeedUnit;
                    CurrentUser.AltitudeProfileIsAscending = AltitudeProfileIsAscending;
                }
            }

            // Runs in every case, including when nothing was copied above.
            await base.SaveUserSettingsIfNecessary();
        }

        /// <summary>
        /// Picks the tab colour and heading for the active layout.
        /// </summary>
        public override void SetCurrentLayout()
        {
            // The base runs first; the switch then reads CurrentLayout.
            base.SetCurrentLayout();

            switch (CurrentLayout)
            {
                case ((int)WindDialogLayoutType.AltitudeProfile):
                    // On the profile layout the tab takes the selected colour and the title bar
                    // navigation is hidden.
                    AltitudeProfileColor = Application.Current.Resources["MenuBarSelectedColor"].ToString();
                    TitleBarNavigationIsVisible = false;

                    Heading = "ALTITUDE PROFILE";

                    // Uses the same cloud cover threshold of 0.1 as AltitudeDataPoint, so the
                    // heading agrees with the IN CLOUD / NO CLOUD rows.
                    if (WeatherItem.DataPoint.CloudCover > 0.1)
                    {
                        Heading += " - Cloud base is " + WeatherItem.DataPoint.CloudBaseDescription;
                    }
                    else
                    {
                        Heading += " - No significant cloud base";
                    }

                    break;

                default:
                    // On any other layout the tab falls back to the normal menu bar colour.
                    AltitudeProfileColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();

                    break;
            }
        }

        /// <summary>
        /// Plots each forecast day's wind and gust, converted to the display unit, with x positions
        /// 0, 1, 2… and the days' short names as category labels.
        /// </summary>
        public override void SetupDailyForecastGraph()
        {
            //Add Wind
            GraphHelper.SetStandardGraphLegend(WindPlotModel8Day);

            // Built afresh on each call and swapped into the plot model below.
            LineSeries newWindSeries = GraphHelper.StandardGraphLineSeries("Wind", OxyColors.Yellow);
            LineSeries newWindGustSeries = GraphHelper.StandardGraphLineSeries("Gusts", OxyColors.Red);

            CategoryAxis newXAxis = GraphHelper.StandardGraphHorizontalAxis();

            // The x value of each point is its position in DailyForecast, which lines it up with
            // the label at the same position.
            short index = 0;
            double highestYValue = 0;

            foreach (WeatherDataPointExtended item in WeatherItem.DailyForecast)
            {
                // One label per day, so label count equals point count.
                newXAxis.Labels.Add(item.DayShortDescription);

                // Converted before the maximum is tracked, so the axis is sized in the unit being
                // shown.
                double wind = UnitConversionHelper.SpeedConversion(item.WindSpeed, WeatherItem.DataPoint.WindSpeedUnit);
                double gust = UnitConversionHelper.SpeedConversion(item.WindGust, WeatherItem.DataPoint.WindSpeedUnit);
                newWindSeries.Points.Add(new DataPoint(index, wind));
                newWindGustSeries.Points.Add(new DataPoint(index, gust));

                // The highest of all winds and gusts, starting from 0, sets the top of the y axis.
                if (wind > highestYValue)
                {
                    highestYValue = wind;
                }

                if (gust > highestYValue)
                {
                    highestYValue = gust;
                }

                ++index;
            }

            //Vertical graph settings
            //Allow 20% above the highest value, the start is always zero.
            //Always have exactly 6 steps, with the top value rounded to neareat integer
            double ceilingPercentage = 20;

            // Example: highest value 25 gives 0.2 × 25 + 25 = 30; highest 22 gives 26.4.
            double yAxisMax = (ceilingPercentage / 100 * highestYValue) + highestYValue;
            int yAxisSteps = 6;
            // Example: 30 / 6 = 5; 26.4 / 6 = 4.4 rounds to 4. With no days or only zero values
            // both the maximum and the step are 0.
            int yAxisStep = (int)Math.Round(yAxisMax / yAxisSteps, MidpointRounding.AwayFromZero);

            //Setup graph
            WindPlotModel8Day.Series.Clear();
            // The method runs again after a unit toggle; without these clears the old series, axes
            // and bands would stay alongside the new ones.
            WindPlotModel8Day.Axes.Clear();
            WindPlotModel8Day.Annotations.Clear();
            WindPlotModel8Day.Series.Add(newWindSeries);
            WindPlotModel8Day.Series.Add(newWindGustSeries);
            WindPlotModel8Day.Axes.Add(newXAxis);
            WindPlotModel8Day.Axes.Add(GraphHelper.StandardGraphVerticalAxis(WeatherItem.DataPoint.WindSpeedUnitDescription, yAxisMax, 0, yAxisStep));

            //Safety Band Intervals.
            //Do these in the same function as the graph setup because they are relative to the highest value
            double lowerSafeBandTop = UnitConversionHelper.SpeedConversion(WeatherItem.DataPoint.WindSpeedGreenLimitKmh, 3, WeatherItem.DataPoint.WindSpeedUnit);
            // The limits are held in km/h and passed with source unit 3, the code
            // AltitudeDataPoint converts its km/h values with, so they come out in the same unit
            // as the plotted series.
            double lowerRiskyBandTop = UnitConversionHelper.SpeedConversion(WeatherItem.DataPoint.WindSpeedAmberLimitKmh, 3, WeatherItem.DataPoint.WindSpeedUnit);

            // Bands stack from 0 to the green limit, green to amber, then amber to the axis top,
            // each drawn with alpha 99 of 255 so the lines stay visible.
            WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("SAFE", 0, lowerSafeBandTop, OxyColor.FromAColor(99, OxyColors.Green)));
            WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("RISKY", lowerSafeBandTop, lowerRiskyBandTop, OxyColor.FromAColor(99, OxyColors.Orange)));
            // The top band ends at yAxisMax, so it reaches the axis top whatever the data.
            WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", lowerRiskyBandTop, yAxisMax, OxyColor.FromAColor(99, OxyColors.Red)));


            //Redo plot
            WindPlotModel8Day.InvalidatePlot(true);
        }

        /// <summary>
        /// Same as the daily graph, but over the hours of CurrentWeatherDayHours, capped at 25
        /// points.
        /// </summary>
        public override void SetupHourlyWindProfile()
        {
            GraphHelper.SetStandardGraphLegend(WindPlotModelHourly);

            //Add Wind
            LineSeries newWindSeries = GraphHelper.StandardGraphLineSeries("Wind", OxyColors.Yellow);
            LineSeries newWindGustSeries = GraphHelper.StandardGraphLineSeries("Gusts", OxyColors.Red);
            CategoryAxis newXAxis = GraphHelper.StandardGraphHorizontalAxis();

            short index = 0;
            double highestYValue = 0;
            // Copied to a list so the loop can index into it.
            List<WeatherDataPointExtended> list = CurrentWeatherDayHours.HourlyDataPoints.ToList();
            // Starting the counter at the frequency labels the first point; it is then reset to 0
            // and incremented, so labels fall on points 0, 3, 6, 9…
            int xLabelIndexFrequency = 3;   //0 = always display, 1 = every 2nd value, 2 = every 3rd...
            int xLabelIndex = xLabelIndexFrequency;

            while (list.Count > index)
            {
                // Traced: point 0 labelled, counter 1; points 1 and 2 blank, counter reaches 3;
                // point 3 labelled.
                if (xLabelIndex == xLabelIndexFrequency)
                {
                    newXAxis.Labels.Add(list[index].HourShortDescription);
                    xLabelIndex = 0;
                }
                else
                {
                    // A null label still takes a slot, keeping each label at the same position as
                    // its point.
                    newXAxis.Labels.Add(null);  //Delibrately do not add anything
                }
                xLabelIndex++;

                double wind = UnitConversionHelper.SpeedConversion(list[index].WindSpeed, WeatherItem.DataPoint.WindSpeedUnit);
                double gust = UnitConversionHelper.SpeedConversion(list[index].WindGust, WeatherItem.DataPoint.WindSpeedUnit);
                newWindSeries.Points.Add(new DataPoint(index, wind));
                newWindGustSeries.Points.Add(new DataPoint(index, gust));

                if (wind > highestYValue)
                {
                    highestYValue = wind;
                }

                if (gust > highestYValue)
                {
                    highestYValue = gust;
                }


                ++index;

                // The check runs after index has moved on, so points 0 to 24 are plotted, at most
                // 25 values.
                if (index > 24)
                {
                    break;
                }
            }

            //Vertical graph settings
            //Allow 20% above the highest value, the start is always zero.
            //Always have exactly 6 steps, with the top value rounded to neareat integer
            double ceilingPercentage = 20;

            // Same 20% headroom and six-step spacing as the daily graph.
            double yAxisMax = (ceilingPercentage / 100 * highestYValue) + highestYValue;
            int yAxisSteps = 6;
            int yAxisStep = (int)Math.Round(yAxisMax / yAxisSteps, MidpointRounding.AwayFromZero);            

            //Setup graph
            WindPlotModelHourly.Series.Clear();
            // The hourly graph is rebuilt in place, so old content is removed first.
            WindPlotModelHourly.Axes.Clear();
            WindPlotModelHourly.Annotations.Clear();
            WindPlotModelHourly.Series.Add(newWindSeries);
            WindPlotModelHourly.Series.Add(newWindGustSeries);
            WindPlotModelHourly.Axes.Add(newXAxis);
            WindPlotModelHourly.Axes.Add(GraphHelper.StandardGraphVerticalAxis(WeatherItem.DataPoint.WindSpeedUnitDescription, yAxisMax, 0, yAxisStep));

            //Safety Band Intervals.
            //Do these in the same function as the graph setup because they are relative to the highest value
            double lowerSafeBandTop = UnitConversionHelper.SpeedConversion(WeatherItem.DataPoint.WindSpeedGreenLimitKmh, 3, WeatherItem.DataPoint.WindSpeedUnit);
            // Amber limit in km/h converted to the display unit, as in the daily graph.
            double lowerRiskyBandTop = UnitConversionHelper.SpeedConversion(WeatherItem.DataPoint.WindSpeedAmberLimitKmh, 3, WeatherItem.DataPoint.WindSpeedUnit);

            // The same three bands as the daily graph, over the hourly axis.
            WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("SAFE", 0, lowerSafeBandTop, OxyColor.FromAColor(99, OxyColors.Green)));
            WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("RISKY", lowerSafeBandTop, lowerRiskyBandTop, OxyColor.FromAColor(99, OxyColors.Orange)));
            WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", lowerRiskyBandTop, yAxisMax, OxyColor.FromAColor(99, OxyColors.Red)));


            //Redo plot
            WindPlotModelHourly.InvalidatePlot(true);
        }

        /// <summary>
        /// Cycles the wind unit 1 → 2 → … → 6 → 1; unit 0 moves to 1 and is never chosen again, and
        /// any other value is left as it is.
        /// </summary>
        public void ToggleWindSpeedUnit()
        {
            // Each branch sets the next unit through WeatherHelper.SetWindSpeedUnit on the shared
            // item.
            if (WeatherItem.DataPoint.WindSpeedUnit == 0)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, 1, true);
            }
            else if (WeatherItem.DataPoint.WindSpeedUnit == 1)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, 2, true);
            }
            else if (WeatherItem.DataPoint.WindSpeedUnit == 2)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, 3, true);
            }
            else if (WeatherItem.DataPoint.WindSpeedUnit == 3)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, 4, true);
            }
            else if (WeatherItem.DataPoint.WindSpeedUnit == 4)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, 5, true);
            }
            else if (WeatherItem.DataPoint.WindSpeedUnit == 5)
            {
                WeatherHelper.SetWindSpeedUnit(WeatherItem, 6, true);
            }
            else if (WeatherItem.DataPoint.WindSpeedUnit == 6)
            {
                // Wraps back to 1, not 0.
                WeatherHelper.SetWindSpeedUnit(WeatherItem, 1, true);
            }

            // Every text and graph built from the old unit is rebuilt: the altitude rows, the
            // current day, then the daily graph.
            SetAltitudeProfile();
            SetCurrentWeatherDay();
            SetupDailyForecastGraph();
        }

        #endregion Public Methods


        #region Private Methods

        /// <summary>
        /// Builds one profile row for an altitude in the item's altitude unit: cloud state, wind
        /// and gust estimates, lapse-adjusted temperature and a safety score with its image and
        /// colour.
        /// </summary>
        private WeatherAltitudeDataPoint AltitudeDataPoint(int altitude)
        {
            WeatherAltitudeDataPoint newItem = new WeatherAltitudeDataPoint();

            // "###0" prints a whole number with no group separators and at least one digit, e.g.
            // 1500 → "1500".
            newItem.AltitudeDescription = altitude.ToString("###0", CultureInfo.InvariantCulture).Trim() + " " + WeatherItem.DataPoint.AltitudeUnitDescription;

            // The temperature at ground level, reduced below by the lapse rate for this altitude.
            double temperature = WeatherItem.DataPoint.Temperature;

            //Adiabatic Lapse rate (rising air drops 9.8 degrees Celcis per 1000m, falling air raises 6 degrees C)
            //Convert the altitude to Metres for the lapse rate, then convert back for the display value
            double altitudeInMetres = UnitConversionHelper.AltitudeConversion(altitude, WeatherItem.DataPoint.AltitudeUnit, 1);

            // Rows at or above the cloud base are IN CLOUD and the only ones that get the cloud
            // image and visible flag; below it BELOW CLOUD, and with cover of 0.1 or less NO CLOUD
            // for every row.
            if (WeatherItem.DataPoint.CloudCover > 0.1)
            {
                if (altitudeInMetres >= WeatherItem.DataPoint.CloudBase)
                {
                    // Only this branch sets CloudImage and CloudIsVisible; the other rows keep the
                    // defaults of a new WeatherAltitudeDataPoint.
                    newItem.CloudImage = "menuClouds.png";
                    newItem.CloudDescription = "IN CLOUD";
                    newItem.CloudIsVisible = true;
                }
                else
                {
                    // SafetyIndex gives a reduced score only for the text "IN CLOUD", so these
                    // labels must stay in step with it.
                    newItem.CloudDescription = "BELOW CLOUD";
                }
            }
            else
            {
                newItem.CloudDescription = "NO CLOUD";
            }

            //Wind is slower at ground level, because of buildings and/or trees and/or undulating ground.
            //Wind increases exponentionally with altitude..

            //Solve for high altitude
            double windHigh = UnitConversionHelper.SpeedConversion(WeatherItem.DataPoint.WindSpeed, 1, 3);
            // Ground wind plus (wind × altitude)^0.35, in km/h. Example: 10 km/h at 100 m gives
            // 1000^0.35 ≈ 11.2, so about 21.2 km/h; at 10 m, 100^0.35 ≈ 5.0, so about 15 km/h.
            // Zero wind stays zero.
            double calculatedWindSpeedKmhHigh = Math.Pow(windHigh * altitudeInMetres, 0.35) + windHigh;
            // Converted back only for display; the km/h value goes to SafetyIndex.
            double windHighInWindSpeedUnit = UnitConversionHelper.SpeedConversion((float)calculatedWindSpeedKmhHigh, (short)3, WeatherItem.DataPoint.WindSpeedUnit);

            //Solve for gust
            double windGust = UnitConversionHelper.SpeedConversion(WeatherItem.DataPoint.WindGust, 1, 3);
            // The same formula applied to the gust: the gust estimate at altitude, passed to
            // SafetyIndex as the gust.
            double calculatedGustSpeedKmhHigh = Math.Pow(windGust * altitudeInMetres, 0.35) + windGust;
            // Gust estimate in the display unit, used only for the text.
            double windGustHighInWindSpeedUnit = UnitConversionHelper.SpeedConversion((float)calculatedGustSpeedKmhHigh, (short)3, WeatherItem.DataPoint.WindSpeedUnit);
            // Shows wind then gust, e.g. "21 - 30" followed by the unit description.
            newItem.WindAndGustSpeedDescription = windHighInWindSpeedUnit.ToString("###0", CultureInfo.InvariantCulture).Trim() +
                                                  " - " +
                                                  windGustHighInWindSpeedUnit.ToString("###0", CultureInfo.InvariantCulture).Trim() +
                                                  " " +
                                                  WeatherItem.DataPoint.WindSpeedUnitDescription;

            //Temperature altitude adjustments
            if(WeatherItem.DataPoint.PrecipitationType == "None")
            {
                // Drops 9.8 degrees per 1000 m when PrecipitationType is exactly "None"; example:
                // 20 at 500 m gives 15.1.
                temperature -= ((altitudeInMetres / 1000) * 9.8);
            }
            else
            {
                // Any other precipitation value uses 6 per 1000 m; the same 20 at 500 m gives 17.
                temperature -= ((altitudeInMetres / 1000) * 6);
            }

            // "##0" rounds to a whole number for display; the unrounded value still goes to
            // SafetyIndex.
            newItem.TemperatureDescription = UnitConversionHelper.TemperatureConversion((float)temperature, WeatherItem.DataPoint.TemperatureUnit).ToString("##0", CultureInfo.InvariantCulture) +
                                                  WeatherItem.DataPoint.TemperatureUnitDescription;

            //Set Safety Index
            double windRating = SafetyIndex(calculatedWindSpeedKmhHigh, calculatedGustSpeedKmhHigh, temperature, newItem.CloudDescription, altitudeInMetres);
            // The score is shown rounded to a whole percent, e.g. 77.3 → "77%".
            newItem.SafetyIndexDescription = windRating.ToString("##0", CultureInfo.InvariantCulture) + "%";

            //Set SafetyImage
            SafetyIndexHelper helper = new SafetyIndexHelper();
            // The score is banded with thresholds 60 and 80, and the band picks the image and
            // colour below.
            LimitIndication band = SafetyIndexHelper.ReverseLimitBand(windRating, 60, 80);

            // WithinLimit shows thumbs up, Marginal a flat hand, and any other band thumbs down.
            if (band == LimitIndication.WithinLimit)
            {
                newItem.SafetyIndexImage = PlatformHelper.IdiomImage("thumbsUpSmall.png", "thumbsUpLarge.png");
                newItem.SafetyIndexColor = (string)Application.Current.Resources["SafetyIndexPositiveColor"];
            }
            else if (band == LimitIndication.Marginal)
            {
                newItem.SafetyIndexImage = PlatformHelper.IdiomImage("handHorizontalSmall.png", "handHorizontalLarge.png");
                newItem.SafetyIndexColor = (string)Application.Current.Resources["SafetyIndexMarginalColor"];
            }
            else
            {
                newItem.SafetyIndexImage = PlatformHelper.IdiomImage("thumbsDownSmall.png", "thumbsDownLarge.png");
                newItem.SafetyIndexColor = (string)Application.Current.Resources["SafetyIndexNegativeColor"];
            }

            return newItem;
        }

        /// <summary>
        /// Scores a row from 0 to 100 from five banded factors; as the first step, an altitude at
        /// or over the user's regulatory ceiling scores 0.
        /// </summary>
        private double SafetyIndex(double windSpeedKmh, double windGustSpeedKmh, double altitudeTemperatureInCelsius, string cloudDescription, double altitudeInMetres)
        {
            //Check aginst max surface altitude configured in the user settings
            if (CurrentUser.HonourRegulatoryMaxAltitude == null || CurrentUser.HonourRegulatoryMaxAltitude.Value == true)
            {
                // The ceiling applies when HonourRegulatoryMaxAltitude is null or true; only an
                // explicit false skips it.
                if (CurrentUser.MaxRegulatoryAltitudeInMetres == null)
                {
                    //Hard code to default of 120 metres if N/A
                    if (altitudeInMetres >= 121)
                    {
                        // With no ceiling set, 121 m and above score 0, so 120 m still passes.
                        return 0;
                    }
                }
                else
                {
                    // With a configured ceiling the altitude must be strictly below it, e.g. a
                    // ceiling of 120 rejects the 120 m row.
                    if (altitudeInMetres >= CurrentUser.MaxRegulatoryAltitudeInMetres)
                    {
                        return 0;
                    }
                }
            }

            // Built once here for the LimitBand calls that follow.
            SafetyIndexHelper helper = new SafetyIndexHelper();

            //-------------------
            //- WIND: 40% weighting

            LimitIndication windBand = helper.LimitBand(
                                                windSpeedKmh,
                                                WeatherItem.DataPoint.WindSpeedAmberLimitKmh,
                                                WeatherItem.DataPoint.WindSpeedGreenLimitKmh);

            // Gusts are banded against the same wind amber and green limits as the sustained wind.
            LimitIndication gustBand = helper.LimitBand(
                                                windGustSpeedKmh,
                                                WeatherItem.DataPoint.WindSpeedAmberLimitKmh,
                                                WeatherItem.DataPoint.WindSpeedGreenLimitKmh);

            

            //--------------------------------
            //- ALTITUDE Temperature: 20% weighting
            //Altitude temperature must between 3 and 40 degrees
            LimitIndication altitudeTempBand = helper.LimitBand(altitudeTemperatureInCelsius, 40, 30);

            //----------------------------
            //- CLOUD BASE
            LimitIndication cloudBand = LimitIndication.WithinLimit;

            // Matched on the exact text written by AltitudeDataPoint; every other cloud text
            // scores as within limit.
            if (cloudDescription == "IN CLOUD")
            {
                cloudBand = LimitIndication.OutOfLimit;
            }

            //Bolt-on specific rule not covered by the limit bands. -3 to 3 degrees dew point - is a freezing point to avoid
            if(altitudeTemperatureInCelsius <= 3)
            {
                // Applied after LimitBand, so at or below 3 degrees this overrides whatever band
                // the temperature got.
                altitudeTempBand = LimitIndication.OutOfLimit;
            }

            //-------------------------------
            //Gust variance: 20% weighting
            //Under 20% is safe, between 20% and 30% is risky, above 30% is unsafe
            LimitIndication gustVarianceBand = LimitIndication.WithinLimit;

            // With zero wind the ratio cannot be formed, so the variance band stays within limit.
            if (windSpeedKmh > 0)
            {
                // Example: wind 20 km/h with gust 26 km/h gives (26 / 20 − 1) × 100 = 30%.
                double gustVariance = ((windGustSpeedKmh / windSpeedKmh) - 1) * 100;
                // Banded with 30 as the amber and 20 as the green value, matching the order used
                // for the wind limits above.
                gustVarianceBand = helper.LimitBand(gustVariance, 30, 20);
            }


            
            // Each factor is scored against its own weight and band.
            double safetyIndexScoreCloudBand = SafetyIndexHelper.SafetyIndexBasedOnWeightAndBand(100, cloudBand);
            double safetyIndexScoreMaxAltitudeBand = SafetyIndexHelper.SafetyIndexBasedOnWeightAndBand(20, altitudeTempBand);
            double safetyIndexScoreSpeedBand = SafetyIndexHelper.SafetyIndexBasedOnWeightAndBand(40, windBand);
            double safetyIndexScoreGustBand = SafetyIndexHelper.SafetyIndexBasedOnWeightAndBand(40, gustBand);
            double safetyIndexScoreGustVarianceBand = SafetyIndexHelper.SafetyIndexBasedOnWeightAndBand(20, gustVarianceBand);

            // The five factor scores are simply added.
            double max = safetyIndexScoreCloudBand + safetyIndexScoreMaxAltitudeBand + safetyIndexScoreSpeedBand +
                safetyIndexScoreGustBand + safetyIndexScoreGustVarianceBand;

            // 440 is the sum of the weights 100 + 20 + 40 + 40 + 20, so full marks in every factor
            // give 100.
            return (max / 440) * 100;
        }

        /// <summary>
        /// Refills AltitudeProfile with one row per altitude from a fixed list chosen by altitude
        /// unit and sort order.
        /// </summary>
        private void SetAltitudeProfile()
        {
            // Clears the existing collection in place instead of replacing it.
            AltitudeProfile.Clear();

            int[] profile;

            // Unit 1 is the one AltitudeDataPoint converts to before comparing with the
            // metre-based cloud base.
            if (WeatherItem.DataPoint.AltitudeUnit == 1)
            {
                // Twelve altitudes for unit 1; the descending list is the same values reversed.
                profile = AltitudeProfileIsAscending ? new int[] { 10, 30, 75, 150, 300, 450, 600, 750, 1000, 1500, 2000, 3000 } : new int[] { 3000, 2000, 1500, 1000, 750, 600, 450, 300, 150, 75, 30, 10 };
            }
            else
            {
                // Eleven altitudes for any other unit, again reversed when descending.
                profile = AltitudeProfileIsAscending ? new int[] { 30, 100, 250, 500, 1000, 1500, 2500, 3000, 3500, 4000, 4500 } : new int[] { 4500, 4000, 3500, 3000, 2500, 1500, 1000, 500, 250, 100, 30 };
            }

            // Rows are added in list order, so the view shows them in that order.
            for (int i = 0; i < profile.Length; i++)
            {
                AltitudeProfile.Add(AltitudeDataPoint(profile[i]));
            }
        }

        #endregion Private Methods
    }
}
