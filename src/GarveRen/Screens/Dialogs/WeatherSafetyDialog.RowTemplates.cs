/*
 * Builds in code the list-row cells for this dialog: one row led by WeatherDayHourContentView and
 * one led by a day label, each returned as a fresh ViewCell. Both rows tint their background from
 * the item's SafetyIndexColor and show its WeatherImage. Both then append the shared summary and
 * safety block from CreateSafetyMasterLayout, which differs between them only in the rating text
 * style. Styles are looked up by key as dynamic resources, so they follow later changes to the
 * resources, and every binding resolves against the row's binding context.
 */
using System;
using GarveRen.Screens.Dialogs.Weather;
using Xamarin.Forms;

namespace GarveRen.Screens.Dialogs
{
    public partial class WeatherSafetyDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
    {
        /// <summary>
        /// Builds the row led by WeatherDayHourContentView, then the weather picture, then the
        /// shared block. Each call creates new views, so no view is shared between rows.
        /// </summary>
        private static ViewCell CreateSafetyItemCell()
        {
            var itemLayout = new StackLayout();
            itemLayout.SetDynamicResource(VisualElement.StyleProperty, "layout_standard_horizontal_list_item");
            // The whole row's colour follows the item's rating colour, so each row is tinted by
            // its own rating.
            itemLayout.SetBinding(VisualElement.BackgroundColorProperty, "SafetyIndexColor");
            itemLayout.Children.Add(new WeatherDayHourContentView());

            var weatherImage = new Image();
            weatherImage.SetDynamicResource(VisualElement.StyleProperty, "image_weather");
            weatherImage.SetBinding(Image.SourceProperty, "WeatherImage");
            itemLayout.Children.Add(weatherImage);

            // The rating text here takes the small bold style; the daily row passes
            // labelStandardNoMargin instead.
            itemLayout.Children.Add(CreateSafetyMasterLayout("labelSmallNoMarginBoldStart"));

            return new ViewCell { View = itemLayout };
        }

        /// <summary>
        /// Builds the template for one daily row: the day and its weather picture, then the same
        /// summary and safety parts as the hourly row.
        /// </summary>
        private static ViewCell CreateDailySafetyItemCell()
        {
            var itemLayout = new StackLayout();
            itemLayout.SetDynamicResource(VisualElement.StyleProperty, "layout_standard_horizontal_list_item");
            itemLayout.SetBinding(VisualElement.BackgroundColorProperty, "SafetyIndexColor");

            var dayLayout = new StackLayout();
            dayLayout.SetDynamicResource(VisualElement.StyleProperty, "layout_day_shortDescription");
            var dayLabel = new Label();
            dayLabel.SetDynamicResource(VisualElement.StyleProperty, "label_dayShortDescription");
            dayLayout.Children.Add(dayLabel);
            // The negative top margin lifts the picture 10 units up into the space under the day
            // label.
            var weatherImage = new Image { Margin = new Thickness(0, -10, 0, 0) };
            weatherImage.SetDynamicResource(VisualElement.StyleProperty, "image_safety_index");
            weatherImage.SetBinding(Image.SourceProperty, "WeatherImage");
            dayLayout.Children.Add(weatherImage);
            itemLayout.Children.Add(dayLayout);

            itemLayout.Children.Add(CreateSafetyMasterLayout("labelStandardNoMargin"));

            return new ViewCell { View = itemLayout };
        }

        /// <summary>
        /// Builds the summary and safety parts both rows share; the rating text takes the given
        /// style.
        /// </summary>
        private static StackLayout CreateSafetyMasterLayout(string safetyIndexStyle)
        {
            var masterLayout = new StackLayout();
            masterLayout.SetDynamicResource(VisualElement.StyleProperty, "layout_weather_grid_item_master");

            var summaryLabel = new Label();
            summaryLabel.SetDynamicResource(VisualElement.StyleProperty, "labelVeryTinyNoMargin");
            summaryLabel.SetBinding(Label.TextProperty, "Summary");
            masterLayout.Children.Add(summaryLabel);

            var detailLayout = new StackLayout();
            detailLayout.SetDynamicResource(VisualElement.StyleProperty, "layout_weather_grid_item_detail");

            var safetyIndexLabel = new Label();
            safetyIndexLabel.SetDynamicResource(VisualElement.StyleProperty, safetyIndexStyle);
            safetyIndexLabel.SetBinding(Label.TextProperty, "SafetyIndexDescription");
            // StartAndExpand lets the rating text take the layout's spare room, so
            // SafetyIndexAndImageContentView is placed after that room.
            safetyIndexLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            detailLayout.Children.Add(safetyIndexLabel);
            detailLayout.Children.Add(new SafetyIndexAndImageContentView());
            masterLayout.Children.Add(detailLayout);

            // The long description is added after the detail layout, making it the last child of
            // the master layout.
            var safetyDescriptionLabel = new Label();
            safetyDescriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "label_weather_grid_item_safety_description");
            safetyDescriptionLabel.SetBinding(Label.TextProperty, "SafetyLongDescription");
            masterLayout.Children.Add(safetyDescriptionLabel);

            return masterLayout;
        }
    }
}
