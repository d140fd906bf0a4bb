/*
 * Builds the filtered aircraft list shown in a selection dialog. Filter flags start from the
 * current user's profile, adjusted by app source. Load then turns database aircraft into list
 * items and drops those excluded by retired status or wing type. It attaches a picture to each
 * remaining item, publishes the result as MasterList, and fills in per-aircraft flight counts and
 * Hobbs totals. SetFilter changes any subset of flags and reloads, and the filter description
 * reflects the active/retired flags and the current list count. Saving the filter back to the
 * profile is a separate asynchronous call.
 */
using Alvoro.Models;
using GarveRen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;


namespace Alvoro.ViewModels
{
    public class AircraftSelectionDialogViewModel : ViewModelBase
    {
        ObservableCollection<AircraftListItem> _masterList;
        /// <summary>
        /// These defaults apply when there is no current user: active aircraft of every wing type
        /// are shown and retired aircraft are hidden.
        /// </summary>
        bool _filterIncludeActiveAircraft = true;
        bool _filterIncludeRetiredAircraft = false;
        bool _filterIncludeFixedWing = true;
        bool _filterIncludeRotaryWing = true;
        bool _filterIncludeMultiRotor = true;
        string _selectAircraftText;
        string _filterDescription;

        public AircraftSelectionDialogViewModel(IIocContainer iocContainer) : base(iocContainer)
        {
            // Order matters here: the flags come from the profile first so Load filters with them.
            // SetFilterDescription runs while MasterList is still null, so the text has no count
            // until Load sets it again with one.
            this.LoadCurrentSettingsFromUserProfile();
            this.SetFilterDescription();
            this.Load();
            // The dialog title is built from the app context's singular aircraft word, upper-cased
            // with the invariant culture so the result does not depend on the device's culture.
            this.SelectAircraftText = "SELECT " + this.IocContainer.AppContextManager.AircraftSingularText().ToUpperInvariant();
        }

        public string FilterDescription
        {
            get
            {
                return _filterDescription;
            }
            set
            {
                // Equal values return early, so bindings are notified only on real changes; every
                // property below follows the same pattern.
                if (value == _filterDescription)
                    return;

                _filterDescription = value;
                this.NotifyPropertyChanged();
            }
        }

        public bool FilterIncludeActiveAircraft
        {
            get
            {
                return _filterIncludeActiveAircraft;
            }
            set
            {
                if (value == _filterIncludeActiveAircraft)
                    return;

                _filterIncludeActiveAircraft = value;
                this.NotifyPropertyChanged();
            }
        }

        public bool FilterIncludeFixedWing
        {
            get
            {
                return _filterIncludeFixedWing;
            }
            set
            {
                if (value == _filterIncludeFixedWing)
                    return;

                _filterIncludeFixedWing = value;
                this.NotifyPropertyChanged();
            }
        }

        public bool FilterIncludeMultiRotor
        {
            get
            {
                return _filterIncludeMultiRotor;
            }
            set
            {
                if (value == _filterIncludeMultiRotor)
                    return;

                _filterIncludeMultiRotor = value;
                this.NotifyPropertyChanged();
            }
        }

        public bool FilterIncludeRetiredAircraft
        {
            get
            {
                return _filterIncludeRetiredAircraft;
            }
            set
            {
                if (value == _filterIncludeRetiredAircraft)
                    return;

                _filterIncludeRetiredAircraft = value;
                this.NotifyPropertyChanged();
            }
        }

        public bool FilterIncludeRotaryWing
        {
            get
            {
                return _filterIncludeRotaryWing;
            }
            set
            {
                if (value == _filterIncludeRotaryWing)
                    return;

                _filterIncludeRotaryWing = value;
                this.NotifyPropertyChanged();
            }
        }


        public ObservableCollection<AircraftListItem> MasterList
        {
            get
            {
                return _masterList;
            }
            set
            {
                // This compares references, so assigning a new collection notifies even when its
                // contents match the old one, and Load always assigns a new one.
                if (value == _masterList)
                    return;

                _masterList = value;
                this.NotifyPropertyChanged();
            }
        }

        public string SelectAircraftText
        {
            get
            {
                return _selectAircraftText;
            }
            set
            {
                if (value == _selectAircraftText)
                    return;

                _selectAircraftText = value;
                this.NotifyPropertyChanged();
            }
        }

        public void Load()
        {
            // FetchAircraft wraps every database aircraft in a new list item, so the pictures and
            // totals set below land on fresh objects on each load.
            var foundAircraft = this.FetchAircraft(this.IocContainer.DatabaseManager.FetchAircraftList());

            ObservableCollection<AircraftListItem> filteredList = new ObservableCollection<AircraftListItem>();

            foreach (AircraftListItem aircraft in foundAircraft)
            {
                // An aircraft passes this step only if its retired state is allowed: retired ones
                // need the retired flag, all others need the active flag.
                if (aircraft.IsRetired && !this.FilterIncludeRetiredAircraft)
                {
                    continue;
                }
                if (!aircraft.IsRetired && !this.FilterIncludeActiveAircraft)
                {
                    continue;
                }
                // Inside this switch, continue moves on to the next aircraft, so an item is added
                // only when its wing type's flag is on. Wing type 2 is governed by the rotary-wing
                // flag, 1 by the multi-rotor flag, and any other value by the fixed-wing flag.
                switch (aircraft.WingType)
                {
                    case 2:
                        if (!this.FilterIncludeRotaryWing)
                        {
                            continue;
                        }
                        filteredList.Add(aircraft);
                        break;
                    case 1:
                        if (!this.FilterIncludeMultiRotor)
                        {
                            continue;
                        }
                        filteredList.Add(aircraft);
                        break;
                    default:
                        if (!this.FilterIncludeFixedWing)
                        {
                            continue;
                        }
                        filteredList.Add(aircraft);
                        break;
                }
            }


            foreach (var aircraft in filteredList)
            {
                // Each wing type passes its own image name along with the aircraft's photo GUID,
                // using the same 2 / 1 / other grouping as the filter above.
                switch (aircraft.WingType)
                {
                    case 2:
                        aircraft.Picture = this.IocContainer.PhotoSyncManager.LoadPictureFromDevice(aircraft.PhotoGuid, "helicopter.png");
                        break;
                    case 1:
                        aircraft.Picture = this.IocContainer.PhotoSyncManager.LoadPictureFromDevice(aircraft.PhotoGuid, "drone.png");
                        break;
                    default:
                        aircraft.Picture = this.IocContainer.PhotoSyncManager.LoadPictureFromDevice(aircraft.PhotoGuid, "aircraft.png");
                        break;
                }
            }

            // The list is published before the next two calls so the description can include the
            // new count and the totals loop has a non-null MasterList to walk.
            this.MasterList = filteredList;
            this.SetFilterDescription();
            this.UpdateAircraftFlightTotals();
        }


        public void LoadCurrentSettingsFromUserProfile()
        {
            // With no current user, the field defaults stay as they are.
            if (this.CurrentUser == null)
            {
                return;
            }

            this.FilterIncludeActiveAircraft = this.CurrentUser.ABF_Active;
            this.FilterIncludeRetiredAircraft = this.CurrentUser.ABF_Retired;


            // App sources 3 and 5 replace the profile's wing-type choices with a fixed single wing
            // type; any other source takes all three wing flags from the profile.
            if (this.IocContainer.AppContextManager.AppSource() == 3)
            {
                this.FilterIncludeFixedWing = false;
                this.FilterIncludeRotaryWing = false;
                this.FilterIncludeMultiRotor = true;
            }

            else if (this.IocContainer.AppContextManager.AppSource() == 5)
            {
                this.FilterIncludeFixedWing = false;
                this.FilterIncludeRotaryWing = true;
                this.FilterIncludeMultiRotor = false;
            }

            else
            {
                this.FilterIncludeFixedWing = this.CurrentUser.ABF_FixedWing;
                this.FilterIncludeRotaryWing = this.CurrentUser.ABF_RotaryWing;
                this.FilterIncludeMultiRotor = this.CurrentUser.ABF_MultiRotor;
            }


            // This applies only when the profile hides both active and retired aircraft. Both are
            // then switched on and the wing flags are reset, so for other app sources every wing
            // type is shown even if the profile had turned some off.
            if (!this.FilterIncludeActiveAircraft && !this.FilterIncludeRetiredAircraft)
            {
                // Must set to something, otherwise nothing will show on the list!
                this.FilterIncludeActiveAircraft = true;
                this.FilterIncludeRetiredAircraft = true;

                if (this.IocContainer.AppContextManager.AppSource() == 3)
                {
                    this.FilterIncludeFixedWing = false;
                    this.FilterIncludeRotaryWing = false;
                    this.FilterIncludeMultiRotor = true;
                }
                else if (this.IocContainer.AppContextManager.AppSource() == 5)
                {
                    this.FilterIncludeFixedWing = false;
                    this.FilterIncludeRotaryWing = true;
                    this.FilterIncludeMultiRotor = false;
                }
                else
                {
                    this.FilterIncludeFixedWing = true;
                    this.FilterIncludeRotaryWing = true;
                    this.FilterIncludeMultiRotor = true;
                }
            }
        }


        /// <summary>
        /// Writes the given values into the profile and saves it through the mobile client. It does
        /// not change this view model's flags or reload the list, and it does nothing when there is
        /// no current user.
        /// </summary>
        public async Task SaveCurrentFilterToUserProfile(bool active, bool retired, bool fixedWing, bool rotaryWing, bool multiRotor)
        {
            if (this.CurrentUser != null)
            {
                this.CurrentUser.ABF_Active = active;
                this.CurrentUser.ABF_Retired = retired;
                this.CurrentUser.ABF_FixedWing = fixedWing;
                this.CurrentUser.ABF_RotaryWing = rotaryWing;
                this.CurrentUser.ABF_MultiRotor = multiRotor;
                await this.IocContainer.AlvoroMobileClient.SaveAsync<LoginUser>(this.CurrentUser);
            }
        }


        /// <summary>
        /// A null argument leaves the matching flag as it is. For example, SetFilter(null, true,
        /// null, null, null) turns on only retired aircraft, then reloads with the combined flags.
        /// </summary>
        public void SetFilter(bool? active, bool? retired, bool? fixedWing,
          bool? rotaryWing, bool? multiRotor)
        {
            if (active != null)
            {
                FilterIncludeActiveAircraft = (bool)active;
            }
            if (retired != null)
            {
                FilterIncludeRetiredAircraft = (bool)retired;
            }
            if (fixedWing != null)
            {
                FilterIncludeFixedWing = (bool)fixedWing;
            }
            if (rotaryWing != null)
            {
                FilterIncludeRotaryWing = (bool)rotaryWing;
            }
            if (multiRotor != null)
            {
                FilterIncludeMultiRotor = (bool)multiRotor;
            }
            // The text is updated now, and Load sets it again after the new list exists, this time
            // with the count.
            SetFilterDescription();
            Load();
        }


        public void SetFilterDescription()
        {
            // The text stays UNKNOWN when both the active and retired flags are off; the wing-type
            // flags never affect it.
            string desc = "UNKNOWN";

            if (FilterIncludeActiveAircraft && FilterIncludeRetiredAircraft)
            {
                desc = "ALL " + this.IocContainer.AppContextManager.AircraftPluralText().ToUpperInvariant();
            }
            else if (FilterIncludeActiveAircraft)
            {
                desc = "ACTIVE " + this.IocContainer.AppContextManager.AircraftPluralText().ToUpperInvariant();
            }
            else if (FilterIncludeRetiredAircraft)
            {
                desc = "RETIRED " + this.IocContainer.AppContextManager.AircraftPluralText().ToUpperInvariant();
            }

            // Example: with active on, retired off and three aircraft listed, the text is ACTIVE
            // followed by the upper-cased plural word and then (3).
            if (MasterList != null)
            {
                FilterDescription = desc + " (" + MasterList.Count + ")";
            }
            else
            {
                FilterDescription = desc;
            }
        }

        public void UpdateAircraftFlightTotals()
        {
            // MasterList must already be set. The flight list is fetched again for each aircraft
            // and narrowed to that aircraft's flights that the user has not deleted.
            foreach (AircraftListItem aircraft in this.MasterList)
            {
                var aircraftFlights = from aircraftFlight in this.IocContainer.DatabaseManager.Fetch_AircraftFlightList() where (aircraftFlight.AircraftId == aircraft.Id && !aircraftFlight.IsDeletedByUser) select aircraftFlight;

                long totalHobbs = 0;
                int totalFlights = 0;

                foreach (var aircraftFlight in aircraftFlights)
                {
                    // Every matching flight is counted, but only positive Hobbs values are summed.
                    // Example: readings of 30, 0, -5 and 20 give 4 flights and a Hobbs total of
                    // 50.
                    totalFlights++;

                    if (aircraftFlight.HobbsMeter <= 0)
                    {
                        continue;
                    }

                    totalHobbs = totalHobbs + aircraftFlight.HobbsMeter;
                }

                // The totals overwrite the item's values, so an aircraft with no flights gets 0
                // for both.
                aircraft.HobbsMeter = totalHobbs;
                aircraft.TotalNumberOfFlights = totalFlights;
            }
        }


        /// <summary>
        /// Returns an ObservableCollection typed as IEnumerable, and Load only iterates it.
        /// </summary>
        IEnumerable<AircraftListItem> FetchAircraft(IEnumerable<Aircraft> dbAircraft)
        {
            ObservableCollection<AircraftListItem> aircraftItems = new ObservableCollection<AircraftListItem>();

            foreach (var aircraft in dbAircraft)
            {
                AircraftListItem aircraftItem = new AircraftListItem();
                aircraftItem.AirframeSerialNumber = aircraft.AirframeSerialNumber;
                aircraftItem.ApplicationType = aircraft.ApplicationType;
                aircraftItem.CurrentFlightId = aircraft.CurrentFlightId;
                aircraftItem.Description = aircraft.Description;
                aircraftItem.EngineSerialNumber = aircraft.EngineSerialNumber;
                aircraftItem.EngineType = aircraft.EngineType;
                aircraftItem.FlyingWeight = aircraft.FlyingWeight;
                aircraftItem.Hd_Latitude = aircraft.Hd_Latitude;
                aircraftItem.Hd_Longitude = aircraft.Hd_Longitude;
                aircraftItem.Hd_TimeStamp = aircraft.Hd_TimeStamp;
                aircraftItem.InsuranceCompany = aircraft.InsuranceCompany;
                aircraftItem.InsurancePolicyNumber = aircraft.InsurancePolicyNumber;
                aircraftItem.Id = aircraft.Id;
                aircraftItem.IsActive = aircraft.IsActive;
                aircraftItem.IsDeletedByUser = aircraft.IsDeletedByUser;
                aircraftItem.IsRetired = aircraft.IsRetired;
                aircraftItem.LandNowTimer = aircraft.LandNowTimer;
                aircraftItem.LastLocation = aircraft.LastLocation;
                aircraftItem.LastPropellor = aircraft.LastPropellor;
                aircraftItem.Manufacturer = aircraft.Manufacturer;
                aircraftItem.Model = aircraft.Model;
                aircraftItem.OperationType = aircraft.OperationType;
                aircraftItem.OwnerId = aircraft.OwnerId;
                aircraftItem.PhotoGuid = aircraft.PhotoGuid;
                aircraftItem.RegistrationNumber = aircraft.RegistrationNumber;
                aircraftItem.Transmitter_Latitude = aircraft.Transmitter_Latitude;
                aircraftItem.Transmitter_Longitude = aircraft.Transmitter_Longitude;
                aircraftItem.Transmitter_TimeStamp = aircraft.Transmitter_TimeStamp;
                aircraftItem.UniqueIdentifier = aircraft.UniqueIdentifier;
                aircraftItem.UsesBlackBox = aircraft.UsesBlackBox;
                aircraftItem.WarningTimer = aircraft.WarningTimer;
                // WingType and IsRetired are the two copied values that Load relies on for
                // filtering, and WingType also chooses the picture name.
                aircraftItem.WingType = aircraft.WingType;


                aircraftItems.Add(aircraftItem);
            }

            return aircraftItems;
        }

    }
}
