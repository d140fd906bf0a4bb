/*
 * Builds one row of the altitude profile list in code: a stack holding altitude, wind and gust,
 * and temperature labels, then a cloud group and a safety group. Each element's style is looked up
 * by key as a dynamic resource. Each bound value is named by a string property on the row's
 * binding context, so renaming a view-model property breaks the binding without any compile error.
 */
using System.Runtime.CompilerServices;
using Rg.Plugins.Popup.Pages;
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace GarveRen.Screens.Dialogs
{
	public partial class WindDialog : PopupPage
	{
		/// <summary>
		/// Returns a fresh cell on every call, so rows never share view instances.
		/// </summary>
		private static ViewCell CreateAltitudeProfileCell()
		{
			var itemLayout = new StackLayout();
			itemLayout.SetDynamicResource(VisualElement.StyleProperty, "layout_standard_horizontal_list_item");
			// The whole row is tinted by the item's safety colour, not just the safety column.
			itemLayout.SetBinding(VisualElement.BackgroundColorProperty, "SafetyIndexColor");

			var altitudeLabel = new Label();
			altitudeLabel.SetDynamicResource(VisualElement.StyleProperty, "label_altitudeProfile_column1");
			altitudeLabel.SetBinding(Label.TextProperty, "AltitudeDescription");
			// Children are added in display order, so moving an Add call reorders the columns.
			itemLayout.Children.Add(altitudeLabel);

			var windLabel = new Label();
			windLabel.SetDynamicResource(VisualElement.StyleProperty, "label_small_horizontalCentre_bold");
			windLabel.SetBinding(Label.TextProperty, "WindAndGustSpeedDescription");
			// A locally set value takes precedence over any vertical option the style sets.
			windLabel.VerticalOptions = LayoutOptions.Center;
			itemLayout.Children.Add(windLabel);

			var temperatureLabel = new Label();
			temperatureLabel.SetDynamicResource(VisualElement.StyleProperty, "label_altitudeProfile_column3");
			temperatureLabel.SetBinding(Label.TextProperty, "TemperatureDescription");
			itemLayout.Children.Add(temperatureLabel);

			var cloudLayout = new StackLayout();
			cloudLayout.SetDynamicResource(VisualElement.StyleProperty, "layout_altitudeProfile_cloud");

			var cloudLabel = new Label();
			cloudLabel.SetDynamicResource(VisualElement.StyleProperty, "label_tiny_white_centre");
			cloudLabel.SetBinding(Label.TextProperty, "CloudDescription");
			cloudLayout.Children.Add(cloudLabel);

			var cloudImage = new Image();
			cloudImage.SetDynamicResource(VisualElement.StyleProperty, "image_altitudeProfile_cloud");
			// The cloud image has no source binding, so its picture comes only from its style.
			cloudLayout.Children.Add(cloudImage);

			// The label and image are nested here so together they fill a single slot in the row.
			itemLayout.Children.Add(cloudLayout);

			var safetyLayout = new StackLayout();
			safetyLayout.SetDynamicResource(VisualElement.StyleProperty, "layout_safetyIndexAndImage");

			var safetyLabel = new Label();
			safetyLabel.SetDynamicResource(VisualElement.StyleProperty, "labelTinyNoMargin");
			safetyLabel.SetBinding(Label.TextProperty, "SafetyIndexDescription");
			safetyLabel.HorizontalOptions = LayoutOptions.Center;
			safetyLabel.HorizontalTextAlignment = TextAlignment.Center;
			safetyLayout.Children.Add(safetyLabel);

			var safetyImage = new Image();
			safetyImage.SetDynamicResource(VisualElement.StyleProperty, "image_safety_index");
			// The label and the image both read the safety index, one as text and one as an image
			// source.
			safetyImage.SetBinding(Image.SourceProperty, "SafetyIndexImage");
			safetyLayout.Children.Add(safetyImage);

			itemLayout.Children.Add(safetyLayout);

			return new ViewCell { View = itemLayout };
		}
	}
}
