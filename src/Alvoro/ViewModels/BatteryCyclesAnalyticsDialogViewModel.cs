using System.Collections.ObjectModel;
using Alvoro.Helpers;
using Alvoro.Models;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Summarises every reading of a battery once, at construction.
    /// </summary>
    public class BatteryCyclesAnalyticsDialogViewModel : DialogViewModelBase
    {
        #region Constructor

        public BatteryCyclesAnalyticsDialogViewModel(string title, ObservableCollection<BatteryCycleListItem> batteryCycles, decimal maxVoltage, decimal minVoltage) : base(null)
        {
            Title = title;
            BatteryCycles = batteryCycles;
            MaxVoltage = maxVoltage;
            MinVoltage = minVoltage;

            var figures = new BatteryCycleFigures(batteryCycles, null, maxVoltage, minVoltage, "cycle");
            TotalCycles = figures.Total;
            FirstCycleOn = figures.FirstOn;
            SinceFirstCycle = figures.SinceFirst;
            LastCycleOn = figures.LastOn;
            SinceLastCycle = figures.SinceLast;
            AverageVoltagePerCycle = figures.AverageVoltage;
            AverageExerciseRate = figures.ExerciseRate;
            AverageCyclesPerWeek = figures.PerWeek;
            AverageCyclesPerMonth = figures.PerMonth;
            AverageCyclesPerYear = figures.PerYear;
        }

        #endregion

        #region Public properties

        public string AverageCyclesPerMonth { get; }

        public string AverageCyclesPerWeek { get; }

        public string AverageCyclesPerYear { get; }

        public string AverageExerciseRate { get; }

        public string AverageVoltagePerCycle { get; }

        /// <summary>
        /// The readings the figures come from, in the order the battery page lists them.
        /// </summary>
        public ObservableCollection<BatteryCycleListItem> BatteryCycles { get; }

        public string FirstCycleOn { get; }

        public string LastCycleOn { get; }

        public decimal MaxVoltage { get; }

        public decimal MinVoltage { get; }

        public string SinceFirstCycle { get; }

        public string SinceLastCycle { get; }

        public string TotalCycles { get; }

        #endregion
    }
}
