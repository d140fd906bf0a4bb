/*
 * A popup page shows UV index forecasts for one weather item. It swaps one of five content layouts
 * (daily graph, daily grid, hourly graph, hourly grid and safety index) into a single master
 * layout below a navigation bar. The constructor builds and binds a view model from the weather
 * dialog view model it is given, caches the layout references and subscribes to events from the
 * child controls. Dispose removes the same subscriptions and disposes any child dialogs and the
 * model. Closing saves user settings before the popup is popped.
 */
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.ViewModels;
using GarveRen.DataObjects;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UvIndexDialog
        : PopupPage, IDisposable
    {
        /// <summary>
        /// Used to build the view model, the nested dialogs and the current-user lookup, and to
        /// reach the share manager.
        /// </summary>
        private readonly IIocContainer _iocContainer;
        private readonly StackLayout _layoutDailyForecastGraph;
        private readonly StackLayout _layoutDailyForecastGrid;
        private readonly StackLayout _layoutHourlyForecastGraph;
        private readonly StackLayout _layoutHourlyForecastGrid;
        private readonly StackLayout _layoutSafetyIndex;
        private readonly UvIndexDialogViewModel _model;
        /// <summary>
        /// Holds the most recently opened nested weather dialog so that Dispose can release it.
        /// </summary>
        private WeatherDialog _weatherDialog;
        private readonly WeatherDialogViewModel _weatherDialogViewModel;
        /// <summary>
        /// The weather item taken from the passed view model, which is recalculated when the
        /// ignore-UV toggle changes.
        /// </summary>
        private readonly WeatherItemExtended _weatherItem;
        private WeatherSafetyIndexHelpDialog _weatherSafetyIndexHelpDialog;

        public UvIndexDialog
            (IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _iocContainer = iocContainer;
            _weatherDialogViewModel = weatherDialogViewModel;
            _weatherItem = weatherDialogViewModel.WeatherItem;
            _model = new UvIndexDialogViewModel(_iocContainer, weatherDialogViewModel.WeatherItem, weatherDialogViewModel.Location);
            BindingContext = _model;
            _layoutHourlyForecastGraph = layoutHourlyForecastGraph;
            // The daily graph uses the first child of the named layout rather than the layout
            // itself, so that child must be a StackLayout or this cast throws.
            _layoutDailyForecastGraph = (StackLayout)layoutDailyForecastGraph.Children[0];
            _layoutDailyForecastGrid = layoutDailyForecastGrid;
            _layoutHourlyForecastGrid = layoutHourlyForecastGrid;
            _layoutSafetyIndex = layoutSafetyIndex;
            // Each handler subscribed here is unsubscribed in Dispose; any new subscription needs
            // a matching removal there.
            controlUvIndexSafetyIndex.IgnoreUvIndexToggled += IgnoreUvIndexToggled;
            controlUvIndexSafetyIndex.HelpClicked += UvIndexHelpClicked;
            controlTitleView.LeftArrowClicked += LeftArrowClicked;
            controlTitleView.ShareClicked += ShareClicked;
            controlWeatherNavigationBarView.LeftNavigationClicked += LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked += RightNavigationClicked;
            // Daily graph is the starting view. Only the view is switched here, and the model's
            // CurrentLayout is not set.
            SetCurrentLayout(_layoutDailyForecastGraph);
            bottomButtons.DailyForecastGraphTapped += DailyForecastGraphTapped;
            bottomButtons.DailyForecastGridTapped += DailyForecastGridTapped;
            bottomButtons.HourlyForecastGraphTapped += HourlyForecastGraphTapped;
            bottomButtons.HourlyForecastGridTapped += HourlyForecastGridTapped;
            bottomButtons.SafetyIndexTapped += SafetyIndexTapped;
        }

        public void Dispose()
        {
            // Unsubscribes in the reverse grouping of the constructor, then disposes child dialogs
            // and nulls them so a repeated call skips them.
            bottomButtons.DailyForecastGraphTapped -= DailyForecastGraphTapped;
            bottomButtons.DailyForecastGridTapped -= DailyForecastGridTapped;
            bottomButtons.HourlyForecastGraphTapped -= HourlyForecastGraphTapped;
            bottomButtons.HourlyForecastGridTapped -= HourlyForecastGridTapped;
            bottomButtons.SafetyIndexTapped -= SafetyIndexTapped;
            controlWeatherNavigationBarView.LeftNavigationClicked -= LeftNavigationClicked;
            controlWeatherNavigationBarView.RightNavigationClicked -= RightNavigationClicked;
            controlUvIndexSafetyIndex.IgnoreUvIndexToggled -= IgnoreUvIndexToggled;
            controlUvIndexSafetyIndex.HelpClicked -= UvIndexHelpClicked;
            controlTitleView.LeftArrowClicked -= LeftArrowClicked;
            controlTitleView.ShareClicked -= ShareClicked;
            _weatherSafetyIndexHelpDialog?.Dispose();
            _weatherSafetyIndexHelpDialog = null;
            _weatherDialog?.Dispose();
            _weatherDialog = null;
            _model.Dispose();
        }

        /// <summary>
        /// Returning true tells the platform the back press is handled, so the page closes only
        /// through CloseDialog and settings are saved first.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CloseDialog();
            return true;
        }

        /// <summary>
        /// Returning false keeps the popup open when the area outside it is tapped.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        /// <summary>
        /// Saving is awaited before the pop, so settings are written before the page leaves the
        /// navigation stack.
        /// </summary>
        private async void CloseDialog()
        {
            await _model.SaveUserSettingsIfNecessary();
            await Navigation.PopPopupAsync();
        }

        private void RemoveMasterLayoutChildren()
        {
            // Removes from the front until the collection is empty, which clears the master layout
            // whatever its size.
            while (layoutMaster.Children.Count > 0)
            {
                layoutMaster.Children.RemoveAt(0);
            }
        }

        /// <summary>
        /// The navigation bar is re-added first each time, so it always sits above whichever
        /// content layout is chosen.
        /// </summary>
        private void SetCurrentLayout(StackLayout layout)
        {
            RemoveMasterLayoutChildren();
            layoutMaster.Children.Add(controlWeatherNavigationBarView);
            layoutMaster.Children.Add(layout);
        }

        protected void DailyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            WeatherDataPointExtended dataPoint = e.Item as WeatherDataPointExtended;
            // Builds an extended weather item from the tapped data point for the current database
            // user.
            WeatherItemExtended weatherItem = WeatherHelper.CreateExtendedWeatherItem(dataPoint, _iocContainer.DatabaseManager.CurrentUser());
            // The dialog title is the day description upper-cased. The final true argument is
            // passed on to the nested dialog.
            _weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location, dataPoint.DayShortDescription.ToUpperInvariant(), true);
            // The push runs on the main thread because popup navigation touches the UI.
            Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_weatherDialog));
        }

        protected void HourlyForecastList_Tapped(object sender, ItemTappedEventArgs e)
        {
            WeatherDataPointExtended dataPoint = e.Item as WeatherDataPointExtended;
            WeatherItemExtended weatherItem = WeatherHelper.CreateExtendedWeatherItem(dataPoint, _iocContainer.DatabaseManager.CurrentUser());
            // Title joins day and hour descriptions with a space, for example "Mon" and "3pm"
            // become "MON 3PM".
            _weatherDialog = new WeatherDialog(_iocContainer, weatherItem, _weatherDialogViewModel.Location, dataPoint.DayShortDescription.ToUpperInvariant() + " " + dataPoint.HourShortDescription.ToUpperInvariant(), true);
            Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_weatherDialog));
        }

        private void DailyForecastGraphTapped()
        {
            // The layout choice is stored in the model as a short before the view is swapped, so
            // the model knows which layout is shown.
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.DailyForecastGraph;
            SetCurrentLayout(_layoutDailyForecastGraph);
        }

        private void DailyForecastGridTapped()
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.DailyForecastGrid;
            SetCurrentLayout(_layoutDailyForecastGrid);
            // Only the daily grid sets a subheading. The other layouts leave whatever text was
            // last assigned.
            _model.SubHeading = "AVERAGE DAILY FORECAST";
        }

        private void HourlyForecastGraphTapped()
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.HourlyForecastGraph;
            SetCurrentLayout(_layoutHourlyForecastGraph);
        }

        private void HourlyForecastGridTapped()
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.HourlyForecastGrid;
            SetCurrentLayout(_layoutHourlyForecastGrid);
        }

        private void IgnoreUvIndexToggled()
        {
            // Recalculates the weather item supplied at construction, not any item opened from a
            // list tap.
            WeatherHelper.Recalculate(_weatherItem);
        }

        private void LeftArrowClicked()
        {
            CloseDialog();
        }

        private void LeftNavigationClicked()
        {
            // Days are indexed 0 to 6, seven in all. At 0 this does nothing, and at 6 the right
            // arrow does nothing.
            if (_model.CurrentWeatherDay > 0)
            {
                _model.CurrentWeatherDay -= 1;
                // The model is told to refresh only after the index has changed, so it loads data
                // for the new day.
                _model.SetCurrentWeatherDay();
            }
        }

        private void RightNavigationClicked()
        {
            if (_model.CurrentWeatherDay < 6)
            {
                _model.CurrentWeatherDay += 1;
                _model.SetCurrentWeatherDay();
            }
        }

        private void SafetyIndexTapped()
        {
            _model.CurrentLayout = (short)BaseWeatherDialogViewModel.LayoutType.SafetyIndex;
            SetCurrentLayout(_layoutSafetyIndex);
        }

        private void ShareClicked()
        {
            // Shares a screenshot through the container's share manager.
            _iocContainer.ShareManager.ShareScreenShot();
        }

        private void UvIndexHelpClicked()
        {
            // Opens a help dialog with a title and two paragraphs of explanation. The reference is
            // kept so that Dispose can release it.
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(_iocContainer, "ULTA-VIOLET SAFETY INDEX", "Ultra-violet light can be a danger to your health and is an important safety consideration when you are standing outside in control of your aircraft, even if there is cloud cover.", "The ultra-violet safety index is based on the potential danger to your health, expressed as a %. A UV index of less than 3 results in a safety index of 100%. A UV index of between 3 and 6 results in a safety index of 95%. A UV index higher than 6 results in a safety index of 0%.");
            Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog));
        }
    }
}
