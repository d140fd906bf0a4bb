/*
 * Shared view model for weather dialogs. It holds one weather item, tracks which of five layouts
 * is shown and prepares the hours of the selected forecast day for binding. The constructor copies
 * the item's two display options into properties, selects the daily graph layout, then rebuilds
 * the current day and calls the virtual graph hooks. Derived dialogs override those hooks to draw
 * into the two shared PlotModel instances. Changing the daylight or clock option writes it back to
 * the item and rebuilds the day, and changing CurrentLayout recolours the menu and resets headings
 * and visibility flags.
 */
using System;
using System.Threading.Tasks;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.Models;
using GarveRen;
using GarveRen.DataObjects;
using Xamarin.Forms;

namespace Alvoro.ViewModels
{
    public class BaseWeatherDialogViewModel: DialogViewModelBase
    {
        private bool _dayLightHoursOnly;
        private bool _twentyFourHourClock;
        private WeatherItemExtended _weatherItem;

        /// <summary>
        /// WeatherItem must be assigned first because the DayLightHoursOnly and TwentyFourHourClock
        /// setters write back to it and rebuild the day. Those setters return early when the value
        /// equals the field's default of false, so here the write-back and rebuild only run for
        /// options that are true. Virtual hooks are called from this constructor, so a derived
        /// override runs before the derived constructor's body and can rely only on state set in
        /// this class.
        /// </summary>
        public BaseWeatherDialogViewModel(IIocContainer iocContainer, WeatherItemExtended weatherItem, string location) : base(iocContainer)
        {
            WeatherItem = weatherItem;
            Location = location;

            DayLightHoursOnly = WeatherItem.DayLightHoursOnly;
            TwentyFourHourClock = WeatherItem.TwentyFourHourClock;

            // Setting the layout here runs SetCurrentLayout, and it comes before
            // SetCurrentWeatherDayAndGraphs so that SetCurrentWeatherDay sees the daily graph
            // layout and leaves SubHeading alone.
            this.CurrentLayout = (byte)LayoutType.DailyForecastGraph;

            SetCurrentWeatherDayAndGraphs();
        }


        #region Lookup
        /// <summary>
        /// Values start at 100. CurrentLayout stores them as short, and every comparison casts the
        /// member to short.
        /// </summary>
        public enum LayoutType
        {
            DailyForecastGraph = 100,
            HourlyForecastGraph = 101,
            SafetyIndex = 102,
            DailyForecastGrid = 103,
            HourlyForecastGrid = 104,
        }
        #endregion

        #region Fields
        private string _locationDescription;

        /// <summary>
        /// Holds a LayoutType value. The constructor assigns one cast through byte, which works
        /// because all members lie between 100 and 104.
        /// </summary>
        private short _currentLayout;
        private bool _hourlyOptionsVisible;

        private string _heading;

        private bool _weatherNavigationIsVisible;

        private bool _locationIsVisible;
        #endregion

        #region Properties


        public string LocationDescription
        {
            get
            {
                return this._locationDescription;
            }
            set
            {
                if (this._locationDescription == value) return;

                this._locationDescription = value;
                this.NotifyPropertyChanged("LocationDescription");
            }
        }



        /// <summary>
        /// There is no equality check, so assigning the same layout again still notifies and reruns
        /// SetCurrentLayout, which reapplies headings and colours.
        /// </summary>
        public short CurrentLayout
        {
            get
            {
                return this._currentLayout;
            }

            set
            {
                this._currentLayout = value;
                this.NotifyPropertyChanged("CurrentLayout");
                this.SetCurrentLayout();
            }
        }

        private string _location;


        public string Location
        {
            get
            {
                return this._location;
            }
            set
            {
                this._location = value;
                this.NotifyPropertyChanged("Location");
            }
        }

        public string Heading
        {
            get
            {
                return this._heading;
            }

            set
            {
                this._heading = value;
                this.NotifyPropertyChanged("Heading");
            }
        }

        /// <summary>
        /// Created up front so derived graph setups can clear and refill it even when they are
        /// called from the base constructor. Replacing the instance through the setter notifies the
        /// view, while changes to its series only show after InvalidatePlot.
        /// </summary>
        private OxyPlot.PlotModel _windPlotModel8Day = new OxyPlot.PlotModel();
        public OxyPlot.PlotModel WindPlotModel8Day
        {
            get
            {
                return this._windPlotModel8Day;
            }
            set
            {
                this._windPlotModel8Day = value;
                this.NotifyPropertyChanged("WindPlotModel8Day");
            }
        }

        private OxyPlot.PlotModel _windPlotModelHourly = new OxyPlot.PlotModel();
        public OxyPlot.PlotModel WindPlotModelHourly
        {
            get
            {
                return this._windPlotModelHourly;
            }
            set
            {
                this._windPlotModelHourly = value;
                this.NotifyPropertyChanged("WindPlotModelHourly");
            }
        }


        /// <summary>
        /// Zero-based index into WeatherItem.WeatherDayHours, defaulting to 0 for the first day. It
        /// raises no notification and rebuilds nothing, so callers must call SetCurrentWeatherDay
        /// after changing it.
        /// </summary>
        public short CurrentWeatherDay
        {
            get;set;
        }

        private WeatherDayHoursExtended _currentWeatherDayHours;
        public WeatherDayHoursExtended CurrentWeatherDayHours
        {
            get
            {
                return this._currentWeatherDayHours;
            }

            set
            {
                // The comparison is by reference, so the fresh object that SetCurrentWeatherDay
                // assigns on every call always raises a notification.
                if (this._currentWeatherDayHours == value) return;

                this._currentWeatherDayHours = value;
                this.NotifyPropertyChanged("CurrentWeatherDayHours");
            }
        }

        private string _dailyForecastGraphColor;
        public string DailyForecastGraphColor
        {
            get
            {
                return this._dailyForecastGraphColor;
            }

            set
            {
                if (this._dailyForecastGraphColor == value) return;

                this._dailyForecastGraphColor = value;
                this.NotifyPropertyChanged("DailyForecastGraphColor");
            }
        }

        private string _dailyForecastGridColor;

        public string DailyForecastGridColor
        {
            get
            {
                return this._dailyForecastGridColor;
            }

            set
            {
                if (this._dailyForecastGridColor == value) return;

                this._dailyForecastGridColor = value;
                this.NotifyPropertyChanged("DailyForecastGridColor");
            }
        }

        private string _dayDescription;

        public string DayDescription
        {
            get
            {
                return this._dayDescription;
            }

            set
            {
                if (this._dayDescription == value) return;

                this._dayDescription = value;
                this.NotifyPropertyChanged("DayDescription");
            }
        }

        public bool DayLightHoursOnly
        {
            get
            {
                return this._dayLightHoursOnly;
            }

            set
            {
                if (value == this._dayLightHoursOnly)
                    return;

                _dayLightHoursOnly = value;
                NotifyPropertyChanged("DayLightHoursOnly");

                // SetCurrentWeatherDay filters on WeatherItem.DayLightHoursOnly, not on this
                // property, so the item has to be updated before the rebuild.
                WeatherItem.DayLightHoursOnly = DayLightHoursOnly;
                SetCurrentWeatherDay(); 
            }
        }

        private string _hourlyForecastGraphColor;

        public string HourlyForecastGraphColor
        {
            get
            {
                return this._hourlyForecastGraphColor;
            }

            set
            {
                if (this._hourlyForecastGraphColor == value) return;

                this._hourlyForecastGraphColor = value;
                this.NotifyPropertyChanged("HourlyForecastGraphColor");
            }
        }

        private string _hourlyForecastGridColor;

        public string HourlyForecastGridColor
        {
            get
            {
                return this._hourlyForecastGridColor;
            }

            set
            {
                if (this._hourlyForecastGridColor == value) return;

                this._hourlyForecastGridColor = value;
                this.NotifyPropertyChanged("HourlyForecastGridColor");
            }
        }

        private bool _hourlyForecastIsAvailable;

        public bool HourlyForecastIsAvailable
        {
            get
            {
                return this._hourlyForecastIsAvailable;
            }

            set
            {
                this._hourlyForecastIsAvailable = value;
                // Keeps the inverse flag in step so the view can bind each state directly. The
                // inverse notifies before this property's own notification fires.
                this.HourlyForecastIsNotAvailable = !this.HourlyForecastIsAvailable;
                this.NotifyPropertyChanged("HourlyForecastIsAvailable");
            }
        }

        private bool _hourlyForecastIsNotAvailable;

        public bool HourlyForecastIsNotAvailable
        {
            get
            {
                return this._hourlyForecastIsNotAvailable;
            }

            set
            {
                this._hourlyForecastIsNotAvailable = value;
                this.NotifyPropertyChanged("HourlyForecastIsNotAvailable");
            }
        }

        private string _safetyIndexColor;

        public string SafetyIndexColor
        {
            get
            {
                return this._safetyIndexColor;
            }

            set
            {
                if (this._safetyIndexColor == value) return;

                this._safetyIndexColor = value;
                this.NotifyPropertyChanged("SafetyIndexColor");
            }
        }

        private string _subHeading;

        public string SubHeading
        {
            get
            {
                return this._subHeading;
            }

            set
            {
                this._subHeading = value;
                this.NotifyPropertyChanged("SubHeading");
            }
        }

        private bool _titleBarNavigationIsVisible;

        public bool TitleBarNavigationIsVisible
        {
            get
            {
                return this._titleBarNavigationIsVisible;
            }

            set
            {
                this._titleBarNavigationIsVisible = value;
                this.NotifyPropertyChanged("TitleBarNavigationIsVisible");
            }
        }

        public bool TwentyFourHourClock
        {
            get
            {
                return this._twentyFourHourClock;
            }

            set
            {
                if (value == this._twentyFourHourClock)
                    return;

                _twentyFourHourClock = value;
                NotifyPropertyChanged("TwentyFourHourClock");

                // The helper receives the whole weather item. The day is rebuilt afterwards so
                // CurrentWeatherDayHours is copied from the item only after the helper has run.
                WeatherHelper.SetCurrentWeatherTwentyFourHourClock(WeatherItem, TwentyFourHourClock);
                SetCurrentWeatherDay();
            }
        }

        public bool HourlyOptionsVisible
        {

            get
            {
                return this._hourlyOptionsVisible;
            }

            set
            {
                if (this._hourlyOptionsVisible == value) return;

                this._hourlyOptionsVisible = value;
                this.NotifyPropertyChanged("HourlyOptionsVisible");
            }
        }


        /// <summary>
        /// Must be non-null before DayLightHoursOnly, TwentyFourHourClock or SetCurrentWeatherDay
        /// are used, because they dereference it without a check.
        /// </summary>
        public WeatherItemExtended WeatherItem
        {
            get
            {
                return this._weatherItem;
            }

            set
            {
                this._weatherItem = value;
                this.NotifyPropertyChanged("WeatherItem");
            }
        }

        public bool WeatherNavigationIsVisible
        {
            get
            {
                return this._weatherNavigationIsVisible;
            }

            set
            {
                if (this._weatherNavigationIsVisible == value) return;

                this._weatherNavigationIsVisible = value;
                this.NotifyPropertyChanged("WeatherNavigationIsVisible");
            }
        }

        public bool LocationIsVisible
        {
            get {
                return this._locationIsVisible;
            }


            set { 
                if (this._locationIsVisible == value) return;

                this._locationIsVisible = value;
                this.NotifyPropertyChanged("LocationIsVisible");
            }

        }
        #endregion

        #region Methods
        /// <summary>
        /// Copies the two display options onto the current user only when one of them differs, then
        /// saves the user, whose other settings the derived dialogs copy before calling this. With no
        /// user nothing is saved.
        /// </summary>
        public virtual async Task SaveUserSettingsIfNecessary()
        {
            if (this.CurrentUser != null)
            {
                if (this.CurrentUser.DayLightHoursOnly != this.DayLightHoursOnly || this.CurrentUser.TwentyFourHourClock != this.TwentyFourHourClock)
                {
                    this.CurrentUser.DayLightHoursOnly = this.DayLightHoursOnly;
                    this.CurrentUser.TwentyFourHourClock = this.TwentyFourHourClock;
                }

                await IocContainer.AlvoroMobileClient.SaveAsync<LoginUser>(CurrentUser);
            }
        }

        /// <summary>
        /// Each of the five menu entries gets MenuBarSelectedColor when it matches CurrentLayout
        /// and MenuBarBackgroundColor otherwise, read from the application resources as strings.
        /// Title bar navigation is cleared first and turned back on only by the two hourly layouts.
        /// Only the matching branch touches Heading, SubHeading and the visibility flags, so a
        /// value outside the enum recolours every entry and leaves those as they were.
        /// </summary>
        public virtual void SetCurrentLayout()
        {
            this.TitleBarNavigationIsVisible = false;

            if (this.CurrentLayout == (short)LayoutType.DailyForecastGraph)
            {
                this.DailyForecastGraphColor = Application.Current.Resources["MenuBarSelectedColor"].ToString();

                // The daily graph sets no SubHeading, so the text left by the previous layout
                // stays.
                this.Heading = "DAILY FORECAST";
                this.HourlyOptionsVisible = false;
                this.WeatherNavigationIsVisible = false;
                this.LocationIsVisible = true;
            }
            else
            {
                this.DailyForecastGraphColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            }

            if (this.CurrentLayout == (short)LayoutType.DailyForecastGrid)
            {
                this.DailyForecastGridColor = Application.Current.Resources["MenuBarSelectedColor"].ToString();
                // The grid layout differs from the daily graph by showing day navigation and a
                // fixed hint as SubHeading.
                this.Heading = "DAILY FORECAST";
                this.HourlyOptionsVisible = false;
                this.SubHeading = "Tap for more detail";
                this.HourlyOptionsVisible = false;
                this.WeatherNavigationIsVisible = true;
                this.LocationIsVisible = true;
            }
            else
            {
                this.DailyForecastGridColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            }

            if (this.CurrentLayout == (short)LayoutType.HourlyForecastGraph)
            {
                this.HourlyForecastGraphColor = Application.Current.Resources["MenuBarSelectedColor"].ToString();
                this.TitleBarNavigationIsVisible = true;
                this.Heading = "HOURLY FORECAST";
                // Hourly layouts show the description SetCurrentWeatherDay last derived for the
                // selected day, and SetCurrentWeatherDay keeps it current while one of them is
                // active.
                this.SubHeading = this.DayDescription;
                this.HourlyOptionsVisible = true;
                this.WeatherNavigationIsVisible = true;
                this.LocationIsVisible = true;
            }
            else
            {
                this.HourlyForecastGraphColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            }

            if (this.CurrentLayout == (short)LayoutType.HourlyForecastGrid)
            {
                this.HourlyForecastGridColor = Application.Current.Resources["MenuBarSelectedColor"].ToString();
                this.TitleBarNavigationIsVisible = true;
                this.Heading = "HOURLY FORECAST";
                this.SubHeading = this.DayDescription;
                this.HourlyOptionsVisible = true;
                this.WeatherNavigationIsVisible = true;
                this.LocationIsVisible = true;
            }
            else
            {
                this.HourlyForecastGridColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            }

            if (this.CurrentLayout == (short)LayoutType.SafetyIndex)
            {
                this.SafetyIndexColor = Application.Current.Resources["MenuBarSelectedColor"].ToString();
                // The safety index layout hides the location, the hourly options and the day
                // navigation.
                this.Heading = "SAFETY INDEX SETTINGS";
                this.HourlyOptionsVisible = false;
                this.WeatherNavigationIsVisible = false;
                this.LocationIsVisible = false;
            }
            else
            {
                this.SafetyIndexColor = Application.Current.Resources["MenuBarBackgroundColor"].ToString();
            }
        }

        /// <summary>
        /// Empty hooks, called by the constructor and by SetCurrentWeatherDay. Derived dialogs
        /// override them to draw the daily graph and the hourly graph of CurrentWeatherDayHours.
        /// </summary>
        public virtual void SetupDailyForecastGraph()
        {
            return;
        }

        public virtual void SetupHourlyWindProfile()
        {
            return;
        }

        /// <summary>
        /// Rebuilds CurrentWeatherDayHours from the day at index CurrentWeatherDay. The property is
        /// replaced with a fresh object first. An index past the end of WeatherDayHours therefore
        /// leaves an empty day and keeps DayDescription, SubHeading and the availability flags from
        /// the previous call.
        /// </summary>
        public void SetCurrentWeatherDay()
        {
            this.CurrentWeatherDayHours = new WeatherDayHoursExtended();

            if (this.CurrentWeatherDay < this.WeatherItem.WeatherDayHours.Count)
            {
                WeatherDayHoursExtended hours = this.WeatherItem.WeatherDayHours[this.CurrentWeatherDay];

                // The description is worked out relative to the current clock time, so the same
                // day reads differently on different dates.
                this.DayDescription = DateTimeHelper.DayDescriptionInRelationToToday(hours.Date, DateTime.Now);

                // SubHeading is refreshed only while an hourly layout is shown, which matches what
                // SetCurrentLayout puts there.
                if (this.CurrentLayout == (short)LayoutType.HourlyForecastGraph || this.CurrentLayout == (short)LayoutType.HourlyForecastGrid)
                {
                    this.SubHeading = this.DayDescription;
                }

                // HourlyDataPoints is named in the third argument so the list is built by the loop
                // below rather than copied from the source day.
                ObjectHelper.CopyProperties(hours, this.CurrentWeatherDayHours, new string[] { "HourlyDataPoints" });

                foreach (WeatherDataPointExtended hour in hours.HourlyDataPoints)
                {
                    // The option is read from WeatherItem, which the DayLightHoursOnly setter
                    // keeps in step. With it on, hours whose IsDaylightHours is false are dropped,
                    // so a day with no daylight hours yields an empty list.
                    if (this.WeatherItem.DayLightHoursOnly)
                    {
                        if (!hour.IsDaylightHours)
                            continue;
                    }

                    WeatherDataPoint currentWeatherHour = new WeatherDataPoint();

                    ObjectHelper.CopyProperties(hour, currentWeatherHour, null);

                    this.CurrentWeatherDayHours.HourlyDataPoints.Add(hour);
                }

                // When no hours are left, the availability flags flip and the hourly graph hook is
                // not called, so WindPlotModelHourly keeps its previous contents.
                this.HourlyForecastIsAvailable = this.CurrentWeatherDayHours.HourlyDataPoints.Count > 0;

                if (this.HourlyForecastIsAvailable)
                {
                    this.SetupHourlyWindProfile();
                }
            }
        }


        /// <summary>
        /// Used by the constructor. The hourly graph is drawn inside SetCurrentWeatherDay only when
        /// the day has hours, while the daily graph hook runs on every call.
        /// </summary>
        public void SetCurrentWeatherDayAndGraphs()
        {
            this.SetCurrentWeatherDay();

            this.SetupDailyForecastGraph();
        }


        #endregion
    }
}
