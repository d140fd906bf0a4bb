/*
 * Builds the barometric-pressure dialog. It draws daily and hourly line graphs of pressure
 * converted into the unit held on WeatherItem.DataPoint, with the vertical axis labelled by that
 * unit's description and running from zero up to a padded maximum. TogglePressureUnit cycles that
 * unit and rebuilds the daily graph. SaveUserSettingsIfNecessary copies the chosen unit onto
 * CurrentUser before deferring to the base class. No safety bands are drawn on either graph.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Alvoro.Helpers;
using GarveRen;
using GarveRen.DataObjects;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace Alvoro.ViewModels
{
    public class PressureDialogViewModel : BaseWeatherDialogViewModel
    {
        public PressureDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location)
                                                    : base(iocContainer, weatherItem, location)
        {
            Title = iocContainer.AppContextManager.AppTitle() + " - PRESSURE";
        }


        public override async Task SaveUserSettingsIfNecessary()
        {
            if (CurrentUser != null)
            {
                // Only the pressure unit is stored here. With no CurrentUser, the base save step
                // still runs.
                if (CurrentUser.PressureUnit != WeatherItem.DataPoint.PressureUnit)
                {
                    CurrentUser.PressureUnit = WeatherItem.DataPoint.PressureUnit;
                }
            }

            await base.SaveUserSettingsIfNecessary();
        }


        /// <summary>
        /// Setting up the 8 day forecast for the pressure
        /// </summary>
        public override void SetupDailyForecastGraph()
        {
            GraphHelper.SetStandardGraphLegend(WindPlotModel8Day);

            var pressureSeries = GraphHelper.StandardGraphLineSeries("Average Barometric Pressure", OxyColors.Yellow);
            var horizontalAxis = GraphHelper.StandardGraphHorizontalAxis();
            short pressureIndex = 0;

            // The max starts at 0 rather than null, so if every converted value is zero or below,
            // the axis top stays at 0.
            double maxVal = 0;


            foreach (var dataPoint in WeatherItem.DailyForecast)
            {
                horizontalAxis.Labels.Add(dataPoint.DayShortDescription);

                // Each point is converted with the current unit at build time, so the graph must
                // be rebuilt whenever the unit changes.
                var pressureVal = UnitConversionHelper.PressureConversion(dataPoint.Pressure, WeatherItem.DataPoint.PressureUnit);

                pressureSeries.Points.Add(new DataPoint(pressureIndex, pressureVal));

                if (pressureVal > maxVal)
                {
                    maxVal = pressureVal;
                }
                pressureIndex++;
            }


            WindPlotModel8Day.Series.Clear();
            WindPlotModel8Day.Axes.Clear();
            // Annotations are cleared even though none are added, so no bands remain from an
            // earlier build.
            WindPlotModel8Day.Annotations.Clear();

            WindPlotModel8Day.Series.Add(pressureSeries);
            WindPlotModel8Day.Axes.Add(horizontalAxis);


            var yAxisMargin = 20;
            // The axis top is the maximum plus 20%, so a maximum of 1000 gives 1200. The bottom is
            // fixed at 0 in the axis call below.
            var topMargin = ((yAxisMargin / 100.0) * maxVal);

            var maxYAxis = maxVal + topMargin;
            const int yAxisNoLabels = 6;

            // The cast makes the step a whole number: a top of 1200 gives 200, but any top under 3
            // rounds to 0, which the fallback turns into 0.1.
            double majorStepSize = (int)Math.Round(maxYAxis / yAxisNoLabels, MidpointRounding.AwayFromZero);

            if (majorStepSize <= 0)
            {
                majorStepSize = 0.1;
            }


            var verticalAxis = GraphHelper.StandardGraphVerticalAxis(WeatherItem.DataPoint.PressureUnitDescription, maxYAxis, 0, majorStepSize);
            WindPlotModel8Day.Axes.Add(verticalAxis);

            WindPlotModel8Day.InvalidatePlot(true);
        }


        /// <summary>
        /// Setting up the hourly profile for the pressure
        /// </summary>
        public override void SetupHourlyWindProfile()
        {
            // The hourly graph sets border and text colours directly and uses an untitled series,
            // where the daily graph uses the standard legend setup.
            WindPlotModelHourly.PlotAreaBorderColor = OxyColors.White;
            WindPlotModelHourly.TextColor = OxyColors.White;

            var pressureSeries = GraphHelper.StandardGraphLineSeries("", OxyColors.Yellow);
            var horizontalAxis = GraphHelper.StandardGraphHorizontalAxis();
            short pressureIndex = 0;

            double maxVal = 0;

            var currentDayData = CurrentWeatherDayHours.HourlyDataPoints.ToList();

            var numHours = 3;
            // This labels every third hour starting with the first, as the precipitation hourly
            // graph does, and null labels fill the gaps between.
            var currentDayLoopCount = 3; // gets overwritten below

            while (currentDayData.Count > pressureIndex)
            {
                if (currentDayLoopCount == numHours)
                {
                    var dataPoint = currentDayData[pressureIndex];
                    horizontalAxis.Labels.Add(dataPoint.HourShortDescription);

                    currentDayLoopCount = 0;
                }
                else
                {
                    horizontalAxis.Labels.Add(null);
                }
                currentDayLoopCount++;

                var pressureVal = UnitConversionHelper.PressureConversion(currentDayData[pressureIndex].Pressure, WeatherItem.DataPoint.PressureUnit);

                pressureSeries.Points.Add(new DataPoint(pressureIndex, pressureVal));

                if (pressureVal > maxVal)
                {
                    maxVal = pressureVal;
                }

                pressureIndex++;

                // The check comes after the increment, so at most 25 hours, indices 0 to 24, are
                // plotted.
                if (pressureIndex > 24) // Don't go past the end of the day
                {
                    break;
                }
            }

            WindPlotModelHourly.Series.Clear();
            WindPlotModelHourly.Axes.Clear();
            WindPlotModelHourly.Annotations.Clear();

            WindPlotModelHourly.Series.Add(pressureSeries);
            WindPlotModelHourly.Axes.Add(horizontalAxis);


            var yAxisMargin = 20;
            var topMargin = ((yAxisMargin / 100.0) * maxVal);

            var maxYAxis = maxVal + topMargin;
            const int yAxisNoLabels = 6;

            // This uses the same whole-number step and 0.1 fallback as the daily graph.
            double majorStepSize = (int)Math.Round(maxYAxis / yAxisNoLabels, MidpointRounding.AwayFromZero);

            if (majorStepSize <= 0)
            {
                majorStepSize = 0.1;
            }


            var verticalAxis = GraphHelper.StandardGraphVerticalAxis(WeatherItem.DataPoint.PressureUnitDescription, maxYAxis, 0, majorStepSize);
            WindPlotModelHourly.Axes.Add(verticalAxis);

            WindPlotModelHourly.InvalidatePlot(true);
        }

        public void TogglePressureUnit()
        {
            // The unit cycles from 1 through 6 and back to 1. A unit of 0 only leads into the
            // cycle and is never returned to, and any value outside 0 to 6 is left unchanged.
            if (WeatherItem.DataPoint.PressureUnit == 0)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, 1, true);
            }
            else if (WeatherItem.DataPoint.PressureUnit == 1)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, 2, true);
            }
            else if (WeatherItem.DataPoint.PressureUnit == 2)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, 3, true);
            }
            else if (WeatherItem.DataPoint.PressureUnit == 3)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, 4, true);
            }
            else if (WeatherItem.DataPoint.PressureUnit == 4)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, 5, true);
            }
            else if (WeatherItem.DataPoint.PressureUnit == 5)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, 6, true);
            }
            else if (WeatherItem.DataPoint.PressureUnit == 6)
            {
                WeatherHelper.SetPressureUnit(WeatherItem, 1, true);
            }



            // The daily graph is rebuilt because its values and axis label are read from the unit
            // at build time.
            SetCurrentWeatherDay();
            SetupDailyForecastGraph();


        }
    }
}
