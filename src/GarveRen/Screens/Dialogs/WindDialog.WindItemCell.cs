/*
 * Builds in code one list row for wind entries, as a ViewCell whose background, images and texts
 * are bound by property name to whatever item becomes its binding context. The row shows a
 * WeatherDayHourContentView above a horizontal strip made of a direction icon, direction text,
 * speed text and a block with a speed-percent label over an image. Styles are set as dynamic
 * resources by key, so the row picks up changes to those resources at runtime. Each call builds a
 * new, separate view tree.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarveRen.Screens.Dialogs.Weather;

namespace GarveRen.Screens.Dialogs
{
    public partial class WindDialog : PopupPage, IDisposable
    {
        private static ViewCell CreateWindItemCell()
        {
            // This label and the image below are stacked in safetyLayout, which is added last to
            // the strip and so sits at its right end.
            var speedPercentLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            speedPercentLabel.SetDynamicResource(VisualElement.StyleProperty, "labelTinyNoMargin");
            speedPercentLabel.SetBinding(Label.TextProperty, "WindSpeedPercDescription");

            var speedImage = new Image();
            speedImage.SetDynamicResource(VisualElement.StyleProperty, "image_safety_index");
            speedImage.SetBinding(Image.SourceProperty, "WindSpeedImage");

            var safetyLayout = new StackLayout();
            safetyLayout.SetDynamicResource(VisualElement.StyleProperty, "layout_safetyIndexAndImage");
            safetyLayout.Children.Add(speedPercentLabel);
            safetyLayout.Children.Add(speedImage);

            var directionImage = new Image();
            directionImage.SetDynamicResource(VisualElement.StyleProperty, "image_grid_item");
            directionImage.SetBinding(Image.SourceProperty, "WindDirectionImage");

            var directionLabel = new Label();
            directionLabel.SetDynamicResource(VisualElement.StyleProperty, "label_standard_noMargin_mediumWidth");
            directionLabel.SetBinding(Label.TextProperty, "WindDirectionAndBearingDescription");

            // CenterAndExpand gives this label the spare width in the strip, and tail truncation
            // cuts off text that does not fit.
            var speedLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            speedLabel.SetDynamicResource(VisualElement.StyleProperty, "labelStandardNoMargin");
            speedLabel.SetBinding(Label.TextProperty, "WindAndGustSpeedDescription");

            var detailsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The order of these adds sets the left-to-right order in the horizontal strip.
            detailsLayout.Children.Add(directionImage);
            detailsLayout.Children.Add(directionLabel);
            detailsLayout.Children.Add(speedLabel);
            detailsLayout.Children.Add(safetyLayout);

            var itemLayout = new StackLayout();
            itemLayout.SetDynamicResource(VisualElement.StyleProperty, "layout_standard_horizontal_list_item");
            // Each row is tinted by the WindSpeedColor of its own item.
            itemLayout.SetBinding(VisualElement.BackgroundColorProperty, "WindSpeedColor");
            // No bindings are set on this view, so it works only from the binding context it
            // inherits from the cell.
            itemLayout.Children.Add(new WeatherDayHourContentView());
            itemLayout.Children.Add(detailsLayout);

            return new ViewCell { View = itemLayout };
        }
    }
}
