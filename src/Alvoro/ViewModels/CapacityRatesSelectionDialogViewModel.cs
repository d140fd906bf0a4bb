using System.Globalization;
using Alvoro.Helpers;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the capacity and rates dialog. Changing the cell count sets the voltage
    /// limits for the battery's type, and the rate texts give the current each rate draws.
    /// </summary>
    public class CapacityRatesSelectionDialogViewModel : DialogViewModelBase
    {
        #region Private variables

        private readonly short _batteryType;
        private int _capacity;
        private short _cells;
        private int _maxChargeRate;
        private int _maxDischargeRate;
        private decimal _maxVoltage;
        private decimal _minVoltage;

        #endregion

        #region Constructor

        public CapacityRatesSelectionDialogViewModel(short batteryType, short cells, int capacity, decimal maxVoltage, decimal minVoltage, int maxChargeRate, int maxDischargeRate) : base(null)
        {
            _batteryType = batteryType;
            _cells = cells;
            _maxVoltage = maxVoltage;
            _minVoltage = minVoltage;
            Capacity = capacity;
            MaxChargeRate = maxChargeRate;
            MaxDischargeRate = maxDischargeRate;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Capacity in mAh.
        /// </summary>
        public int Capacity
        {
            get => _capacity;
            set
            {
                if (value == _capacity) return;
                _capacity = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(MaxChargeRateDescription));
                NotifyPropertyChanged(nameof(MaxDischargeRateDescription));
            }
        }

        /// <summary>
        /// Number of cells; a change sets the pack's voltage limits for its type.
        /// </summary>
        public short Cells
        {
            get => _cells;
            set
            {
                if (value == _cells) return;
                _cells = value;
                BatteryHelper.GetMaxMinVoltageBasedOnType(_batteryType, _cells, out _maxVoltage, out _minVoltage);
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(MinMaxVoltageDescription));
            }
        }

        /// <summary>
        /// Maximum charge rate in C.
        /// </summary>
        public int MaxChargeRate
        {
            get => _maxChargeRate;
            set
            {
                if (value == _maxChargeRate) return;
                _maxChargeRate = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(MaxChargeRateDescription));
            }
        }

        /// <summary>
        /// The current the charge rate draws.
        /// </summary>
        public string MaxChargeRateDescription => CurrentDescription(MaxChargeRate);

        /// <summary>
        /// Maximum discharge rate in C.
        /// </summary>
        public int MaxDischargeRate
        {
            get => _maxDischargeRate;
            set
            {
                if (value == _maxDischargeRate) return;
                _maxDischargeRate = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(MaxDischargeRateDescription));
            }
        }

        /// <summary>
        /// The current the discharge rate draws.
        /// </summary>
        public string MaxDischargeRateDescription => CurrentDescription(MaxDischargeRate);

        /// <summary>
        /// The pack's full voltage.
        /// </summary>
        public decimal MaxVoltage => _maxVoltage;

        /// <summary>
        /// The empty and full voltages as text.
        /// </summary>
        public string MinMaxVoltageDescription =>
            MinVoltage.ToString("0.00", CultureInfo.InvariantCulture) + " / " + MaxVoltage.ToString("0.00", CultureInfo.InvariantCulture) + " V";

        /// <summary>
        /// The pack's empty voltage.
        /// </summary>
        public decimal MinVoltage => _minVoltage;

        #endregion

        #region Methods

        /// <summary>
        /// The current a rate draws from this capacity: 2200 mAh at 2 C is 4.4 A.
        /// </summary>
        private string CurrentDescription(int rate) =>
            (Capacity * rate / 1000M).ToString("0.##", CultureInfo.InvariantCulture) + " A";

        #endregion
    }
}
