/*
 * Supplies the logbook summary screen: flight totals, accident rates, the longest flight, the
 * most- and least-flown aircraft with their photos, and the current date and category filter.
 * Loading is delegated to an ILogbookBrowseViewModelHelper that is created lazily with this view
 * model. The constructor reads the saved filter from the user profile and then asks the helper to
 * load. Later reloads come from RefreshCommand, SetFilter, and the AircraftUpdated and
 * AircraftFlightUpdated messages. Photos delivered by the inherited PhotoDownloaded handling also
 * fill the three highlighted pictures.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;

using Alvoro.Interfaces;
using Alvoro.Helpers;
using Alvoro.Models;
using GarveRen;

namespace Alvoro.ViewModels
{
    public class LogbookBrowseViewModel : BrowseViewModelBase<AircraftFlightListItem>
    {
        #region Private variables

        /// <summary>
        /// The metric fields below are exposed through plain notifying setters; this class itself
        /// assigns none of them except the highlight pictures in AssignPictureAdditional.
        /// </summary>
        private string _accidentRateDuration;
        private string _accidentRateFlights;
        /// <summary>
        /// Zero until the profile is read; the DateFilterType setter passes every value to the
        /// helper, a stored zero included.
        /// </summary>
        private short _dateFilterType = 0;
        private string _flightTotals;

        private bool _hasNoAccidents;
        private bool _hasNoFlights;
        private bool _hasNoLandingMetrics;
        private bool _hasAccidents;
        /// <summary>
        /// HasFlights and HasLandingMetrics start true while their HasNo counterparts start false,
        /// so before any load the flags read as if data exists.
        /// </summary>
        private bool _hasFlights = true;
        private bool _hasLandingMetrics = true;

        private bool _includeAircraft;
        private bool _includeMultiRotor;
        private bool _includeRotaryWing;

        /// <summary>
        /// Each highlight (least flown, longest flight, most flown) keeps a photo id and the
        /// picture bytes for it; AssignPictureAdditional matches pictures to highlights by that id.
        /// </summary>
        private string _leastFlownAircraftDescription;
        private String _leastFlownDescription;
        private String _leastFlownPhotoId;
        private byte[] _leastFlownPicture;

        /// <summary>
        /// Null until the first read of LogbookBrowseViewModelHelper, which then creates the
        /// default helper.
        /// </summary>
        private ILogbookBrowseViewModelHelper _logbookBrowseViewModelHelper;

        private string _longestFlightAircraftDescription;
        private string _longestFlightDuration;
        private String _longestFlightLocation;
        private String _longestFlightPhotoId;
        private byte[] _longestFlightPicture;
        private string _longestFlightStartTime;

        private int _metricsAircraftFlown;
        private String _metricsAverageDuration;
        private String _metricsTotalDuration;
        private int _metricsTotalFlights;

        private String _mostFlownAircraftDescription;
        private String _mostFlownDescription;
        private String _mostFlownPhotoId;
        private byte[] _mostFlownPicture;

        // Language constants
        private string _nrOfAircraftFlownText;
        /// <summary>
        /// Captions built in the constructor from the app context's plural noun.
        /// </summary>
        private string _differentAircraftText;

        private bool _accidentRateIsVisible;
        private string _aircraftMetricsText;

        #endregion

        /********************************************************
		 * Public properties
		 ********************************************************/
        #region Public properties



        public DateTime StartDate { get; set; } = DateTime.Now.AddYears(-2);
        /// <summary>
        /// Both dates default relative to construction time, two years back and two years ahead,
        /// and keep those values when there is no current user. As auto properties they raise no
        /// change notification.
        /// </summary>
        public DateTime StopDate { get; set; } = DateTime.Now.AddYears(2);

        #endregion

        /********************************************************
		 * Constructor
		 ********************************************************/
        #region Constructor

        // ReSharper disable once UnusedMember.Global
        public LogbookBrowseViewModel(IIocContainer iocContainer) : base(iocContainer, "aircraft.png", "AircraftUpdated", false, false)
        {

            // Flight updates reload through the same LoadAfterUpdate as the AircraftUpdated
            // message the base subscribed. Base loading was turned off by the last constructor
            // argument so the profile settings are in place before the first load.
            IocContainer.MessageManager.Subscribe<string>(this, "AircraftFlightUpdated", LoadAfterUpdate);

            // Assigning DateFilterType here already creates the helper through the property
            // getter.
            LoadCurrentSettingsFromUserProfile();
            // Loads whether or not a user is present; with no user the default dates and all-false
            // category flags are used.
            LogbookBrowseViewModelHelper.Load();

            NrOfAircraftFlownText = "Nr of " + IocContainer.AppContextManager.AircraftPluralText() + " Flown";
            DifferentAircraftText = "different " + IocContainer.AppContextManager.AircraftPluralText().ToLowerInvariant();

            // Hidden only for the MyDroneApp source.
            AccidentRateIsVisible = (IocContainer.AppContextManager.AppSource() != (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.MyDroneApp);
            // E.g. a singular text of Aircraft gives AIRCRAFT METRICS.
            AircraftMetricsText = IocContainer.AppContextManager.AircraftSingularText().ToUpperInvariant() + " METRICS";

        }

        #endregion


        /********************************************************
		 * Getters and setters
		 ********************************************************/
        #region Public properties getters and setters    

        public string AccidentRateDuration
        {
            get => _accidentRateDuration;
            set
            {
                if (value == _accidentRateDuration) return;
                _accidentRateDuration = value;
                NotifyPropertyChanged();
            }
        }

        public string AircraftMetricsText
        {
            get => _aircraftMetricsText;
            set
            {
                if (value == _aircraftMetricsText) return;
                _aircraftMetricsText = value;
                NotifyPropertyChanged();
            }
        }

        public bool AccidentRateIsVisible
        {
            get => _accidentRateIsVisible;
            set
            {
                if (value == _accidentRateIsVisible) return;
                _accidentRateIsVisible = value;
                NotifyPropertyChanged();
            }
        }

        public String NrOfAircraftFlownText
        {
            get => _nrOfAircraftFlownText;
            set
            {
                if (value == _nrOfAircraftFlownText) return;
                _nrOfAircraftFlownText = value;
                NotifyPropertyChanged();
            }
        }

        public String DifferentAircraftText
        {
            get => _differentAircraftText;
            set
            {
                if (value == _differentAircraftText) return;
                _differentAircraftText = value;
                NotifyPropertyChanged();
            }
        }

        public string AccidentRateFlights
        {
            get => _accidentRateFlights;
            set
            {
                if (value == _accidentRateFlights) return;
                _accidentRateFlights = value;
                NotifyPropertyChanged();
            }
        }

        public short DateFilterType
        {
            get => _dateFilterType;
            set
            {
                // The helper is called even when the value is unchanged, so the first load labels
                // the stored filter.
                LogbookBrowseViewModelHelper.SetFilterDescription(value);
                if (value == _dateFilterType) return;
                _dateFilterType = value;
                NotifyPropertyChanged();
            }
        }

        public string FlightTotals
        {
            get => _flightTotals;
            set
            {
                if (value == _flightTotals) return;
                _flightTotals = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// HasAccidents and HasNoAccidents are independent here; nothing in this class keeps the
        /// pairs of Has and HasNo flags opposite.
        /// </summary>
        public bool HasAccidents
        {
            get => _hasAccidents;
            set
            {
                if (value == _hasAccidents) return;
                _hasAccidents = value;
                NotifyPropertyChanged();
            }
        }

        public bool HasFlights
        {
            get => _hasFlights;
            set
            {
                if (value == _hasFlights) return;
                _hasFlights = value;
                NotifyPropertyChanged();
            }
        }

        public bool HasLandingMetrics
        {
            get => _hasLandingMetrics;
            set
            {
                if (value == _hasLandingMetrics) return;
                _hasLandingMetrics = value;
                NotifyPropertyChanged();
            }
        }

        public bool HasNoAccidents
        {
            get => _hasNoAccidents;
            set
            {
                if (value == _hasNoAccidents) return;
                _hasNoAccidents = value;
                NotifyPropertyChanged();
            }
        }

        public bool HasNoFlights
        {
            get => _hasNoFlights;
            set
            {
                if (value == _hasNoFlights) return;
                _hasNoFlights = value;
                NotifyPropertyChanged();
            }
        }

        public bool HasNoLandingMetrics
        {
            get => _hasNoLandingMetrics;
            set
            {
                if (value == _hasNoLandingMetrics) return;
                _hasNoLandingMetrics = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// IncludeAircraft is the fixed-wing category: it is saved as LFLS_FilterFixedWing and set
        /// from the fixedWing argument of SetFilter.
        /// </summary>
        public bool IncludeAircraft
        {
            get => _includeAircraft;
            set
            {
                if (value == _includeAircraft) return;
                _includeAircraft = value;
                NotifyPropertyChanged();
            }
        }

        public bool IncludeMultiRotor
        {
            get => _includeMultiRotor;
            set
            {
                if (value == _includeMultiRotor) return;
                _includeMultiRotor = value;
                NotifyPropertyChanged();
            }
        }

        public bool IncludeRotaryWing
        {
            get => _includeRotaryWing;
            set
            {
                if (value == _includeRotaryWing) return;
                _includeRotaryWing = value;
                NotifyPropertyChanged();
            }
        }

        public String LeastFlownAircraftDescription
        {
            get => _leastFlownAircraftDescription;
            set
            {
                if (value == _leastFlownAircraftDescription) return;
                _leastFlownAircraftDescription = value;
                NotifyPropertyChanged();
            }
        }

        public String LeastFlownDescription
        {
            get => _leastFlownDescription;
            set
            {
                if (value == _leastFlownDescription) return;
                _leastFlownDescription = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Within this class the picture for an id is filled when a PhotoDownloaded message with
        /// that id reaches AssignPictureAdditional; changing the id alone neither clears nor loads
        /// the picture.
        /// </summary>
        public String LeastFlownPhotoId
        {
            get => _leastFlownPhotoId;
            set
            {
                if (value == _leastFlownPhotoId) return;
                _leastFlownPhotoId = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Picture setters compare by reference, so assigning a new array with equal bytes still
        /// notifies.
        /// </summary>
        public byte[] LeastFlownPicture
        {
            get => _leastFlownPicture;
            set
            {
                if (value == _leastFlownPicture) return;
                _leastFlownPicture = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// A helper assigned here is used from the next access on; the lazily created default is
        /// built with this view model.
        /// </summary>
        public ILogbookBrowseViewModelHelper LogbookBrowseViewModelHelper
        {
            get => _logbookBrowseViewModelHelper ?? (_logbookBrowseViewModelHelper = new LogbookBrowseViewModelHelper(this));
            set => _logbookBrowseViewModelHelper = value;
        }

        public string LongestFlightAircraftDescription
        {
            get => _longestFlightAircraftDescription;
            set
            {
                if (value == _longestFlightAircraftDescription) return;
                _longestFlightAircraftDescription = value;
                NotifyPropertyChanged();
            }
        }

        public string LongestFlightDuration
        {
            get => _longestFlightDuration;
            set
            {
                if (value == _longestFlightDuration) return;
                _longestFlightDuration = value;
                NotifyPropertyChanged();
            }
        }

        public String LongestFlightLocation
        {
            get => _longestFlightLocation;
            set
            {
                if (value == _longestFlightLocation) return;
                _longestFlightLocation = value;
                NotifyPropertyChanged();
            }
        }

        public String LongestFlightPhotoId
        {
            get => _longestFlightPhotoId;
            set
            {
                if (value == _longestFlightPhotoId) return;
                _longestFlightPhotoId = value;
                NotifyPropertyChanged();
            }
        }

        public byte[] LongestFlightPicture
        {
            get => _longestFlightPicture;
            set
            {
                if (value == _longestFlightPicture) return;
                _longestFlightPicture = value;
                NotifyPropertyChanged();
            }
        }

        public string LongestFlightStartTime
        {
            get => _longestFlightStartTime;
            set
            {
                if (value == _longestFlightStartTime) return;
                _longestFlightStartTime = value;
                NotifyPropertyChanged();
            }
        }

        public int MetricsAircraftFlown
        {
            get => _metricsAircraftFlown;
            set
            {
                if (value == _metricsAircraftFlown) return;
                _metricsAircraftFlown = value;
                NotifyPropertyChanged();
            }
        }

        public String MetricsAverageDuration
        {
            get => _metricsAverageDuration;
            set
            {
                if (value == _metricsAverageDuration) return;
                _metricsAverageDuration = value;
                NotifyPropertyChanged();
            }
        }

        public string MetricsTotalDuration
        {
            get => _metricsTotalDuration;
            set
            {
                if (value == _metricsTotalDuration) return;
                _metricsTotalDuration = value;
                NotifyPropertyChanged();
            }
        }

        public int MetricsTotalFlights
        {
            get => _metricsTotalFlights;
            set
            {
                if (value == _metricsTotalFlights) return;
                _metricsTotalFlights = value;
                NotifyPropertyChanged();
            }
        }

        public String MostFlownAircraftDescription
        {
            get => _mostFlownAircraftDescription;
            set
            {
                if (value == _mostFlownAircraftDescription) return;
                _mostFlownAircraftDescription = value;
                NotifyPropertyChanged();
            }
        }

        public String MostFlownDescription
        {
            get => _mostFlownDescription;
            set
            {
                if (value == _mostFlownDescription) return;
                _mostFlownDescription = value;
                NotifyPropertyChanged();
            }
        }

        public String MostFlownPhotoId
        {
            get => _mostFlownPhotoId;
            set
            {
                if (value == _mostFlownPhotoId) return;
                _mostFlownPhotoId = value;
                NotifyPropertyChanged();
            }
        }

        public byte[] MostFlownPicture
        {
            get => _mostFlownPicture;
            set
            {
                if (value == _mostFlownPicture) return;
                _mostFlownPicture = value;
                NotifyPropertyChanged();
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Each highlight is checked on its own, so one photo fills every highlight sharing its id.
        /// The base calls this before rejecting empty ids and null pictures, and comparison is
        /// plain string equality, so a null id matches any highlight whose id is still null.
        /// </summary>
        public override void AssignPictureAdditional(String photoId, byte[] picture)
        {
            if (photoId == LongestFlightPhotoId)
            {
                LongestFlightPicture = picture;
            }

            if (photoId == MostFlownPhotoId)
            {
                MostFlownPicture = picture;
            }

            if (photoId == LeastFlownPhotoId)
            {
                LeastFlownPicture = picture;
            }
        }

        /// <summary>
        /// Load the master list from db
        /// </summary>
        public override void Load()
        {
            // RefreshCommand and the AircraftUpdated and AircraftFlightUpdated messages, through
            // LoadAfterUpdate, all reload here.
            LogbookBrowseViewModelHelper.Load();
        }

        /// <summary>
        /// Release unmanaged resources
        /// </summary>
        public override void ReleaseUnmanagedResources()
        {
            // The base removes the PhotoDownloaded and AircraftUpdated subscriptions and empties
            // the list; only the subscription added in this constructor is left to remove.
            base.ReleaseUnmanagedResources();      
            IocContainer.MessageManager.Unsubscribe<string>(this, "AircraftFlightUpdated");
        }


        /// <summary>
        /// Dates always come from the profile. The category flags are forced, with an early return,
        /// for the drone and RC chopper sources, and read from the profile for other sources.
        /// Without a current user nothing changes and the field defaults remain.
        /// </summary>
        public void LoadCurrentSettingsFromUserProfile()
        {
            if (CurrentUser == null)
            {
                return;
            }

            // Assigned first, so the helper's filter description is set before the profile's dates
            // and categories are assigned.
            DateFilterType = CurrentUser.LFLS_FilterType;
            StartDate = CurrentUser.LFLS_FilterStartDate;
            StopDate = CurrentUser.LFLS_FilterStopDate;

            if (IocContainer.AppContextManager.AppSource() == (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.MyDroneApp)
            {
                IncludeAircraft = false;
                IncludeRotaryWing = false;
                IncludeMultiRotor = true;
                return;
            }

            if (IocContainer.AppContextManager.AppSource() == (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.RcChopperApp)
            {
                IncludeAircraft = false;
                IncludeRotaryWing = true;
                IncludeMultiRotor = false;
                return;
            }

            IncludeAircraft = CurrentUser.LFLS_FilterFixedWing;
            IncludeRotaryWing = CurrentUser.LFLS_FilterRotaryWing;
            IncludeMultiRotor = CurrentUser.LFLS_FilterMultiRotor;

        }

        /// <summary>
        /// Writes only the profile and leaves this view model's filter properties untouched;
        /// SetFilter applies the same values here. Without a current user nothing is saved. For the
        /// drone and RC chopper sources the saved category flags are ignored on the next load.
        /// </summary>
        public async System.Threading.Tasks.Task SaveCurrentFilterToUserProfile(short dateFilterType, bool fixedWing, bool rotaryWing, bool multiRotor, DateTime startDate, DateTime stopDate)
        {
            if (CurrentUser != null)
            {
                CurrentUser.LFLS_FilterType = dateFilterType;
                CurrentUser.LFLS_FilterFixedWing = fixedWing;
                CurrentUser.LFLS_FilterRotaryWing = rotaryWing;
                CurrentUser.LFLS_FilterMultiRotor = multiRotor;
                CurrentUser.LFLS_FilterStartDate = startDate;
                CurrentUser.LFLS_FilterStopDate = stopDate;
                await IocContainer.AlvoroMobileClient.SaveAsync(CurrentUser);
            }
        }

        /// <summary>
        /// Assigns every filter value and reloads the helper once at the end, so the load sees the
        /// whole new filter. DateFilterType goes first, so its description call runs while the old
        /// categories and dates are still set. No source-specific forcing of the categories happens
        /// here.
        /// </summary>
        public void SetFilter(short dateFilterType, bool fixedWing, bool rotaryWing, bool multiRotor, DateTime startDate, DateTime stopDate)
        {
            DateFilterType = dateFilterType;
            IncludeAircraft = fixedWing;
            IncludeRotaryWing = rotaryWing;
            IncludeMultiRotor = multiRotor;
            StartDate = startDate;
            StopDate = stopDate;
            LogbookBrowseViewModelHelper.Load();
        }

        #endregion

        /// <summary>
        /// Fired when the explicit load all activities command is clicked by the user
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                // A new Command is created on every read of the property.
                return new Command(() =>
                {
                    // The finally clears IsBusy even if Load throws; the exception still
                    // propagates out of the command.
                    try
                    {
                        IsBusy = true;
                        Load();
                    }
                    finally
                    {
                        IsBusy = false;
                    }

                });
            }
        }

    }
}
