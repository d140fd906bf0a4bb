/*
 * Shows ozone readings as two OxyPlot charts, overriding the shared weather dialog's daily and
 * hourly graph hooks. Values are plotted as read, with no conversion, on an axis titled "DU". Each
 * graph tracks the largest reading and sizes the axis from 0 up to that reading plus 20%, in six
 * steps. The hourly chart labels every third hour and stops after 25 points.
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
    /// Dialog view model for ozone; plot models and weather data come from the base class.
    /// </summary>
    public class OzoneDialogViewModel : BaseWeatherDialogViewModel
    {
        public OzoneDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location) : base(iocContainer, weatherItem, location)
        {
            Title = $"{iocContainer.AppContextManager.AppTitle()} - OZONE";
        }

        /// <summary>
        /// Rebuilds the eight day chart with one unconverted ozone point per forecast day.
        /// </summary>
        public override void SetupDailyForecastGraph()
        {
            GraphHelper.SetStandardGraphLegend(WindPlotModel8Day);

            var lineSeries1 = GraphHelper.StandardGraphLineSeries("Average Ozone", OxyPlot.OxyColors.Yellow);
            var horizontalAxis = GraphHelper.StandardGraphHorizontalAxis();

            short index = 0;
            // A floor of 0 fixes the axis bottom; with no readings above 0 the top and the step
            // remain 0.
            double maxValue = 0;

            //Setup our forecast graph first
            foreach (var item in WeatherItem.DailyForecast)
            {
                horizontalAxis.Labels.Add(item.DayShortDescription);
                var ozone = item.Ozone;

                lineSeries1.Points.Add(new OxyPlot.DataPoint(index, ozone));
                //Determine our value ranges for the graph from the top values for all axis'
                if (ozone > maxValue)
                {
                    maxValue = ozone;
                }

                index = (short)(index + 1);
            }

            // Cleared first, so each rebuild replaces the previous series and axes.
            WindPlotModel8Day.Series.Clear();
            WindPlotModel8Day.Axes.Clear();
            WindPlotModel8Day.Annotations.Clear();
            WindPlotModel8Day.Series.Add(lineSeries1);
            WindPlotModel8Day.Axes.Add(horizontalAxis);

            var marginPercent = 20d;
            var margin = marginPercent / 100 * maxValue;
            maxValue = maxValue + margin;

            var numberOfVerticalMarkers = 6;
            // Worked example: a top reading of 300 becomes 360 after padding, and 360 / 6 gives a
            // step of 60.
            var verticalMajorStep = (int)Math.Round(((maxValue) / numberOfVerticalMarkers), MidpointRounding.AwayFromZero);

            var verticalAxis = GraphHelper.StandardGraphVerticalAxis("DU", maxValue, 0, verticalMajorStep);
            WindPlotModel8Day.Axes.Add(verticalAxis);

            WindPlotModel8Day.InvalidatePlot(true);
        }
        /// <summary>
        /// Builds the current day's hourly ozone line with white text and border and an untitled
        /// series, without the legend setup the daily chart uses.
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
            // Equal start values label the first hour; later labels appear every third point, with
            // null placeholders keeping positions aligned.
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
                    horizontalAxis.Labels.Add(null);
                }

                nextLabel++;

                var ozone = weatherDataPoints[index].Ozone;

                lineSeries1.Points.Add(new OxyPlot.DataPoint(index, ozone));
                //Determine our value ranges for the graph from the top values for all axis'
                if (ozone > maxValue)
                {
                    maxValue = ozone;
                }

                index = (short)(index + 1);
                // The check follows the increment, so the loop ends after 25 points at most.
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
            // A padded top of 330 gives 55, which is cast to an int step.
            var verticalMajorStep = (int)Math.Round(((maxValue) / numberOfVerticalMarkers), MidpointRounding.AwayFromZero);

            var verticalAxis = GraphHelper.StandardGraphVerticalAxis("DU", maxValue, 0, verticalMajorStep);
            WindPlotModelHourly.Axes.Add(verticalAxis);

            WindPlotModelHourly.InvalidatePlot(true);
        }
    }
}
