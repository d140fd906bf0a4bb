using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Alvoro.Models;

namespace Alvoro.Helpers
{
    /// <summary>
    /// The figures the battery analytics dialogs show for one kind of reading (charges, discharges,
    /// or every reading when chargeDescription is null), worked out the way
    /// BatteryChargesAnalyticsDialogViewModel works out its charge figures.
    /// </summary>
    internal sealed class BatteryCycleFigures
    {
        public BatteryCycleFigures(IEnumerable<BatteryCycleListItem> batteryCycles, string chargeDescription, decimal maxVoltage, decimal minVoltage, string noun)
        {
            var cycles = batteryCycles.ToList();
            var selected = cycles.Where(x => chargeDescription == null || x.ChargeDescription == chargeDescription).OrderBy(x => x.VoltageDate).ToList();
            var first = selected.FirstOrDefault();
            var last = selected.LastOrDefault();
            FirstOn = first?.VoltageDateDescription ?? "Unknown";
            LastOn = last?.VoltageDateDescription ?? "Unknown";
            SinceFirst = first == null ? "Unknown" : SinceDescription(first.VoltageDate);
            SinceLast = last == null ? "Unknown" : SinceDescription(last.VoltageDate);

            // Each selected reading's change is measured in collection order against the reading
            // before it; with no earlier reading a discharge starts from full and anything else
            // from empty.
            var count = 0;
            decimal totalVoltage = 0;
            decimal previousVoltage = 0;
            foreach (var cycle in cycles)
            {
                if (chargeDescription == null || cycle.ChargeDescription == chargeDescription)
                {
                    count++;
                    var baseVoltage = previousVoltage != 0M ? previousVoltage : cycle.ChargeDescription == " DISCHARGED " ? maxVoltage : minVoltage;
                    totalVoltage += Math.Abs(cycle.Voltage - baseVoltage);
                }

                previousVoltage = cycle.Voltage;
            }

            Total = count + " " + noun + (count > 1 ? "s" : "");
            var span = maxVoltage - minVoltage;
            if (count == 0 || span == 0M)
            {
                AverageVoltage = "Unknown";
                ExerciseRate = "Unknown";
            }
            else
            {
                var averageVoltage = totalVoltage / count;
                AverageVoltage = averageVoltage.ToString("0.##", CultureInfo.InvariantCulture) + " volts / " + noun;
                ExerciseRate = (averageVoltage / span * 100M).ToString("0.##", CultureInfo.InvariantCulture) + "% of capacity / " + noun;
            }

            if (count == 0)
            {
                PerWeek = PerMonth = PerYear = "Unknown";
                return;
            }

            // The rates cover the span from the first to the last reading, at least one day.
            var days = Math.Max(1, (last.VoltageDate - first.VoltageDate).Days);
            PerWeek = (count / (days / 7.0)).ToString("0.##", CultureInfo.InvariantCulture) + " " + noun + "s / week";
            PerMonth = (count / (days / 30.4375)).ToString("0.##", CultureInfo.InvariantCulture) + " " + noun + "s / month";
            PerYear = (count / (days / 365.25)).ToString("0.##", CultureInfo.InvariantCulture) + " " + noun + "s / year";
        }

        /// <summary>
        /// Mean voltage change per reading.
        /// </summary>
        public string AverageVoltage { get; }

        /// <summary>
        /// Mean change as a share of the usable voltage span.
        /// </summary>
        public string ExerciseRate { get; }

        /// <summary>
        /// Date of the first reading.
        /// </summary>
        public string FirstOn { get; }

        /// <summary>
        /// Date of the last reading.
        /// </summary>
        public string LastOn { get; }

        /// <summary>
        /// Readings per month between the first and the last.
        /// </summary>
        public string PerMonth { get; }

        /// <summary>
        /// Readings per week between the first and the last.
        /// </summary>
        public string PerWeek { get; }

        /// <summary>
        /// Readings per year between the first and the last.
        /// </summary>
        public string PerYear { get; }

        /// <summary>
        /// Time since the first reading.
        /// </summary>
        public string SinceFirst { get; }

        /// <summary>
        /// Time since the last reading.
        /// </summary>
        public string SinceLast { get; }

        /// <summary>
        /// Number of readings.
        /// </summary>
        public string Total { get; }

        private static string SinceDescription(DateTime date)
        {
            var days = (DateTime.Now - date).Days;
            return days + " days (" + (days / 30.4375).ToString("0.##", CultureInfo.InvariantCulture) + " months / " +
                   (days / 365.25).ToString("0.##", CultureInfo.InvariantCulture) + " years)";
        }
    }
}
