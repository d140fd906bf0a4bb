using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// ViewModel for displaying the user selectable wing types
    /// </summary>
    public class WingTypeSelectionDialogViewModel : INotifyPropertyChanged, IDisposable
    {
        private string _fixedWingSwitchImage = "noSubtle.png";
        private string _multiRotorSwitchImage = "noSubtle.png";
        private string _rotaryWingSwitchImage = "noSubtle.png";

        public WingTypeSelectionDialogViewModel(bool fixedWing, bool rotaryWing, bool multiRotor)
        {
            // Note: Default indicating the Wing Type is set to "false" - User must actively select this very important option.
            //       Fixed wing is the most common type therefore when user haven't selected one we set this to fixedWing.

            FixedWing = fixedWing;
            RotaryWing = rotaryWing;
            MultiRotor = multiRotor;

            // Every type starts unselected by default, so an empty selection falls back to fixed
            // wing. This check must run before the image setup below.
            if (!FixedWing && !RotaryWing && !MultiRotor)
            {
                FixedWing = true;
            }

            // The images are computed after the fallback so they match the final flags. The fields
            // already hold "noSubtle.png", so only a selected type raises a change here.
            SetupFixedWingSwitchImage();
            SetupRotaryWingSwitchImage();
            SetupMultiRotorSwitchImage();
        }

        /// <summary>
        /// Indication if the user has selected a fixed wing aircraft
        /// </summary>
        public bool FixedWing { get; set; }

        /// <summary>
        /// Imagename of the fixed wing switch image
        /// </summary>
        public string FixedWingSwitchImage
        {
            get
            {
                return _fixedWingSwitchImage;
            }
            set
            {
                // Assigning the same name again raises no PropertyChanged.
                if (value == _fixedWingSwitchImage) return;
                _fixedWingSwitchImage = value;
                NotifyPropertyChanged(nameof(FixedWingSwitchImage));
            }
        }

        /// <summary>
        /// The indication if a user has selected a multi rotor aircraft
        /// </summary>
        public bool MultiRotor { get; set; }

        /// <summary>
        /// Imagename of the MultiRotor switch image
        /// </summary>
        public string MultiRotorSwitchImage
        {
            get
            {
                return _multiRotorSwitchImage;
            }
            set
            {
                if (value == _multiRotorSwitchImage) return;
                _multiRotorSwitchImage = value;
                NotifyPropertyChanged(nameof(MultiRotorSwitchImage));
            }
        }

        /// <summary>
        /// Indication if the user has selected a rotary wing aircraft
        /// </summary>
        public bool RotaryWing { get; set; }

        /// <summary>
        /// Imagename of the rotary wings switch image
        /// </summary>
        public string RotaryWingSwitchImage
        {
            get
            {
                return _rotaryWingSwitchImage;
            }
            set
            {
                if (value == _rotaryWingSwitchImage) return;
                _rotaryWingSwitchImage = value;
                NotifyPropertyChanged(nameof(RotaryWingSwitchImage));
            }
        }

        /// <summary>
        /// Eventhandler for NotifyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Configures the fixe wing image depending on the switch for "fixed"wing has been selected or not
        /// </summary>
        public void SetupFixedWingSwitchImage()
        {
            // The wing flags raise no notifications of their own. After changing FixedWing
            // directly, call this to keep the image in step.
            FixedWingSwitchImage = FixedWing ? "yes.png" : "noSubtle.png";
        }

        /// <summary>
        /// Configures the multi drone image depending on the switch for "multi rotor wing has been selected or not
        /// </summary>
        public void SetupMultiRotorSwitchImage()
        {
            MultiRotorSwitchImage = MultiRotor ? "yes.png" : "noSubtle.png";
        }

        /// <summary>
        /// Configures the rotary wing image depending on the switch for "Rotary"wing has been selected or not
        /// </summary>
        public void SetupRotaryWingSwitchImage()
        {
            RotaryWingSwitchImage = RotaryWing ? "yes.png" : "noSubtle.png";
        }

        /// <summary>
        /// Toggles the use of fixed wing 
        /// </summary>
        public void ToggleFixedWing()
        {
            // Flip the flag first, then refresh its image, then check that at least one type is
            // still selected.
            FixedWing = !FixedWing;
            SetupFixedWingSwitchImage();
            // If fixed wing was the last selected type, rotary wing is switched on instead. That
            // call turns on a flag that was off, so the recursion stops after one step.
            if (!(FixedWing || MultiRotor || RotaryWing)) ToggleRotaryWing();
        }

        /// <summary>
        /// Toggles the use of multi rotor drone 
        /// </summary>
        public void ToggleMultiRotor()
        {
            MultiRotor = !MultiRotor;
            SetupMultiRotorSwitchImage();
            // Clearing the last selection falls back to fixed wing, which was off here, so it gets
            // switched on.
            if (!(FixedWing || MultiRotor || RotaryWing)) ToggleFixedWing();
        }

        /// <summary>
        /// Toggles the use of the rotary wing indication 
        /// </summary>
        public void ToggleRotaryWing()
        {
            RotaryWing = !RotaryWing;
            SetupRotaryWingSwitchImage();
            // Same fallback as for multi rotor: an empty selection turns fixed wing back on.
            if (!(FixedWing || MultiRotor || RotaryWing)) ToggleFixedWing();
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
        }
    }
}
