/*
 * Builds the row template for a daily forecast list in the weather popup, entirely in code. Styled
 * and Bound each modify the element they are given and return it, so they can be nested inside
 * collection initializers. The template gives every row a day column with a weather image, a
 * summary, a line of wind and temperature details, and a safety description, and tints the whole
 * row by SafetyIndexColor.
 */
using Rg.Plugins.Popup.Pages;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using GarveRen.Screens.Dialogs.Weather;

namespace GarveRen.Screens.Dialogs
{
    public partial class WeatherDialog : PopupPage, IDisposable
    {
        /// <summary>
        /// Uses a dynamic resource, so the style is looked up by key in the resource dictionaries
        /// and follows later changes to that resource.
        /// </summary>
        private static T Styled<T>(T element, string styleKey) where T : VisualElement
        {
            element.SetDynamicResource(VisualElement.StyleProperty, styleKey);
            return element;
        }

        /// <summary>
        /// The path is resolved against the element's BindingContext, which in a list cell is the
        /// row's item, for example WeatherImage or Summary.
        /// </summary>
        private static T Bound<T>(T element, BindableProperty property, string path) where T : BindableObject
        {
            element.SetBinding(property, path);
            return element;
        }

        /// <summary>
        /// The factory runs each time the list needs a cell, so every row gets its own new view
        /// tree.
        /// </summary>
        private DataTemplate LoadDataTemplate() => new DataTemplate( () =>
        {
            // Children with no binding of their own, such as SafetyIndexAndImageContentView,
            // inherit the cell's binding context from their parent layout.
            return new ViewCell()
            {
                View = Bound(Styled(new StackLayout()
                {
                    Children =  {
                           Styled(new StackLayout{
                               Children={
                                   Styled(new Label(), "label_dayShortDescription"),
                                   Bound(Styled(new Image(), "image_weather"), Image.SourceProperty, "WeatherImage")
                               }
                            }, "layout_day_shortDescription"),
                           Styled(new StackLayout
                           {
                               Children = {
                                   Bound(Styled(new Label(), "labelVeryTinyNoMargin"), Label.TextProperty, "Summary"),
                                   Styled(new StackLayout
                                   {
                                       Children = {
                                           Bound(Styled(new Image(), "image_grid_item"), Image.SourceProperty, "WindDirectionImage"),

                                           Bound(Styled(new Label(), "label_windDirectionAndBearing"), Label.TextProperty, "WindDirectionAndBearingDescription"),
                                           Bound(Styled(new Label() { HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center }, "labelSmallNoMarginBold"), Label.TextProperty, "WindAndGustSpeedDescription"),
                                           Bound(Styled(new Label() { HorizontalOptions = LayoutOptions.End }, "labelSmallNoMarginBold"), Label.TextProperty, "LowHighTemperatureDescription"),
                                           new SafetyIndexAndImageContentView()
                                       }
                                   }, "layout_weather_grid_item_detail"),
                                   Bound(Styled(new Label(), "label_weather_grid_item_safety_description"), Label.TextProperty, "SafetyLongDescription")
                               }
                           }, "layout_weather_grid_item_master")
                    }
                }, "layout_standard_horizontal_list_item"), VisualElement.BackgroundColorProperty, "SafetyIndexColor"),
            };
        });
    }
}
