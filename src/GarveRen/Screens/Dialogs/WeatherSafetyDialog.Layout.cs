/*
 * Builds the popup's whole view tree in code. It sets a scale animation, then a title view above a
 * content stack holding a navigation bar, a daily graph, a daily list, an hourly graph and an
 * hourly list. A five-column bottom menu follows, whose buttons call their tap handlers. Lists,
 * hourly-list visibility and button colors bind by path, so their data comes from whatever
 * BindingContext is set.
 */
using System;
using GarveRen.Screens.Dialogs.Weather;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    public partial class WeatherSafetyDialog : PopupPage, IDisposable
    {
        public enum PopupState
        {
            PullDown,
            PullUp,
            FullyOpen
        }

        private StackLayout layoutMain;
        private TitleContentView controlTitleView;
        private StackLayout layoutMaster;
        private WeatherNavigationBarContentView controlWeatherNavigationBarView;
        private WeatherDailyForecastGraphContentView layoutDailyForecastGraph;
        private StackLayout layoutDailyForecastGrid;
        private StackLayout layoutHourlyForecastGraph;
        private StackLayout layoutHourlyForecastGrid;
        private ListView listViewHourlyForecastGrid;

        /// <summary>
        /// Every section is added to layoutMaster at once. Content is assigned only at the end, so
        /// the popup shows nothing until the whole tree is built.
        /// </summary>
        private void InitializeComponent()
        {
            Animation = new ScaleAnimation
            {
                PositionIn = MoveAnimationOptions.Center,
                PositionOut = MoveAnimationOptions.Center,
                ScaleIn = 1.2,
                ScaleOut = 0.8,
                DurationIn = 10,
                DurationOut = 10,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true
            };

            layoutMain = new StackLayout();
            layoutMain.SetDynamicResource(StyleProperty, "pageLayoutMaster");

            controlTitleView = new TitleContentView();
            layoutMain.Children.Add(controlTitleView);

            layoutMaster = new StackLayout();
            layoutMaster.SetDynamicResource(StyleProperty, "pageLayoutContent");

            controlWeatherNavigationBarView = new WeatherNavigationBarContentView();
            layoutMaster.Children.Add(controlWeatherNavigationBarView);

            layoutDailyForecastGraph = new WeatherDailyForecastGraphContentView();
            layoutMaster.Children.Add(layoutDailyForecastGraph);

            // Daily forecast list
            layoutDailyForecastGrid = new StackLayout();
            layoutDailyForecastGrid.SetDynamicResource(StyleProperty, "pageLayoutContent");

            ListView listViewDailyForecastGrid = new ListView(ListViewCachingStrategy.RecycleElement);
            listViewDailyForecastGrid.SetDynamicResource(StyleProperty, "listview_standard");
            listViewDailyForecastGrid.ItemTemplate = new DataTemplate(CreateDailySafetyItemCell);
            listViewDailyForecastGrid.SetBinding(ListView.ItemsSourceProperty, "WeatherItem.DailyForecast", BindingMode.OneWay);
            listViewDailyForecastGrid.ItemTapped += DailyForecastList_Tapped;
            layoutDailyForecastGrid.Children.Add(listViewDailyForecastGrid);
            layoutMaster.Children.Add(layoutDailyForecastGrid);

            // Hourly forecast graph
            layoutHourlyForecastGraph = new StackLayout();
            layoutHourlyForecastGraph.SetDynamicResource(StyleProperty, "pageLayoutContent");
            layoutHourlyForecastGraph.Children.Add(new WeatherHourlyForecastGraphContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            });
            layoutHourlyForecastGraph.Children.Add(new WeatherClockOptionsContentView());
            layoutMaster.Children.Add(layoutHourlyForecastGraph);

            // Hourly forecast list
            layoutHourlyForecastGrid = new StackLayout();
            layoutHourlyForecastGrid.SetDynamicResource(StyleProperty, "pageLayoutContent");

            listViewHourlyForecastGrid = new ListView(ListViewCachingStrategy.RecycleElement);
            listViewHourlyForecastGrid.SetDynamicResource(StyleProperty, "listview_standard");
            listViewHourlyForecastGrid.ItemTemplate = new DataTemplate(CreateSafetyItemCell);
            listViewHourlyForecastGrid.SetBinding(ListView.ItemsSourceProperty, "CurrentWeatherDayHours.HourlyDataPoints", BindingMode.OneWay);
            listViewHourlyForecastGrid.ItemTapped += HourlyForecastList_Tapped;
            listViewHourlyForecastGrid.SetBinding(IsVisibleProperty, "HourlyForecastIsAvailable");
            layoutHourlyForecastGrid.Children.Add(listViewHourlyForecastGrid);
            layoutHourlyForecastGrid.Children.Add(new WeatherHourlyForecastNotAvailableContentView
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            });
            layoutHourlyForecastGrid.Children.Add(new WeatherClockOptionsContentView());
            layoutMaster.Children.Add(layoutHourlyForecastGrid);

            layoutMain.Children.Add(layoutMaster);

            // Bottom menu
            StackLayout layoutBottomMenu = new StackLayout();
            layoutBottomMenu.SetDynamicResource(StyleProperty, "layout_bottomMenu");

            Grid gridBottomMenu = new Grid
            {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            for (int i = 0; i < 5; i++)
                gridBottomMenu.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            gridBottomMenu.Children.Add(CreateBottomMenuButton(0, "DailyForecastGraphColor", DailyForecastGraph_OnClicked,
                "image_chart_bottomButton", "Daily", "Forecast"));
            gridBottomMenu.Children.Add(CreateBottomMenuButton(1, "DailyForecastGridColor", DailyForecastGrid_OnClicked,
                "image_outlook_bottomButton", "Daily", "Forecast"));
            gridBottomMenu.Children.Add(CreateBottomMenuButton(2, "HourlyForecastGraphColor", HourlyForecastGraph_OnClicked,
                "image_chart_bottomButton", "Hourly", "Forecast"));
            gridBottomMenu.Children.Add(CreateBottomMenuButton(3, "HourlyForecastGridColor", HourlyForecastGrid_OnClicked,
                "image_outlook_bottomButton", "Hourly", "Forecast"));
            gridBottomMenu.Children.Add(CreateBottomMenuButton(4, "SafetyIndexColor", Settings_OnClicked,
                "image_settings", "Safety", "Settings"));

            layoutBottomMenu.Children.Add(gridBottomMenu);
            layoutMain.Children.Add(layoutBottomMenu);

            Content = layoutMain;
        }

        /// <summary>
        /// Puts the button in row 0 of the given grid column, with its background bound to
        /// colorPath. For example, column 2 follows "HourlyForecastGraphColor" on the binding
        /// context.
        /// </summary>
        private StackLayout CreateBottomMenuButton(int column, string colorPath, EventHandler tapped,
            string imageStyle, string text, string secondaryText)
        {
            StackLayout button = new StackLayout();
            button.SetDynamicResource(StyleProperty, "bottomMenuButtonLayout");
            Grid.SetRow(button, 0);
            Grid.SetColumn(button, column);
            button.SetBinding(BackgroundColorProperty, colorPath);

            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += tapped;
            button.GestureRecognizers.Add(tapGesture);

            Image image = new Image();
            image.SetDynamicResource(StyleProperty, imageStyle);
            button.Children.Add(image);

            Label label = new Label { Text = text };
            label.SetDynamicResource(StyleProperty, "label_bottom_menu_button");
            button.Children.Add(label);

            Label labelSecondary = new Label { Text = secondaryText };
            labelSecondary.SetDynamicResource(StyleProperty, "label_bottom_menu_buttonSecondary");
            button.Children.Add(labelSecondary);

            return button;
        }
    }
}
