/*
 * Builds the gust dialog, which plots each forecast period's gust-over-wind percentage instead of
 * speeds. The daily graph covers every forecast day and the hourly graph at most 25 hours of
 * CurrentWeatherDayHours; both use the wind dialog's 20% headroom and six-step axis, and shade
 * bands from the gust-differential green and amber limits. The values are plotted as given, with
 * no unit conversion. SaveUserSettingsIfNecessary copies the two gust limits and the ignore flag
 * to CurrentUser when any differs, then always awaits the base save.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Annotations;

using Alvoro.Helpers;
using Alvoro.DataObjects;

using GarveRen;
using GarveRen.DataObjects;

namespace Alvoro.ViewModels
{
    public class WindGustDialogViewModel : BaseWeatherDialogViewModel
    {
        #region Constructor

        public WindGustDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location)
                    : base(iocContainer, weatherItem, location)
        {
            // Only the title is set here; the graphs are built when the base calls the overrides.
            Title = iocContainer.AppContextManager.AppTitle() + " - GUST PROFILE";
        }

        #endregion Constructor


        #region Public Methods

        public override async Task SaveUserSettingsIfNecessary()
        {
            // With no CurrentUser nothing is copied, but the base save still runs.
            if (CurrentUser != null)
            {
                //Only save if anything has changed
                if (CurrentUser.WeatherGustDifferentialGreenLimitPerc != WeatherItem.DataPoint.GustDifferentialGreenLimitPerc ||
                    CurrentUser.WeatherGustDifferentialAmberLimitPerc != WeatherItem.DataPoint.GustDifferentialAmberLimitPerc ||
                    CurrentUser.IgnoreWeatherGustSafetyIndex != WeatherItem.DataPoint.IgnoreGustSpeedIndex)
                {
                    // All three gust settings are copied together once any one of them differs.
                    CurrentUser.IgnoreWeatherGustSafetyIndex = WeatherItem.DataPoint.IgnoreGustSpeedIndex;
                    CurrentUser.WeatherGustDifferentialGreenLimitPerc = WeatherItem.DataPoint.GustDifferentialGreenLimitPerc;
                    CurrentUser.WeatherGustDifferentialAmberLimitPerc = WeatherItem.DataPoint.GustDifferentialAmberLimitPerc;
                }
            }

            // Runs in every case, whether or not anything was copied.
            await base.SaveUserSettingsIfNecessary();
        }

        /// <summary>
        /// One series of GustVariancePerc per forecast day, placed at x 0, 1, 2… under the day
        /// labels.
        /// </summary>
        public override void SetupDailyForecastGraph()
        {
            //Add Wind
            GraphHelper.SetStandardGraphLegend(WindPlotModel8Day);

            // A single line; there is no separate gust series as in the wind dialog.
            LineSeries newWindSeries = GraphHelper.StandardGraphLineSeries("Wind / Gust Differential", OxyColors.Yellow);

            CategoryAxis newXAxis = GraphHelper.StandardGraphHorizontalAxis();

            short index = 0;
            double highestYValue = 0;

            foreach (WeatherDataPointExtended item in WeatherItem.DailyForecast)
            {
                newXAxis.Labels.Add(item.DayShortDescription);

                // Already a percentage, so it is plotted as given.
                double value = item.GustVariancePerc;
                newWindSeries.Points.Add(new DataPoint(index, value));

                // The largest variance, starting from 0, sizes the y axis.
                if (value > highestYValue)
                {
                    highestYValue = value;
                }

                ++index;
            }

            //Vertical graph settings
            //Allow 20% above the highest value, the start is always zero.
            //Always have exactly 6 steps, with the top value rounded to neareat integer
            double ceilingPercentage = 20;

            // Example: highest 35% gives 0.2 × 35 + 35 = 42, and a step of 42 / 6 = 7.
            double yAxisMax = (ceilingPercentage / 100 * highestYValue) + highestYValue;
            int yAxisSteps = 6;
            int yAxisStep = (int)Math.Round(yAxisMax / yAxisSteps, MidpointRounding.AwayFromZero);

            //Setup graph
            WindPlotModel8Day.Series.Clear();
            // The plot model is reused, so old content is cleared before the new series is added.
            WindPlotModel8Day.Axes.Clear();
            WindPlotModel8Day.Annotations.Clear();
            WindPlotModel8Day.Series.Add(newWindSeries);
            WindPlotModel8Day.Axes.Add(newXAxis);
            // The axis is labelled "%" because the values are percentages.
            WindPlotModel8Day.Axes.Add(GraphHelper.StandardGraphVerticalAxis("%", yAxisMax, 0, yAxisStep));

            //Safety Band Intervals.
            //Do these in the same function as the graph setup because they are relative to the highest value
            int lowerSafeBandTop = WeatherItem.DataPoint.GustDifferentialGreenLimitPerc;
            // Integer percentages used directly as band edges, since the axis is also in percent.
            int lowerRiskyBandTop = WeatherItem.DataPoint.GustDifferentialAmberLimitPerc;

            // SAFE from 0 to green, RISKY from green to amber, UNSAFE from amber to the axis top,
            // each with alpha 99 of 255.
            WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("SAFE", 0, lowerSafeBandTop, OxyColor.FromAColor(99, OxyColors.Green)));
            WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("RISKY", lowerSafeBandTop, lowerRiskyBandTop, OxyColor.FromAColor(99, OxyColors.Orange)));
            WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", lowerRiskyBandTop, yAxisMax, OxyColor.FromAColor(99, OxyColors.Red)));


            //Redo plot
            WindPlotModel8Day.InvalidatePlot(true);
        }

        /// <summary>
        /// Hourly version of the same graph; labels fall on points 0, 3, 6… as the counter starts
        /// at 3 and is reset after each label.
        /// </summary>
        public override void SetupHourlyWindProfile()
        {
            GraphHelper.SetStandardGraphLegend(WindPlotModelHourly);

            //Add Wind
            LineSeries newWindSeries = GraphHelper.StandardGraphLineSeries("Wind / Gust Differential", OxyColors.Yellow);
            CategoryAxis newXAxis = GraphHelper.StandardGraphHorizontalAxis();

            short index = 0;
            double highestYValue = 0;
            List<WeatherDataPointExtended> list = CurrentWeatherDayHours.HourlyDataPoints.ToList();
            int xLabelIndexFrequency = 3;   //0 = always display, 1 = every 2nd value, 2 = every 3rd...
            // Starting at the frequency makes the first hour labelled.
            int xLabelIndex = xLabelIndexFrequency;

            while (list.Count > index)
            {
                if (xLabelIndex == xLabelIndexFrequency)
                {
                    newXAxis.Labels.Add(list[index].HourShortDescription);
                    xLabelIndex = 0;
                }
                else
                {
                    // A blank label still takes a slot, keeping labels aligned with points.
                    newXAxis.Labels.Add(null);  //Delibrately do not add anything
                }
                xLabelIndex++;

                // Each hour's variance percentage, plotted as given.
                double value = list[index].GustVariancePerc;
                newWindSeries.Points.Add(new DataPoint(index, value));

                if (value > highestYValue)
                {
                    highestYValue = value;
                }

                ++index;

                // The check runs after the increment, so at most points 0 to 24 are drawn.
                if (index > 24)
                {
                    break;
                }
            }

            //Vertical graph settings
            //Allow 20% above the highest value, the start is always zero.
            //Always have exactly 6 steps, with the top value rounded to neareat integer
            double ceilingPercentage = 20;

            double yAxisMax = (ceilingPercentage / 100 * highestYValue) + highestYValue;
            int yAxisSteps = 6;
            // Example: an axis top of 42 rounds to a step of 7; an empty or all-zero day gives 0
            // for both.
            int yAxisStep = (int)Math.Round(yAxisMax / yAxisSteps, MidpointRounding.AwayFromZero);

            // Old series, axes and bands are removed before the new ones go in.
            WindPlotModelHourly.Series.Clear();
            WindPlotModelHourly.Axes.Clear();
            WindPlotModelHourly.Annotations.Clear();
            WindPlotModelHourly.Series.Add(newWindSeries);
            WindPlotModelHourly.Axes.Add(newXAxis);
            WindPlotModelHourly.Axes.Add(GraphHelper.StandardGraphVerticalAxis("%", yAxisMax, 0, yAxisStep));

            //Safety Band Intervals.
            //Do these in the same function as the graph setup because they are relative to the highest value
            int lowerSafeBandTop = WeatherItem.DataPoint.GustDifferentialGreenLimitPerc;
            int lowerRiskyBandTop = WeatherItem.DataPoint.GustDifferentialAmberLimitPerc;

            WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("SAFE", 0, lowerSafeBandTop, OxyColor.FromAColor(99, OxyColors.Green)));
            WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("RISKY", lowerSafeBandTop, lowerRiskyBandTop, OxyColor.FromAColor(99, OxyColors.Orange)));
            // The UNSAFE band runs up to the computed axis top, whatever the data.
            WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", lowerRiskyBandTop, yAxisMax, OxyColor.FromAColor(99, OxyColors.Red)));


            // Passing true makes OxyPlot update the data as well as redraw.
            WindPlotModelHourly.InvalidatePlot(true);
        }

        #endregion Public Methods
    }
}
