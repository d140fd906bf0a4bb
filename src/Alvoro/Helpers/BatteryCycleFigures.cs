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
                    var baseVoltage = previousVoltage != 0M ? previousVoltage : chargeDescription == " DISCHARGED " ? maxVoltage : minVoltage;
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

        public string AverageVoltage { get; }

        public string ExerciseRate { get; }

        public string FirstOn { get; }

        public string LastOn { get; }

        public string PerMonth { get; }

        public string PerWeek { get; }

        public string PerYear { get; }

        public string SinceFirst { get; }

        public string SinceLast { get; }

        public string Total { get; }

        private static string SinceDescription(DateTime date)
        {
            var days = (DateTime.Now - date).Days;
            return days + " days (" + (days / 30.4375).ToString("0.##", CultureInfo.InvariantCulture) + " months / " +
                   (days / 365.25).ToString("0.##", CultureInfo.InvariantCulture) + " years)";
        }
    }
}
