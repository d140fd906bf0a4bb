/*
 * Adds display strings for one battery cycle history entry: an image name, charge text, voltage
 * text, and the voltage's colour and date text. Nothing here computes them, so callers assign each
 * one. Every setter stores the value and raises the inherited change notification only when it
 * differs by string equality, so repeating an identical assignment causes no view refresh.
 */
namespace Alvoro.Models
{
    public class BatteryCycleListItem : BatteryCycleHistory
    {
        private string _batteryImage;
        private string _chargeDescription;
        /// <summary>
        /// This holds a colour as plain text for the view to convert, and any string is accepted
        /// and stored.
        /// </summary>
        private string _voltageColor;
        private string _voltageDateDescription;
        private string _voltageDescription;

        public string BatteryImage
        {
            get => _batteryImage;
            set
            {
                // Null and empty compare as different, so switching between them still stores the
                // value and notifies.
                if (value == _batteryImage)
                {
                    return;
                }

                _batteryImage = value;
                NotifyPropertyChanged(nameof(BatteryImage));
            }
        }

        public string ChargeDescription
        {
            get => _chargeDescription;
            set
            {
                if (value == _chargeDescription)
                {
                    return;
                }

                _chargeDescription = value;
                NotifyPropertyChanged(nameof(ChargeDescription));
            }
        }

        public string VoltageColor
        {
            get => _voltageColor;
            set
            {
                if (value == _voltageColor)
                {
                    return;
                }

                _voltageColor = value;
                NotifyPropertyChanged(nameof(VoltageColor));
            }
        }

        public string VoltageDateDescription
        {
            get => _voltageDateDescription;
            set
            {
                if (value == _voltageDateDescription)
                {
                    return;
                }

                _voltageDateDescription = value;
                NotifyPropertyChanged(nameof(VoltageDateDescription));
            }
        }

        public string VoltageDescription
        {
            get => _voltageDescription;
            set
            {
                if (value == _voltageDescription)
                {
                    return;
                }

                _voltageDescription = value;
                NotifyPropertyChanged(nameof(VoltageDescription));
            }
        }
    }
}
