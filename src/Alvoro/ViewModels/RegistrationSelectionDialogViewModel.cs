namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the registration dialog. Null values start as empty text, since the
    /// dialog trims all three on OK.
    /// </summary>
    public class RegistrationSelectionDialogViewModel : DialogViewModelBase
    {
        #region Private variables

        private string _airframeSerialNumber;

        private string _registrationNumber;

        private string _uniqueIdentifier;

        #endregion

        #region Constructor

        public RegistrationSelectionDialogViewModel(string title, string airframeSerialNumber, string registrationNumber, string uniqueIdentifier) : base(null)
        {
            Title = title;
            AirframeSerialNumber = airframeSerialNumber ?? string.Empty;
            RegistrationNumber = registrationNumber ?? string.Empty;
            UniqueIdentifier = uniqueIdentifier ?? string.Empty;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The airframe serial number being entered.
        /// </summary>
        public string AirframeSerialNumber
        {
            get => _airframeSerialNumber;
            set
            {
                if (value == _airframeSerialNumber) return;
                _airframeSerialNumber = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The registration number being entered.
        /// </summary>
        public string RegistrationNumber
        {
            get => _registrationNumber;
            set
            {
                if (value == _registrationNumber) return;
                _registrationNumber = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The unique identifier being entered.
        /// </summary>
        public string UniqueIdentifier
        {
            get => _uniqueIdentifier;
            set
            {
                if (value == _uniqueIdentifier) return;
                _uniqueIdentifier = value;
                NotifyPropertyChanged();
            }
        }

        #endregion
    }
}
