/*
 * Builds in code the row view for one wind item of the dialog's list. The row is a ViewCell whose
 * root StackLayout holds a short-description label and a horizontal row. That row shows the
 * direction image and text, the wind and gust speed text, and a block with the speed percentage
 * and safety image. Styles are dynamic resources looked up by key, so they follow resource changes
 * at runtime. Values come from bindings on property names, resolved against each cell's binding
 * context.
 */
using System;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;

namespace GarveRen.Screens.Dialogs
{
    public partial class WindDialog : PopupPage, IDisposable
    {
        private sealed partial class WindItemTemplate
        {
            /// <summary>
            /// Each call builds a new, separate tree and returns the ViewCell typed as object;
            /// binding paths are plain strings, so a misspelled name leaves that value unset rather
            /// than failing to compile.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var viewCell = new ViewCell();

                var description = new StackLayout();
                description.SetDynamicResource(VisualElement.StyleProperty, "layout_standard_horizontal_list_item");
                // Binding the background on the root tints the whole row by the item's
                // WindSpeedColor.
                description.SetBinding(VisualElement.BackgroundColorProperty, "WindSpeedColor");

                var shortDescription = new Label();
                shortDescription.SetDynamicResource(VisualElement.StyleProperty, "label_dayShortDescription");
                description.Children.Add(shortDescription);

                var widthHeight = new StackLayout();
                widthHeight.SetDynamicResource(VisualElement.StyleProperty, "layout_horizontal_full");

                var directionImage = new Image();
                directionImage.SetDynamicResource(VisualElement.StyleProperty, "image_grid_item");
                directionImage.SetBinding(Image.SourceProperty, "WindDirectionImage");
                widthHeight.Children.Add(directionImage);

                var directionLabel = new Label();
                directionLabel.SetDynamicResource(VisualElement.StyleProperty, "label_standard_noMargin_mediumWidth");
                directionLabel.SetBinding(Label.TextProperty, "WindDirectionAndBearingDescription");
                widthHeight.Children.Add(directionLabel);

                // CenterAndExpand lets the speed text take the width left between the direction
                // and safety blocks, and tail truncation shortens long text instead of wrapping
                // it.
                var speedLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                speedLabel.SetDynamicResource(VisualElement.StyleProperty, "labelStandardNoMargin");
                speedLabel.SetBinding(Label.TextProperty, "WindAndGustSpeedDescription");
                widthHeight.Children.Add(speedLabel);

                var safetyLayout = new StackLayout();
                safetyLayout.SetDynamicResource(VisualElement.StyleProperty, "layout_safetyIndexAndImage");

                var percLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                percLabel.SetDynamicResource(VisualElement.StyleProperty, "labelTinyNoMargin");
                percLabel.SetBinding(Label.TextProperty, "WindSpeedPercDescription");
                safetyLayout.Children.Add(percLabel);

                var safetyImage = new Image();
                safetyImage.SetDynamicResource(VisualElement.StyleProperty, "image_safety_index");
                safetyImage.SetBinding(Image.SourceProperty, "WindSpeedImage");
                safetyLayout.Children.Add(safetyImage);

                // The safety block is added after the speed label, so it is the last item in the
                // row.
                widthHeight.Children.Add(safetyLayout);
                description.Children.Add(widthHeight);

                // The root is assigned only after every child is in place.
                viewCell.View = description;
                return viewCell;
            }
        }
    }
}
