using System;
using System.Globalization;
using Alvoro.Helpers;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the voltage dialog: one reading's date, time and voltage within the
    /// battery's limits, with its charge image and percentage. An id means an existing reading,
    /// which can also be deleted.
    /// </summary>
    public class VoltageSelectionDialogViewModel : DialogViewModelBase
    {
        #region Private variables

        private decimal _currentVoltage;
        private DateTime _startDate;
        private TimeSpan _startTimeSpan;

        #endregion

        #region Constructor

        public VoltageSelectionDialogViewModel(string id, string title, string subTitle, decimal currentVoltage, decimal maxVoltage, decimal minVoltage, DateTime voltageTimeStamp) : base(null)
        {
            Id = id;
            Title = title;
            SubTitle = subTitle;
            MaxVoltage = maxVoltage;
            MinVoltage = minVoltage;
            CurrentVoltage = currentVoltage;
            StartDate = voltageTimeStamp.Date;
            StartTimeSpan = voltageTimeStamp.TimeOfDay;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The charge icon for the reading.
        /// </summary>
        public string BatteryImage => BatteryHelper.GetBatteryImage(CurrentVoltage, MinVoltage, MaxVoltage);

        /// <summary>
        /// The reading in volts.
        /// </summary>
        public decimal CurrentVoltage
        {
            get => _currentVoltage;
            set
            {
                if (value == _currentVoltage) return;
                _currentVoltage = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(BatteryImage));
                NotifyPropertyChanged(nameof(VoltagePercentage));
            }
        }

        /// <summary>
        /// Only an existing reading can be deleted.
        /// </summary>
        public bool DeleteButtonVisible => !string.IsNullOrEmpty(Id);

        /// <summary>
        /// The reading's id; empty for a new reading.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// The battery's full voltage.
        /// </summary>
        public decimal MaxVoltage { get; }

        /// <summary>
        /// The battery's empty voltage.
        /// </summary>
        public decimal MinVoltage { get; }

        /// <summary>
        /// The reading's date.
        /// </summary>
        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                if (value == _startDate) return;
                _startDate = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The reading's time of day.
        /// </summary>
        public TimeSpan StartTimeSpan
        {
            get => _startTimeSpan;
            set
            {
                if (value == _startTimeSpan) return;
                _startTimeSpan = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The battery type and cell count, such as "LiPo / 4 cells".
        /// </summary>
        public string SubTitle { get; }

        /// <summary>
        /// The reading's charge as a percentage.
        /// </summary>
        public string VoltagePercentage =>
            BatteryHelper.GetVoltagePercentage(CurrentVoltage, MinVoltage, MaxVoltage).ToString("0", CultureInfo.InvariantCulture) + "%";

        #endregion

        #region Methods

        /// <summary>
        /// Sets the reading to the battery's empty voltage.
        /// </summary>
        public void SetEmptyVoltage()
        {
            CurrentVoltage = MinVoltage;
        }

        /// <summary>
        /// Sets the reading to the battery's full voltage.
        /// </summary>
        public void SetFullVoltage()
        {
            CurrentVoltage = MaxVoltage;
        }

        #endregion
    }
}
