/*
 * Cloud cover dialog that plots cloud cover as a percentage. The daily graph has one point per
 * entry of the weather item's daily forecast, and the hourly graph shows up to 25 of the current
 * day's hours. Both methods override base hooks, so the base constructor draws them before this
 * constructor sets the title. The hourly graph is also redrawn each time the base class rebuilds a
 * day that has hours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using GarveRen;
using GarveRen.DataObjects;
using OxyPlot.Axes;
using OxyPlot.Series;
using Xamarin.Forms;

namespace Alvoro.ViewModels
{
    public class CloudCoverDialogViewModel : BaseWeatherDialogViewModel
    {
        public CloudCoverDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location) : base(iocContainer, weatherItem, location)
        {
            this.Title = iocContainer.AppContextManager.AppTitle() + " - CLOUD COVER";
        }

        /// <summary>
        /// Points sit at x = 0, 1, 2… against category labels added in the same order. Each
        /// CloudCover value is multiplied by 100 to match the % axis.
        /// </summary>
        public override void SetupDailyForecastGraph()
        {
            GraphHelper.SetStandardGraphLegend(this.WindPlotModel8Day);

            LineSeries lineSeries = GraphHelper.StandardGraphLineSeries("Average Cloud Cover", OxyPlot.OxyColors.Yellow);

            CategoryAxis xAxis = GraphHelper.StandardGraphHorizontalAxis();

            short i = 0;
            double maxValue = 0;
            foreach (WeatherDataPointExtended daily in this.WeatherItem.DailyForecast)
            {
                xAxis.Labels.Add(daily.DayShortDescription);

                var value = daily.CloudCover * 100;
                lineSeries.Points.Add(new OxyPlot.DataPoint(i, value));

                if (value > maxValue)
                {
                    maxValue = value;
                }

                i += 1;
            }

            // Series, axes and annotations are cleared first so repeated calls do not stack old
            // plots.
            this.WindPlotModel8Day.Series.Clear();
            this.WindPlotModel8Day.Axes.Clear();
            this.WindPlotModel8Day.Annotations.Clear();
            this.WindPlotModel8Day.Series.Add(lineSeries);

            this.WindPlotModel8Day.Axes.Add(xAxis);

            double addToRange = 20;
            // The axis top is 20 percent above the highest point. For example, a maximum of 75
            // gives 90 and a major step of round(90 / 6) = 15. If every value is 0, both the range
            // and the step are 0.
            double maxRange = (addToRange / 100 * maxValue) + maxValue;
            
            // First set the major step, as you need the majorstep to determine the majorunit
            int majorStepCount = 6;
            int majorStep = (int)Math.Round(maxRange/majorStepCount, MidpointRounding.AwayFromZero);

            LinearAxis yAxis = GraphHelper.StandardGraphVerticalAxis("%", maxRange, 0,majorStep);

            this.WindPlotModel8Day.Axes.Add(yAxis);
            // InvalidatePlot(true) makes the bound view redraw with the updated data.
            this.WindPlotModel8Day.InvalidatePlot(true);
        }

        public override void SetupHourlyWindProfile()
        {
            this.WindPlotModelHourly.PlotAreaBorderColor = OxyPlot.OxyColors.White;

            this.WindPlotModelHourly.TextColor = OxyPlot.OxyColors.White;

            LineSeries lineSeries = GraphHelper.StandardGraphLineSeries("", OxyPlot.OxyColors.Yellow);

            CategoryAxis xAxis = GraphHelper.StandardGraphHorizontalAxis();

            short i = 0;
            double maxValue = 0;
            List<WeatherDataPointExtended> dataPoints = CurrentWeatherDayHours.HourlyDataPoints.ToList();

            // Labels every third hour: current starts equal to take, so points 0, 3, 6… get
            // HourShortDescription. The other points get a null label, which keeps the label count
            // equal to the point count.
            int take = 3;
            int current = take;
            while (true)
            { 
                if(dataPoints.Count > i)
                { 
                    if(current == take)
                    {
                        WeatherDataPointExtended dataPoint = dataPoints[i];
                        xAxis.Labels.Add(dataPoint.HourShortDescription);
                        current = 0;
                    }
                    else
                    {
                        xAxis.Labels.Add(null);
                    }

                    current += 1;

                    var value = dataPoints[i].CloudCover * 100;
                    lineSeries.Points.Add(new OxyPlot.DataPoint(i, value));

                    if (value > maxValue)
                    {
                        maxValue = value;
                    }
                }
                else
                {
                    break;
                }

                i += 1;
                // Stops after index 24, so at most 25 hours are plotted even when the day holds
                // more.
                if(i > 24)
                { 
                    break;
                }
            }
              

            this.WindPlotModelHourly.Series.Clear();
            this.WindPlotModelHourly.Axes.Clear();
            this.WindPlotModelHourly.Annotations.Clear();
            this.WindPlotModelHourly.Series.Add(lineSeries);

            this.WindPlotModelHourly.Axes.Add(xAxis);

            double addToRange = 20;
            double maxRange = (addToRange/100*maxValue) + maxValue;
            
            // First set the major step, as you need the majorstep to determine the majorunit
            int majorStepCount = 6;
            // Uses the same 20 percent headroom and six-step axis as the daily graph, e.g. a peak
            // of 50 gives a range of 60 and a step of 10.
            int majorStep = (int)Math.Round(maxRange / majorStepCount, MidpointRounding.AwayFromZero);
            
            LinearAxis yAxis = GraphHelper.StandardGraphVerticalAxis("%", maxRange, 0 , majorStep);

            this.WindPlotModelHourly.Axes.Add(yAxis);

            this.WindPlotModelHourly.InvalidatePlot(true);
        }
    }
}
