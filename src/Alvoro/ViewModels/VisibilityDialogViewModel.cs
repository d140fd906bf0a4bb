/*
 * Builds the visibility dialog's two OxyPlot charts, one daily and one hourly, and keeps the
 * user's visibility settings in step with the shown weather item. Each chart method turns the
 * visibility values into the selected unit and plots them as a line. It pads the vertical axis
 * around the data and shades SAFE, RISKY and UNSAFE bands from the data point's two thresholds.
 * ToggleVisibilityUnit moves the unit on one step through WeatherHelper, then calls
 * SetCurrentWeatherDay and rebuilds the daily chart. SaveUserSettingsIfNecessary copies the unit
 * and threshold values from the data point onto CurrentUser before the base class saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Alvoro.DataObjects;
using GarveRen;
using GarveRen.DataObjects;
using Alvoro.Helpers;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot;
using OxyPlot.Annotations;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Dialog view model for visibility; the weather item, current day, plot models and user come
    /// from BaseWeatherDialogViewModel.
    /// </summary>
    public class VisibilityDialogViewModel : BaseWeatherDialogViewModel
	{  
		public VisibilityDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location) : base(iocContainer, weatherItem, location)
		{
            // The title is the application title from the app context manager with the dialog name
            // added after it.
            Title = iocContainer.AppContextManager.AppTitle() + " - VISIBILITY";
        }

		/// <summary>
		/// The data point is the working copy that the dialog edits, so any changes are pushed onto
		/// the user object here before the base save runs.
		/// </summary>
		public async override Task SaveUserSettingsIfNecessary()
		{
			if (CurrentUser != null)
			{
                // All four fields are copied together when any one of them differs, so the user
                // object never ends up with a mix of old and new visibility settings.
                if (CurrentUser.VisibilityUnit != WeatherItem.DataPoint.VisibilityUnit || CurrentUser.WeatherVisibilitySafeMetres != WeatherItem.DataPoint.VisibilitySafeMetres || CurrentUser.WeatherVisibilityMinMetres != WeatherItem.DataPoint.VisibilityMinMetres || CurrentUser.IgnoreWeatherVisibilitySafetyIndex != WeatherItem.DataPoint.IgnoreVisibilityIndex)
                {
                    CurrentUser.IgnoreWeatherVisibilitySafetyIndex = WeatherItem.DataPoint.IgnoreVisibilityIndex;
                    CurrentUser.WeatherVisibilitySafeMetres = WeatherItem.DataPoint.VisibilitySafeMetres;
                    CurrentUser.WeatherVisibilityMinMetres = WeatherItem.DataPoint.VisibilityMinMetres;
                    CurrentUser.VisibilityUnit = WeatherItem.DataPoint.VisibilityUnit;
                }
            }

            // The base save is awaited even when CurrentUser is null or nothing changed, so any
            // saving it does on its own still happens.
            await base.SaveUserSettingsIfNecessary();
		}

        /// <summary>
        /// Plots one point per DailyForecast entry into WindPlotModel8Day; the x value is the
        /// entry's position, and each point has a matching category label.
        /// </summary>
        public override void SetupDailyForecastGraph()
        {
            GraphHelper.SetStandardGraphLegend(WindPlotModel8Day);
            LineSeries lineSeries = GraphHelper.StandardGraphLineSeries("Average Visibility", OxyColors.Yellow);
            CategoryAxis categoryAxis = GraphHelper.StandardGraphHorizontalAxis();
            // The same counter gives both the x value and the category slot, so label n sits over
            // point n.
            short index = 0;
            // These start as null so the first value sets both bounds; with an empty forecast they
            // stay null and the axis falls back to 0 to 10.
            double? maxValue = null;
            double? minValue = null;
            foreach (WeatherDataPointExtended dataPoint in WeatherItem.DailyForecast)
            {
                categoryAxis.Labels.Add(dataPoint.DayShortDescription);
                // Values are converted to the selected unit before plotting, so the line, the axis
                // range and the threshold bands share one unit.
                double visibility = UnitConversionHelper.DistanceConversion(dataPoint.Visibility, WeatherItem.DataPoint.VisibilityUnit);
                lineSeries.Points.Add(new DataPoint(index, visibility));
                if (maxValue.HasValue)
                {
                    if (visibility > maxValue.GetValueOrDefault())
                    {
                        maxValue = visibility;
                    }
                }
                else
                {
                    maxValue = visibility;
                }
                if (minValue.HasValue)
                {
                    if (visibility < minValue.GetValueOrDefault())
                    {
                        minValue = visibility;
                    }
                }
                else
                {
                    minValue = visibility;
                }
                index += 1;
            }
            // The series, axes and annotations are cleared before they are added again, so calling
            // this more than once, as after a unit toggle, does not stack duplicate lines, axes or
            // bands.
            WindPlotModel8Day.Series.Clear();
            WindPlotModel8Day.Axes.Clear();
            WindPlotModel8Day.Annotations.Clear();
            WindPlotModel8Day.Series.Add(lineSeries);
            WindPlotModel8Day.Axes.Add(categoryAxis);
            // Padding is 20% of each bound's magnitude; for example, min 5 and max 10 give an axis
            // from 4 to 12, and Abs widens the range outward even for negative values.
            double marginPercent = 20.0;
            double axisMaximum;
            if (maxValue.HasValue)
            {
                double maxMargin = marginPercent / 100.0 * System.Math.Abs(maxValue.Value);
                axisMaximum = maxValue.Value + maxMargin;
            }
            else
            {
                axisMaximum = 10.0;
            }
            double axisMinimum;
            if (minValue.HasValue)
            {
                double minMargin = marginPercent / 100.0 * System.Math.Abs(minValue.Value);
                axisMinimum = minValue.Value - minMargin;
            }
            else
            {
                axisMinimum = 0.0;
            }
            if (System.Math.Abs(axisMinimum - axisMaximum) < 1E-05)
            {
                axisMaximum += System.Math.Abs(axisMaximum);
            }
            int majorStepCount = 6;
            // There are about six major steps, rounded half away from zero: a maximum of 12 gives
            // a step of 2, 15 gives 2.5, which rounds to 3, and 2.4 gives 0.4, which rounds to 0
            // and is then raised to 1 by the check below.
            double majorStep = System.Math.Round(System.Math.Abs(axisMaximum) / majorStepCount, MidpointRounding.AwayFromZero);
            if (majorStep < 1.0)
            {
                majorStep = 1.0;
            }
            // The axis title is the data point's distance unit description, and the axis uses the
            // padded range and the step from above.
            LinearAxis verticalAxis = GraphHelper.StandardGraphVerticalAxis(WeatherItem.DataPoint.DistanceUnitDescription, axisMaximum, axisMinimum, majorStep);
            WindPlotModel8Day.Axes.Add(verticalAxis);
            // The thresholds go through the same unit conversion (with the extra argument 2) so
            // that the bands line up with the plotted values.
            double safeVisibility = UnitConversionHelper.DistanceConversion(WeatherItem.DataPoint.VisibilitySafeMetres, 2, WeatherItem.DataPoint.VisibilityUnit);
            double minVisibility = UnitConversionHelper.DistanceConversion(WeatherItem.DataPoint.VisibilityMinMetres, 2, WeatherItem.DataPoint.VisibilityUnit);
            // SAFE runs from the safe threshold to the top of the axis, RISKY lies between the two
            // thresholds, and UNSAFE runs from the bottom of the axis to the minimum threshold; an
            // alpha of 99 out of 255 keeps the line visible through the fills.
            WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("SAFE", safeVisibility, axisMaximum, OxyColor.FromAColor(99, OxyColors.Green)));
            WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("RISKY", safeVisibility, minVisibility, OxyColor.FromAColor(99, OxyColors.Orange)));
            WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", axisMinimum, minVisibility, OxyColor.FromAColor(99, OxyColors.Red)));
            // Passing true tells OxyPlot that the data changed as well as the layout, so the
            // rebuilt series and axes are picked up.
            WindPlotModel8Day.InvalidatePlot(true);
        }

        /// <summary>
        /// Builds the same chart from CurrentWeatherDayHours into WindPlotModelHourly, with at most
        /// 25 hourly points (indices 0 to 24).
        /// </summary>
        public override void SetupHourlyWindProfile()
        {
            GraphHelper.SetStandardGraphLegend(WindPlotModelHourly);
            LineSeries lineSeries = GraphHelper.StandardGraphLineSeries("Visibility", OxyColors.Yellow);
            CategoryAxis categoryAxis = GraphHelper.StandardGraphHorizontalAxis();
            short index = 0;
            double? maxValue = null;
            double? minValue = null;
            // The hourly points are copied into a list so the loop can check Count and read by
            // index.
            List<WeatherDataPointExtended> hourlyPoints = CurrentWeatherDayHours.HourlyDataPoints.ToList<WeatherDataPointExtended>();
            int labelInterval = 3;
            // The counter starts equal to the interval, so point 0 gets a label; it resets to 0
            // and counts up, so labels fall on indices 0, 3, 6, and so on.
            int labelCounter = 3;
            for (; ; )
            {
                // The loop ends when the hours run out; with no hours no points are added and the
                // axis falls back to 0 to 10.
                if (hourlyPoints.Count > index)
                {
                    if (labelCounter == labelInterval)
                    {
                        categoryAxis.Labels.Add(hourlyPoints[index].HourShortDescription);
                        labelCounter = 0;
                    }
                    else
                    {
                        // Unlabelled hours still add a null label so that the category positions
                        // stay matched to point indices.
                        categoryAxis.Labels.Add(null);
                    }
                    labelCounter++;
                    double visibility = UnitConversionHelper.DistanceConversion(hourlyPoints[index].Visibility, WeatherItem.DataPoint.VisibilityUnit);
                    lineSeries.Points.Add(new DataPoint(index, visibility));
                    if (maxValue.HasValue)
                    {
                        if (visibility > maxValue.GetValueOrDefault())
                        {
                            maxValue = visibility;
                        }
                    }
                    else
                    {
                        maxValue = visibility;
                    }
                    if (minValue.HasValue)
                    {
                        if (visibility < minValue.GetValueOrDefault())
                        {
                            minValue = visibility;
                        }
                    }
                    else
                    {
                        minValue = visibility;
                    }
                }
                else
                {
                    break;
                }
                index += 1;
                // After index 24 is plotted, index becomes 25 and the loop stops, so a longer list
                // is cut to 25 points.
                if (index > 24)
                {
                    break;
                }
            }
            WindPlotModelHourly.Series.Clear();
            WindPlotModelHourly.Axes.Clear();
            WindPlotModelHourly.Annotations.Clear();
            WindPlotModelHourly.Series.Add(lineSeries);
            WindPlotModelHourly.Axes.Add(categoryAxis);
            double marginPercent = 20.0;
            double axisMaximum;
            if (maxValue.HasValue)
            {
                double maxMargin = marginPercent / 100.0 * System.Math.Abs(maxValue.Value);
                axisMaximum = maxValue.Value + maxMargin;
            }
            else
            {
                axisMaximum = 10.0;
            }
            double axisMinimum;
            if (minValue.HasValue)
            {
                double minMargin = marginPercent / 100.0 * System.Math.Abs(minValue.Value);
                axisMinimum = minValue.Value - minMargin;
            }
            else
            {
                axisMinimum = 0.0;
            }
            if (System.Math.Abs(axisMinimum - axisMaximum) < 1E-05)
            {
                axisMaximum += System.Math.Abs(axisMaximum);
            }
            int majorStepCount = 6;
            double majorStep = System.Math.Round(System.Math.Abs(axisMaximum) / majorStepCount, MidpointRounding.AwayFromZero);
            if (majorStep < 1.0)
            {
                majorStep = 1.0;
            }
            LinearAxis verticalAxis = GraphHelper.StandardGraphVerticalAxis(WeatherItem.DataPoint.DistanceUnitDescription, axisMaximum, axisMinimum, majorStep);
            WindPlotModelHourly.Axes.Add(verticalAxis);
            double safeVisibility = UnitConversionHelper.DistanceConversion(WeatherItem.DataPoint.VisibilitySafeMetres, 2, WeatherItem.DataPoint.VisibilityUnit);
            double minVisibility = UnitConversionHelper.DistanceConversion(WeatherItem.DataPoint.VisibilityMinMetres, 2, WeatherItem.DataPoint.VisibilityUnit);
            WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("SAFE", safeVisibility, axisMaximum, OxyColor.FromAColor(99, OxyColors.Green)));
            WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("RISKY", safeVisibility, minVisibility, OxyColor.FromAColor(99, OxyColors.Orange)));
            WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", axisMinimum, minVisibility, OxyColor.FromAColor(99, OxyColors.Red)));
            WindPlotModelHourly.InvalidatePlot(true);
        }

		/// <summary>
		/// Moves the unit through the cycle 0→1→2→3→4→5→1; 0 only leaves the cycle and is never
		/// returned to, and any other value leaves the unit as it is.
		/// </summary>
		public void ToggleVisibilityUnit()
		{
            if (WeatherItem.DataPoint.VisibilityUnit == 0)
            {
                WeatherHelper.SetVisibilityUnit(WeatherItem, 1, true);
            }
            else
            {
                if (WeatherItem.DataPoint.VisibilityUnit == 1)
                {
                    WeatherHelper.SetVisibilityUnit(WeatherItem, 2, true);
                }
                else
                {
                    if (WeatherItem.DataPoint.VisibilityUnit == 2)
                    {
                        WeatherHelper.SetVisibilityUnit(WeatherItem, 3, true);
                    }
                    else
                    {
                        if (WeatherItem.DataPoint.VisibilityUnit == 3)
                        {
                            WeatherHelper.SetVisibilityUnit(WeatherItem, 4, true);
                        }
                        else
                        {
                            if (WeatherItem.DataPoint.VisibilityUnit == 4)
                            {
                                WeatherHelper.SetVisibilityUnit(WeatherItem, 5, true);
                            }
                            else
                            {
                                if (WeatherItem.DataPoint.VisibilityUnit == 5)
                                {
                                    WeatherHelper.SetVisibilityUnit(WeatherItem, 1, true);
                                }
                            }
                        }
                    }
                }
            }

            // The current day is set again before the daily chart is rebuilt, so both follow the
            // newly set unit.
            SetCurrentWeatherDay();
			SetupDailyForecastGraph();
		}
	}
}
