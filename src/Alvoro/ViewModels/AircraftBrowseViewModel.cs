/*
 * Backs an aircraft list screen with five include filters for active, retired, fixed-wing,
 * rotary-wing and multi-rotor aircraft, each held in a property that raises change notification.
 * On construction the saved filter flags are read from the current user's profile, and then the
 * helper loads the list, so the first load uses the saved filter. SetFilter replaces the flags,
 * reloads, and refreshes the description through the helper. SaveCurrentFilterToUserProfile writes
 * the given flags to the user record and persists it through the mobile client.
 */
using System;
using System.Threading.Tasks;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using Alvoro.Models;
using GarveRen;

namespace Alvoro.ViewModels
{
    public class AircraftBrowseViewModel : BrowseViewModelBase<AircraftListItem>
    {
        private Interfaces.IAircraftBrowseViewModelHelper _aircraftBrowseViewModelHelper;
        /// <summary>
        /// The default helper is created on the first get and receives this view model; if a helper
        /// is assigned before any get, the default one is never built.
        /// </summary>
        public Interfaces.IAircraftBrowseViewModelHelper AircraftBrowseViewModelHelper { get => _aircraftBrowseViewModelHelper ?? (_aircraftBrowseViewModelHelper = new AircraftBrowseViewModelHelper(this)); set => _aircraftBrowseViewModelHelper = value; }

        public bool AutomaticallyInsert { get; set; }

        /// <summary>
        /// These defaults last only when CurrentUser is null, because otherwise
        /// LoadCurrentSettingsFromUserProfile overwrites every flag; retired aircraft start
        /// excluded.
        /// </summary>
        private bool _filterIncludeActiveAircraft = true;
        public bool FilterIncludeActiveAircraft
        {
            get => _filterIncludeActiveAircraft;
            set
            {
                // The equality guard raises a notification only on a real change, so assigning the
                // same value again does nothing.
                if (value == _filterIncludeActiveAircraft) return;
                _filterIncludeActiveAircraft = value;
                NotifyPropertyChanged();
            }
        }

        private bool _filterIncludeRetiredAircraft;
        public bool FilterIncludeRetiredAircraft
        {
            get => _filterIncludeRetiredAircraft;
            set
            {
                if (value == _filterIncludeRetiredAircraft) return;
                _filterIncludeRetiredAircraft = value;
                NotifyPropertyChanged();
            }
        }

        private bool _filterIncludeFixedWing = true;
        public bool FilterIncludeFixedWing
        {
            get => _filterIncludeFixedWing;
            set
            {
                if (value == _filterIncludeFixedWing) return;
                _filterIncludeFixedWing = value;
                NotifyPropertyChanged();
            }
        }

        private bool _filterIncludeRotaryWing = true;
        public bool FilterIncludeRotaryWing
        {
            get => _filterIncludeRotaryWing;
            set
            {
                if (value == _filterIncludeRotaryWing) return;
                _filterIncludeRotaryWing = value;
                NotifyPropertyChanged();
            }
        }

        private bool _filterIncludeMultiRotor = true;
        public bool FilterIncludeMultiRotor
        {
            get => _filterIncludeMultiRotor;
            set
            {
                if (value == _filterIncludeMultiRotor) return;
                _filterIncludeMultiRotor = value;
                NotifyPropertyChanged();
            }
        }

        private readonly IIocContainer _iocContainer;

        /// <summary>
        /// The profile is read before the helper's Load so the first list reflects the saved flags;
        /// since an object initializer runs only after the constructor, this first load always goes
        /// through the default helper.
        /// </summary>
        public AircraftBrowseViewModel(IIocContainer iocContainer, bool automaticallyInsert) : base(iocContainer, "aircraft.png", "AircraftUpdated", false)
        {
            AutomaticallyInsert = automaticallyInsert;
            _iocContainer = iocContainer;
            LoadCurrentSettingsFromUserProfile();
            AircraftBrowseViewModelHelper.Load();
        }

        public void LoadCurrentSettingsFromUserProfile()
        {
            if (CurrentUser == null)
                return;
            FilterIncludeActiveAircraft = CurrentUser.ABF_Active;
            FilterIncludeRetiredAircraft = CurrentUser.ABF_Retired;
            FilterIncludeFixedWing = CurrentUser.ABF_FixedWing;
            FilterIncludeRotaryWing = CurrentUser.ABF_RotaryWing;
            FilterIncludeMultiRotor = CurrentUser.ABF_MultiRotor;
            // When the profile has both Active and Retired false, all five flags are forced to
            // true. For example, a saved (false, false, true, false, true) becomes all true, while
            // a saved (true, false, false, false, false) is kept as read.
            if (FilterIncludeActiveAircraft || FilterIncludeRetiredAircraft)
                return;
            FilterIncludeActiveAircraft = true;
            FilterIncludeRetiredAircraft = true;
            FilterIncludeFixedWing = true;
            FilterIncludeRotaryWing = true;
            FilterIncludeMultiRotor = true;
        }

        public override void Load()
        {
            AircraftBrowseViewModelHelper.Load();
        }

        /// <summary>
        /// The flags are assigned before the helper calls, so both the reload and the description
        /// see the new values; this method neither saves to the profile nor applies the all-true
        /// reset.
        /// </summary>
        public void SetFilter(bool active, bool retired, bool fixedWing, bool rotaryWing, bool multiRotor)
        {
            FilterIncludeActiveAircraft = active;
            FilterIncludeRetiredAircraft = retired;
            FilterIncludeFixedWing = fixedWing;
            FilterIncludeRotaryWing = rotaryWing;
            FilterIncludeMultiRotor = multiRotor;
            AircraftBrowseViewModelHelper.Load();
            AircraftBrowseViewModelHelper.SetFilterDescription();
        }

        /// <summary>
        /// Writes the passed values rather than the current properties, so the on-screen filter
        /// stays unchanged; returns without saving when CurrentUser is null. An all-false filter is
        /// stored as given and is only reset to all true the next time the profile settings are
        /// loaded.
        /// </summary>
        public async Task SaveCurrentFilterToUserProfile(bool active, bool retired, bool fixedWing, bool rotaryWing, bool multiRotor)
        {
            if (CurrentUser == null)
                return;
            CurrentUser.ABF_Active = active;
            CurrentUser.ABF_Retired = retired;
            CurrentUser.ABF_FixedWing = fixedWing;
            CurrentUser.ABF_RotaryWing = rotaryWing;
            CurrentUser.ABF_MultiRotor = multiRotor;
            await _iocContainer.AlvoroMobileClient.SaveAsync(CurrentUser);

        }
    }
}
