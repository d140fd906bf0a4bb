/*
 * Extends a battery with list-row data: an image name, cycle count, flight count, background
 * colour, picture and a Hobbs meter that hides the inherited one. Settable members store the value
 * and raise the inherited change notification only when it differs. HobbsMeterFormatted and
 * SubDescription are built on each read from these fields plus the inherited capacity, type and
 * cell values, so they show whatever was last assigned but announce no change of their own.
 */
namespace Alvoro.Models
{
    #region

    using Helpers;

    #endregion

    public class BatteryListItem : Battery
    {
        private string _batteryImage;
        private long _cycles;
        private long _hobbsMeter;
        private string _itemBackGroundColor;
        private byte[] _picture;
        private int _totalNumberOfFlights;

        public string BatteryImage
        {
            get => _batteryImage;
            set
            {
                if (value == _batteryImage)
                {
                    return;
                }

                _batteryImage = value;
                NotifyPropertyChanged(nameof(BatteryImage));
            }
        }

        public long Cycles
        {
            get => _cycles;
            set
            {
                if (value == _cycles)
                {
                    return;
                }

                _cycles = value;
                NotifyPropertyChanged(nameof(Cycles));
            }
        }

        /// <summary>
        /// The new modifier hides the base property, so reads through a Battery-typed reference
        /// reach the base member, not this field.
        /// </summary>
        public new long HobbsMeter
        {
            get => _hobbsMeter;
            set
            {
                if (value == _hobbsMeter)
                {
                    return;
                }

                _hobbsMeter = value;
                NotifyPropertyChanged(nameof(HobbsMeter));
            }
        }

        /// <summary>
        /// With TotalNumberOfFlights at 3, this yields the duration text followed by " : 3
        /// flight/s".
        /// </summary>
        public string HobbsMeterFormatted =>
            Alvoro.Helpers.DurationHelper.DurationToString(HobbsMeter) + " : " + TotalNumberOfFlights + " flight/s";

        /// <summary>
        /// Unlike the aircraft list item, this background is assigned by callers rather than
        /// derived from IsRetired.
        /// </summary>
        public string ItemBackGroundColor
        {
            get => _itemBackGroundColor;
            set
            {
                if (value == _itemBackGroundColor)
                {
                    return;
                }

                _itemBackGroundColor = value;
                NotifyPropertyChanged(nameof(ItemBackGroundColor));
            }
        }

        /// <summary>
        /// This also hides the base Picture, and because == compares array references, a new array
        /// with identical bytes still notifies.
        /// </summary>
        public new byte[] Picture
        {
            get => _picture;
            set
            {
                if (value == _picture)
                {
                    return;
                }

                _picture = value;
                NotifyPropertyChanged(nameof(Picture));
            }
        }

        public string RetiredDescription =>
            IsRetired ? "(RETIRED)" : "";

        /// <summary>
        /// For Capacity 2200, Cells 3 and Cycles 12, this reads "2200 mAh &lt;type text&gt; - 3
        /// cells : 12 cycle/s", where the type text comes from BatteryHelper.
        /// </summary>
        public string SubDescription =>
            Capacity + " mAh " + BatteryHelper.BatteryTypeDescription(BatteryType) + " - " + Cells + " cells : " + Cycles + " cycle/s";

        public int TotalNumberOfFlights
        {
            get => _totalNumberOfFlights;
            set
            {
                if (value == _totalNumberOfFlights)
                {
                    return;
                }

                _totalNumberOfFlights = value;
                NotifyPropertyChanged(nameof(TotalNumberOfFlights));
            }
        }
    }
}
