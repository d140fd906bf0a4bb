/*
 * Wraps an aircraft for list display. It adds a flight count and its own Hobbs meter and picture
 * fields, which hide the inherited ones, and each setter notifies only on a real change. The row
 * text and background are derived on read from these values and the inherited retired flag.
 */
namespace Alvoro.Models
{
    #region


    #endregion

    public class AircraftListItem : Aircraft
    {
        private long _hobbsMeter;
        private byte[] _picture;
        private int _totalNumberOfFlights;

        /// <summary>
        /// The new modifier hides the base property, so code that holds this object as an Aircraft
        /// reads the base member, not this field.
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
        /// With TotalNumberOfFlights at 3, this yields the duration text followed by " / 3
        /// flights".
        /// </summary>
        public string HobbsMeterFormatted =>
            Alvoro.Helpers.DurationHelper.DurationToString(HobbsMeter) + " / " + TotalNumberOfFlights + " flights";

        public string ItemBackGroundColor =>
            IsRetired ? "Gray" : "Black";

        /// <summary>
        /// Assigning a different array instance notifies, even if its bytes are equal.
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
