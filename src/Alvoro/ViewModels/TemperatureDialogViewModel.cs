/*
 * Drives the temperature weather dialog by saving its temperature settings to the user and drawing
 * its two graphs. SaveUserSettingsIfNecessary copies the unit, minimum, maximum and ignore flag
 * from WeatherItem.DataPoint onto CurrentUser, then hands over to the base class.
 * SetupDailyForecastGraph plots each forecast day's apparent high and low. SetupHourlyWindProfile
 * plots up to 25 hourly temperatures. Both graphs are converted to
 * WeatherItem.DataPoint.TemperatureUnit and shaded red and green around the user's minimum and
 * maximum. ToggleTemperatureUnit changes that unit and then calls SetCurrentWeatherDayAndGraphs,
 * so the unit it sets is the one both graphs later read.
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
    // TemperatureDialogViewModel is the view model for the Temperature or 'Feels like' weather info dialog
    public class TemperatureDialogViewModel : BaseWeatherDialogViewModel
    {
		// Constructor, passes parameters on to BaseWeatherDialogViewModel to be stored for this class's use
		// and sets the title
		public TemperatureDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location) : base(iocContainer, weatherItem, location)
		{
			// The title is the app title with a fixed suffix appended.
			Title = iocContainer.AppContextManager.AppTitle() + " - TEMPERATURE";
		}

		// SaveUserSettingsIfNecessary controls updating the user settings with new temperature-specific
		// configuration, called whenever the 'save' button is clicked
		public override async System.Threading.Tasks.Task SaveUserSettingsIfNecessary()
		{
			// With no current user nothing is copied, but the base save below still runs.
			if (CurrentUser != null)
			{
				// Nothing is copied only when all four values are equal; if any single one
				// differs, all four are copied together.
				if (
					// did the temperature unit change
					(CurrentUser.TemperatureUnit == WeatherItem.DataPoint.TemperatureUnit) &&
					// did the temperature minimum change
					(CurrentUser.WeatherTemperatureMinimumCelsius == WeatherItem.DataPoint.TemperatureMinimumCelsius) &&
					// did the temperature maximum change
					(CurrentUser.WeatherTemperatureMaximumCelsius == WeatherItem.DataPoint.TemperatureMaximumCelsius) &&
					// did the user specific ignore index flag change
					(CurrentUser.IgnoreWeatherTemperatureSafetyIndex == WeatherItem.DataPoint.IgnoreTemperatureIndex))
				{
					// if none of those changed, do nothing!
				}
				else
				{
					// temperature unit, temperature minimum, temperature maximum, or ignore index flag is different,
					// so update the user's settings
					CurrentUser.IgnoreWeatherTemperatureSafetyIndex = WeatherItem.DataPoint.IgnoreTemperatureIndex;
					CurrentUser.WeatherTemperatureMinimumCelsius = WeatherItem.DataPoint.TemperatureMinimumCelsius;
					CurrentUser.WeatherTemperatureMaximumCelsius = WeatherItem.DataPoint.TemperatureMaximumCelsius;
					CurrentUser.TemperatureUnit = WeatherItem.DataPoint.TemperatureUnit;
				}
			}

			// The base save runs on every path, including a null user and unchanged settings.
			await base.SaveUserSettingsIfNecessary();
		}

		// SetupDailyForecastGraph adds the Temperature-specific information to the 8-day graph 
		public override void SetupDailyForecastGraph()
		{
			GraphHelper.SetStandardGraphLegend(WindPlotModel8Day);

			// The daily graph has two series, the high in yellow and the low in red.
			var highSeries = GraphHelper.StandardGraphLineSeries("High", OxyPlot.OxyColors.Yellow);
			var lowSeries = GraphHelper.StandardGraphLineSeries("Low", OxyPlot.OxyColors.Red);
			var horAx = GraphHelper.StandardGraphHorizontalAxis();

			// The counter i is the x position for each day, so label n on the horizontal axis
			// lines up with point n in both series.
			short i = 0;
			// Both bounds stay null until the first day is read; an empty forecast leaves them
			// null and the defaults below apply.
			double? yMaxValue = null, yMinValue = null;

			foreach (WeatherDataPointExtended dataPoint in WeatherItem.DailyForecast)
			{
				horAx.Labels.Add(dataPoint.DayShortDescription);

				// The daily graph uses the apparent high and low, converted to the currently
				// selected unit.
				var convertToDisplayTempHigh = UnitConversionHelper.TemperatureConversion(dataPoint.ApparentHighTemperature, WeatherItem.DataPoint.TemperatureUnit);
				var convertToDisplayTempLow = UnitConversionHelper.TemperatureConversion(dataPoint.ApparentLowTemperature, WeatherItem.DataPoint.TemperatureUnit);

				highSeries.Points.Add(new OxyPlot.DataPoint(i, convertToDisplayTempHigh));
				lowSeries.Points.Add(new OxyPlot.DataPoint(i, convertToDisplayTempLow));

				// Both the high and the low are checked against both bounds, so the range covers
				// both series whatever their order on a given day.
				if (!yMaxValue.HasValue || (convertToDisplayTempHigh > yMaxValue))
					yMaxValue = convertToDisplayTempHigh;
				if (!yMaxValue.HasValue || (convertToDisplayTempLow > yMaxValue))
					yMaxValue = convertToDisplayTempLow;

				if (!yMinValue.HasValue || (convertToDisplayTempHigh < yMinValue))
					yMinValue = convertToDisplayTempHigh;
				if (!yMinValue.HasValue || (convertToDisplayTempLow < yMinValue))
					yMinValue = convertToDisplayTempLow;

				i++;
			}

			// The model is cleared before refilling, so repeated calls, such as after a unit
			// toggle, don't stack old series, axes or bands.
			WindPlotModel8Day.Series.Clear();
			WindPlotModel8Day.Axes.Clear();
			WindPlotModel8Day.Annotations.Clear();
			WindPlotModel8Day.Series.Add(highSeries);
			WindPlotModel8Day.Series.Add(lowSeries);
			WindPlotModel8Day.Axes.Add(horAx);

			var vertExtraSizePercent = 20.0;
			// Each bound is pushed outward by 20% of its magnitude; a max of 25 becomes 30, a min
			// of 10 becomes 8 and a min of -5 becomes -6. With no data the range is 0 to 10.
			var vertMax = yMaxValue.HasValue ? yMaxValue.Value + vertExtraSizePercent / 100.0 * Math.Abs(yMaxValue.Value)  : 10.0;
			var vertMin = yMinValue.HasValue ? yMinValue.Value - vertExtraSizePercent / 100.0 * Math.Abs(yMinValue.Value)  : 0.0;

			// If the padded bounds coincide, vertMax is raised by its own magnitude.
			if (Math.Abs(vertMin - vertMax) < 0.00001)
				vertMax += Math.Abs(vertMax);

			int numberVerticalSteps = 6;
			// The step is vertMax divided into six and rounded away from zero, with 1 as the
			// floor: 30 gives 5, 33 gives 5.5 and then 6, and 2 gives 0.33, which rounds to 0 and
			// is raised to 1.
			double stepSize = Math.Round(Math.Abs(vertMax) / numberVerticalSteps, MidpointRounding.AwayFromZero);
			if (stepSize < 1)
				stepSize = 1;

			// The vertical axis is titled with the unit description that matches the converted
			// values.
			var verAx = GraphHelper.StandardGraphVerticalAxis(WeatherItem.DataPoint.TemperatureUnitDescription, vertMax, vertMin, stepSize);
			WindPlotModel8Day.Axes.Add(verAx);

			// red, yellow and green bars
			var maximumTemperature = UnitConversionHelper.TemperatureConversion(WeatherItem.DataPoint.TemperatureMaximumCelsius, 1, WeatherItem.DataPoint.TemperatureUnit);
			// The user's Celsius minimum is converted with the same overload and unit as the
			// maximum above, so the bands share the plotted unit.
			var minimumTemperature = UnitConversionHelper.TemperatureConversion(WeatherItem.DataPoint.TemperatureMinimumCelsius, 1, WeatherItem.DataPoint.TemperatureUnit);

			// Three translucent bands are drawn: red from the user maximum up to vertMax, green
			// between minimum and maximum, and red from vertMin up to the minimum.
			WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", maximumTemperature, vertMax, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Red)));
			WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("SAFE", minimumTemperature, maximumTemperature, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Green)));
			WindPlotModel8Day.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", vertMin, minimumTemperature, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Red)));

			// The plot is invalidated with data update so the rebuilt series, axes and annotations
			// are redrawn.
			WindPlotModel8Day.InvalidatePlot(true);
		}

		// SetupHourlyWindProfile adds the Temperature-specific information to the hourly graph 
		public override void SetupHourlyWindProfile()
		{
			// The hourly graph sets white border and text colours and, unlike the daily graph,
			// makes no legend call.
			WindPlotModelHourly.PlotAreaBorderColor = OxyPlot.OxyColors.White;
			WindPlotModelHourly.TextColor = OxyPlot.OxyColors.White;

			var lineSeries = GraphHelper.StandardGraphLineSeries("", OxyPlot.OxyColors.Yellow);
			var horAx = GraphHelper.StandardGraphHorizontalAxis();
			short i = 0;
			double? yMaxValue = null, yMinValue = null;

			// The hours are copied into a list so the loop can index them by i.
			var hourly = CurrentWeatherDayHours.HourlyDataPoints.ToList();

			int deltaDescription = 3;
			// The counter starts equal to the spacing, so hour 0 is labelled, then hours 3, 6, 9
			// and so on.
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
					// A null label keeps the label count equal to the point count, so labels stay
					// aligned with x positions.
					horAx.Labels.Add(null);
				}
				hourDeltaDescription++;

				// The hourly graph plots the plain temperature, not the apparent value used by the
				// daily graph.
				var convertToDisplayTemp = UnitConversionHelper.TemperatureConversion(hourly[i].Temperature, WeatherItem.DataPoint.TemperatureUnit);
				lineSeries.Points.Add(new OxyPlot.DataPoint(i, convertToDisplayTemp));

				if (!yMaxValue.HasValue || (convertToDisplayTemp > yMaxValue))
					yMaxValue = convertToDisplayTemp;

				if (!yMinValue.HasValue || (convertToDisplayTemp < yMinValue))
					yMinValue = convertToDisplayTemp;

				i++;

				// The loop stops once i passes 24, so at most 25 points, at x 0 to 24, are
				// plotted.
				if (i > 24)
					break;
			}

			// The hourly model is cleared for the same reason as the daily one.
			WindPlotModelHourly.Series.Clear();
			WindPlotModelHourly.Axes.Clear();
			WindPlotModelHourly.Annotations.Clear();
			WindPlotModelHourly.Series.Add(lineSeries);
			WindPlotModelHourly.Axes.Add(horAx);

			var vertExtraSizePercent = 20.0;
			// The padding and defaults match the daily graph.
			var vertMax = yMaxValue.HasValue ? yMaxValue.Value + vertExtraSizePercent / 100.0 * Math.Abs(yMaxValue.Value) : 10.0;
			var vertMin = yMinValue.HasValue ? yMinValue.Value - vertExtraSizePercent / 100.0 * Math.Abs(yMinValue.Value) : 0.0;

			if (Math.Abs(vertMin - vertMax) < 0.00001)
				vertMax += Math.Abs(vertMax);

			int numberVerticalSteps = 6;
			// The step rule matches the daily graph.
			double stepSize = Math.Round(Math.Abs(vertMax) / numberVerticalSteps, MidpointRounding.AwayFromZero);
			if (stepSize < 1)
				stepSize = 1;

			var verAx = GraphHelper.StandardGraphVerticalAxis(WeatherItem.DataPoint.TemperatureUnitDescription, vertMax, vertMin, stepSize);
			WindPlotModelHourly.Axes.Add(verAx);

			// red, yellow and green bars
			var maximumTemperature = UnitConversionHelper.TemperatureConversion(WeatherItem.DataPoint.TemperatureMaximumCelsius, 1, WeatherItem.DataPoint.TemperatureUnit);
			var minimumTemperature = UnitConversionHelper.TemperatureConversion(WeatherItem.DataPoint.TemperatureMinimumCelsius, 1, WeatherItem.DataPoint.TemperatureUnit);

			// The bands match the daily graph but are bounded by the hourly range.
			WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", maximumTemperature, vertMax, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Red)));
			WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("SAFE", minimumTemperature, maximumTemperature, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Green)));
			WindPlotModelHourly.Annotations.Add(GraphHelper.StandardGraphRectangleAnnotation("UNSAFE", vertMin, minimumTemperature, OxyPlot.OxyColor.FromAColor(99, OxyPlot.OxyColors.Red)));

			// The plot is redrawn with its new data.
			WindPlotModelHourly.InvalidatePlot(true);
		}

		// ToggleTemperatureUnit switches to another unit of temperature between metric, imperial, or other, cycling through the options 
		public void ToggleTemperatureUnit()
		{
			// The unit steps 0 to 1, then through 8, and 8 wraps back to 1, so 0 is reached only
			// as a starting value; any value outside 0 to 8 is left unchanged.
			if (WeatherItem.DataPoint.TemperatureUnit == 0)
				WeatherHelper.SetTemperatureUnit(WeatherItem, 1, true);
			else if (WeatherItem.DataPoint.TemperatureUnit == 1)
				WeatherHelper.SetTemperatureUnit(WeatherItem, 2, true);
			else if (WeatherItem.DataPoint.TemperatureUnit == 2)
				WeatherHelper.SetTemperatureUnit(WeatherItem, 3, true);
			else if (WeatherItem.DataPoint.TemperatureUnit == 3)
				WeatherHelper.SetTemperatureUnit(WeatherItem, 4, true);
			else if (WeatherItem.DataPoint.TemperatureUnit == 4)
				WeatherHelper.SetTemperatureUnit(WeatherItem, 5, true);
			else if (WeatherItem.DataPoint.TemperatureUnit == 5)
				WeatherHelper.SetTemperatureUnit(WeatherItem, 6, true);
			else if (WeatherItem.DataPoint.TemperatureUnit == 6)
				WeatherHelper.SetTemperatureUnit(WeatherItem, 7, true);
			else if (WeatherItem.DataPoint.TemperatureUnit == 7)
				WeatherHelper.SetTemperatureUnit(WeatherItem, 8, true);
			else if (WeatherItem.DataPoint.TemperatureUnit == 8)
				WeatherHelper.SetTemperatureUnit(WeatherItem, 1, true);

			// This runs after the unit is set, so whatever it recomputes reads the new unit.
			SetCurrentWeatherDayAndGraphs();
		}
	}
}
