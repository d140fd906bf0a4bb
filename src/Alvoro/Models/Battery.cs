/*
 * Models a battery as bindable properties. Each property raises PropertyChanged through
 * NotifyPropertyChanged once a differing value has been stored. The constructor marks a new
 * battery active and leaves the numeric specs at zero. After that, every setter returns early on
 * an unchanged value, so only real changes reach subscribers. The status flags IsActive, IsRetired
 * and IsDeletedByUser are independent, and none sets another. No setter checks units or ranges, so
 * for example MinVoltage may exceed MaxVoltage.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Xamarin.Forms;

namespace Alvoro.Models
{
    // ReSharper disable once RedundantExtendsListEntry
    public class Battery : INotifyPropertyChanged
    {
        /// <summary>
        /// IsActive = true is the only assignment that changes state, because bool defaults to
        /// false; it raises an event, but no handler can be attached yet, so nobody observes it.
        /// Each zero equals its field's default, so those setters return early.
        /// </summary>
        public Battery()
        {
            IsActive = true;
            BatteryType = 0;
            Capacity = 0;
            WarningTimer = 0;
            LandNowTimer = 0;
            Cells = 0;
            MaxVoltage = 0;
            MinVoltage = 0;
            MaxChargeRate = 0;
            MaxDischargeRate = 0;
            FlyingWeight = 0;
        }

        private string _batteryModel;
        public string BatteryModel
        {
            get => _batteryModel;
            set
            {
                if (value == _batteryModel) return;
                _batteryModel = value;
                NotifyPropertyChanged(nameof(BatteryModel));
            }
        }

        private short _batteryType;
        /// <summary>
        /// A raw 16-bit code; no list of allowed values is checked, and 0 is the constructor's
        /// value.
        /// </summary>
        public short BatteryType
        {
            get => _batteryType;
            set
            {
                if (value == _batteryType) return;
                _batteryType = value;
                NotifyPropertyChanged(nameof(BatteryType));
            }
        }

        private int _capacity;
        public int Capacity
        {
            get => _capacity;
            set
            {
                if (value == _capacity) return;
                _capacity = value;
                NotifyPropertyChanged(nameof(Capacity));
            }
        }

        private short _cells;
        public short Cells
        {
            get => _cells;
            set
            {
                if (value == _cells) return;
                _cells = value;
                NotifyPropertyChanged(nameof(Cells));
            }
        }

        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                if (value == _description) return;
                _description = value;
                NotifyPropertyChanged(nameof(Description));
            }
        }

        private long _flyingWeight;
        /// <summary>
        /// Unlike the int specs this is a long, so large values fit; no unit conversion is done.
        /// </summary>
        public long FlyingWeight
        {
            get => _flyingWeight;
            set
            {
                if (value == _flyingWeight) return;
                _flyingWeight = value;
                NotifyPropertyChanged(nameof(FlyingWeight));
            }
        }

        private string _id;
        /// <summary>
        /// String == compares characters, so reassigning an equal id raises nothing.
        /// </summary>
        public string Id
        {
            get => _id;
            set
            {
                if(value == _id) return;
                _id = value;
                NotifyPropertyChanged(nameof(Id));
            }
        }

        private bool _isActive;
        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (value == _isActive) return;
                _isActive = value;
                NotifyPropertyChanged(nameof(IsActive));
            }
        }

        private bool _isDeletedByUser;

        /// <summary>
        /// Setting this flag leaves IsActive and IsRetired as they are.
        /// </summary>
        public bool IsDeletedByUser
        {
            get => _isDeletedByUser;
            set
            {
                if (value == _isDeletedByUser) return;
                _isDeletedByUser = value;
                NotifyPropertyChanged(nameof(IsDeletedByUser));
            }
        }

        private bool _isRetired;
        public bool IsRetired
        {
            get => _isRetired;
            set
            {
                if (value == _isRetired) return;
                _isRetired = value;
                NotifyPropertyChanged(nameof(IsRetired));
            }
        }

        private short _landNowTimer;
        /// <summary>
        /// Both timers are short, so each holds -32768 to 32767; WarningTimer and LandNowTimer are
        /// not compared with each other.
        /// </summary>
        public short LandNowTimer
        {
            get => _landNowTimer;
            set
            {
                if (value == _landNowTimer) return;
                _landNowTimer = value;
                NotifyPropertyChanged(nameof(LandNowTimer));
            }
        }

        private string _manufacturer;
        public string Manufacturer
        {
            get => _manufacturer;
            set
            {
                if (value == _manufacturer) return;
                _manufacturer = value;
                NotifyPropertyChanged(nameof(Manufacturer));
            }
        }

        private int _maxChargeRate;
        public int MaxChargeRate
        {
            get => _maxChargeRate;
            set
            {
                if (value == _maxChargeRate) return;
                _maxChargeRate = value;
                NotifyPropertyChanged(nameof(MaxChargeRate));
            }
        }

        private int _maxDischargeRate;
        public int MaxDischargeRate
        {
            get => _maxDischargeRate;
            set
            {
                if (value == _maxDischargeRate) return;
                _maxDischargeRate = value;
                NotifyPropertyChanged(nameof(MaxDischargeRate));
            }
        }

        private decimal _maxVoltage;
        /// <summary>
        /// decimal == compares numeric value, so assigning 4.20m after 4.2m returns early, and the
        /// stored value keeps the scale of 4.2m.
        /// </summary>
        public decimal MaxVoltage
        {
            get => _maxVoltage;
            set
            {
                if (value == _maxVoltage) return;
                _maxVoltage = value;
                NotifyPropertyChanged(nameof(MaxVoltage));
            }
        }

        private decimal _minVoltage;
        public decimal MinVoltage
        {
            get => _minVoltage;
            set
            {
                if (value == _minVoltage) return;
                _minVoltage = value;
                NotifyPropertyChanged(nameof(MinVoltage));
            }
        }

        private string _ownerId;
        public string OwnerId
        {
            get => _ownerId;
            set
            {
                if (value == _ownerId) return;
                _ownerId = value;
                NotifyPropertyChanged(nameof(OwnerId));
            }
        }

        private string _photoGuid;
        /// <summary>
        /// Stored as text; no format check is made.
        /// </summary>
        public string PhotoGuid
        {
            get => _photoGuid;
            set
            {
                if (value == _photoGuid) return;
                _photoGuid = value;
                NotifyPropertyChanged(nameof(PhotoGuid));
            }
        }

        private short _warningTimer;
        public short WarningTimer
        {
            get => _warningTimer;
            set
            {
                if (value == _warningTimer) return;
                _warningTimer = value;
                NotifyPropertyChanged(nameof(WarningTimer));
            }
        }

        /// <summary>
        /// A handler always sees the new value, because every setter stores the field before
        /// notifying.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;        public void NotifyPropertyChanged(string propertyName)
        {
            // Handlers run synchronously, so an exception thrown in one propagates out of the
            // property setter after the field has already changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// CallerMemberName fills in the calling member's name when no argument is given.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
