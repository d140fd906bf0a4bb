/*
 * Builds OxyPlot parts that share one look for a dark background: white text, ticks and borders,
 * with font sizes and line thickness chosen by device idiom. A caller sets up a PlotModel's legend
 * in place, then adds the category horizontal axis, the linear vertical axis, line series and
 * shaded bands these methods return. Each builder returns a new object. Sizes come from three
 * private helpers that return larger values on tablets.
 */
using Xamarin.Forms;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;

namespace Alvoro.Helpers
{
    public static class GraphHelper
    {
        /// <summary>
        /// Changes the passed model in place. The legend sits outside the plot area, centred below
        /// it, with entries in one horizontal row.
        /// </summary>
        public static void SetStandardGraphLegend(PlotModel plotModel)
        {
            plotModel.LegendPlacement = LegendPlacement.Outside;
            plotModel.LegendPosition = LegendPosition.BottomCenter;
            plotModel.LegendOrientation = LegendOrientation.Horizontal;
            plotModel.LegendBorderThickness = 0;
            plotModel.LegendTextColor = OxyColors.White;
            plotModel.PlotAreaBorderColor = OxyColors.White;
            plotModel.TextColor = OxyColors.White;
            plotModel.LegendBorder = OxyColors.White;
            plotModel.LegendFontSize = GraphLegendFontSize();
        }

        public static CategoryAxis StandardGraphHorizontalAxis()
        {
            // Pan and zoom are off, so the category range stays fixed; ticks are centred on each
            // category.
            return new CategoryAxis()
            {
                FontSize = GraphAxisFontSize(),
                MajorGridlineStyle = LineStyle.Solid,
                IsTickCentered = true,
                IsPanEnabled = false,
                IsZoomEnabled = false,
                TextColor = OxyColors.White,
                TicklineColor = OxyColors.White,
                FontWeight = OxyPlot.FontWeights.Bold
            };
        }

        public static OxyPlot.Series.LineSeries StandardGraphLineSeries(string title, OxyColor color)
        {
            // CanonicalSpline draws a smoothed curve through the points; stroke width is 6 on
            // tablets and 2 otherwise.
            return new OxyPlot.Series.LineSeries
            {
                Title = title,
                InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline,
                Color = color,
                StrokeThickness = GraphLineThickness(),
                FontSize = GraphAxisFontSize(),
            };
        }

        /// <summary>
        /// Only Y limits are set, so the band covers the whole X range between minimumY and
        /// maximumY. It is drawn below the series so lines stay visible. Its label is white with
        /// alpha 99 of 255, making it semi-transparent.
        /// </summary>
        public static RectangleAnnotation StandardGraphRectangleAnnotation(string text,
                                                                     double minimumY,
                                                                     double maximumY,
                                                                     OxyColor fillColor)
        {
            return new RectangleAnnotation
            {
                Text = text,
                TextColor = OxyColor.FromAColor(99, OxyColors.White),
                MinimumY = minimumY,
                MaximumY = maximumY,
                Fill = fillColor,
                Layer = AnnotationLayer.BelowSeries,
                FontSize = GraphAxisFontSize()
            };
        }

        /// <summary>
        /// Maximum comes before minimum in the parameters, and pan and zoom are off. Axis ticks and
        /// the title use the same idiom-dependent font size.
        /// </summary>
        public static LinearAxis StandardGraphVerticalAxis(string title,
                                                               double maximumValue,
                                                               double minimumValue,
                                                               double majorStep)
        {
            return new LinearAxis
            {
                Position = AxisPosition.Left,
                Title = title,
                TitleColor = OxyColors.White,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Solid,
                AxisTitleDistance = 12,
                IsPanEnabled = false,
                IsZoomEnabled = false,
                Maximum = maximumValue,
                Minimum = minimumValue,
                MajorStep = majorStep,
                FontSize = GraphAxisFontSize(),
                TitleFontSize = GraphAxisFontSize(),
                TextColor = OxyColors.White,
                TicklineColor = OxyColors.White
            };
        }

        private static int GraphAxisFontSize()
        {
            // Tablets get 30, every other idiom gets 12; the legend size helper returns the same
            // values.
            return Device.Idiom == TargetIdiom.Tablet ? 30 : 12;
        }
        private static int GraphLegendFontSize()
        {
            return Device.Idiom == TargetIdiom.Tablet ? 30 : 12;
        }
        private static int GraphLineThickness()
        {
            return Device.Idiom == TargetIdiom.Tablet ? 6 : 2;
        }
    }
}
