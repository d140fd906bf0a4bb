using System;
using GarveRen;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// The flight filter: wing types, privacy, latest flight per pilot, photos and date range,
    /// with flags for the rows the caller shows.
    /// </summary>
    public class FlightFilterDialogViewModel : DialogViewModelBase
    {
        #region Private variables

        private short _dateFilterType;
        private bool _fixedWing;
        private bool _includePrivateUsers;
        private bool _multiRotor;
        private bool _onlyAircraftWithPhotos;
        private bool _onlyLastFlightPerUser;
        private bool _onlyUsersWithPhotos;
        private bool _rotaryWing;
        private DateTime _startDate;
        private DateTime _stopDate;

        #endregion

        #region Constructor

        public FlightFilterDialogViewModel(IIocContainer iocContainer, short dateFilterType, bool includePrivateUsers, bool onlyLastFlightPerUser, bool fixedWing, bool rotaryWing, bool multiRotor, bool onlyUsersWithPhotos, bool onlyAircraftWithPhotos, DateTime startDate, DateTime stopDate, bool realTimeButtonVisible, bool wingTypeSelectable, bool includePrivateUsersSelectable, bool onlyLastFlightPerUserSelectable, bool photosSelectable) : base(iocContainer)
        {
            IncludePrivateUsers = includePrivateUsers;
            OnlyLastFlightPerUser = onlyLastFlightPerUser;
            FixedWing = fixedWing;
            RotaryWing = rotaryWing;
            MultiRotor = multiRotor;
            OnlyUsersWithPhotos = onlyUsersWithPhotos;
            OnlyAircraftWithPhotos = onlyAircraftWithPhotos;
            SetDateRangeFilter(dateFilterType, startDate, stopDate);
            RealTimeButtonVisible = realTimeButtonVisible;
            WingTypeSelectable = wingTypeSelectable;
            IncludePrivateUsersSelectable = includePrivateUsersSelectable;
            OnlyLastFlightPerUserSelectable = onlyLastFlightPerUserSelectable;
            PhotosSelectable = photosSelectable;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The date range kind: 0 all time, 1 last 24 hours, 2 last week, 3 last month, 4 last
        /// year, 5 custom, 6 real-time.
        /// </summary>
        public short DateFilterType
        {
            get => _dateFilterType;
            private set
            {
                if (value == _dateFilterType) return;
                _dateFilterType = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The date range as the date row shows it; a custom range shows its dates.
        /// </summary>
        public string FilterDateRangeDescription
        {
            get
            {
                switch (DateFilterType)
                {
                    case 0: return "ALL TIME";
                    case 1: return "LAST 24 HRS";
                    case 2: return "LAST WEEK";
                    case 3: return "LAST MONTH";
                    case 4: return "LAST YEAR";
                    case 5: return StartDate.ToString("dd MMM yyyy") + " - " + StopDate.ToString("dd MMM yyyy");
                    case 6: return "REAL-TIME";
                    default: return "UNKNOWN";
                }
            }
        }

        /// <summary>
        /// Includes fixed wing aircraft.
        /// </summary>
        public bool FixedWing
        {
            get => _fixedWing;
            set
            {
                if (value == _fixedWing) return;
                _fixedWing = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(FixedWingImage));
            }
        }

        /// <summary>
        /// The fixed wing image, shown only while fixed wing is included.
        /// </summary>
        public string FixedWingImage => FixedWing ? "menuFixedWing.png" : null;

        /// <summary>
        /// Switch image of the privacy row.
        /// </summary>
        public string IncludePrivateUserSwitchImage => IncludePrivateUsers ? "yes.png" : "noSubtle.png";

        /// <summary>
        /// Includes pilots who keep their details private.
        /// </summary>
        public bool IncludePrivateUsers
        {
            get => _includePrivateUsers;
            private set
            {
                if (value == _includePrivateUsers) return;
                _includePrivateUsers = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(IncludePrivateUserSwitchImage));
            }
        }

        /// <summary>
        /// Shows the privacy row.
        /// </summary>
        public bool IncludePrivateUsersSelectable { get; }

        /// <summary>
        /// Includes multi rotors.
        /// </summary>
        public bool MultiRotor
        {
            get => _multiRotor;
            set
            {
                if (value == _multiRotor) return;
                _multiRotor = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(MultiRotorImage));
            }
        }

        /// <summary>
        /// The multi rotor image, shown only while multi rotors are included.
        /// </summary>
        public string MultiRotorImage => MultiRotor ? "menuDrone.png" : null;

        /// <summary>
        /// Only aircraft with a photo.
        /// </summary>
        public bool OnlyAircraftWithPhotos
        {
            get => _onlyAircraftWithPhotos;
            set
            {
                if (value == _onlyAircraftWithPhotos) return;
                _onlyAircraftWithPhotos = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(OnlyAircraftWithPhotoImage));
            }
        }

        /// <summary>
        /// The aircraft photo image, shown only while that filter is on.
        /// </summary>
        public string OnlyAircraftWithPhotoImage => OnlyAircraftWithPhotos ? IocContainer.AppContextManager.AircraftMenuImage() : null;

        /// <summary>
        /// Only each pilot's latest flight.
        /// </summary>
        public bool OnlyLastFlightPerUser
        {
            get => _onlyLastFlightPerUser;
            private set
            {
                if (value == _onlyLastFlightPerUser) return;
                _onlyLastFlightPerUser = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(OnlyLastFlightPerUserSwitchImage));
            }
        }

        /// <summary>
        /// Shows the latest flight row.
        /// </summary>
        public bool OnlyLastFlightPerUserSelectable { get; }

        /// <summary>
        /// Switch image of the latest flight row.
        /// </summary>
        public string OnlyLastFlightPerUserSwitchImage => OnlyLastFlightPerUser ? "yes.png" : "noSubtle.png";

        /// <summary>
        /// The pilot photo image, shown only while that filter is on.
        /// </summary>
        public string OnlyUserWithPhotoImage => OnlyUsersWithPhotos ? "menuUserProfile.png" : null;

        /// <summary>
        /// Only pilots with a photo.
        /// </summary>
        public bool OnlyUsersWithPhotos
        {
            get => _onlyUsersWithPhotos;
            set
            {
                if (value == _onlyUsersWithPhotos) return;
                _onlyUsersWithPhotos = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(OnlyUserWithPhotoImage));
            }
        }

        /// <summary>
        /// Shows the photos row.
        /// </summary>
        public bool PhotosSelectable { get; }

        /// <summary>
        /// Offers real-time in the date range dialog.
        /// </summary>
        public bool RealTimeButtonVisible { get; }

        /// <summary>
        /// Includes rotary wing aircraft.
        /// </summary>
        public bool RotaryWing
        {
            get => _rotaryWing;
            set
            {
                if (value == _rotaryWing) return;
                _rotaryWing = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(RotaryWingImage));
            }
        }

        /// <summary>
        /// The rotary wing image, shown only while rotary wing is included.
        /// </summary>
        public string RotaryWingImage => RotaryWing ? "menuRotaryWing.png" : null;

        /// <summary>
        /// First day of the range.
        /// </summary>
        public DateTime StartDate
        {
            get => _startDate;
            private set
            {
                if (value == _startDate) return;
                _startDate = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// End of the range.
        /// </summary>
        public DateTime StopDate
        {
            get => _stopDate;
            private set
            {
                if (value == _stopDate) return;
                _stopDate = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Shows the wing type row.
        /// </summary>
        public bool WingTypeSelectable { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the range chosen in the date range dialog.
        /// </summary>
        public void SetDateRangeFilter(short dateFilterType, DateTime startDate, DateTime stopDate)
        {
            DateFilterType = dateFilterType;
            StartDate = startDate;
            StopDate = stopDate;
            NotifyPropertyChanged(nameof(FilterDateRangeDescription));
        }

        /// <summary>
        /// Flips the privacy switch.
        /// </summary>
        public void ToggleIncludePrivateUsers()
        {
            IncludePrivateUsers = !IncludePrivateUsers;
        }

        /// <summary>
        /// Flips the latest flight switch.
        /// </summary>
        public void ToggleOnlyLastFlightPerUser()
        {
            OnlyLastFlightPerUser = !OnlyLastFlightPerUser;
        }

        #endregion
    }
}
