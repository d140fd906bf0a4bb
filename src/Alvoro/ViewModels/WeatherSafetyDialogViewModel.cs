/*
 * Presents the weather safety dialog as two OxyPlot line graphs of the safety index percentage:
 * one over the daily forecast and one over up to 25 hourly points of the current day. Each graph
 * is drawn over translucent SAFE, RISKY and UNSAFE bands bounded by the item's green and red limit
 * percentages. Both graph methods collect their points with the minimum and maximum, clear and
 * refill their plot model, pad the vertical range by 20 percent with a floor of 120 at the top,
 * then invalidate the plot. When the dialog saves, the item's visibility unit and visibility
 * safety settings are copied onto CurrentUser if any of the four differ.
 */
using Alvoro.DataObjects;
using Alvoro.Helpers;
using GarveRen;
using GarveRen.DataObjects;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alvoro.ViewModels
{
    public class WeatherSafetyDialogViewModel : BaseWeatherDialogViewModel
    {
        public WeatherSafetyDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location) : base(iocContainer, weatherItem, location)
        {
            Title = iocContainer.AppContextManager.AppTitle() + " - WX SAFETY";
        }

        /// <summary>
        /// Uses CurrentUser as the base model already holds it, without reloading. When it is null
        /// the copy is skipped, but the base save is still awaited.
        /// </summary>
        public override async Task SaveUserSettingsIfNecessary()
        {
            if (CurrentUser != null)
                if (!(CurrentUser.VisibilityUnit == WeatherItem.DataPoint.VisibilityUnit &&
                    CurrentUser.WeatherVisibilitySafeMetres == WeatherItem.DataPoint.VisibilitySafeMetres &&
                    CurrentUser.WeatherVisibilityMinMetres == WeatherItem.DataPoint.VisibilityMinMetres &&
                    CurrentUser.IgnoreWeatherVisibilitySafetyIndex == WeatherItem.DataPoint.IgnoreVisibilityIndex))
                {
                    CurrentUser.IgnoreWeatherVisibilitySafetyIndex = WeatherItem.DataPoint.IgnoreVisibilityIndex;
                    CurrentUser.WeatherVisibilitySafeMetres = WeatherItem.DataPoint.VisibilitySafeMetres;
                    CurrentUser.WeatherVisibilityMinMetres = WeatherItem.DataPoint.VisibilityMinMetres;
                    CurrentUser.VisibilityUnit = WeatherItem.DataPoint.VisibilityUnit;
                }
            await base.SaveUserSettingsIfNecessary();
        }

        /// <summary>
        /// Day i of DailyForecast becomes x position i, with its day label at the same category
        /// slot. Worked scale: indexes from 50 to 90 give top 90 + 18 = 108, raised to the 120
        /// floor; bottom 50 - 10 = 40; label step round(120 / 6) = 20. With no days, the range
        /// falls back to 10 and 0, and the top is then raised to 120.
        /// </summary>
        public override void SetupDailyForecastGraph()
        {
            GraphHelper.SetStandardGraphLegend(WindPlotModel8Day);
            LineSeries lineSeries = GraphHelper.StandardGraphLineSeries("Average Safety Index", OxyColors.Yellow);
            CategoryAxis horizontalAxis = GraphHelper.StandardGraphHorizontalAxis();

            short i = 0;
            double? maxSafetyIndexPerc = null;
            double? minSafetyIndexPerc = null;

            foreach (WeatherDataPointExtended dailyDataPoint in WeatherItem.DailyForecast)
            {
                horizontalAxis.Labels.Add(dailyDataPoint.DayShortDescription);
                double safetyIndex = dailyDataPoint.SafetyIndexPerc;

                lineSeries.Points.Add(new DataPoint(i, safetyIndex));

                if (!maxSafetyIndexPerc.HasValue || safetyIndex > maxSafetyIndexPerc.Value)
                    maxSafetyIndexPerc = safetyIndex;
                if (safetyIndex > maxSafetyIndexPerc)
                    maxSafetyIndexPerc = safetyIndex;
                if (!minSafetyIndexPerc.HasValue || safetyIndex < minSafetyIndexPerc.Value)
                    minSafetyIndexPerc = safetyIndex;
                if (safetyIndex < minSafetyIndexPerc)
                    minSafetyIndexPerc = safetyIndex;

                i++;
            }
            // Everything is cleared before adding, so repeated calls replace the graph rather than
            // stacking series, axes and bands.
            WindPlotModel8Day.Series.Clear();
            WindPlotModel8Day.Axes.Clear();
            WindPlotModel8Day.Annotations.Clear();

            WindPlotModel8Day.Series.Add(lineSeries);
            WindPlotModel8Day.Axes.Add(horizontalAxis);

            double increasePercent = 20;

            double topOfGraph;
            if (maxSafetyIndexPerc.HasValue)
            {
                double difference = increasePercent / 100 * Math.Abs((double)maxSafetyIndexPerc);
                topOfGraph = (double)maxSafetyIndexPerc + difference;
            }
            else
                topOfGraph = 10;

            double bottomOfGraph;
            if (minSafetyIndexPerc.HasValue)
            {
                double difference = increasePercent / 100 * Math.Abs((double)minSafetyIndexPerc);
                bottomOfGraph = (double)minSafetyIndexPerc - difference;
            }
            else
                bottomOfGraph = 0;

            // Guards a zero-height range: a flat line at 0 gives top and bottom both 0, the top
            // stays 0 + 0, and the 120 floor then lifts it.
            if (Math.Abs(bottomOfGraph - topOfGraph) < 0.00001d)
                topOfGraph = topOfGraph + Math.Abs(topOfGraph);

            if (topOfGraph < 120)
                topOfGraph = 120;

            int numOfLabels = 6;
            double labelStep = Math.Round(Math.Abs(topOfGraph) / numOfLabels, MidpointRounding.AwayFromZero);
            if (labelStep < 1)
                labelStep = 10;

            LinearAxis verticalAxis = GraphHelper.StandardGraphVerticalAxis("%", topOfGraph, bottomOfGraph, labelStep);

            WindPlotModel8Day.Axes.Add(verticalAxis);

            int maxGreenLimit = WeatherItem.DataPoint.OverallSafetyGreenLimitPerc;
            int maxRedLimit = WeatherItem.DataPoint.OverallSafetyRedLimitPerc;


            // SAFE spans from the green limit to the top, RISKY from the green to the red limit,
            // and UNSAFE from the bottom to the red limit. The fill alpha is (byte)(0.39 * 255) =
            // 99 of 255.
            WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("SAFE", maxGreenLimit, topOfGraph, OxyColor.FromAColor((byte)(.39 * 255), OxyColors.Green)));
            WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("RISKY", maxGreenLimit, maxRedLimit, OxyColor.FromAColor((byte)(.39 * 255), OxyColors.Orange)));
            WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", bottomOfGraph, maxRedLimit, OxyColor.FromAColor((byte)(.39 * 255), OxyColors.Red)));

            WindPlotModel8Day.InvalidatePlot(true);
        }

        /// <summary>
        /// Uses the same scaling and bands as the daily graph, but over the hourly points of
        /// CurrentWeatherDayHours and drawn into the hourly plot model.
        /// </summary>
        public override void SetupHourlyWindProfile()
        {
            GraphHelper.SetStandardGraphLegend(WindPlotModelHourly);
            LineSeries lineSeries = GraphHelper.StandardGraphLineSeries("Safety Index", OxyColors.Yellow);
            CategoryAxis horizontalAxis = GraphHelper.StandardGraphHorizontalAxis();

            short i = 0;
            double? maxSafetyIndexPerc = null;
            double? minSafetyIndexPerc = null;

            List<WeatherDataPointExtended> dataPoints = CurrentWeatherDayHours.HourlyDataPoints.ToList();

            // Only every third hour gets a label. lastLabelToShow starts at 3, so index 0 is
            // labelled, then it resets to 0 and is incremented to 1, reaching 3 again at index 3.
            // The null labels keep category slots aligned with the points.
            int numberOfLabelsToShow = 3;
            int lastLabelToShow = numberOfLabelsToShow;
            while (dataPoints.Count > i)
            {
                if (lastLabelToShow == numberOfLabelsToShow)
                {
                    horizontalAxis.Labels.Add(dataPoints[i].HourShortDescription);
                    lastLabelToShow = 0;
                }
                else
                    horizontalAxis.Labels.Add(null);

                lastLabelToShow++;

                double safetyIndex = dataPoints[i].SafetyIndexPerc;

                lineSeries.Points.Add(new DataPoint(i, safetyIndex));

                if (!maxSafetyIndexPerc.HasValue || safetyIndex > maxSafetyIndexPerc.Value)
                    maxSafetyIndexPerc = safetyIndex;
                if (!minSafetyIndexPerc.HasValue || safetyIndex < minSafetyIndexPerc.Value)
                    minSafetyIndexPerc = safetyIndex;

                i++;

                // i is checked after incrementing, so indexes 0 to 24 are plotted, at most 25
                // points.
                if (i > 24)
                    break;
            }
            WindPlotModelHourly.Series.Clear();
            WindPlotModelHourly.Axes.Clear();
            WindPlotModelHourly.Annotations.Clear();

            WindPlotModelHourly.Series.Add(lineSeries);
            WindPlotModelHourly.Axes.Add(horizontalAxis);

            double increasePercent = 20;

            double topOfGraph;
            if (maxSafetyIndexPerc.HasValue)
            {
                double difference = increasePercent / 100 * Math.Abs((double)maxSafetyIndexPerc);
                topOfGraph = (double)maxSafetyIndexPerc + difference;
            }
            else
                topOfGraph = 10;

            double bottomOfGraph;
            if (minSafetyIndexPerc.HasValue)
            {
                double difference = increasePercent / 100 * Math.Abs((double)minSafetyIndexPerc);
                bottomOfGraph = (double)minSafetyIndexPerc - difference;
            }
            else
                bottomOfGraph = 0;

            if (Math.Abs(bottomOfGraph - topOfGraph) < 0.00001d)
                topOfGraph = topOfGraph + Math.Abs(topOfGraph);

            if (topOfGraph < 120)
                topOfGraph = 120;

            int numOfLabels = 6;
            double labelStep = Math.Round(Math.Abs(topOfGraph) / numOfLabels, MidpointRounding.AwayFromZero);
            if (labelStep < 1)
                labelStep = 10;

            LinearAxis verticalAxis = GraphHelper.StandardGraphVerticalAxis("%", topOfGraph, bottomOfGraph, labelStep);

            WindPlotModelHourly.Axes.Add(verticalAxis);

            int maxGreenLimit = WeatherItem.DataPoint.OverallSafetyGreenLimitPerc;
            int maxRedLimit = WeatherItem.DataPoint.OverallSafetyRedLimitPerc;


            WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("SAFE", maxGreenLimit, topOfGraph, OxyColor.FromAColor((byte)(.39 * 255), OxyColors.Green)));
            WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("RISKY", maxGreenLimit, maxRedLimit, OxyColor.FromAColor((byte)(.39 * 255), OxyColors.Orange)));
            WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", bottomOfGraph, maxRedLimit, OxyColor.FromAColor((byte)(.39 * 255), OxyColors.Red)));

            WindPlotModelHourly.InvalidatePlot(true);
        }
    }
}
