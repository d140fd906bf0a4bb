/*
 * Builds the precipitation-probability dialog. It draws a daily line graph and an hourly line
 * graph of percentage chance into the two plot models inherited from BaseWeatherDialogViewModel.
 * Each graph is shaded with SAFE, RISKY and UNSAFE bands taken from the green and amber limits on
 * WeatherItem.DataPoint. Both graph methods follow the same steps: collect points and labels while
 * tracking the min and max, clear the plot model, add the series and horizontal axis, derive a
 * padded vertical range and step, add the bands, then invalidate the plot.
 * SaveUserSettingsIfNecessary copies those limits and the ignore flag back onto CurrentUser before
 * handing on to the base class.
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
    public class PrecipitationDialogViewModel : BaseWeatherDialogViewModel
    {
        public PrecipitationDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location)
                                                     : base(iocContainer, weatherItem, location)
        {
            // The app title gets a suffix naming this dialog, so every weather dialog shares the
            // same prefix.
            Title = iocContainer.AppContextManager.AppTitle() + " - PRECIPITATION";
        }


        public override async Task SaveUserSettingsIfNecessary()
        {
            if (CurrentUser != null)
            {
                // All three values are copied together when any one differs, so the user record
                // ends up matching the limits currently in use. With no CurrentUser nothing is
                // copied, but the base step below still runs.
                if (CurrentUser.WeatherPrecipitationProbabilityGreenLimitPerc != WeatherItem.DataPoint.PrecipitationProbabilityGreenLimitPerc
                    || CurrentUser.WeatherPrecipitationProbabilityAmberLimitPerc != WeatherItem.DataPoint.PrecipitationProbabilityAmberLimitPerc
                    || CurrentUser.IgnoreWeatherPrecipitationProbabilityIndex != WeatherItem.DataPoint.IgnorePrecipitationProbabilityIndex)
                {
                    CurrentUser.IgnoreWeatherPrecipitationProbabilityIndex = WeatherItem.DataPoint.IgnorePrecipitationProbabilityIndex;
                    CurrentUser.WeatherPrecipitationProbabilityGreenLimitPerc = WeatherItem.DataPoint.PrecipitationProbabilityGreenLimitPerc;
                    CurrentUser.WeatherPrecipitationProbabilityAmberLimitPerc = WeatherItem.DataPoint.PrecipitationProbabilityAmberLimitPerc;
                }
            }

            await base.SaveUserSettingsIfNecessary();
        }


        /// <summary>
        /// Setting up the 8 day forecast for the precipitation probability
        /// </summary>
        public override void SetupDailyForecastGraph()
        {
            GraphHelper.SetStandardGraphLegend(WindPlotModel8Day);

            var probabilitySeries = GraphHelper.StandardGraphLineSeries("Average Probability", OxyColors.Yellow);
            var horizontalAxis = GraphHelper.StandardGraphHorizontalAxis();
            // This is the x position of each point: the n-th day in DailyForecast sits at x = n,
            // matching the n-th horizontal label added in the same pass.
            short probabilityIndex = 0;

            // These are nullable so the first value seeds both extremes. They stay null only when
            // the forecast is empty, which selects the fallback range further down.
            double? maxVal = null;
            double? minVal = null;

            foreach (var dataPoint in WeatherItem.DailyForecast)
            {
                horizontalAxis.Labels.Add(dataPoint.DayShortDescription);
                
                float probVal = dataPoint.PrecipitationProbabilityActualPercentage;

                probabilitySeries.Points.Add(new DataPoint(probabilityIndex, probVal));

                if (maxVal == null)
                {
                    maxVal = probVal;
                }
                else if (probVal > maxVal)
                {
                    maxVal = probVal;
                }

                if (minVal == null)
                {
                    minVal = probVal;
                }
                else if (probVal < minVal)
                {
                    minVal = probVal;
                }

                probabilityIndex++;
            }


            // The plot model is reused across rebuilds, so the old series, axes and bands are
            // cleared before the new ones go in. Without this, each rebuild would stack another
            // line and another set of bands.
            WindPlotModel8Day.Series.Clear();
            WindPlotModel8Day.Axes.Clear();
            WindPlotModel8Day.Annotations.Clear();

            WindPlotModel8Day.Series.Add(probabilitySeries);
            WindPlotModel8Day.Axes.Add(horizontalAxis);

            var yAxisMargin = 20;
            const int yAxisNoLabels = 6;
            double minYAxis;
            double maxYAxis;

            // The top is padded by 20% of the magnitude of the max, so a peak of 50% gives an axis
            // top of 60. An empty forecast gets a top of 10.
            if (maxVal != null)
            {
                var topMargin = ((yAxisMargin / 100.0) * Math.Abs((double)maxVal));
                maxYAxis = (double)maxVal + topMargin;
            }
            else
            {
                maxYAxis = 10;
            }

            // The bottom is pushed down by 20% of the min, so a low of 10% gives 8 and a low of 0
            // stays at 0. An empty forecast gets a bottom of 0.
            if (minVal != null)
            {
                var bottomMargin = ((yAxisMargin / 100.0) * Math.Abs((double)minVal));
                minYAxis = (double)minVal - bottomMargin;
            }
            else
            {
                minYAxis = 0;
            }

            var precipDifference = Math.Abs(minYAxis - maxYAxis);

            // A flat series (for example every day 0%) gives a zero-height range; doubling the max
            // opens it up, and an all-zero series falls back to the same top as an empty forecast.
            if (precipDifference < 0.00001)
            {
                maxYAxis += Math.Abs(maxYAxis);
                if (Math.Abs(maxYAxis) < 0.00001)
                {
                    maxYAxis = 10;
                }
            }

            // This aims for about six major ticks up to the top. A top of 60 gives a step of 10,
            // while a top of 4.8 gives 0.8, which rounds to 1. Any top under 3 rounds to 0 and is
            // lifted to 1 below.
            var majorStepSize = Math.Round(Math.Abs(maxYAxis) / yAxisNoLabels, MidpointRounding.AwayFromZero);

            if (majorStepSize < 1)
            {
                majorStepSize = 1;
            }

            var verticalAxis = GraphHelper.StandardGraphVerticalAxis("%", maxYAxis, minYAxis, majorStepSize);
            WindPlotModel8Day.Axes.Add(verticalAxis);

            var greenLimit = WeatherItem.DataPoint.PrecipitationProbabilityGreenLimitPerc;
            var amberLimit = WeatherItem.DataPoint.PrecipitationProbabilityAmberLimitPerc;

            // The bands stack from bottom to top: SAFE runs from the axis bottom to the green
            // limit, RISKY from green to amber, and UNSAFE from amber to the axis top. Each is
            // tinted at alpha 99 so the line stays visible through it.
            WindPlotModel8Day.Annotations.Add(
                GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", amberLimit, maxYAxis,
                                                                OxyColor.FromAColor(99, OxyColors.Red)));

            WindPlotModel8Day.Annotations.Add(
                GraphHelper.StandardGraphRectangleAnnotation("RISKY", greenLimit, amberLimit,
                                                               OxyColor.FromAColor(99, OxyColors.Yellow)));

            WindPlotModel8Day.Annotations.Add(
                GraphHelper.StandardGraphRectangleAnnotation("SAFE", minYAxis, greenLimit,
                                                               OxyColor.FromAColor(99, OxyColors.Green)));



            // Passing true makes OxyPlot refresh the series data as well as redraw, which is
            // needed because the series and axes were just replaced.
            WindPlotModel8Day.InvalidatePlot(true);
        }


        /// <summary>
        /// Setting up the hourly profile for the precipitation probability
        /// </summary>
        public override void SetupHourlyWindProfile()
        {
            GraphHelper.SetStandardGraphLegend(WindPlotModelHourly);

            var probabilitySeries = GraphHelper.StandardGraphLineSeries("Probability", OxyColors.Yellow);
            var horizontalAxis = GraphHelper.StandardGraphHorizontalAxis();
            short probabilityIndex = 0;

            double? maxVal = null;
            double? minVal = null;


            // The selected day's hours are copied into a list so the loop below can read them by
            // index.
            var currentDayData = CurrentWeatherDayHours.HourlyDataPoints.ToList();

            var numHours = 3;
            // Starting at numHours makes the first hour labelled. The count then runs 1, 2, 3
            // before the next label, so hours 0, 3, 6 and so on get text.
            var currentDayLoopCount = 3; // gets overwritten below

            while (currentDayData.Count > probabilityIndex)
            {
                if (currentDayLoopCount == numHours)
                {
                    var dataPoint = currentDayData[probabilityIndex];

                    horizontalAxis.Labels.Add(dataPoint.HourShortDescription);

                    currentDayLoopCount = 0;
                }
                else
                {
                    // A null label keeps exactly one label per point, so label positions stay
                    // aligned with the x index even where no text is shown.
                    horizontalAxis.Labels.Add(null);
                }
                currentDayLoopCount++;

                float probVal = currentDayData[probabilityIndex].PrecipitationProbabilityActualPercentage;

                probabilitySeries.Points.Add(new DataPoint(probabilityIndex, probVal));

                if (maxVal == null)
                {
                    maxVal = probVal;
                }
                else if (probVal > maxVal)
                {
                    maxVal = probVal;
                }

                if (minVal == null)
                {
                    minVal = probVal;
                }
                else if (probVal < minVal)
                {
                    minVal = probVal;
                }

                probabilityIndex++;

                // The check comes after the increment, so at most 25 points are plotted, for
                // indices 0 through 24.
                if (probabilityIndex > 24) // Don't go past the end of the day
                {
                    break;
                }
            }

            WindPlotModelHourly.Series.Clear();
            WindPlotModelHourly.Axes.Clear();
            WindPlotModelHourly.Annotations.Clear();

            WindPlotModelHourly.Series.Add(probabilitySeries);
            WindPlotModelHourly.Axes.Add(horizontalAxis);

            var yAxisMargin = 20;
            const int yAxisNoLabels = 6;
            double minYAxis;
            double maxYAxis;

            if (maxVal != null)
            {
                var topMargin = ((yAxisMargin / 100.0) * Math.Abs((double)maxVal));
                maxYAxis = (double)maxVal + topMargin; 
            }
            else
            {
                maxYAxis = 10;      
            }

            if (minVal != null)
            {
                var bottomMargin = ((yAxisMargin / 100.0) * Math.Abs((double)minVal));
                minYAxis = (double)minVal - bottomMargin;
            }
            else
            {
                minYAxis =0;
            }

            var precipDifference = Math.Abs(minYAxis - maxYAxis);

            // This is the same widening as in the daily graph. With the 20% margins, the range
            // only collapses when every hourly value is zero or nearly so, and a top of 0 then
            // becomes 10.
            if (precipDifference < 0.00001)
            {
                maxYAxis += Math.Abs(maxYAxis);
                if (Math.Abs(maxYAxis) < 0.00001)
                {
                    maxYAxis = 10;
                }
            }

            var majorStepSize = Math.Round(Math.Abs(maxYAxis) / yAxisNoLabels, MidpointRounding.AwayFromZero);

            if (majorStepSize < 1)
            {
                majorStepSize = 1;
            }

            var verticalAxis = GraphHelper.StandardGraphVerticalAxis("%", maxYAxis, minYAxis, majorStepSize);
            WindPlotModelHourly.Axes.Add(verticalAxis);

            var greenLimit = WeatherItem.DataPoint.PrecipitationProbabilityGreenLimitPerc;
            var amberLimit = WeatherItem.DataPoint.PrecipitationProbabilityAmberLimitPerc;

            WindPlotModelHourly.Annotations.Add(
                GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", amberLimit, maxYAxis,
                                                                OxyColor.FromAColor(99, OxyColors.Red)));

            WindPlotModelHourly.Annotations.Add(
                GraphHelper.StandardGraphRectangleAnnotation("RISKY", greenLimit, amberLimit,
                                                               OxyColor.FromAColor(99, OxyColors.Yellow)));

            WindPlotModelHourly.Annotations.Add(
                GraphHelper.StandardGraphRectangleAnnotation("SAFE", minYAxis, greenLimit,
                                                               OxyColor.FromAColor(99, OxyColors.Green)));



            WindPlotModelHourly.InvalidatePlot(true);
        }
    }
}
