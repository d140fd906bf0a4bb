/*
 * Shows dew point data as two OxyPlot charts and keeps the signed-in user's dew point preferences
 * in step with the data on screen. The class overrides the shared weather dialog's graph hooks.
 * The daily chart plots one dew point line across the forecast days. The hourly chart plots
 * temperature, dew point and their differential for the current day over coloured SAFE, RISKY and
 * UNSAFE bands. Every plotted value is converted to the data point's current temperature unit, so
 * ToggleTemperatureUnit changes that unit and then rebuilds the daily chart. Before the base class
 * saves, the unit and safety margins are copied onto the current user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using GarveRen;
using GarveRen.DataObjects;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using LinearAxis = OxyPlot.Axes.LinearAxis;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Dialog view model for dew point; the plot models, current day, user and weather item it
    /// works on all come from the base class.
    /// </summary>
    public class DewPointDialogViewModel : BaseWeatherDialogViewModel
    {
        public DewPointDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location) 
            : base(iocContainer, weatherItem, location)
        {
            // The window title is the app title with a fixed dew point suffix.
            Title = $"{iocContainer.AppContextManager.AppTitle()} - DEW POINT";
        }

        /// <summary>
        /// Copies the dew point settings from the shown data point onto the user only when at least
        /// one differs, then always defers to the base save, even when there is no user.
        /// </summary>
        public override async Task SaveUserSettingsIfNecessary()
        {
            if (CurrentUser != null)
            {
                // A user with no temperature unit gives a null left side, and null never equals an
                // int, so a missing unit always triggers the copy.
                if (
                    ((CurrentUser.TemperatureUnit == null ? new int?() : (int)CurrentUser.TemperatureUnit.GetValueOrDefault()) != (int)WeatherItem.DataPoint.TemperatureUnit) ||
                    (CurrentUser.WeatherDewPointSafeDifferentialCelsius != WeatherItem.DataPoint.DewPointSafeDifferentialCelsius) ||
                    (CurrentUser.WeatherDewPointMinDifferentialCelsius != WeatherItem.DataPoint.DewPointMinDifferentialCelsius) ||
                    (CurrentUser.IgnoreWeatherDewPointSafetyIndex != WeatherItem.DataPoint.IgnoreDewPointIndex)
                )
                {
                    // All four settings are copied together, so after this the user matches the
                    // data point on every compared field.
                    CurrentUser.IgnoreWeatherDewPointSafetyIndex = WeatherItem.DataPoint.IgnoreDewPointIndex;
                    CurrentUser.WeatherDewPointSafeDifferentialCelsius = WeatherItem.DataPoint.DewPointSafeDifferentialCelsius;
                    CurrentUser.WeatherDewPointMinDifferentialCelsius = WeatherItem.DataPoint.DewPointMinDifferentialCelsius;
                    CurrentUser.TemperatureUnit = WeatherItem.DataPoint.TemperatureUnit;
                }
            }
            // Runs outside the user check, so the base save logic still runs when CurrentUser is
            // null.
            await base.SaveUserSettingsIfNecessary();
        }

        /// <summary>
        /// Rebuilds the eight day chart from the daily forecast, one point per day, then sizes the
        /// vertical axis from the smallest and largest converted dew point.
        /// </summary>
        public override void SetupDailyForecastGraph()
        {
            GraphHelper.SetStandardGraphLegend(WindPlotModel8Day);

            var lineSeries1 = GraphHelper.StandardGraphLineSeries("Average Dew Point", OxyPlot.OxyColors.Yellow);
            var horizontalAxis = GraphHelper.StandardGraphHorizontalAxis();

            // The point's x value is this running index, so each point lines up with the label
            // added for the same day.
            short index = 0;
            // Null bounds mean no value has been seen yet, so the first dew point seeds both and
            // later values only widen them.
            double? maxValue = null;
            double? minValue = null;

            //Setup our forecast graph first
            foreach (var item in WeatherItem.DailyForecast)
            {
                horizontalAxis.Labels.Add(item.DayShortDescription);
                // Converted before tracking the bounds, so the axis range is in the same unit as
                // the plotted line.
                var dewPoint = UnitConversionHelper.TemperatureConversion(item.DewPoint, WeatherItem.DataPoint.TemperatureUnit);

                lineSeries1.Points.Add(new OxyPlot.DataPoint(index, dewPoint));
                //Determine our value ranges for the graph from the top values for all axis'
                if (maxValue == null)
                {
                    maxValue = dewPoint;
                }
                else if(dewPoint > maxValue)
                {
                    maxValue = dewPoint;
                }

                if (dewPoint > maxValue)
                {
                    maxValue = dewPoint;
                }

                if (minValue == null)
                {
                    minValue = dewPoint;
                }
                else if(dewPoint < minValue)
                {
                    minValue = dewPoint;
                }

                if (dewPoint < minValue)
                {
                    minValue = dewPoint;
                }
                index = (short)(index + 1);
            }

            // Series, axes and annotations are cleared before adding, so calling this again
            // replaces the chart instead of stacking a second line.
            WindPlotModel8Day.Series.Clear();
            WindPlotModel8Day.Axes.Clear();
            WindPlotModel8Day.Annotations.Clear();
            WindPlotModel8Day.Series.Add(lineSeries1);
            WindPlotModel8Day.Axes.Add(horizontalAxis);

            // Each bound is pushed outward by 20% of its own magnitude, so the line never touches
            // the plot edge.
            double marginPercent = 20d;

            if (maxValue != null)
            {
                // Worked example: a top dew point of 15 gives a margin of 3 and an axis top of 18;
                // a bottom of -5 gives a margin of 1 and an axis bottom of -6.
                var margin = marginPercent / 100 * Math.Abs(maxValue.Value);
                maxValue = maxValue.Value + margin;
            }
            else
            {
                // With no forecast days the axis falls back to a 0 to 10 range.
                maxValue = 10d;
            }

            if (minValue != null)
            {
                var margin = marginPercent / 100 * Math.Abs(minValue.Value);
                minValue = minValue.Value - margin;
            }
            else
            {
                minValue = 0;
            }

            // When padding leaves almost no range, the top is raised by its own magnitude to open
            // the axis up.
            var verticalDelta = Math.Abs((double)minValue - (double)maxValue);

            if (verticalDelta < .00001)
            {
                maxValue = maxValue + Math.Abs((double)maxValue);
            }

            var numberOfVerticalMarkers = 6;
            // Step is a sixth of the top's magnitude, rounded away from zero, with 1 as the floor;
            // a top of 15 gives 2.5, which rounds to 3, and a top of 2.4 gives 0.4, which rounds
            // to 0 and is lifted to 1.
            var verticalMajorStep = Math.Round((Math.Abs((double)maxValue) / numberOfVerticalMarkers), MidpointRounding.AwayFromZero);
            if (verticalMajorStep < 1)
            {
                verticalMajorStep = 1;
            }

            // The axis title is the unit's description, so the label follows any unit change.
            var verticalAxis = GraphHelper.StandardGraphVerticalAxis(WeatherItem.DataPoint.TemperatureUnitDescription, (double)maxValue, (double)minValue, verticalMajorStep);
            WindPlotModel8Day.Axes.Add(verticalAxis);

            // Passing true asks OxyPlot to update its data as well as redraw.
            WindPlotModel8Day.InvalidatePlot(true);
        }
        /// <summary>
        /// Rebuilds the hourly chart for the current day with temperature, dew point and
        /// differential lines, sizes one shared axis over all three, and then adds safety bands
        /// measured against the stored Celsius margins.
        /// </summary>
        public override void SetupHourlyWindProfile()
        {
            GraphHelper.SetStandardGraphLegend(WindPlotModelHourly);

            var lineSeries1 = GraphHelper.StandardGraphLineSeries("Temperature", OxyPlot.OxyColors.Yellow);
            var lineSeries2 = GraphHelper.StandardGraphLineSeries("Dew Point", OxyPlot.OxyColors.Red);
            var lineSeries3 = GraphHelper.StandardGraphLineSeries("Differential", OxyPlot.OxyColors.Blue);
            var horizontalAxis = GraphHelper.StandardGraphHorizontalAxis();

            short index = 0;
            double? maxValue = null;
            double? minValue = null;

            // Copied to a list so points can be read by index inside the loop.
            var weatherDataPoints = CurrentWeatherDayHours.HourlyDataPoints.ToList();
            // Only every third hour gets a label; nextLabel starts equal to labelCount, so index 0
            // is labelled, 1 and 2 get null, 3 is labelled, and so on.
            var labelCount = 3;
            var nextLabel = 3;

            //Setup our forecast graph first
            while (weatherDataPoints.Count > index)
            {
                WeatherDataPointExtended item;
                if (nextLabel == labelCount)
                {
                    item = weatherDataPoints[index];
                    horizontalAxis.Labels.Add(item.HourShortDescription);
                    nextLabel = 0;
                }
                else
                {
                    // A null label still fills a slot, keeping label positions aligned with point
                    // indices.
                    horizontalAxis.Labels.Add(null);
                }
                nextLabel++;

                // Temperature and dew point are converted as absolute readings in the current
                // unit.
                var temperatureValue = UnitConversionHelper.TemperatureConversion(weatherDataPoints[index].Temperature, WeatherItem.DataPoint.TemperatureUnit);
                var dewpointValue = UnitConversionHelper.TemperatureConversion(weatherDataPoints[index].DewPoint, WeatherItem.DataPoint.TemperatureUnit);
                // The differential is a difference of temperatures, so the conversion's offset is taken off again.
                var dewpointVarianceValue = UnitConversionHelper.TemperatureConversion((float)weatherDataPoints[index].DewPointVariance, WeatherItem.DataPoint.TemperatureUnit)
                                            - UnitConversionHelper.TemperatureConversion(0, WeatherItem.DataPoint.TemperatureUnit);

                // All three series share the same x index, so values for one hour stack
                // vertically.
                lineSeries1.Points.Add(new OxyPlot.DataPoint(index, temperatureValue));
                lineSeries2.Points.Add(new OxyPlot.DataPoint(index, dewpointValue));
                lineSeries3.Points.Add(new OxyPlot.DataPoint(index, dewpointVarianceValue));

                //Determine our value ranges for the graph from the top values for all axis'
                if (maxValue == null)
                {
                    // The first temperature seeds the bounds; dew point and differential are then
                    // compared to them, so the axis covers all three lines.
                    maxValue = temperatureValue;
                }
                else if(temperatureValue > maxValue)
                {
                    maxValue = temperatureValue;
                }

                if (dewpointValue > maxValue)
                {
                    maxValue = dewpointValue;
                }

                if (dewpointVarianceValue > maxValue)
                {
                    maxValue = dewpointVarianceValue;
                }
                if (minValue == null)
                {
                    minValue = temperatureValue;
                }
                else if(temperatureValue < minValue)
                {
                    minValue = temperatureValue;
                }
                
                if (dewpointValue < minValue)
                {
                    minValue = dewpointValue;
                }

                if (dewpointVarianceValue < minValue)
                {
                    minValue = dewpointVarianceValue;
                }

                index = (short)(index + 1);

                // Index has just been incremented, so this stops after 25 points, indices 0 to 24,
                // even if the day holds more.
                if (index > 24)//We currently have 25 periods while Dark Sky is transitioning so limit to 25
                {
                    break;
                }
            }

            // Cleared first, so earlier lines and bands are not kept when the chart is rebuilt.
            WindPlotModelHourly.Series.Clear();
            WindPlotModelHourly.Axes.Clear();
            WindPlotModelHourly.Annotations.Clear();
            WindPlotModelHourly.Series.Add(lineSeries1);
            WindPlotModelHourly.Series.Add(lineSeries2);
            WindPlotModelHourly.Series.Add(lineSeries3);

            WindPlotModelHourly.Axes.Add(horizontalAxis);

            // Same 20% outward padding as the daily chart; for example a top of 25 becomes 30 and
            // a bottom of -10 becomes -12.
            var percentagePad = 20d;
            //Make sure we have some data
            if (maxValue != null)
            {
                var amountPad = percentagePad / 100 * Math.Abs((double)maxValue);
                maxValue = maxValue.Value + amountPad;
            }
            else
            {
                maxValue = 10;
            }

            if (minValue != null)
            {
                var amountPad = percentagePad / 100 * Math.Abs((double)minValue);
                minValue = minValue.Value - amountPad;
            }
            else
            {
                minValue = 0;
            }

            // Raises the top by its own magnitude when padding leaves almost no range.
            var verticalDelta = Math.Abs((double)minValue - (double)maxValue);

            if (verticalDelta < .00001)
            {
                maxValue = maxValue + Math.Abs((double)maxValue);
            }

            var numberOfVertMarkers = 6;
            // A padded top of 30 gives a step of 5; any result below 1 is lifted to 1.
            var vertMajorStep = Math.Round((Math.Abs((double)maxValue) / numberOfVertMarkers), MidpointRounding.AwayFromZero);

            if (vertMajorStep < 1)
            {
                vertMajorStep = 1;
            }

            // Uses the padded bounds, which the bands below also use so they run to the axis
            // edges.
            var verticalAxis = GraphHelper.StandardGraphVerticalAxis(WeatherItem.DataPoint.TemperatureUnitDescription, (double)maxValue, (double)minValue, vertMajorStep);
            WindPlotModelHourly.Axes.Add(verticalAxis);

            //Add our safety annotations
            var safeTop = UnitConversionHelper.TemperatureConversion(WeatherItem.DataPoint.DewPointSafeDifferentialCelsius, 1, WeatherItem.DataPoint.TemperatureUnit)
                           - UnitConversionHelper.TemperatureConversion(0, 1, WeatherItem.DataPoint.TemperatureUnit);
            // The margins are differences stored in Celsius, converted to the display unit as differences so the
            // bands line up with the plotted differential.
            var safeBottom = UnitConversionHelper.TemperatureConversion(WeatherItem.DataPoint.DewPointMinDifferentialCelsius, 1, WeatherItem.DataPoint.TemperatureUnit)
                           - UnitConversionHelper.TemperatureConversion(0, 1, WeatherItem.DataPoint.TemperatureUnit);

            // The safe band runs from the safe margin up to the padded top of the axis.
            WindPlotModelHourly.Annotations.Add(
                GraphHelper.StandardGraphRectangleAnnotation("SAFE", (double)safeTop, (double)maxValue, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Green))
            );

            // The RISKY band lies between the two converted margins.
            WindPlotModelHourly.Annotations.Add(
                GraphHelper.StandardGraphRectangleAnnotation("RISKY", (double)safeTop, (double)safeBottom, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Orange))
            );

            // The UNSAFE band runs from the padded axis bottom up to the minimum margin.
            WindPlotModelHourly.Annotations.Add(
                GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", (double)minValue, (double)safeBottom, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Red))
            );

            // Bands are added after the axes, so InvalidatePlot redraws lines and bands together.
            WindPlotModelHourly.InvalidatePlot(true);
        }

        /// <summary>
        /// Moves the shown unit one step through a fixed cycle: Fahrenheit, Celsius, Kelvin,
        /// Rankine, Delisle, Newton, Reaumur, Romer and back to Fahrenheit.
        /// </summary>
        public void ToggleTemperatureUnit()
        {
            // A unit of 0 is tested before any named unit and moves to Fahrenheit; a value
            // matching no branch leaves the unit unchanged.
            if (WeatherItem.DataPoint.TemperatureUnit == 0)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short) Enumerations.UnitEnumerations.Temperature.Fahrenheit, true);
            }
            else if (WeatherItem.DataPoint.TemperatureUnit == (short) Enumerations.UnitEnumerations.Temperature.Fahrenheit)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short) Enumerations.UnitEnumerations.Temperature.Celsius, true);
            }
            else if (WeatherItem.DataPoint.TemperatureUnit == (short) Enumerations.UnitEnumerations.Temperature.Celsius)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short) Enumerations.UnitEnumerations.Temperature.Kelvin, true);
            }
            else if (WeatherItem.DataPoint.TemperatureUnit == (short) Enumerations.UnitEnumerations.Temperature.Kelvin)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short) Enumerations.UnitEnumerations.Temperature.Rankine, true);
            }
            else if (WeatherItem.DataPoint.TemperatureUnit == (short) Enumerations.UnitEnumerations.Temperature.Rankine)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short) Enumerations.UnitEnumerations.Temperature.Delisle, true);
            }
            else if (WeatherItem.DataPoint.TemperatureUnit == (short) Enumerations.UnitEnumerations.Temperature.Delisle)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short) Enumerations.UnitEnumerations.Temperature.Newton, true);
            }
            else if (WeatherItem.DataPoint.TemperatureUnit == (short) Enumerations.UnitEnumerations.Temperature.Newton)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short) Enumerations.UnitEnumerations.Temperature.Reaumur, true);
            }
            else if (WeatherItem.DataPoint.TemperatureUnit == (short) Enumerations.UnitEnumerations.Temperature.Reaumur)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short) Enumerations.UnitEnumerations.Temperature.Romer, true);
            }
            else if (WeatherItem.DataPoint.TemperatureUnit == (short) Enumerations.UnitEnumerations.Temperature.Romer)
            {
                WeatherHelper.SetTemperatureUnit(WeatherItem, (short) Enumerations.UnitEnumerations.Temperature.Fahrenheit, true);
            }

            // The current day is set again before the graph is rebuilt, so the chart reads data in
            // the new unit.
            SetCurrentWeatherDay();
            SetupDailyForecastGraph();
        }
    }
}
