using System.Collections.ObjectModel;
using Alvoro.Helpers;
using Alvoro.Models;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Summarises a battery's discharges once, at construction; the counterpart of
    /// BatteryChargesAnalyticsDialogViewModel.
    /// </summary>
    public class BatteryDischargesAnalyticsDialogViewModel : DialogViewModelBase
    {
        #region Constructor

        public BatteryDischargesAnalyticsDialogViewModel(string title, ObservableCollection<BatteryCycleListItem> batteryCycles, decimal maxVoltage, decimal minVoltage) : base(null)
        {
            Title = title;

            var figures = new BatteryCycleFigures(batteryCycles, " DISCHARGED ", maxVoltage, minVoltage, "discharge");
            TotalDischarges = figures.Total;
            FirstDischargeOn = figures.FirstOn;
            SinceFirstDischarge = figures.SinceFirst;
            LastDischargeOn = figures.LastOn;
            SinceLastDischarge = figures.SinceLast;
            AverageVoltagePerDischarge = figures.AverageVoltage;
            AverageDischargeExerciseRate = figures.ExerciseRate;
            AverageDischargesPerWeek = figures.PerWeek;
            AverageDischargesPerMonth = figures.PerMonth;
            AverageDischargesPerYear = figures.PerYear;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Mean voltage drop per discharge as a share of the usable span.
        /// </summary>
        public string AverageDischargeExerciseRate { get; }

        /// <summary>
        /// Discharges per month between the first and last discharge.
        /// </summary>
        public string AverageDischargesPerMonth { get; }

        /// <summary>
        /// Discharges per week between the first and last discharge.
        /// </summary>
        public string AverageDischargesPerWeek { get; }

        /// <summary>
        /// Discharges per year between the first and last discharge.
        /// </summary>
        public string AverageDischargesPerYear { get; }

        /// <summary>
        /// Mean voltage drop per discharge.
        /// </summary>
        public string AverageVoltagePerDischarge { get; }

        /// <summary>
        /// Date of the first discharge.
        /// </summary>
        public string FirstDischargeOn { get; }

        /// <summary>
        /// Date of the last discharge.
        /// </summary>
        public string LastDischargeOn { get; }

        /// <summary>
        /// Time since the first discharge.
        /// </summary>
        public string SinceFirstDischarge { get; }

        /// <summary>
        /// Time since the last discharge.
        /// </summary>
        public string SinceLastDischarge { get; }

        /// <summary>
        /// Number of discharges.
        /// </summary>
        public string TotalDischarges { get; }

        #endregion
    }
}
