/*
 * Shows humidity as two OxyPlot charts, overriding the shared weather dialog's daily and hourly
 * graph hooks. Each graph scales the stored humidity by 100 for a percent axis. It then tracks the
 * largest value and builds a vertical axis from 0 up to that value plus 20%. The hourly chart
 * labels every third hour and stops after 25 points.
 */
using System;
using System.Linq;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using GarveRen;
using GarveRen.DataObjects;
using OxyPlot.Axes;
using OxyPlot.Series;
using LinearAxis = OxyPlot.Axes.LinearAxis;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Dialog view model for humidity; plot models and weather data come from the base class.
    /// </summary>
    public class HumidityDialogViewModel : BaseWeatherDialogViewModel
    {
        public HumidityDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location) : base(iocContainer, weatherItem, location)
        {
            Title = $"{iocContainer.AppContextManager.AppTitle()} - HUMIDITY";
        }

        /// <summary>
        /// Rebuilds the eight day chart with one point per forecast day, labelled by the day's
        /// short description.
        /// </summary>
        public override void SetupDailyForecastGraph()
        {
            GraphHelper.SetStandardGraphLegend(WindPlotModel8Day);

            var lineSeries1 = GraphHelper.StandardGraphLineSeries("Average Humidity", OxyPlot.OxyColors.Yellow);
            var horizontalAxis = GraphHelper.StandardGraphHorizontalAxis();

            short index = 0;
            // Starting at 0 keeps 0 as the axis floor; with no days or only zero readings the top
            // and the step both stay 0.
            double maxValue = 0;

            //Setup our forecast graph first
            foreach (var item in WeatherItem.DailyForecast)
            {
                horizontalAxis.Labels.Add(item.DayShortDescription);
                // Scaled by 100 for the percent axis, so 0.75 is plotted as 75.
                var humidity = item.Humidity * 100;

                lineSeries1.Points.Add(new OxyPlot.DataPoint(index, humidity));
                //Determine our value ranges for the graph from the top values for all axis'
                if (humidity > maxValue)
                {
                    maxValue = humidity;
                }
                index = (short)(index + 1);
            }

            // Cleared first, so repeated calls replace the chart rather than add to it.
            WindPlotModel8Day.Series.Clear();
            WindPlotModel8Day.Axes.Clear();
            WindPlotModel8Day.Annotations.Clear();
            WindPlotModel8Day.Series.Add(lineSeries1);
            WindPlotModel8Day.Axes.Add(horizontalAxis);

            var marginPercent = 20d;
            var margin = marginPercent / 100 * maxValue;
            maxValue = maxValue + margin;

            var numberOfVerticalMarkers = 6;
            // Worked example: a top of 90 padded by 20% gives 108, a sixth of that is 18, so grid
            // lines fall every 18%.
            var verticalMajorStep = (int)Math.Round(((maxValue) / numberOfVerticalMarkers), MidpointRounding.AwayFromZero);

            var verticalAxis = GraphHelper.StandardGraphVerticalAxis("%", maxValue, 0, verticalMajorStep);
            WindPlotModel8Day.Axes.Add(verticalAxis);

            WindPlotModel8Day.InvalidatePlot(true);
        }
        /// <summary>
        /// Builds the current day's hourly humidity line with white text and border and an untitled
        /// series; unlike the daily chart, it makes no legend setup call.
        /// </summary>
        public override void SetupHourlyWindProfile()
        {
            WindPlotModelHourly.PlotAreaBorderColor = OxyPlot.OxyColors.White;
            WindPlotModelHourly.TextColor = OxyPlot.OxyColors.White;
            var lineSeries1 = GraphHelper.StandardGraphLineSeries("", OxyPlot.OxyColors.Yellow);
            var horizontalAxis = GraphHelper.StandardGraphHorizontalAxis();

            short index = 0;
            double maxValue = 0;

            var weatherDataPoints = CurrentWeatherDayHours.HourlyDataPoints.ToList();
            var labelCount = 3;
            // Starting nextLabel at labelCount labels the first hour; after that every third hour
            // is labelled and the rest get null placeholders.
            var nextLabel = 3;

            //Setup our forecast graph first
            while (weatherDataPoints.Count() > index)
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
                    horizontalAxis.Labels.Add(null);
                }
                nextLabel++;

                var humidity = weatherDataPoints[index].Humidity * 100;

                lineSeries1.Points.Add(new OxyPlot.DataPoint(index, humidity));
                //Determine our value ranges for the graph from the top values for all axis'
                if (humidity > maxValue)
                {
                    maxValue = humidity;
                }

                index = (short)(index + 1);
                // The check runs after the increment, so at most 25 points, indices 0 to 24, are
                // plotted.
                if (index > 24) //We currently have 25 periods while Dark Sky is transitioning so limit to 25
                {
                    break;
                }
            }

            WindPlotModelHourly.Series.Clear();
            WindPlotModelHourly.Axes.Clear();
            WindPlotModelHourly.Annotations.Clear();
            WindPlotModelHourly.Series.Add(lineSeries1);
            WindPlotModelHourly.Axes.Add(horizontalAxis);
            var marginPercent = 20d;
            var margin = marginPercent / 100 * maxValue;
            maxValue = maxValue + margin;

            var numberOfVerticalMarkers = 6;
            // The rounded step is cast to int; a padded top of 60 gives 10.
            var verticalMajorStep = (int)Math.Round(((maxValue) / numberOfVerticalMarkers), MidpointRounding.AwayFromZero);

            var verticalAxis = GraphHelper.StandardGraphVerticalAxis("%", maxValue, 0, verticalMajorStep);
            WindPlotModelHourly.Axes.Add(verticalAxis);

            WindPlotModelHourly.InvalidatePlot(true);
        }
    }
}
