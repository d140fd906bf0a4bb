using System.Collections.ObjectModel;
using Alvoro.Models;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// The analytics overview: the headline figures of the cycles, charges and discharges
    /// dialogs, and what it hands on to them.
    /// </summary>
    public class BatteryCycleAnalyticsDialogViewModel : DialogViewModelBase
    {
        #region Constructor

        public BatteryCycleAnalyticsDialogViewModel(string title, ObservableCollection<BatteryCycleListItem> batteryCycles, decimal maxVoltage, decimal minVoltage) : base(null)
        {
            Title = title;
            BatteryCycles = batteryCycles;
            MaxVoltage = maxVoltage;
            MinVoltage = minVoltage;

            var cycles = new BatteryCyclesAnalyticsDialogViewModel(title, batteryCycles, maxVoltage, minVoltage);
            TotalCycles = cycles.TotalCycles;
            AverageVoltagePerCycle = cycles.AverageVoltagePerCycle;
            AverageExerciseRate = cycles.AverageExerciseRate;

            var charges = new BatteryChargesAnalyticsDialogViewModel(title, batteryCycles, maxVoltage, minVoltage);
            TotalCharges = charges.TotalCharges;
            AverageVoltagePerCharge = charges.AverageVoltagePerCharge;
            AverageChargeExerciseRate = charges.AverageChargeExerciseRate;

            var discharges = new BatteryDischargesAnalyticsDialogViewModel(title, batteryCycles, maxVoltage, minVoltage);
            TotalDischarges = discharges.TotalDischarges;
            AverageVoltagePerDischarge = discharges.AverageVoltagePerDischarge;
            AverageDischargeExerciseRate = discharges.AverageDischargeExerciseRate;
        }

        #endregion

        #region Public properties

        public string AverageChargeExerciseRate { get; }

        public string AverageDischargeExerciseRate { get; }

        public string AverageExerciseRate { get; }

        public string AverageVoltagePerCharge { get; }

        public string AverageVoltagePerCycle { get; }

        public string AverageVoltagePerDischarge { get; }

        /// <summary>
        /// The readings handed on to the cycles, charges and discharges dialogs.
        /// </summary>
        public ObservableCollection<BatteryCycleListItem> BatteryCycles { get; }

        public decimal MaxVoltage { get; }

        public decimal MinVoltage { get; }

        public string TotalCharges { get; }

        public string TotalCycles { get; }

        public string TotalDischarges { get; }

        #endregion
    }
}
