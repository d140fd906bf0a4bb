/*
 * Records one voltage reading for a battery with its timestamp as bindable properties. Each
 * property raises PropertyChanged only when an assigned value differs from the stored one.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Alvoro.Models
{
    // ReSharper disable once RedundantExtendsListEntry
    public class BatteryCycleHistory : INotifyPropertyChanged
    {
        private string _batteryId;
        /// <summary>
        /// Holds an id string; assignment performs no lookup.
        /// </summary>
        public string BatteryId
        {
            get => _batteryId;
            set
            {
                if (value == _batteryId) return;
                _batteryId = value;
                NotifyPropertyChanged(nameof(BatteryId));
            }
        }

        private string _id;
        public string Id
        {
            get => _id;
            set
            {
                if (value == _id) return;
                _id = value;
                NotifyPropertyChanged(nameof(Id));
            }
        }

        private string _ownerId;
        public string OwnerId
        {
            get => _ownerId;
            set
            {
                if (value == _ownerId) return;
                _ownerId = value;
                NotifyPropertyChanged(nameof(OwnerId));
            }
        }

        private decimal _voltage;
        /// <summary>
        /// decimal equality is numeric, so 3.70m after 3.7m raises no event.
        /// </summary>
        public decimal Voltage
        {
            get => _voltage;
            set
            {
                if (value == _voltage) return;
                _voltage = value;
                NotifyPropertyChanged(nameof(Voltage));
            }
        }

        private DateTime _voltageDate;
        /// <summary>
        /// DateTime == ignores Kind, so a Utc and a Local value with equal ticks count as the same,
        /// and the first Kind is kept.
        /// </summary>
        public DateTime VoltageDate
        {
            get => _voltageDate;
            set
            {
                if (value == _voltageDate) return;
                _voltageDate = value;
                NotifyPropertyChanged(nameof(VoltageDate));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Null-conditional invoke: nothing happens without subscribers, and handlers run
            // before the setter returns.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
