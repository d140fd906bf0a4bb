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

        public string AverageDischargeExerciseRate { get; }

        public string AverageDischargesPerMonth { get; }

        public string AverageDischargesPerWeek { get; }

        public string AverageDischargesPerYear { get; }

        public string AverageVoltagePerDischarge { get; }

        public string FirstDischargeOn { get; }

        public string LastDischargeOn { get; }

        public string SinceFirstDischarge { get; }

        public string SinceLastDischarge { get; }

        public string TotalDischarges { get; }

        #endregion
    }
}
