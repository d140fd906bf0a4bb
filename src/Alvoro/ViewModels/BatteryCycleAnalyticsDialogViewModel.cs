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

        /// <summary>
        /// Mean voltage gain per charge as a share of the usable span.
        /// </summary>
        public string AverageChargeExerciseRate { get; }

        /// <summary>
        /// Mean voltage drop per discharge as a share of the usable span.
        /// </summary>
        public string AverageDischargeExerciseRate { get; }

        /// <summary>
        /// Mean voltage change per cycle as a share of the usable span.
        /// </summary>
        public string AverageExerciseRate { get; }

        /// <summary>
        /// Mean voltage gain per charge.
        /// </summary>
        public string AverageVoltagePerCharge { get; }

        /// <summary>
        /// Mean voltage change per cycle.
        /// </summary>
        public string AverageVoltagePerCycle { get; }

        /// <summary>
        /// Mean voltage drop per discharge.
        /// </summary>
        public string AverageVoltagePerDischarge { get; }

        /// <summary>
        /// The readings handed on to the cycles, charges and discharges dialogs.
        /// </summary>
        public ObservableCollection<BatteryCycleListItem> BatteryCycles { get; }

        /// <summary>
        /// The battery's full voltage.
        /// </summary>
        public decimal MaxVoltage { get; }

        /// <summary>
        /// The battery's empty voltage.
        /// </summary>
        public decimal MinVoltage { get; }

        /// <summary>
        /// Number of charges.
        /// </summary>
        public string TotalCharges { get; }

        /// <summary>
        /// Number of cycles.
        /// </summary>
        public string TotalCycles { get; }

        /// <summary>
        /// Number of discharges.
        /// </summary>
        public string TotalDischarges { get; }

        #endregion
    }
}
