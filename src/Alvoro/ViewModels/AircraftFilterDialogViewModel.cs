/*
 * Holds the state of an aircraft filter dialog: two status switches (active, retired) and three
 * category switches (fixed wing, rotary wing, multi-rotor), each paired with an image name that a
 * view can bind. The constructor first copies the saved filter from the current user, then builds
 * the caption texts and decides whether the category switches are visible. The boolean setters
 * cross-check their partners, so changing a switch through its setter cannot leave every status
 * off or every category off, and they report changes only through the image properties. For the
 * drone and RC chopper app sources the load forces a single category and the category switches are
 * hidden.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Alvoro.Interfaces;
using GarveRen;

namespace Alvoro.ViewModels
{
    public class AircraftFilterDialogViewModel : ViewModelBase, INotifyPropertyChanged, IDisposable
    {

        #region Private variables

        private bool _active;
        /// <summary>
        /// Every switch image starts as noSubtle.png, the name the setters use for false, so each
        /// image matches its default false flag before the profile is loaded.
        /// </summary>
        private string _activeSwitchImage = "noSubtle.png";

        private bool _fixedWing;
        private string _fixedWingSwitchImage = "noSubtle.png";

        private bool _multiRotor;
        private string _multiRotorSwitchImage = "noSubtle.png";

        private String _aircraftFilterText;

        private String _retiredAircraftText;

        private String _activeAircraftText;

        private bool _retired;

        private string _retiredSwitchImage = "noSubtle.png";

        private bool _rotaryWing;

        private string _rotaryWingSwitchImage = "noSubtle.png";

        /// <summary>
        /// All three visibility flags are assigned from one identical expression in the
        /// constructor, so they are always equal after construction.
        /// </summary>
        private bool _isRotaryWingSelectionVisible;
        private bool _isFixedWingSelectionVisible;
        private bool _isMultiRotorSelectionVisible;

        #endregion
        /********************************************************
		 * CONSTRUCTOR
		 ********************************************************/
        #region Constructor

        public AircraftFilterDialogViewModel(IIocContainer iocContainer) : base(iocContainer)
        {
            // Runs before the captions are built; when there is no current user it leaves every
            // switch false and every image at noSubtle.png.
            LoadCurrentSettingsFromUserProfile();
            // Upper-cases the app context's singular noun, e.g. a singular text of Aircraft gives
            // AIRCRAFT FILTER.
            AircraftFilterText = IocContainer.AppContextManager.AircraftSingularText().ToUpperInvariant() + " FILTER";
            ActiveAircraftText = "Active " + IocContainer.AppContextManager.AircraftPluralText();
            RetiredAircraftText = "Retired " + IocContainer.AppContextManager.AircraftPluralText();

            // For MyDroneApp and RcChopperApp the category switches are hidden; for those sources
            // LoadCurrentSettingsFromUserProfile forces one category instead of the saved ones.
            short appSource = IocContainer.AppContextManager.AppSource();

            IsFixedWingSelectionVisible = appSource != (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.MyDroneApp && appSource != (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.RcChopperApp;
            IsRotaryWingSelectionVisible = appSource != (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.MyDroneApp && appSource != (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.RcChopperApp;
            IsMultiRotorSelectionVisible = appSource != (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.MyDroneApp && appSource != (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.RcChopperApp;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the saved status flags and, for other sources, the saved category flags. The
        /// drone source gets multi-rotor only and the RC chopper source rotary wing only, whatever
        /// is stored.
        /// </summary>
        public void LoadCurrentSettingsFromUserProfile()
        {
            if (CurrentUser == null)
            {
                return;
            }

            // Assignments go through the setters, so each image is refreshed; a setter given the
            // value its field already holds skips its cross-check, so loading false into a
            // still-false switch changes no partner.
            Active = CurrentUser.ABF_Active;
            Retired = CurrentUser.ABF_Retired;

            if (IocContainer.AppContextManager.AppSource() == (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.MyDroneApp)
            {
                FixedWing = false;
                RotaryWing = false;
                MultiRotor = true;
            }

            else if (IocContainer.AppContextManager.AppSource() == (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.RcChopperApp)
            {
                FixedWing = false;
                RotaryWing = true;
                MultiRotor = false;
            }

            else

            {
                FixedWing = CurrentUser.ABF_FixedWing;
                RotaryWing = CurrentUser.ABF_RotaryWing;
                MultiRotor = CurrentUser.ABF_MultiRotor;
            }

            // When the profile has neither status set, the filter is reset: both statuses on,
            // categories as above, except that other sources get all three.
            if (Active || Retired)
            {
                return;
            }
            Active = true;
            Retired = true;
            if (IocContainer.AppContextManager.AppSource() == (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.MyDroneApp)
            {
                FixedWing = false;
                RotaryWing = false;
                MultiRotor = true;
            }
            else if (IocContainer.AppContextManager.AppSource() == (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.RcChopperApp)
            {
                FixedWing = false;
                RotaryWing = true;
                MultiRotor = false;
            }
            else
            {
                FixedWing = true;
                RotaryWing = true;
                MultiRotor = true;
            }

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Refreshes the image before the equality check, even for an unchanged value. No
        /// notification is raised for Active itself; the change is visible through
        /// ActiveSwitchImage.
        /// </summary>
        public bool Active
        {
            get => _active;
            set
            {
                ActiveSwitchImage = value ? "yes.png" : "noSubtle.png";
                if (value == _active) return;
                _active = value;
                // Keeps at least one status on. Example: Active true, Retired false; setting
                // Active false stores false, finds both off, and sets Retired true, whose image
                // becomes yes.png.
                if (!Active && !Retired)
                {
                    Retired = true;
                }
            }
        }

        /// <summary>
        /// The image setters skip equal values, so the repeated refreshes from the boolean setters
        /// notify only when the image name actually changes.
        /// </summary>
        public string ActiveSwitchImage
        {
            get => _activeSwitchImage;
            set
            {
                if (value == _activeSwitchImage) return;
                _activeSwitchImage = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsFixedWingSelectionVisible
        {
            get => _isFixedWingSelectionVisible;
            set
            {
                if (value == _isFixedWingSelectionVisible) return;
                _isFixedWingSelectionVisible = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsRotaryWingSelectionVisible
        {
            get => _isRotaryWingSelectionVisible;
            set
            {
                if (value == _isRotaryWingSelectionVisible) return;
                _isRotaryWingSelectionVisible = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsMultiRotorSelectionVisible
        {
            get => _isMultiRotorSelectionVisible;
            set
            {
                if (value == _isMultiRotorSelectionVisible) return;
                _isMultiRotorSelectionVisible = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Follows the same pattern as Active for the three categories; clearing the last category
        /// here turns RotaryWing back on.
        /// </summary>
        public bool FixedWing
        {
            get => _fixedWing;
            set
            {
                FixedWingSwitchImage = value ? "yes.png" : "noSubtle.png";
                if (value == _fixedWing) return;
                _fixedWing = value;
                if (!FixedWing && !MultiRotor && !RotaryWing)
                {
                    RotaryWing = true;
                }
            }
        }

        public string FixedWingSwitchImage
        {
            get => _fixedWingSwitchImage;
            set
            {
                if (value == _fixedWingSwitchImage) return;
                _fixedWingSwitchImage = value;
                NotifyPropertyChanged();
            }
        }

        public bool MultiRotor
        {
            get => _multiRotor;
            set
            {
                MultiRotorSwitchImage = value ? "yes.png" : "noSubtle.png";
                if (value == _multiRotor) return;
                _multiRotor = value;
                // Clearing the last category turns FixedWing on; FixedWing's own check then finds
                // a category set and stops.
                if (!FixedWing && !MultiRotor && !RotaryWing)
                {
                    FixedWing = true;
                }
            }
        }

        public string MultiRotorSwitchImage
        {
            get => _multiRotorSwitchImage;
            set
            {
                if (value == _multiRotorSwitchImage) return;
                _multiRotorSwitchImage = value;
                NotifyPropertyChanged();
            }
        }

        public String AircraftFilterText
        {
            get => _aircraftFilterText;
            set
            {
                if (value == _aircraftFilterText) return;
                _aircraftFilterText = value;
                NotifyPropertyChanged();
            }
        }

        public String ActiveAircraftText
        {
            get => _activeAircraftText;
            set
            {
                if (value == _activeAircraftText) return;
                _activeAircraftText = value;
                NotifyPropertyChanged();
            }
        }

        public String RetiredAircraftText
        {
            get => _retiredAircraftText;
            set
            {
                if (value == _retiredAircraftText) return;
                _retiredAircraftText = value;
                NotifyPropertyChanged();
            }
        }

        public bool Retired
        {
            get => _retired;
            set
            {
                RetiredSwitchImage = value ? "yes.png" : "noSubtle.png";
                if (value == _retired) return;
                _retired = value;
                // Mirrors the Active rule: clearing Retired while Active is off turns Active on.
                // The nested setter stores true before its check, so the chain stops after one
                // step.
                if (!Retired && !Active)
                {
                    Active = true;
                }
            }
        }

        public string RetiredSwitchImage
        {
            get => _retiredSwitchImage;
            set
            {
                if (value == _retiredSwitchImage) return;
                _retiredSwitchImage = value;
                NotifyPropertyChanged();
            }
        }

        public bool RotaryWing
        {
            get => _rotaryWing;
            set
            {
                RotaryWingSwitchImage = value ? "yes.png" : "noSubtle.png";
                if (value == _rotaryWing) return;
                _rotaryWing = value;
                // Example: only RotaryWing on; setting it false sets FixedWing true and
                // FixedWingSwitchImage to yes.png.
                if (!FixedWing && !MultiRotor && !RotaryWing)
                {
                    FixedWing = true;
                }
            }
        }

        public string RotaryWingSwitchImage
        {
            get => _rotaryWingSwitchImage;
            set
            {
                if (value == _rotaryWingSwitchImage) return;
                _rotaryWingSwitchImage = value;
                NotifyPropertyChanged();
            }
        }

        #endregion
    }
}
