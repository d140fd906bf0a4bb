/*
 * Keeps a fixed grid of display strings for binding: seven days of one short day name and thirteen
 * hourly colours each, 98 properties in all. No property has its own field. Each getter and setter
 * passes through Get and Set, and CallerMemberName supplies the property's own name, so that name
 * is both the dictionary key its value is stored under and the name raised in PropertyChanged. A
 * property never set reads as null. Every set raises PropertyChanged, so a bound view updates as
 * each value is written.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Alvoro.DataObjects
{
    /// <summary>
    /// The weather dialog's flyability outlook: seven days, each with its upper-case short name and the safety colour
    /// of its hours 06:00 (Hour1) to 18:00 (Hour13). WeatherHelper.SetupFlyability fills it by property name.
    /// </summary>
    public class FlyabilityItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts empty and gains one entry the first time each property is set. Keys are exact
        /// property names such as "Day3_Hour7_Color", compared case-sensitively by the default
        /// string comparer, so the underscores and capitals matter.
        /// </summary>
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        /// <summary>
        /// Raised by Set with the changed property's name, for views bound to this object.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each day block has the same shape: one short day name and thirteen hourly colours, with
        /// Day1 to Day7 differing only in prefix. Renaming a property changes the key its value is
        /// stored under and the name it raises, so anything that sets or binds it by name must
        /// follow.
        /// </summary>
        public string Day1ShortDescription { get => Get(); set => Set(value); }
        /// <summary>
        /// HourN stands for 05:00 plus N hours, so Hour7 is 12:00 and Hour13 is 18:00.
        /// </summary>
        public string Day1_Hour1_Color { get => Get(); set => Set(value); }
        public string Day1_Hour2_Color { get => Get(); set => Set(value); }
        public string Day1_Hour3_Color { get => Get(); set => Set(value); }
        public string Day1_Hour4_Color { get => Get(); set => Set(value); }
        public string Day1_Hour5_Color { get => Get(); set => Set(value); }
        public string Day1_Hour6_Color { get => Get(); set => Set(value); }
        public string Day1_Hour7_Color { get => Get(); set => Set(value); }
        public string Day1_Hour8_Color { get => Get(); set => Set(value); }
        public string Day1_Hour9_Color { get => Get(); set => Set(value); }
        public string Day1_Hour10_Color { get => Get(); set => Set(value); }
        public string Day1_Hour11_Color { get => Get(); set => Set(value); }
        public string Day1_Hour12_Color { get => Get(); set => Set(value); }
        public string Day1_Hour13_Color { get => Get(); set => Set(value); }

        public string Day2ShortDescription { get => Get(); set => Set(value); }
        public string Day2_Hour1_Color { get => Get(); set => Set(value); }
        public string Day2_Hour2_Color { get => Get(); set => Set(value); }
        public string Day2_Hour3_Color { get => Get(); set => Set(value); }
        public string Day2_Hour4_Color { get => Get(); set => Set(value); }
        public string Day2_Hour5_Color { get => Get(); set => Set(value); }
        public string Day2_Hour6_Color { get => Get(); set => Set(value); }
        public string Day2_Hour7_Color { get => Get(); set => Set(value); }
        public string Day2_Hour8_Color { get => Get(); set => Set(value); }
        public string Day2_Hour9_Color { get => Get(); set => Set(value); }
        public string Day2_Hour10_Color { get => Get(); set => Set(value); }
        public string Day2_Hour11_Color { get => Get(); set => Set(value); }
        public string Day2_Hour12_Color { get => Get(); set => Set(value); }
        public string Day2_Hour13_Color { get => Get(); set => Set(value); }

        public string Day3ShortDescription { get => Get(); set => Set(value); }
        public string Day3_Hour1_Color { get => Get(); set => Set(value); }
        public string Day3_Hour2_Color { get => Get(); set => Set(value); }
        public string Day3_Hour3_Color { get => Get(); set => Set(value); }
        public string Day3_Hour4_Color { get => Get(); set => Set(value); }
        public string Day3_Hour5_Color { get => Get(); set => Set(value); }
        public string Day3_Hour6_Color { get => Get(); set => Set(value); }
        public string Day3_Hour7_Color { get => Get(); set => Set(value); }
        public string Day3_Hour8_Color { get => Get(); set => Set(value); }
        public string Day3_Hour9_Color { get => Get(); set => Set(value); }
        public string Day3_Hour10_Color { get => Get(); set => Set(value); }
        public string Day3_Hour11_Color { get => Get(); set => Set(value); }
        public string Day3_Hour12_Color { get => Get(); set => Set(value); }
        public string Day3_Hour13_Color { get => Get(); set => Set(value); }

        public string Day4ShortDescription { get => Get(); set => Set(value); }
        public string Day4_Hour1_Color { get => Get(); set => Set(value); }
        public string Day4_Hour2_Color { get => Get(); set => Set(value); }
        public string Day4_Hour3_Color { get => Get(); set => Set(value); }
        public string Day4_Hour4_Color { get => Get(); set => Set(value); }
        public string Day4_Hour5_Color { get => Get(); set => Set(value); }
        public string Day4_Hour6_Color { get => Get(); set => Set(value); }
        public string Day4_Hour7_Color { get => Get(); set => Set(value); }
        public string Day4_Hour8_Color { get => Get(); set => Set(value); }
        public string Day4_Hour9_Color { get => Get(); set => Set(value); }
        public string Day4_Hour10_Color { get => Get(); set => Set(value); }
        public string Day4_Hour11_Color { get => Get(); set => Set(value); }
        public string Day4_Hour12_Color { get => Get(); set => Set(value); }
        public string Day4_Hour13_Color { get => Get(); set => Set(value); }

        public string Day5ShortDescription { get => Get(); set => Set(value); }
        public string Day5_Hour1_Color { get => Get(); set => Set(value); }
        public string Day5_Hour2_Color { get => Get(); set => Set(value); }
        public string Day5_Hour3_Color { get => Get(); set => Set(value); }
        public string Day5_Hour4_Color { get => Get(); set => Set(value); }
        public string Day5_Hour5_Color { get => Get(); set => Set(value); }
        public string Day5_Hour6_Color { get => Get(); set => Set(value); }
        public string Day5_Hour7_Color { get => Get(); set => Set(value); }
        public string Day5_Hour8_Color { get => Get(); set => Set(value); }
        public string Day5_Hour9_Color { get => Get(); set => Set(value); }
        public string Day5_Hour10_Color { get => Get(); set => Set(value); }
        public string Day5_Hour11_Color { get => Get(); set => Set(value); }
        public string Day5_Hour12_Color { get => Get(); set => Set(value); }
        public string Day5_Hour13_Color { get => Get(); set => Set(value); }

        public string Day6ShortDescription { get => Get(); set => Set(value); }
        public string Day6_Hour1_Color { get => Get(); set => Set(value); }
        public string Day6_Hour2_Color { get => Get(); set => Set(value); }
        public string Day6_Hour3_Color { get => Get(); set => Set(value); }
        public string Day6_Hour4_Color { get => Get(); set => Set(value); }
        public string Day6_Hour5_Color { get => Get(); set => Set(value); }
        public string Day6_Hour6_Color { get => Get(); set => Set(value); }
        public string Day6_Hour7_Color { get => Get(); set => Set(value); }
        public string Day6_Hour8_Color { get => Get(); set => Set(value); }
        public string Day6_Hour9_Color { get => Get(); set => Set(value); }
        public string Day6_Hour10_Color { get => Get(); set => Set(value); }
        public string Day6_Hour11_Color { get => Get(); set => Set(value); }
        public string Day6_Hour12_Color { get => Get(); set => Set(value); }
        public string Day6_Hour13_Color { get => Get(); set => Set(value); }

        public string Day7ShortDescription { get => Get(); set => Set(value); }
        public string Day7_Hour1_Color { get => Get(); set => Set(value); }
        public string Day7_Hour2_Color { get => Get(); set => Set(value); }
        public string Day7_Hour3_Color { get => Get(); set => Set(value); }
        public string Day7_Hour4_Color { get => Get(); set => Set(value); }
        public string Day7_Hour5_Color { get => Get(); set => Set(value); }
        public string Day7_Hour6_Color { get => Get(); set => Set(value); }
        public string Day7_Hour7_Color { get => Get(); set => Set(value); }
        public string Day7_Hour8_Color { get => Get(); set => Set(value); }
        public string Day7_Hour9_Color { get => Get(); set => Set(value); }
        public string Day7_Hour10_Color { get => Get(); set => Set(value); }
        public string Day7_Hour11_Color { get => Get(); set => Set(value); }
        public string Day7_Hour12_Color { get => Get(); set => Set(value); }
        public string Day7_Hour13_Color { get => Get(); set => Set(value); }

        /// <summary>
        /// Reads the value stored under the calling property's name. The compiler fills
        /// propertyName at each accessor, so every call passes no argument.
        /// </summary>
        private string Get([CallerMemberName] string propertyName = null)
        {
            // A property not yet set has no entry and reads as null rather than throwing.
            return _values.TryGetValue(propertyName, out var value) ? value : null;
        }

        /// <summary>
        /// Stores the value under the calling property's name and announces the change. There is no
        /// equality check, so setting the same colour again still raises PropertyChanged.
        /// </summary>
        private void Set(string value, [CallerMemberName] string propertyName = null)
        {
            // Indexer assignment adds the key on the first set and overwrites it afterwards, so
            // each property has at most one entry.
            _values[propertyName] = value;
            // Raised after storing, so a handler that reads the property sees the new value. The
            // null-conditional call skips raising when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
