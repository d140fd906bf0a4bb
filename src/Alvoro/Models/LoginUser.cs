/*
 * Holds one user's profile, account flags, weather-safety thresholds, display-unit codes and saved
 * filter and map settings as a bindable object. The constructor gives a new instance its starting
 * values: several literals, filter windows built from the current clock, and thresholds copied
 * from CommonConstants. Each property has its own private backing field. Apart from
 * HonourRegulatoryMaxAltitude and MaxRegulatoryAltitudeInMetres, every setter compares the
 * incoming value with that field and returns early when they are equal. Otherwise it stores the
 * value and calls NotifyPropertyChanged with the property's name as a string literal, which raises
 * PropertyChanged. No property reads or changes another property's state, so properties can be
 * assigned in any order.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Alvoro.Constants;

namespace Alvoro.Models
{
    /// <summary>
    /// Subscribers learn of changes only through the PropertyChanged event. No setter validates its
    /// input: null, empty strings, negative numbers and inverted ranges are all stored as given.
    /// For example, WeatherTemperatureMinimumCelsius may end up above
    /// WeatherTemperatureMaximumCelsius, and any check on such pairs must happen in the code that
    /// consumes this object.
    /// </summary>
    public class LoginUser : INotifyPropertyChanged
    {
        /// <summary>
        /// The defaults are assigned through the public setters. While the constructor runs nothing
        /// can be subscribed yet, so PropertyChanged is null and no notifications fire. Members
        /// that are not assigned here keep the runtime defaults: null for strings and nullable
        /// values, false for bool and zero for numbers. For example, ABF_Active, BBS_Lipo,
        /// WHFLS_Range and WHFLS_CameraZoom start as false, false, 0 and 0.
        /// </summary>
        public LoginUser()
        {
            // A new user starts with all three exposure flags on. Code that relies on these being
            // off for a fresh account has to set them explicitly after construction.
            ExposeAircraft = true;
            ExposeLogbook = true;
            ExposePrivateInformation = true;

            // The false assignments match the bool fields' default values, so each of these
            // setters returns at its equality guard. They only make the starting state visible in
            // the code. IsActive is the one that actually changes its field here.
            IsActive = true;
            UsesBatteryManagement = false;
            UsesFuelManagement = false;
            UsesMaintenance = false;
            UsesBlackBox = false;
            UsesPropellorManagement = false;

            // These Int16? fields start as null. Assigning 0 moves them to 0, so a fresh instance
            // reports zero rather than "no value" for these last-used readings until something
            // overwrites them.
            LastOperationType = 0;
            LastWindDirection = 0;
            LastWindSpeed = 0;
            LastTemperature = 0;
            LastCloudCover = 0;

            // UserType also starts at 0 rather than null. A null check therefore cannot tell a new
            // instance apart from one that was explicitly given type 0.
            UserType = 0;

            // LastLoginSource is not assigned next to these, so it stays null on a new instance
            // while the sign-up and last-login OS and device values start at 0.
            SignUpSource = 0;
            SignUpOs = 0;
            LastLoginOs = 0;
            SignUpDeviceType = 0;
            LastLoginDeviceType = 0;

            // DateTime.Now gives local time. Adding 30 days and then calling ToUniversalTime
            // stores the same instant with Kind Utc. For example, in a zone two hours ahead of
            // UTC, a local 10:00 becomes 08:00 in the stored value. The filter dates below are
            // left in local time instead.
            DateTime currentDateTime = DateTime.Now.AddDays(30);
            SubscriptionExpiresOn = currentDateTime.ToUniversalTime();

            // These literal placeholders are non-empty. A null-or-empty test on Description,
            // Country or TimeZone will therefore treat a brand-new instance as already filled in.
            Description = "New User";
            Country = "COUNTRY";
            TimeZone = "TIME ZONE";

            // The WHFLS date window runs from two years before to two years after construction, in
            // local time. DateTime.Now is read separately for the start and the stop, so the two
            // ends can differ by a few ticks beyond the four-year span. AddYears on 29 February
            // lands on 28 February in a non-leap target year.
            WHFLS_FilterType = 0;
            WHFLS_FilterIncludePrivateUsers = true;
            WHFLS_FilterFixedWing = true;
            WHFLS_FilterRotaryWing = true;
            WHFLS_FilterMultiRotor = true;
            WHFLS_FilterStartDate = DateTime.Now.AddYears(-2);
            WHFLS_FilterStopDate = DateTime.Now.AddYears(2);

            // The LFLS window is built from its own DateTime.Now reads. Its start and stop can
            // therefore differ by a few ticks from the WHFLS values even though the code has the
            // same shape.
            LFLS_FilterType = 0;
            LFLS_FilterFixedWing = true;
            LFLS_FilterRotaryWing = true;
            LFLS_FilterMultiRotor = true;
            LFLS_FilterStartDate = DateTime.Now.AddYears(-2);
            LFLS_FilterStopDate = DateTime.Now.AddYears(2);

            // The unit settings are bare numeric codes. This class never interprets them, and
            // their setters accept any Int16 value or null.
            SpeedUnit = 4;
            AltitudeUnit = 2;
            VisibilityUnit = 3;
            TemperatureUnit = 2;
            PressureUnit = 1;

            // The altitude cap is on by default and takes its metre value from CommonConstants.
            // Changing that constant changes the default only for instances created afterwards.
            HonourRegulatoryMaxAltitude = true;
            MaxRegulatoryAltitudeInMetres = CommonConstants.DefaultMaxRegulatoryAltitudeInMetres;

            // The overall weather index is active by default (Ignore is false), and its green and
            // red limits come from CommonConstants. This class does not enforce any order between
            // the two limits.
            IgnoreWeatherSafetyIndex = false;
            OverallWeatherSafetyGreenLimitPerc = CommonConstants.DefaultOverallSafetyGreenLimitPerc;
            OverallWeatherSafetyRedLimitPerc = CommonConstants.DefaultOverallSafetyRedLimitPerc;

            // The gust index starts ignored, yet its amber and green limits are still seeded.
            // Turning the index on later therefore finds usable thresholds rather than nulls.
            IgnoreWeatherGustSafetyIndex = true;
            WeatherGustDifferentialAmberLimitPerc = CommonConstants.DefaultGustDifferentialAmberLimitPerc;
            WeatherGustDifferentialGreenLimitPerc = CommonConstants.DefaultGustDifferentialGreenLimitPerc;

            // The wind-speed index is the only per-factor weather index that starts active. Its
            // limits are in km/h, as the property names state.
            IgnoreWeatherWindSpeedIndex = false;
            WeatherWindSpeedAmberLimitKmh = CommonConstants.DefaultWindSpeedAmberLimitKmh;
            WeatherWindSpeedGreenLimitKmh = CommonConstants.DefaultWindSpeedGreenLimitKmh;

            // The temperature index starts ignored, but its minimum and maximum Celsius limits are
            // still seeded from CommonConstants, so they hold values when the index is enabled.
            IgnoreWeatherTemperatureSafetyIndex = true;
            WeatherTemperatureMinimumCelsius = CommonConstants.DefaultMinimumFlyableTemperatureCelsius;
            WeatherTemperatureMaximumCelsius = CommonConstants.DefaultMaximumFlyableTemperatureCelsius;

            // The dew-point pair holds two Celsius differentials, a safe one and a minimum one.
            // The pair is seeded from constants while the index starts ignored.
            IgnoreWeatherDewPointSafetyIndex = true;
            WeatherDewPointSafeDifferentialCelsius = CommonConstants.DefaultDewPointSafeDifferentialCelsius;
            WeatherDewPointMinDifferentialCelsius = CommonConstants.DefaultDewPointMinDifferentialCelsius;

            // Precipitation has two separate ignore flags. Only the probability flag has threshold
            // properties, amber and green, and both flags start ignored.
            IgnoreWeatherPrecipitationSafetyIndex = true;
            IgnoreWeatherPrecipitationProbabilityIndex = true;
            WeatherPrecipitationProbabilityAmberLimitPerc =
                CommonConstants.DefaultPrecipitationProbabilityAmberLimitPerc;
            WeatherPrecipitationProbabilityGreenLimitPerc =
                CommonConstants.DefaultPrecipitationProbabilityGreenLimitPerc;

            // The sun index has no threshold properties in this class, only its ignore flag. The
            // visibility index has safe and minimum distances in metres.
            IgnoreWeatherSunSafetyIndex = true;
            IgnoreWeatherVisibilitySafetyIndex = true;
            WeatherVisibilitySafeMetres = CommonConstants.DefaultVisibilitySafeMetres;
            WeatherVisibilityMinMetres = CommonConstants.DefaultVisibilityMinMetres;

            // The UV index, like the sun index, is represented here only by an ignore flag, which
            // starts true.
            IgnoreWeatherUvSafetyIndex = true;

            // DayLightHoursOnly is a nullable bool. Assigning true changes its field from null to
            // true.
            DayLightHoursOnly = true;

            // The clock and altitude-profile preferences are nullable. The constructor moves them
            // out of null so a new instance holds definite values.
            TwentyFourHourClock = false;
            AltitudeProfileIsAscending = true;
        }

        /// <summary>
        /// The backing fields for the profile strings start null. Of these, only _description,
        /// _country and _timeZone receive non-null values in the constructor, through the
        /// placeholder literals.
        /// </summary>
        private string _birthday;

        private string _city;

        private string _contactNumber;

        private string _country;

        private string _description;

        /// <summary>
        /// The e-mail field is compared with ordinal, case-sensitive string equality in its setter,
        /// so a change of letter case alone counts as a change.
        /// </summary>
        private string _email;
        private bool _exposeAircraft;
        private bool _exposeLogbook;
        private bool _exposePrivateInformation;

        private string _gender;
        private bool _hasRatedApp;

        private string _hometown;

        /// <summary>
        /// Nothing in this class generates, formats or checks the identifier. On a new instance it
        /// stays null until a caller assigns it.
        /// </summary>
        private string _id;

        private string _insuranceCompany;
        /// <summary>
        /// This is a nullable DateTime, so "no policy date" is null rather than DateTime.MinValue.
        /// </summary>
        private DateTime? _insurancePolicyInceptionDate;

        private string _insurancePolicyNumber;

        private bool _isActive;

        private string _lastAircraftId;

        private string _lastLocation;
        /// <summary>
        /// The nullable login and usage timestamps start null. The constructor does not set them.
        /// </summary>
        private DateTime? _lastLoginDate;

        private DateTime? _lastUsageDate;

        private string _lastPropellor;
        private string _lastRadarId;

        private string _locale;

        private string _mobileNumber;

        private string _photoGuid;

        private string _physicalAddress;
        private string _physicalAddressPostalCode;

        private string _postalAddress;
        private string _postalAddressPostalCode;

        /// <summary>
        /// This counter starts null rather than 0. Arithmetic on it with the lifted operators
        /// yields null until it is first assigned.
        /// </summary>
        private int? _ratingFuncCount;
        private DateTime? _signUpDate;

        private string _socialSecurityNumber;
        /// <summary>
        /// The constructor stores a UTC value here, but the setter accepts a DateTime of any Kind,
        /// so later assignments may hold local or unspecified times.
        /// </summary>
        private DateTime? _subscriptionExpiresOn;

        private string _systemId;

        private string _timeZone;

        /// <summary>
        /// This field is nullable even though the constructor gives it 0, so a later null
        /// assignment is accepted and notified.
        /// </summary>
        private short? _userType;
        private bool _usesBatteryManagement;
        private bool _usesBlackBox;
        private bool _usesFuelManagement;
        private bool _usesMaintenance;
        private bool _usesPropellorManagement;

        /// <summary>
        /// The event stays null until a handler is added. Handlers run synchronously inside the
        /// setter that raised them, after the backing field already holds the new value. An
        /// exception thrown by a handler therefore propagates out of the setter with the new value
        /// still stored.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A true-to-true or false-to-false assignment returns before notifying, so subscribers see
        /// only real transitions. This flag and the other ABF properties start false because the
        /// constructor never sets them.
        /// </summary>
        public bool ABF_Active
        {
            get => _aBF_Active;
            set
            {
                if (value == _aBF_Active)
                {
                    return;
                }
                _aBF_Active = value;
                NotifyPropertyChanged("ABF_Active");
            }
        }

        /// <summary>
        /// The ABF flags are independent. No setter clears or sets a sibling, so any combination of
        /// FixedWing, MultiRotor, RotaryWing and Retired can be true at once.
        /// </summary>
        public bool ABF_FixedWing
        {
            get => _aBF_FixedWing;
            set
            {
                if (value == _aBF_FixedWing)
                {
                    return;
                }
                _aBF_FixedWing = value;
                NotifyPropertyChanged("ABF_FixedWing");
            }
        }

        public bool ABF_MultiRotor
        {
            get => _aBF_MultiRotor;
            set
            {
                if (value == _aBF_MultiRotor)
                {
                    return;
                }
                _aBF_MultiRotor = value;
                NotifyPropertyChanged("ABF_MultiRotor");
            }
        }

        public bool ABF_Retired
        {
            get => _aBF_Retired;
            set
            {
                if (value == _aBF_Retired)
                {
                    return;
                }
                _aBF_Retired = value;
                NotifyPropertyChanged("ABF_Retired");
            }
        }

        public bool ABF_RotaryWing
        {
            get => _aBF_RotaryWing;
            set
            {
                if (value == _aBF_RotaryWing)
                {
                    return;
                }
                _aBF_RotaryWing = value;
                NotifyPropertyChanged("ABF_RotaryWing");
            }
        }

        /// <summary>
        /// Both sides are cast to int? before comparing, which uses lifted equality. Null against
        /// null counts as equal and raises nothing. Null against 2 counts as different and raises
        /// AltitudeUnit. The constructor leaves this at 2.
        /// </summary>
        public Int16? AltitudeUnit
        {
            get => _altitudeUnit;
            set
            {
                if ((int?) value == (int?) _altitudeUnit)
                {
                    return;
                }
                _altitudeUnit = value;
                NotifyPropertyChanged("AltitudeUnit");
            }
        }

        /// <summary>
        /// The BBS flags start false and are not coordinated. Setting BBS_Lipo to true, for
        /// example, leaves BBS_NiMH and the others untouched.
        /// </summary>
        public bool BBS_Active
        {
            get => _bBS_Active;
            set
            {
                if (value == _bBS_Active)
                {
                    return;
                }
                _bBS_Active = value;
                NotifyPropertyChanged("BBS_Active");
            }
        }

        public bool BBS_Graphene
        {
            get => _bBS_Graphene;
            set
            {
                if (value == _bBS_Graphene)
                {
                    return;
                }
                _bBS_Graphene = value;
                NotifyPropertyChanged("BBS_Graphene");
            }
        }

        public bool BBS_Life
        {
            get => _bBS_Life;
            set
            {
                if (value == _bBS_Life)
                {
                    return;
                }
                _bBS_Life = value;
                NotifyPropertyChanged("BBS_Life");
            }
        }

        public bool BBS_Lipo
        {
            get => _bBS_Lipo;
            set
            {
                if (value == _bBS_Lipo)
                {
                    return;
                }
                _bBS_Lipo = value;
                NotifyPropertyChanged("BBS_Lipo");
            }
        }

        public bool BBS_Nicad
        {
            get => _bBS_Nicad;
            set
            {
                if (value == _bBS_Nicad)
                {
                    return;
                }
                _bBS_Nicad = value;
                NotifyPropertyChanged("BBS_Nicad");
            }
        }

        public bool BBS_NiMH
        {
            get => _bBS_NiMH;
            set
            {
                if (value == _bBS_NiMH)
                {
                    return;
                }
                _bBS_NiMH = value;
                NotifyPropertyChanged("BBS_NiMH");
            }
        }

        /// <summary>
        /// BBS_Retired is another independent flag with the same change-only notification as its
        /// siblings.
        /// </summary>
        public bool BBS_Retired
        {
            get => _bBS_Retired;
            set
            {
                if (value == _bBS_Retired)
                {
                    return;
                }
                _bBS_Retired = value;
                NotifyPropertyChanged("BBS_Retired");
            }
        }

        /// <summary>
        /// The birthday is kept as a string, not a DateTime, so no format or parsing is applied.
        /// "01/02/2000" and "1/2/2000" count as different values and the second assignment
        /// notifies.
        /// </summary>
        public string Birthday
        {
            get => _birthday;
            set
            {
                if (value == _birthday)
                {
                    return;
                }
                _birthday = value;
                NotifyPropertyChanged("Birthday");
            }
        }

        /// <summary>
        /// City equality is ordinal and case-sensitive. Changing "paris" to "Paris" raises City.
        /// </summary>
        public string City
        {
            get => _city;
            set
            {
                if (value == _city)
                {
                    return;
                }
                _city = value;
                NotifyPropertyChanged("City");
            }
        }

        /// <summary>
        /// ContactNumber and MobileNumber are separate fields. Setting one never copies to or
        /// clears the other.
        /// </summary>
        public string ContactNumber
        {
            get => _contactNumber;
            set
            {
                if (value == _contactNumber)
                {
                    return;
                }
                _contactNumber = value;
                NotifyPropertyChanged("ContactNumber");
            }
        }

        /// <summary>
        /// Replacing the constructor's "COUNTRY" placeholder with a real value raises one Country
        /// notification. Assigning the same real value again raises nothing.
        /// </summary>
        public string Country
        {
            get => _country;
            set
            {
                if (value == _country)
                {
                    return;
                }
                _country = value;
                NotifyPropertyChanged("Country");
            }
        }

        /// <summary>
        /// Description starts as "New User". Setting it to null is accepted and notified, because
        /// null and the placeholder differ.
        /// </summary>
        public string Description
        {
            get => _description;
            set
            {
                if (value == _description)
                {
                    return;
                }
                _description = value;
                NotifyPropertyChanged("Description");
            }
        }

        /// <summary>
        /// An empty string and null are different values here, so switching between them raises
        /// Email.
        /// </summary>
        public string Email
        {
            get => _email;
            set
            {
                if (value == _email)
                {
                    return;
                }
                _email = value;
                NotifyPropertyChanged("Email");
            }
        }

        /// <summary>
        /// Starts true from the constructor. Setting false raises ExposeAircraft once, and setting
        /// false again is silent.
        /// </summary>
        public bool ExposeAircraft
        {
            get => _exposeAircraft;
            set
            {
                if (value == _exposeAircraft)
                {
                    return;
                }
                _exposeAircraft = value;
                NotifyPropertyChanged("ExposeAircraft");
            }
        }

        /// <summary>
        /// Starts true. No other exposure flag is affected when this one changes.
        /// </summary>
        public bool ExposeLogbook
        {
            get => _exposeLogbook;
            set
            {
                if (value == _exposeLogbook)
                {
                    return;
                }
                _exposeLogbook = value;
                NotifyPropertyChanged("ExposeLogbook");
            }
        }

        /// <summary>
        /// This is the third exposure flag to start true, independent of ExposeAircraft and
        /// ExposeLogbook.
        /// </summary>
        public bool ExposePrivateInformation
        {
            get => _exposePrivateInformation;
            set
            {
                if (value == _exposePrivateInformation)
                {
                    return;
                }
                _exposePrivateInformation = value;
                NotifyPropertyChanged("ExposePrivateInformation");
            }
        }

        /// <summary>
        /// Gender is free text with no list of allowed values. Any string, including empty, is
        /// stored.
        /// </summary>
        public string Gender
        {
            get => _gender;
            set
            {
                if (value == _gender)
                {
                    return;
                }
                _gender = value;
                NotifyPropertyChanged("Gender");
            }
        }

        /// <summary>
        /// HasRatedApp starts false by the CLR default. The constructor does not assign it.
        /// </summary>
        public bool HasRatedApp
        {
            get => _hasRatedApp;
            set
            {
                if (value == _hasRatedApp)
                {
                    return;
                }
                _hasRatedApp = value;
                NotifyPropertyChanged("HasRatedApp");
            }
        }

        /// <summary>
        /// Hometown is independent of City, and neither is derived from the other.
        /// </summary>
        public string Hometown
        {
            get => _hometown;
            set
            {
                if (value == _hometown)
                {
                    return;
                }
                _hometown = value;
                NotifyPropertyChanged("Hometown");
            }
        }

        /// <summary>
        /// This setter has no equality guard. Every assignment, including one that repeats the
        /// current value, stores it and raises HonourRegulatoryMaxAltitude. Assigning true twice
        /// raises two notifications.
        /// </summary>
        public bool? HonourRegulatoryMaxAltitude
        {
            get => _honourRegulatoryMaxAltitude;
            set
            {
                _honourRegulatoryMaxAltitude = value;
                NotifyPropertyChanged("HonourRegulatoryMaxAltitude");
            }
        }

        /// <summary>
        /// Id uses the usual string guard, so re-assigning the same identifier is silent.
        /// </summary>
        public string Id
        {
            get => _id;
            set
            {
                if (value == _id)
                {
                    return;
                }
                _id = value;
                NotifyPropertyChanged("Id");
            }
        }

        /// <summary>
        /// This is a three-state flag. A change between null and false compares unequal under
        /// lifted equality and notifies, even though both may read as "not ignored" to a consumer.
        /// </summary>
        public bool? IgnoreWeatherDewPointSafetyIndex
        {
            get => _ignoreWeatherDewPointSafetyIndex;
            set
            {
                if (value == _ignoreWeatherDewPointSafetyIndex)
                {
                    return;
                }
                _ignoreWeatherDewPointSafetyIndex = value;
                NotifyPropertyChanged("IgnoreWeatherDewPointSafetyIndex");
            }
        }

        /// <summary>
        /// Starts true, so gust-based checks are skipped by default until this is set to false.
        /// </summary>
        public bool? IgnoreWeatherGustSafetyIndex
        {
            get => _ignoreWeatherGustSafetyIndex;
            set
            {
                if (value == _ignoreWeatherGustSafetyIndex)
                {
                    return;
                }
                _ignoreWeatherGustSafetyIndex = value;
                NotifyPropertyChanged("IgnoreWeatherGustSafetyIndex");
            }
        }

        /// <summary>
        /// The probability flag is separate from IgnoreWeatherPrecipitationSafetyIndex. Changing
        /// one does not change the other.
        /// </summary>
        public bool? IgnoreWeatherPrecipitationProbabilityIndex
        {
            get => _ignoreWeatherPrecipitationProbabilityIndex;
            set
            {
                if (value == _ignoreWeatherPrecipitationProbabilityIndex)
                {
                    return;
                }
                _ignoreWeatherPrecipitationProbabilityIndex = value;
                NotifyPropertyChanged("IgnoreWeatherPrecipitationProbabilityIndex");
            }
        }

        public bool? IgnoreWeatherPrecipitationSafetyIndex
        {
            get => _ignoreWeatherPrecipitationSafetyIndex;
            set
            {
                if (value == _ignoreWeatherPrecipitationSafetyIndex)
                {
                    return;
                }
                _ignoreWeatherPrecipitationSafetyIndex = value;
                NotifyPropertyChanged("IgnoreWeatherPrecipitationSafetyIndex");
            }
        }

        /// <summary>
        /// Starts false, making the overall index active by default. Assigning null notifies,
        /// because null differs from false.
        /// </summary>
        public bool? IgnoreWeatherSafetyIndex
        {
            get => _ignoreWeatherSafetyIndex;
            set
            {
                if (value == _ignoreWeatherSafetyIndex)
                {
                    return;
                }
                _ignoreWeatherSafetyIndex = value;
                NotifyPropertyChanged("IgnoreWeatherSafetyIndex");
            }
        }

        /// <summary>
        /// No threshold properties exist for the sun index in this class, so this flag is its only
        /// setting here.
        /// </summary>
        public bool? IgnoreWeatherSunSafetyIndex
        {
            get => _ignoreWeatherSunSafetyIndex;
            set
            {
                if (value == _ignoreWeatherSunSafetyIndex)
                {
                    return;
                }
                _ignoreWeatherSunSafetyIndex = value;
                NotifyPropertyChanged("IgnoreWeatherSunSafetyIndex");
            }
        }

        public bool? IgnoreWeatherTemperatureSafetyIndex
        {
            get => _ignoreWeatherTemperatureSafetyIndex;
            set
            {
                if (value == _ignoreWeatherTemperatureSafetyIndex)
                {
                    return;
                }
                _ignoreWeatherTemperatureSafetyIndex = value;
                NotifyPropertyChanged("IgnoreWeatherTemperatureSafetyIndex");
            }
        }

        /// <summary>
        /// Like the sun index, the UV index has only this flag, which starts true.
        /// </summary>
        public bool? IgnoreWeatherUvSafetyIndex
        {
            get => _ignoreWeatherUvSafetyIndex;
            set
            {
                if (value == _ignoreWeatherUvSafetyIndex)
                {
                    return;
                }
                _ignoreWeatherUvSafetyIndex = value;
                NotifyPropertyChanged("IgnoreWeatherUvSafetyIndex");
            }
        }

        public bool? IgnoreWeatherVisibilitySafetyIndex
        {
            get => _ignoreWeatherVisibilitySafetyIndex;
            set
            {
                if (value == _ignoreWeatherVisibilitySafetyIndex)
                {
                    return;
                }
                _ignoreWeatherVisibilitySafetyIndex = value;
                NotifyPropertyChanged("IgnoreWeatherVisibilitySafetyIndex");
            }
        }

        /// <summary>
        /// This is the only per-factor ignore flag that starts false.
        /// </summary>
        public bool? IgnoreWeatherWindSpeedIndex
        {
            get => _ignoreWeatherWindSpeedIndex;
            set
            {
                if (value == _ignoreWeatherWindSpeedIndex)
                {
                    return;
                }
                _ignoreWeatherWindSpeedIndex = value;
                NotifyPropertyChanged("IgnoreWeatherWindSpeedIndex");
            }
        }

        /// <summary>
        /// The insurer name is free text with ordinal, case-sensitive comparison.
        /// </summary>
        public string InsuranceCompany
        {
            get => _insuranceCompany;
            set
            {
                if (value == _insuranceCompany)
                {
                    return;
                }
                _insuranceCompany = value;
                NotifyPropertyChanged("InsuranceCompany");
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only and ignores Kind. Replacing a local value with a
        /// UTC value that has the same tick count is treated as no change and raises nothing. Null
        /// against null is also equal.
        /// </summary>
        public DateTime? InsurancePolicyInceptionDate
        {
            get => _insurancePolicyInceptionDate;
            set
            {
                if (value == _insurancePolicyInceptionDate)
                {
                    return;
                }
                _insurancePolicyInceptionDate = value;
                NotifyPropertyChanged("InsurancePolicyInceptionDate");
            }
        }

        public string InsurancePolicyNumber
        {
            get => _insurancePolicyNumber;
            set
            {
                if (value == _insurancePolicyNumber)
                {
                    return;
                }
                _insurancePolicyNumber = value;
                NotifyPropertyChanged("InsurancePolicyNumber");
            }
        }

        /// <summary>
        /// Starts true. Setting false raises IsActive, and nothing else in this class reacts to it.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (value == _isActive)
                {
                    return;
                }
                _isActive = value;
                NotifyPropertyChanged("IsActive");
            }
        }

        /// <summary>
        /// This is an identifier kept as a plain string, compared ordinally.
        /// </summary>
        public string LastAircraftId
        {
            get => _lastAircraftId;
            set
            {
                if (value == _lastAircraftId)
                {
                    return;
                }
                _lastAircraftId = value;
                NotifyPropertyChanged("LastAircraftId");
            }
        }

        /// <summary>
        /// Int16? with int? casts: any value from −32768 to 32767 or null is accepted. A change
        /// between 0 and null notifies.
        /// </summary>
        public Int16? LastCloudCover
        {
            get => _lastCloudCover;
            set
            {
                if ((int?) value == (int?) _lastCloudCover)
                {
                    return;
                }
                _lastCloudCover = value;
                NotifyPropertyChanged("LastCloudCover");
            }
        }

        public string LastLocation
        {
            get => _lastLocation;
            set
            {
                if (value == _lastLocation)
                {
                    return;
                }
                _lastLocation = value;
                NotifyPropertyChanged("LastLocation");
            }
        }

        /// <summary>
        /// Starts null. The constructor does not stamp a login time.
        /// </summary>
        public DateTime? LastLoginDate
        {
            get => _lastLoginDate;
            set
            {
                if (value == _lastLoginDate)
                {
                    return;
                }
                _lastLoginDate = value;
                NotifyPropertyChanged("LastLoginDate");
            }
        }

        /// <summary>
        /// This int? is compared through int? casts that do not change the value. Lifted equality
        /// gives null == null as true.
        /// </summary>
        public int? LastLoginDeviceType
        {
            get => _lastLoginDeviceType;
            set
            {
                if ((int?) value == (int?) _lastLoginDeviceType)
                {
                    return;
                }
                _lastLoginDeviceType = value;
                NotifyPropertyChanged("LastLoginDeviceType");
            }
        }

        public int? LastLoginOs
        {
            get => _lastLoginOs;
            set
            {
                if ((int?) value == (int?) _lastLoginOs)
                {
                    return;
                }
                _lastLoginOs = value;
                NotifyPropertyChanged("LastLoginOs");
            }
        }

        /// <summary>
        /// This is the only login or sign-up code the constructor leaves null.
        /// </summary>
        public int? LastLoginSource
        {
            get => _lastLoginSource;
            set
            {
                if ((int?) value == (int?) _lastLoginSource)
                {
                    return;
                }
                _lastLoginSource = value;
                NotifyPropertyChanged("LastLoginSource");
            }
        }

        /// <summary>
        /// Starts at 0 from the constructor. Replacing 0 with null raises LastOperationType.
        /// </summary>
        public Int16? LastOperationType
        {
            get => _lastOperationType;
            set
            {
                if ((int?) value == (int?) _lastOperationType)
                {
                    return;
                }
                _lastOperationType = value;
                NotifyPropertyChanged("LastOperationType");
            }
        }

        public string LastPropellor
        {
            get => _lastPropellor;
            set
            {
                if (value == _lastPropellor)
                {
                    return;
                }
                _lastPropellor = value;
                NotifyPropertyChanged("LastPropellor");
            }
        }

        public string LastRadarId
        {
            get => _lastRadarId;
            set
            {
                if (value == _lastRadarId)
                {
                    return;
                }
                _lastRadarId = value;
                NotifyPropertyChanged("LastRadarId");
            }
        }

        /// <summary>
        /// Accepts any Int16 or null. No unit conversion is applied when the value is stored.
        /// </summary>
        public Int16? LastTemperature
        {
            get => _lastTemperature;
            set
            {
                if ((int?) value == (int?) _lastTemperature)
                {
                    return;
                }
                _lastTemperature = value;
                NotifyPropertyChanged("LastTemperature");
            }
        }

        public DateTime? LastUsageDate
        {
            get => _lastUsageDate;
            set
            {
                if (value == _lastUsageDate)
                {
                    return;
                }
                _lastUsageDate = value;
                NotifyPropertyChanged("LastUsageDate");
            }
        }

        /// <summary>
        /// No range is imposed. Values such as −1 or 400 are stored as given.
        /// </summary>
        public Int16? LastWindDirection
        {
            get => _lastWindDirection;
            set
            {
                if ((int?) value == (int?) _lastWindDirection)
                {
                    return;
                }
                _lastWindDirection = value;
                NotifyPropertyChanged("LastWindDirection");
            }
        }

        public Int16? LastWindSpeed
        {
            get => _lastWindSpeed;
            set
            {
                if ((int?) value == (int?) _lastWindSpeed)
                {
                    return;
                }
                _lastWindSpeed = value;
                NotifyPropertyChanged("LastWindSpeed");
            }
        }

        /// <summary>
        /// The LFLS flags start true from the constructor, and setting one leaves its siblings
        /// unchanged.
        /// </summary>
        public bool LFLS_FilterFixedWing
        {
            get => _lFLS_FilterFixedWing;
            set
            {
                if (value == _lFLS_FilterFixedWing)
                {
                    return;
                }
                _lFLS_FilterFixedWing = value;
                NotifyPropertyChanged("LFLS_FilterFixedWing");
            }
        }

        public bool LFLS_FilterMultiRotor
        {
            get => _lFLS_FilterMultiRotor;
            set
            {
                if (value == _lFLS_FilterMultiRotor)
                {
                    return;
                }
                _lFLS_FilterMultiRotor = value;
                NotifyPropertyChanged("LFLS_FilterMultiRotor");
            }
        }

        public bool LFLS_FilterRotaryWing
        {
            get => _lFLS_FilterRotaryWing;
            set
            {
                if (value == _lFLS_FilterRotaryWing)
                {
                    return;
                }
                _lFLS_FilterRotaryWing = value;
                NotifyPropertyChanged("LFLS_FilterRotaryWing");
            }
        }

        /// <summary>
        /// Start and stop are independent non-nullable DateTimes. Nothing prevents a start later
        /// than the stop, and equality ignores Kind.
        /// </summary>
        public DateTime LFLS_FilterStartDate
        {
            get => _lFLS_FilterStartDate;
            set
            {
                if (value == _lFLS_FilterStartDate)
                {
                    return;
                }
                _lFLS_FilterStartDate = value;
                NotifyPropertyChanged("LFLS_FilterStartDate");
            }
        }

        /// <summary>
        /// Set by the constructor to two years after construction, in local time.
        /// </summary>
        public DateTime LFLS_FilterStopDate
        {
            get => _lFLS_FilterStopDate;
            set
            {
                if (value == _lFLS_FilterStopDate)
                {
                    return;
                }
                _lFLS_FilterStopDate = value;
                NotifyPropertyChanged("LFLS_FilterStopDate");
            }
        }

        /// <summary>
        /// This is a plain Int16 with direct equality. The constructor's 0 matches the field
        /// default, so that assignment is silent.
        /// </summary>
        public Int16 LFLS_FilterType
        {
            get => _lFLS_FilterType;
            set
            {
                if (value == _lFLS_FilterType)
                {
                    return;
                }
                _lFLS_FilterType = value;
                NotifyPropertyChanged("LFLS_FilterType");
            }
        }

        /// <summary>
        /// The locale string is not checked against any culture list.
        /// </summary>
        public string Locale
        {
            get => _locale;
            set
            {
                if (value == _locale)
                {
                    return;
                }
                _locale = value;
                NotifyPropertyChanged("Locale");
            }
        }

        /// <summary>
        /// Like HonourRegulatoryMaxAltitude, this setter has no equality guard and raises
        /// MaxRegulatoryAltitudeInMetres on every assignment. The value is not clamped, so 0 or a
        /// negative number is stored as given.
        /// </summary>
        public int? MaxRegulatoryAltitudeInMetres
        {
            get => _maxRegulatoryAltitudeInMetres;
            set
            {
                _maxRegulatoryAltitudeInMetres = value;
                NotifyPropertyChanged("MaxRegulatoryAltitudeInMetres");
            }
        }

        /// <summary>
        /// Separate from ContactNumber. Each uses its own guard and notification.
        /// </summary>
        public string MobileNumber
        {
            get => _mobileNumber;
            set
            {
                if (value == _mobileNumber)
                {
                    return;
                }
                _mobileNumber = value;
                NotifyPropertyChanged("MobileNumber");
            }
        }

        /// <summary>
        /// No ordering with OverallWeatherSafetyRedLimitPerc is enforced, and no 0–100 clamp is
        /// applied. A value of 150 is stored and notified.
        /// </summary>
        public int? OverallWeatherSafetyGreenLimitPerc
        {
            get => _overallWeatherSafetyGreenLimitPerc;
            set
            {
                if (value == _overallWeatherSafetyGreenLimitPerc)
                {
                    return;
                }
                _overallWeatherSafetyGreenLimitPerc = value;
                NotifyPropertyChanged("OverallWeatherSafetyGreenLimitPerc");
            }
        }

        /// <summary>
        /// This is the red counterpart of the green limit, with the same nullable int? guard.
        /// </summary>
        public int? OverallWeatherSafetyRedLimitPerc
        {
            get => _overallWeatherSafetyRedLimitPerc;
            set
            {
                if (value == _overallWeatherSafetyRedLimitPerc)
                {
                    return;
                }
                _overallWeatherSafetyRedLimitPerc = value;
                NotifyPropertyChanged("OverallWeatherSafetyRedLimitPerc");
            }
        }

        /// <summary>
        /// Although named as a GUID, the value is kept as a string and never parsed. Any text is
        /// accepted.
        /// </summary>
        public string PhotoGuid
        {
            get => _photoGuid;
            set
            {
                if (value == _photoGuid)
                {
                    return;
                }
                _photoGuid = value;
                NotifyPropertyChanged("PhotoGuid");
            }
        }

        /// <summary>
        /// The physical and postal address sets are independent. Setting one does not fill the
        /// other.
        /// </summary>
        public string PhysicalAddress
        {
            get => _physicalAddress;
            set
            {
                if (value == _physicalAddress)
                {
                    return;
                }
                _physicalAddress = value;
                NotifyPropertyChanged("PhysicalAddress");
            }
        }

        /// <summary>
        /// The postal code is a string, so leading zeros survive. "0123" and "123" count as
        /// different values.
        /// </summary>
        public string PhysicalAddressPostalCode
        {
            get =>
                _physicalAddressPostalCode
                ;
            set
            {
                if (value == _physicalAddressPostalCode)
                {
                    return;
                }
                _physicalAddressPostalCode = value;
                NotifyPropertyChanged("PhysicalAddressPostalCode");
            }
        }

        public string PostalAddress
        {
            get =>
                _postalAddress
                ;
            set
            {
                if (value == _postalAddress)
                {
                    return;
                }
                _postalAddress = value;
                NotifyPropertyChanged("PostalAddress");
            }
        }

        public string PostalAddressPostalCode
        {
            get =>
                _postalAddressPostalCode
                ;
            set
            {
                if (value == _postalAddressPostalCode)
                {
                    return;
                }
                _postalAddressPostalCode = value;
                NotifyPropertyChanged("PostalAddressPostalCode");
            }
        }

        /// <summary>
        /// This unit code is compared via int? casts and set to 1 by the constructor.
        /// </summary>
        public Int16? PressureUnit
        {
            get => _pressureUnit;
            set
            {
                if ((int?) value == (int?) _pressureUnit)
                {
                    return;
                }
                _pressureUnit = value;
                NotifyPropertyChanged("PressureUnit");
            }
        }

        /// <summary>
        /// Starts null. No increment helper exists, so callers read, add and assign, which notifies
        /// once per changed value.
        /// </summary>
        public int? RatingFuncCount
        {
            get => _ratingFuncCount;
            set
            {
                if (value == _ratingFuncCount)
                {
                    return;
                }
                _ratingFuncCount = value;
                NotifyPropertyChanged("RatingFuncCount");
            }
        }

        /// <summary>
        /// This timestamp is not set by the constructor and stays null until assigned.
        /// </summary>
        public DateTime? SignUpDate
        {
            get =>
                _signUpDate
                ;
            set
            {
                if (value == _signUpDate)
                {
                    return;
                }
                _signUpDate = value;
                NotifyPropertyChanged("SignUpDate");
            }
        }

        /// <summary>
        /// Starts at 0 from the constructor. It is an int?, not Int16?, though it is compared the
        /// same way.
        /// </summary>
        public int? SignUpDeviceType
        {
            get =>
                _signUpDeviceType
                ;
            set
            {
                if ((int?) value == (int?) _signUpDeviceType)
                {
                    return;
                }
                _signUpDeviceType = value;
                NotifyPropertyChanged("SignUpDeviceType");
            }
        }

        public int? SignUpOs
        {
            get =>
                _signUpOs
                ;
            set
            {
                if ((int?) value == (int?) _signUpOs)
                {
                    return;
                }
                _signUpOs = value;
                NotifyPropertyChanged("SignUpOs");
            }
        }

        /// <summary>
        /// Set to 0 by the constructor and compared through lifted int? equality.
        /// </summary>
        public int? SignUpSource
        {
            get =>
                _signUpSource
                ;
            set
            {
                if ((int?) value == (int?) _signUpSource)
                {
                    return;
                }
                _signUpSource = value;
                NotifyPropertyChanged("SignUpSource");
            }
        }

        /// <summary>
        /// Stored as plain string text, with the same change-only notification as the other
        /// strings.
        /// </summary>
        public string SocialSecurityNumber
        {
            get =>
                _socialSecurityNumber
                ;
            set
            {
                if (value == _socialSecurityNumber)
                {
                    return;
                }
                _socialSecurityNumber = value;
                NotifyPropertyChanged("SocialSecurityNumber");
            }
        }

        /// <summary>
        /// The constructor's 4 is the starting code. The class gives it no meaning and accepts any
        /// Int16 or null.
        /// </summary>
        public Int16? SpeedUnit
        {
            get => _speedUnit;
            set
            {
                if ((int?) value == (int?) _speedUnit)
                {
                    return;
                }
                _speedUnit = value;
                NotifyPropertyChanged("SpeedUnit");
            }
        }

        /// <summary>
        /// The constructor sets a UTC instant 30 days ahead of construction. A later assignment
        /// with the same tick count but a different Kind is treated as unchanged.
        /// </summary>
        public DateTime? SubscriptionExpiresOn
        {
            get =>
                _subscriptionExpiresOn
                ;
            set
            {
                if (value == _subscriptionExpiresOn)
                {
                    return;
                }
                _subscriptionExpiresOn = value;
                NotifyPropertyChanged("SubscriptionExpiresOn");
            }
        }

        /// <summary>
        /// SystemId is a separate string from Id. Neither setter touches the other.
        /// </summary>
        public string SystemId
        {
            get =>
                _systemId
                ;
            set
            {
                if (value == _systemId)
                {
                    return;
                }
                _systemId = value;
                NotifyPropertyChanged("SystemId");
            }
        }

        /// <summary>
        /// This unit code starts at 2. Null is accepted and notified.
        /// </summary>
        public Int16? TemperatureUnit
        {
            get => _temperatureUnit;
            set
            {
                if ((int?) value == (int?) _temperatureUnit)
                {
                    return;
                }
                _temperatureUnit = value;
                NotifyPropertyChanged("TemperatureUnit");
            }
        }

        /// <summary>
        /// The value is stored as given, and the "TIME ZONE" placeholder from the constructor is
        /// not a resolvable zone name.
        /// </summary>
        public string TimeZone
        {
            get =>
                _timeZone
                ;
            set
            {
                if (value == _timeZone)
                {
                    return;
                }
                _timeZone = value;
                NotifyPropertyChanged("TimeZone");
            }
        }

        /// <summary>
        /// The setter compares through int? casts. Changing 0 to null notifies.
        /// </summary>
        public Int16? UserType
        {
            get =>
                _userType
                ;
            set
            {
                if ((int?) value == (int?) _userType)
                {
                    return;
                }
                _userType = value;
                NotifyPropertyChanged("UserType");
            }
        }

        /// <summary>
        /// The Uses flags start false. Enabling one does not enable or disable the others.
        /// </summary>
        public bool UsesBatteryManagement
        {
            get =>
                _usesBatteryManagement
                ;
            set
            {
                if (value == _usesBatteryManagement)
                {
                    return;
                }
                _usesBatteryManagement = value;
                NotifyPropertyChanged("UsesBatteryManagement");
            }
        }

        public bool UsesBlackBox
        {
            get =>
                _usesBlackBox
                ;
            set
            {
                if (value == _usesBlackBox)
                {
                    return;
                }
                _usesBlackBox = value;
                NotifyPropertyChanged("UsesBlackBox");
            }
        }

        public bool UsesFuelManagement
        {
            get =>
                _usesFuelManagement
                ;
            set
            {
                if (value == _usesFuelManagement)
                {
                    return;
                }
                _usesFuelManagement = value;
                NotifyPropertyChanged("UsesFuelManagement");
            }
        }

        public bool UsesMaintenance
        {
            get =>
                _usesMaintenance
                ;
            set
            {
                if (value == _usesMaintenance)
                {
                    return;
                }
                _usesMaintenance = value;
                NotifyPropertyChanged("UsesMaintenance");
            }
        }

        public bool UsesPropellorManagement
        {
            get =>
                _usesPropellorManagement
                ;
            set
            {
                if (value == _usesPropellorManagement)
                {
                    return;
                }
                _usesPropellorManagement = value;
                NotifyPropertyChanged("UsesPropellorManagement");
            }
        }

        /// <summary>
        /// Set to 3 by the constructor, with the same null-aware comparison as the other unit
        /// codes.
        /// </summary>
        public Int16? VisibilityUnit
        {
            get => _visibilityUnit;
            set
            {
                if ((int?) value == (int?) _visibilityUnit)
                {
                    return;
                }
                _visibilityUnit = value;
                NotifyPropertyChanged("VisibilityUnit");
            }
        }

        /// <summary>
        /// No ordering with WeatherDewPointSafeDifferentialCelsius is enforced. Both take any int
        /// or null.
        /// </summary>
        public int? WeatherDewPointMinDifferentialCelsius
        {
            get => _weatherDewPointMinDifferentialCelsius;
            set
            {
                if (value == _weatherDewPointMinDifferentialCelsius)
                {
                    return;
                }
                _weatherDewPointMinDifferentialCelsius = value;
                NotifyPropertyChanged("WeatherDewPointMinDifferentialCelsius");
            }
        }

        public int? WeatherDewPointSafeDifferentialCelsius
        {
            get => _weatherDewPointSafeDifferentialCelsius;
            set
            {
                if (value == _weatherDewPointSafeDifferentialCelsius)
                {
                    return;
                }
                _weatherDewPointSafeDifferentialCelsius = value;
                NotifyPropertyChanged("WeatherDewPointSafeDifferentialCelsius");
            }
        }

        /// <summary>
        /// The amber and green gust limits are independent values with no relation checked between
        /// them.
        /// </summary>
        public int? WeatherGustDifferentialAmberLimitPerc
        {
            get => _weatherGustDifferentialAmberLimitPerc;
            set
            {
                if (value == _weatherGustDifferentialAmberLimitPerc)
                {
                    return;
                }
                _weatherGustDifferentialAmberLimitPerc = value;
                NotifyPropertyChanged("WeatherGustDifferentialAmberLimitPerc");
            }
        }

        public int? WeatherGustDifferentialGreenLimitPerc
        {
            get => _weatherGustDifferentialGreenLimitPerc;
            set
            {
                if (value == _weatherGustDifferentialGreenLimitPerc)
                {
                    return;
                }
                _weatherGustDifferentialGreenLimitPerc = value;
                NotifyPropertyChanged("WeatherGustDifferentialGreenLimitPerc");
            }
        }

        /// <summary>
        /// A nullable flag set true by the constructor. Assigning null afterwards notifies.
        /// </summary>
        public bool? DayLightHoursOnly
        {
            get => _dayLightHoursOnly;
            set
            {
                if (value == _dayLightHoursOnly)
                {
                    return;
                }
                _dayLightHoursOnly = value;
                NotifyPropertyChanged("DayLightHoursOnly");
            }
        }

        /// <summary>
        /// Starts false. A change from false to null is reported.
        /// </summary>
        public bool? TwentyFourHourClock
        {
            get => _twentyFourHourClock;
            set
            {
                if (value == _twentyFourHourClock)
                {
                    return;
                }
                _twentyFourHourClock = value;
                NotifyPropertyChanged("TwentyFourHourClock");
            }
        }

        /// <summary>
        /// Starts true. The setter has no effect on any altitude value.
        /// </summary>
        public bool? AltitudeProfileIsAscending
        {
            get => _altitudeProfileIsAscending;
            set
            {
                if (value == _altitudeProfileIsAscending)
                {
                    return;
                }
                _altitudeProfileIsAscending = value;
                NotifyPropertyChanged("AltitudeProfileIsAscending");
            }
        }

        /// <summary>
        /// The amber and green precipitation limits are not checked against each other or clamped
        /// to 0–100.
        /// </summary>
        public int? WeatherPrecipitationProbabilityAmberLimitPerc
        {
            get => _weatherPrecipitationProbabilityAmberLimitPerc;
            set
            {
                if (value == _weatherPrecipitationProbabilityAmberLimitPerc)
                {
                    return;
                }
                _weatherPrecipitationProbabilityAmberLimitPerc = value;
                NotifyPropertyChanged("WeatherPrecipitationProbabilityAmberLimitPerc");
            }
        }

        public int? WeatherPrecipitationProbabilityGreenLimitPerc
        {
            get => _weatherPrecipitationProbabilityGreenLimitPerc;
            set
            {
                if (value == _weatherPrecipitationProbabilityGreenLimitPerc)
                {
                    return;
                }
                _weatherPrecipitationProbabilityGreenLimitPerc = value;
                NotifyPropertyChanged("WeatherPrecipitationProbabilityGreenLimitPerc");
            }
        }

        /// <summary>
        /// No check against WeatherTemperatureMinimumCelsius is made. A maximum below the minimum
        /// is stored.
        /// </summary>
        public int? WeatherTemperatureMaximumCelsius
        {
            get => _weatherTemperatureMaximumCelsius;
            set
            {
                if (value == _weatherTemperatureMaximumCelsius)
                {
                    return;
                }
                _weatherTemperatureMaximumCelsius = value;
                NotifyPropertyChanged("WeatherTemperatureMaximumCelsius");
            }
        }

        public int? WeatherTemperatureMinimumCelsius
        {
            get => _weatherTemperatureMinimumCelsius;
            set
            {
                if (value == _weatherTemperatureMinimumCelsius)
                {
                    return;
                }
                _weatherTemperatureMinimumCelsius = value;
                NotifyPropertyChanged("WeatherTemperatureMinimumCelsius");
            }
        }

        /// <summary>
        /// The minimum and safe visibility distances in metres are independent int? values.
        /// </summary>
        public int? WeatherVisibilityMinMetres
        {
            get => _weatherVisibilityMinMetres;
            set
            {
                if (value == _weatherVisibilityMinMetres)
                {
                    return;
                }
                _weatherVisibilityMinMetres = value;
                NotifyPropertyChanged("WeatherVisibilityMinMetres");
            }
        }

        public int? WeatherVisibilitySafeMetres
        {
            get => _weatherVisibilitySafeMetres;
            set
            {
                if (value == _weatherVisibilitySafeMetres)
                {
                    return;
                }
                _weatherVisibilitySafeMetres = value;
                NotifyPropertyChanged("WeatherVisibilitySafeMetres");
            }
        }

        /// <summary>
        /// Limits in km/h, per the name. No conversion to the SpeedUnit code is done here.
        /// </summary>
        public int? WeatherWindSpeedAmberLimitKmh
        {
            get => _weatherWindSpeedAmberLimitKmh;
            set
            {
                if (value == _weatherWindSpeedAmberLimitKmh)
                {
                    return;
                }
                _weatherWindSpeedAmberLimitKmh = value;
                NotifyPropertyChanged("WeatherWindSpeedAmberLimitKmh");
            }
        }

        public int? WeatherWindSpeedGreenLimitKmh
        {
            get => _weatherWindSpeedGreenLimitKmh;
            set
            {
                if (value == _weatherWindSpeedGreenLimitKmh)
                {
                    return;
                }
                _weatherWindSpeedGreenLimitKmh = value;
                NotifyPropertyChanged("WeatherWindSpeedGreenLimitKmh");
            }
        }

        /// <summary>
        /// Coordinates are kept as strings and never parsed. "1.0" and "1.00" count as different
        /// values.
        /// </summary>
        public string WHFLS_CameraLatitude
        {
            get =>
                _wHFLS_CameraLatitude
                ;
            set
            {
                if (value == _wHFLS_CameraLatitude)
                {
                    return;
                }
                _wHFLS_CameraLatitude = value;
                NotifyPropertyChanged("WHFLS_CameraLatitude");
            }
        }

        public string WHFLS_CameraLongitude
        {
            get =>
                _wHFLS_CameraLongitude
                ;
            set
            {
                if (value == _wHFLS_CameraLongitude)
                {
                    return;
                }
                _wHFLS_CameraLongitude = value;
                NotifyPropertyChanged("WHFLS_CameraLongitude");
            }
        }

        /// <summary>
        /// Decimal equality compares numeric value and ignores scale. Assigning 1.00m over 1.0m is
        /// treated as no change and raises nothing.
        /// </summary>
        public Decimal WHFLS_CameraZoom
        {
            get =>
                _wHFLS_CameraZoom
                ;
            set
            {
                if (value == _wHFLS_CameraZoom)
                {
                    return;
                }
                _wHFLS_CameraZoom = value;
                NotifyPropertyChanged("WHFLS_CameraZoom");
            }
        }

        /// <summary>
        /// Free-text WHFLS description, null on a new instance.
        /// </summary>
        public string WHFLS_Description
        {
            get =>
                _wHFLS_Description
                ;
            set
            {
                if (value == _wHFLS_Description)
                {
                    return;
                }
                _wHFLS_Description = value;
                NotifyPropertyChanged("WHFLS_Description");
            }
        }

        /// <summary>
        /// Starts true from the constructor, with the usual bool guard.
        /// </summary>
        public bool WHFLS_FilterFixedWing
        {
            get =>
                _wHFLS_FilterFixedWing
                ;
            set
            {
                if (value == _wHFLS_FilterFixedWing)
                {
                    return;
                }
                _wHFLS_FilterFixedWing = value;
                NotifyPropertyChanged("WHFLS_FilterFixedWing");
            }
        }

        /// <summary>
        /// Starts true. It is independent of the aircraft-type flags.
        /// </summary>
        public bool WHFLS_FilterIncludePrivateUsers
        {
            get =>
                _wHFLS_FilterIncludePrivateUsers
                ;
            set
            {
                if (value == _wHFLS_FilterIncludePrivateUsers)
                {
                    return;
                }
                _wHFLS_FilterIncludePrivateUsers = value;
                NotifyPropertyChanged("WHFLS_FilterIncludePrivateUsers");
            }
        }

        public bool WHFLS_FilterMultiRotor
        {
            get =>
                _wHFLS_FilterMultiRotor
                ;
            set
            {
                if (value == _wHFLS_FilterMultiRotor)
                {
                    return;
                }
                _wHFLS_FilterMultiRotor = value;
                NotifyPropertyChanged("WHFLS_FilterMultiRotor");
            }
        }

        /// <summary>
        /// This and the other "Only" filters start false, since the constructor leaves them at the
        /// CLR default.
        /// </summary>
        public bool WHFLS_FilterOnlyAircraftWithPhotos
        {
            get =>
                _wHFLS_FilterOnlyAircraftWithPhotos
                ;
            set
            {
                if (value == _wHFLS_FilterOnlyAircraftWithPhotos)
                {
                    return;
                }
                _wHFLS_FilterOnlyAircraftWithPhotos = value;
                NotifyPropertyChanged("WHFLS_FilterOnlyAircraftWithPhotos");
            }
        }

        public bool WHFLS_FilterOnlyLastFlight
        {
            get =>
                _wHFLS_FilterOnlyLastFlight
                ;
            set
            {
                if (value == _wHFLS_FilterOnlyLastFlight)
                {
                    return;
                }
                _wHFLS_FilterOnlyLastFlight = value;
                NotifyPropertyChanged("WHFLS_FilterOnlyLastFlight");
            }
        }

        public bool WHFLS_FilterOnlyUsersWithPhotos
        {
            get =>
                _wHFLS_FilterOnlyUsersWithPhotos
                ;
            set
            {
                if (value == _wHFLS_FilterOnlyUsersWithPhotos)
                {
                    return;
                }
                _wHFLS_FilterOnlyUsersWithPhotos = value;
                NotifyPropertyChanged("WHFLS_FilterOnlyUsersWithPhotos");
            }
        }

        public bool WHFLS_FilterRotaryWing
        {
            get =>
                _wHFLS_FilterRotaryWing
                ;
            set
            {
                if (value == _wHFLS_FilterRotaryWing)
                {
                    return;
                }
                _wHFLS_FilterRotaryWing = value;
                NotifyPropertyChanged("WHFLS_FilterRotaryWing");
            }
        }

        /// <summary>
        /// Starts two years before construction, in local time. No ordering with the stop date is
        /// enforced.
        /// </summary>
        public DateTime WHFLS_FilterStartDate
        {
            get =>
                _wHFLS_FilterStartDate
                ;
            set
            {
                if (value == _wHFLS_FilterStartDate)
                {
                    return;
                }
                _wHFLS_FilterStartDate = value;
                NotifyPropertyChanged("WHFLS_FilterStartDate");
            }
        }

        /// <summary>
        /// Set by the constructor to two years after construction, using a separate DateTime.Now
        /// read.
        /// </summary>
        public DateTime WHFLS_FilterStopDate
        {
            get => _wHFLS_FilterStopDate;
            set
            {
                if (value == _wHFLS_FilterStopDate)
                {
                    return;
                }
                _wHFLS_FilterStopDate = value;
                NotifyPropertyChanged("WHFLS_FilterStopDate");
            }
        }

        /// <summary>
        /// A plain Int16, compared directly. The constructor's 0 equals the default, so no event
        /// would fire even with a subscriber.
        /// </summary>
        public Int16 WHFLS_FilterType
        {
            get => _wHFLS_FilterType;
            set
            {
                if (value == _wHFLS_FilterType)
                {
                    return;
                }
                _wHFLS_FilterType = value;
                NotifyPropertyChanged("WHFLS_FilterType");
            }
        }

        /// <summary>
        /// Stored as strings, like the camera coordinates, and never validated as numbers.
        /// </summary>
        public string WHFLS_Latitude
        {
            get =>
                _wHFLS_Latitude
                ;
            set
            {
                if (value == _wHFLS_Latitude)
                {
                    return;
                }
                _wHFLS_Latitude = value;
                NotifyPropertyChanged("WHFLS_Latitude");
            }
        }

        public string WHFLS_Longitude
        {
            get =>
                _wHFLS_Longitude
                ;
            set
            {
                if (value == _wHFLS_Longitude)
                {
                    return;
                }
                _wHFLS_Longitude = value;
                NotifyPropertyChanged("WHFLS_Longitude");
            }
        }

        /// <summary>
        /// The range starts at 0 because the constructor does not set it. Any int, including
        /// negative, is stored.
        /// </summary>
        public int WHFLS_Range
        {
            get =>
                _wHFLS_Range
                ;
            set
            {
                if (value == _wHFLS_Range)
                {
                    return;
                }
                _wHFLS_Range = value;
                NotifyPropertyChanged("WHFLS_Range");
            }
        }

        /// <summary>
        /// Starts at 0 by the CLR default. Direct Int16 equality is used.
        /// </summary>
        public Int16 WHFLS_Type
        {
            get =>
                _wHFLS_Type
                ;
            set
            {
                if (value == _wHFLS_Type)
                {
                    return;
                }
                _wHFLS_Type = value;
                NotifyPropertyChanged("WHFLS_Type");
            }
        }

        /// <summary>
        /// Like WHFLS_Type, this is an uninitialised Int16 that starts at 0.
        /// </summary>
        public Int16 WHFLS_TypeOfMap
        {
            get =>
                _wHFLS_TypeOfMap
                ;
            set
            {
                if (value == _wHFLS_TypeOfMap)
                {
                    return;
                }
                _wHFLS_TypeOfMap = value;
                NotifyPropertyChanged("WHFLS_TypeOfMap");
            }
        }

        /// <summary>
        /// Setters call this with their own name as a literal, so renaming a property without
        /// changing its literal would raise the old name. With no subscribers the call does
        /// nothing. A new PropertyChangedEventArgs is allocated per notification.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// When called from inside a member without an argument, the compiler fills in that
        /// member's name. Called from City's setter, for example, it raises "City". It uses the
        /// same event as NotifyPropertyChanged, and derived classes may override it.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// These backing fields sit after the methods. Declaration order has no effect on
        /// behaviour, and each starts at its CLR default until assigned.
        /// </summary>
        private Int16? _altitudeUnit;

        private bool _bBS_Active;

        private bool _bBS_Graphene;

        private bool _bBS_Life;

        private bool _bBS_Lipo;

        private bool _bBS_Nicad;

        private bool _bBS_NiMH;

        private bool _bBS_Retired;

        /// <summary>
        /// The ABF fields start false and are never assigned by the constructor.
        /// </summary>
        private bool _aBF_Active;

        private bool _aBF_FixedWing;

        private bool _aBF_MultiRotor;

        private bool _aBF_Retired;

        private bool _aBF_RotaryWing;

        private Int16? _lastCloudCover;

        /// <summary>
        /// The login and sign-up codes are int?, while several other numeric codes are Int16?.
        /// Moving a value between them needs a cast.
        /// </summary>
        private int? _lastLoginDeviceType;

        private int? _lastLoginOs;

        private int? _lastLoginSource;

        private Int16? _lastOperationType;

        private Int16? _lastTemperature;

        private Int16? _lastWindDirection;

        private Int16? _lastWindSpeed;

        private bool _lFLS_FilterFixedWing;

        private bool _lFLS_FilterMultiRotor;

        private bool _lFLS_FilterRotaryWing;

        /// <summary>
        /// These fields hold default(DateTime) only until the constructor assigns the two-year
        /// window.
        /// </summary>
        private DateTime _lFLS_FilterStartDate;

        private DateTime _lFLS_FilterStopDate;

        private Int16 _lFLS_FilterType;

        /// <summary>
        /// Backing field for the one numeric setter with no equality guard.
        /// </summary>
        private int? _maxRegulatoryAltitudeInMetres;

        private int? _overallWeatherSafetyGreenLimitPerc;

        private int? _overallWeatherSafetyRedLimitPerc;

        private int? _signUpDeviceType;

        private int? _signUpOs;

        private int? _signUpSource;

        private Int16? _speedUnit;

        private Int16? _temperatureUnit;

        private Int16? _visibilityUnit;

        private int? _weatherDewPointMinDifferentialCelsius;

        private int? _weatherDewPointSafeDifferentialCelsius;

        private int? _weatherGustDifferentialAmberLimitPerc;

        private int? _weatherGustDifferentialGreenLimitPerc;

        private int? _weatherPrecipitationProbabilityAmberLimitPerc;

        private int? _weatherPrecipitationProbabilityGreenLimitPerc;

        private int? _weatherTemperatureMaximumCelsius;

        private int? _weatherTemperatureMinimumCelsius;

        private int? _weatherVisibilityMinMetres;

        private int? _weatherVisibilitySafeMetres;

        private int? _weatherWindSpeedAmberLimitKmh;

        private int? _weatherWindSpeedGreenLimitKmh;

        private string _wHFLS_CameraLatitude;

        private string _wHFLS_CameraLongitude;

        /// <summary>
        /// Decimal keeps the zoom's scale, but the setter's equality ignores scale differences.
        /// </summary>
        private decimal _wHFLS_CameraZoom;

        private string _wHFLS_Description;

        private bool _wHFLS_FilterFixedWing;

        private bool _wHFLS_FilterIncludePrivateUsers;

        private bool _wHFLS_FilterMultiRotor;

        private bool _wHFLS_FilterOnlyAircraftWithPhotos;

        private bool _wHFLS_FilterOnlyLastFlight;

        private bool _wHFLS_FilterOnlyUsersWithPhotos;

        private bool _wHFLS_FilterRotaryWing;

        private DateTime _wHFLS_FilterStartDate;

        private DateTime _wHFLS_FilterStopDate;

        private Int16 _wHFLS_FilterType;

        private string _wHFLS_Latitude;

        private string _wHFLS_Longitude;

        /// <summary>
        /// Starts at 0 and is never set by the constructor.
        /// </summary>
        private int _wHFLS_Range;

        private Int16 _wHFLS_Type;

        private Int16 _wHFLS_TypeOfMap;

        private Int16? _pressureUnit;

        /// <summary>
        /// The nullable bool preference fields start null. All but
        /// _ignoreWeatherPrecipitationSafetyIndex's siblings are assigned by the constructor, which
        /// sets every one of these.
        /// </summary>
        private bool? _altitudeProfileIsAscending;

        private bool? _dayLightHoursOnly;

        private bool? _ignoreWeatherDewPointSafetyIndex;

        private bool? _ignoreWeatherGustSafetyIndex;

        private bool? _ignoreWeatherPrecipitationProbabilityIndex;

        private bool? _ignoreWeatherPrecipitationSafetyIndex;

        private bool? _ignoreWeatherSafetyIndex;

        private bool? _ignoreWeatherSunSafetyIndex;

        private bool? _ignoreWeatherTemperatureSafetyIndex;

        private bool? _ignoreWeatherUvSafetyIndex;

        private bool? _ignoreWeatherVisibilitySafetyIndex;

        private bool? _ignoreWeatherWindSpeedIndex;

        private bool? _twentyFourHourClock;

        /// <summary>
        /// Backing field for the altitude flag whose setter notifies on every assignment.
        /// </summary>
        private bool? _honourRegulatoryMaxAltitude;
    }
}
