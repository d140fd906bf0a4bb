/*
 * Drives the UV index weather dialog. SaveUserSettingsIfNecessary copies only the ignore-UV flag
 * onto CurrentUser and then hands over to the base class. SetupDailyForecastGraph and
 * SetupHourlyWindProfile each rebuild their plot model from raw UV index values, with no unit
 * conversion. They compute a padded vertical range and step in the same way as the temperature
 * dialog. The graphs are shaded with fixed bands at 3 and 6 rather than user thresholds.
 */
using GarveRen;
using GarveRen.DataObjects;
using System;
using System.Linq;
using Xamarin.Forms;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.ViewModels;

namespace Alvoro.ViewModels
{
    // UvIndexDialogViewModel is the view model for the UV Index weather info dialog
    public class UvIndexDialogViewModel : BaseWeatherDialogViewModel
    {
		// Constructor, passes parameters on to BaseWeatherDialogViewModel to be stored for this class's use
		// and sets the title
		public UvIndexDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location) : base(iocContainer, weatherItem, location)
		{
			// The title is the app title with a UV suffix appended.
			Title = iocContainer.AppContextManager.AppTitle() + " - UV INDEX";
		}

		// SaveUserSettingsIfNecessary controls updating the user settings with new uv index-specific
		// configuration, only one setting is updated (the ignore index toggle) so the others are not stored by this
		// class
		public override async System.Threading.Tasks.Task SaveUserSettingsIfNecessary()
		{
			// With no current user nothing is copied, but the base save still runs.
			if (CurrentUser != null)
			{
				// Only the ignore flag is compared and copied here.
				if (
					// did the user specific ignore index flag change
					(CurrentUser.IgnoreWeatherUvSafetyIndex == WeatherItem.DataPoint.IgnoreUvIndex))
				{
					// if it did not change do nothing!
				}
				else
				{
					// toggle changed, update
					CurrentUser.IgnoreWeatherUvSafetyIndex = WeatherItem.DataPoint.IgnoreUvIndex;
				}
			}

			// The base save runs on every path.
			await base.SaveUserSettingsIfNecessary();
		}

		// SetupDailyForecastGraph adds the UV Index-specific information to the 8-day graph 
		public override void SetupDailyForecastGraph()
		{
			GraphHelper.SetStandardGraphLegend(WindPlotModel8Day);

			// The daily graph has one yellow series for the forecast UV value of each day.
			var lineSeries = GraphHelper.StandardGraphLineSeries("Average UV Index", OxyPlot.OxyColors.Yellow);
			var horAx = GraphHelper.StandardGraphHorizontalAxis();
			short i = 0;
			double? yMaxValue = null, yMinValue = null;

			foreach (WeatherDataPointExtended dataPoint in WeatherItem.DailyForecast)
			{
				horAx.Labels.Add(dataPoint.DayShortDescription);

				// UV index has no unit, so the raw value is plotted.
				var convertToDisplay = dataPoint.UVIndex;
				lineSeries.Points.Add(new OxyPlot.DataPoint(i, convertToDisplay));

				if (!yMaxValue.HasValue || (convertToDisplay > yMaxValue))
					yMaxValue = convertToDisplay;

				if (!yMinValue.HasValue || (convertToDisplay < yMinValue))
					yMinValue = convertToDisplay;

				i++;
			}

			// The model is cleared first so repeated calls don't stack series or bands.
			WindPlotModel8Day.Series.Clear();
			WindPlotModel8Day.Axes.Clear();
			WindPlotModel8Day.Annotations.Clear();
			WindPlotModel8Day.Series.Add(lineSeries);
			WindPlotModel8Day.Axes.Add(horAx);

			var vertExtraSizePercent = 20.0;
			// The padding is 20% of each bound's magnitude, so a peak of 8 gives 9.6 and a minimum
			// of 0 stays 0.
			var vertMax = yMaxValue.HasValue ? yMaxValue.Value + vertExtraSizePercent / 100.0 * Math.Abs(yMaxValue.Value)  : 10.0;
			var vertMin = yMinValue.HasValue ? yMinValue.Value - vertExtraSizePercent / 100.0 * Math.Abs(yMinValue.Value)  : 0.0;

			if (Math.Abs(vertMin - vertMax) < 0.00001)
				vertMax += Math.Abs(vertMax);

			int numberVerticalSteps = 6;
			// With vertMax at 9.6 the step is 1.6, which rounds to 2; anything below 1 is raised
			// to 1.
			double stepSize = Math.Round(Math.Abs(vertMax) / numberVerticalSteps, MidpointRounding.AwayFromZero);
			if (stepSize < 1)
				stepSize = 1;

			// The vertical axis gets an empty title because UV values carry no unit.
			var verAx = GraphHelper.StandardGraphVerticalAxis("", vertMax, vertMin, stepSize);
			WindPlotModel8Day.Axes.Add(verAx);

			// red, yellow and green bars
			int veryHighValue = 6;
			int moderateValue = 3;

			// The bands are fixed: red from 6 to vertMax, yellow from 3 to 6, and green from
			// vertMin to 3, whatever the data.
			WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", veryHighValue, vertMax, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Red)));
			WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("RISKY", moderateValue, veryHighValue, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Yellow)));
			WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("SAFE", vertMin, moderateValue, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Green)));

			// The plot is redrawn with its new data.
			WindPlotModel8Day.InvalidatePlot(true);
		}

		// SetupHourlyWindProfile adds the UV Index-specific information to the hourly graph 
		public override void SetupHourlyWindProfile()
		{
			// Unlike the temperature hourly graph, this one sets a legend and leaves the plot
			// colours as they are.
			GraphHelper.SetStandardGraphLegend(WindPlotModelHourly);

			var lineSeries = GraphHelper.StandardGraphLineSeries("UV Index", OxyPlot.OxyColors.Yellow);
			var horAx = GraphHelper.StandardGraphHorizontalAxis();
			short i = 0;
			double? yMaxValue = null, yMinValue = null;

			// The hours are copied into a list so they can be indexed by i.
			var hourly = CurrentWeatherDayHours.HourlyDataPoints.ToList();

			int deltaDescription = 3;
			// Hours 0, 3, 6 and so on get labels and the others get null, so labels stay aligned
			// with points.
			int hourDeltaDescription = 3;

			while (hourly.Count > i)
			{
				if (hourDeltaDescription == deltaDescription)
				{
					horAx.Labels.Add(hourly[i].HourShortDescription);
					hourDeltaDescription = 0;
				}
				else
				{
					horAx.Labels.Add(null);
				}
				hourDeltaDescription++;
				// The raw hourly UV index is plotted, despite the variable's name.
				var convertToDisplayTemp = hourly[i].UVIndex;
				lineSeries.Points.Add(new OxyPlot.DataPoint(i, convertToDisplayTemp));

				if (!yMaxValue.HasValue || (convertToDisplayTemp > yMaxValue))
					yMaxValue = convertToDisplayTemp;

				if (!yMinValue.HasValue || (convertToDisplayTemp < yMinValue))
					yMinValue = convertToDisplayTemp;

				i++;

				// The loop stops once i passes 24, so at most 25 hours are plotted.
				if (i > 24)
					break;
			}

			// The hourly model is cleared before refilling.
			WindPlotModelHourly.Series.Clear();
			WindPlotModelHourly.Axes.Clear();
			WindPlotModelHourly.Annotations.Clear();
			WindPlotModelHourly.Series.Add(lineSeries);
			WindPlotModelHourly.Axes.Add(horAx);

			var vertExtraSizePercent = 20.0;
			// The padding and no-data defaults match the daily graph.
			var vertMax = yMaxValue.HasValue ? yMaxValue.Value + vertExtraSizePercent / 100.0 * Math.Abs(yMaxValue.Value) : 10.0;
			var vertMin = yMinValue.HasValue ? yMinValue.Value - vertExtraSizePercent / 100.0 * Math.Abs(yMinValue.Value) : 0.0;

			if (Math.Abs(vertMin - vertMax) < 0.00001)
				vertMax += Math.Abs(vertMax);

			int numberVerticalSteps = 6;
			// The step is vertMax divided into six, rounded, with 1 as the floor.
			double stepSize = Math.Round(Math.Abs(vertMax) / numberVerticalSteps, MidpointRounding.AwayFromZero);
			if (stepSize < 1)
				stepSize = 1;

			// The hourly vertical axis is untitled.
			var verAx = GraphHelper.StandardGraphVerticalAxis("", vertMax, vertMin, stepSize);
			WindPlotModelHourly.Axes.Add(verAx);

			// red, yellow and green bars
			int veryHighValue = 6;
			int moderateValue = 3;

			// The fixed bands at 3 and 6 are drawn as on the daily graph.
			WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", veryHighValue, vertMax, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Red)));
			WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("RISKY", moderateValue, veryHighValue, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Yellow)));
			WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("SAFE", vertMin, moderateValue, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Green)));

			// The hourly plot is redrawn.
			WindPlotModelHourly.InvalidatePlot(true);
		}

	}
}
