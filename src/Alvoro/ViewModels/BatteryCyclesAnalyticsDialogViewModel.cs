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

        /// <summary>
        /// Cycles per month between the first and last reading.
        /// </summary>
        public string AverageCyclesPerMonth { get; }

        /// <summary>
        /// Cycles per week between the first and last reading.
        /// </summary>
        public string AverageCyclesPerWeek { get; }

        /// <summary>
        /// Cycles per year between the first and last reading.
        /// </summary>
        public string AverageCyclesPerYear { get; }

        /// <summary>
        /// Mean voltage change per cycle as a share of the usable span.
        /// </summary>
        public string AverageExerciseRate { get; }

        /// <summary>
        /// Mean voltage change per cycle.
        /// </summary>
        public string AverageVoltagePerCycle { get; }

        /// <summary>
        /// The readings the figures come from, in the order the battery page lists them.
        /// </summary>
        public ObservableCollection<BatteryCycleListItem> BatteryCycles { get; }

        /// <summary>
        /// Date of the first cycle.
        /// </summary>
        public string FirstCycleOn { get; }

        /// <summary>
        /// Date of the last cycle.
        /// </summary>
        public string LastCycleOn { get; }

        /// <summary>
        /// The battery's full voltage.
        /// </summary>
        public decimal MaxVoltage { get; }

        /// <summary>
        /// The battery's empty voltage.
        /// </summary>
        public decimal MinVoltage { get; }

        /// <summary>
        /// Time since the first cycle.
        /// </summary>
        public string SinceFirstCycle { get; }

        /// <summary>
        /// Time since the last cycle.
        /// </summary>
        public string SinceLastCycle { get; }

        /// <summary>
        /// Number of cycles.
        /// </summary>
        public string TotalCycles { get; }

        #endregion
    }
}
