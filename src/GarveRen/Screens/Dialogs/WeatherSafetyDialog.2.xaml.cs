using System;
using GarveRen.Screens.Dialogs.Weather;
using OxyPlot;
using OxyPlot.Series;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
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
        /// Controls must be built before UpdateControls runs, because it writes to the layout
        /// fields and would hit null references otherwise.
        /// </summary>
        public WeatherSafetyDialog()
        {
            InitializeComponent();
            UpdateControls();
        }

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
        /// Builds one tile of the bottom menu in row 0 at the given column; the grid has five equal
        /// star columns, so column runs 0 to 4.
        /// </summary>
        private StackLayout CreateBottomMenuButton(int column, string colorPath, EventHandler tapped,
            string imageStyle, string text, string secondaryText)
        {
            StackLayout button = new StackLayout();
            button.SetDynamicResource(StyleProperty, "bottomMenuButtonLayout");
            Grid.SetRow(button, 0);
            Grid.SetColumn(button, column);
            // The tile colour comes from the binding context through colorPath, so the highlight
            // of the active tab follows that property.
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

        public void UpdateControls()
        {
            // With no daily series loaded, nothing is set up, including the back command on the
            // navigation bar.
            if (MainController?.WeatherController?.WeatherItem?.DailyForecast?.Series == null)
                return;

            controlWeatherNavigationBarView.PageTitle = "NOAA Forecast";
            // Removes this popup with its animation; the command captures this page instance.
            controlWeatherNavigationBarView.ButtonBackCommand = new Command(
                async () => await PopupNavigation.Instance.RemovePageAsync(this, true));

            layoutMaster.IsVisible = true;
            layoutDailyForecastGraph.IsVisible = false;

            layoutHourlyForecastGraph.IsVisible = false;
            listViewHourlyForecastGrid.IsVisible = true;

            // The null check above guarantees the series exists here at the time of the call.
            DailyForecastPlotModel.Model = MainController?.WeatherController?.WeatherItem?.DailyForecast?.Series;
        }

        private void DailyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            // The cast throws if the list ever holds items of another type, since the daily list
            // is bound to DailyForecast.
            MainController?.WeatherController?.WeatherItem?.RefreshDailyForecast(
                (WeatherDayGridItem) e.Item);

            PlotModel model = MainController?.WeatherController?.WeatherItem?.DailyForecast?.Series;

            // Clearing first makes the plot view see a change even when the refreshed series is
            // the same PlotModel instance, because a bindable property raises no change for an
            // equal value.
            DailyForecastPlotModel.Model = null;
            DailyForecastPlotModel.Model = model;
        }

        private void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            // Same cast rule as the daily list, for items of
            // CurrentWeatherDayHours.HourlyDataPoints.
            MainController?.WeatherController?.WeatherItem?.RefreshHourlyForecast(
                (WeatherDayHourGridItem) e.Item);

            PlotModel model = MainController?.WeatherController?.WeatherItem?.CurrentWeatherDayHours?.CurrentHourlyForecast?.Series;

            // Reset to null for the same reason as the daily chart, so a reused model is still
            // redrawn.
            HourlyForecastPlotModel.Model = null;
            HourlyForecastPlotModel.Model = model;
        }

        private void DailyForecastGrid_OnClicked(object sender, EventArgs e)
        {
            layoutMain.IsVisible = true;
            layoutDailyForecastGrid.IsVisible = false;

            layoutDailyForecastGraph.IsVisible = true;
        }

        private void DailyForecastGraph_OnClicked(object sender, EventArgs e)
        {
            layoutMain.IsVisible = true;
            layoutDailyForecastGrid.IsVisible = true;

            layoutDailyForecastGraph.IsVisible = false;
        }

        private void HourlyForecastGrid_OnClicked(object sender, EventArgs e)
        {
            layoutMain.IsVisible = true;
            layoutHourlyForecastGrid.IsVisible = false;

            layoutHourlyForecastGraph.IsVisible = true;
        }

        private void HourlyForecastGraph_OnClicked(object sender, EventArgs e)
        {
            layoutMain.IsVisible = true;
            layoutHourlyForecastGrid.IsVisible = true;

            layoutHourlyForecastGraph.IsVisible = false;
        }
        
        private void Settings_OnClicked(object sender, EventArgs e)
        {

        }
    }
}
