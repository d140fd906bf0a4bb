/*
 * Extends a flight record with what a list row shows: photo identifiers and image bytes for the
 * flight, its aircraft and its pilot, plus the pilot's country and description text. Each settable
 * property stores its value and raises the inherited change notification only when the new value
 * differs, so a bound view refreshes once per real change. The read-only strings are rebuilt on
 * every read from inherited flight fields (open flag, Hobbs meter, start time) and raise no
 * notification of their own.
 */
namespace Alvoro.Models
{
    #region

    #endregion

    public class AircraftFlightListItem : AircraftFlight
    {
        /// <summary>
        /// All backing fields start null, and nothing in this class fills them, so the getters
        /// return whatever a caller last assigned.
        /// </summary>
        private string _aircraftPhotoGuid;
        private byte[] _aircraftPicture;
        private string _photoGuid;
        private byte[] _picture;
        private string _pilotCountry;
        private string _pilotDescription;
        private string _pilotPhotoGuid;
        private byte[] _pilotPicture;

        public string AircraftPhotoGuid
        {
            get => _aircraftPhotoGuid;
            set
            {
                // Strings compare by value here, so assigning an equal string stores nothing and
                // raises no notification.
                if (value == _aircraftPhotoGuid)
                {
                    return;
                }

                _aircraftPhotoGuid = value;
                NotifyPropertyChanged("AircraftPhotoGuid");
            }
        }

        public byte[] AircraftPicture
        {
            get => _aircraftPicture;
            set
            {
                // For byte arrays == compares references, so a new array with identical bytes
                // still counts as a change and is stored and announced.
                if (value == _aircraftPicture)
                {
                    return;
                }

                _aircraftPicture = value;
                NotifyPropertyChanged("AircraftPicture");
            }
        }

        /// <summary>
        /// This is rebuilt on each read, and nothing in this class announces a change to it when
        /// FlightIsOpen changes.
        /// </summary>
        public string FlightOpenDescription =>
            FlightIsOpen ? "OPEN" : string.Empty;

        public string HobbsMeterFormatted =>
            Alvoro.Helpers.DurationHelper.DurationToString(HobbsMeter);

        /// <summary>
        /// Open flights get the hex colour string and closed ones the named colour Black, both
        /// returned as text for the view to convert.
        /// </summary>
        public string ItemBackGroundColor =>
            FlightIsOpen ? "#171618" : "Black";

        public string PhotoGuid
        {
            get => _photoGuid;
            set
            {
                if (value == _photoGuid)
                {
                    return;
                }

                _photoGuid = value;
                NotifyPropertyChanged("PhotoGuid");
            }
        }

        public byte[] Picture
        {
            get => _picture;
            set
            {
                if (value == _picture)
                {
                    return;
                }

                _picture = value;
                NotifyPropertyChanged("Picture");
            }
        }

        public string PilotCountry
        {
            get => _pilotCountry;
            set
            {
                if (value == _pilotCountry)
                {
                    return;
                }

                _pilotCountry = value;
                NotifyPropertyChanged("PilotCountry");
            }
        }

        public string PilotDescription
        {
            get => _pilotDescription;
            set
            {
                if (value == _pilotDescription)
                {
                    return;
                }

                _pilotDescription = value;
                NotifyPropertyChanged("PilotDescription");
            }
        }

        public string PilotPhotoGuid
        {
            get => _pilotPhotoGuid;
            set
            {
                if (value == _pilotPhotoGuid)
                {
                    return;
                }

                _pilotPhotoGuid = value;
                NotifyPropertyChanged("PilotPhotoGuid");
            }
        }

        public byte[] PilotPicture
        {
            get => _pilotPicture;
            set
            {
                if (value == _pilotPicture)
                {
                    return;
                }

                _pilotPicture = value;
                NotifyPropertyChanged("PilotPicture");
            }
        }

        /// <summary>
        /// This joins StartTime's long date pattern and long time pattern with a space. Both use
        /// the current culture, so the text varies by locale.
        /// </summary>
        public string StartTimeLong =>
            StartTime.ToString("D") + " " + StartTime.ToString("T");
    }
}
