namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the manufacturer and model dialog. Null values start as empty text, since
    /// the dialog trims both on OK.
    /// </summary>
    public class ManufacturerModelSelectionDialogViewModel : DialogViewModelBase
    {
        #region Private variables

        private string _manufacturer;

        private string _model;

        #endregion

        #region Constructor

        public ManufacturerModelSelectionDialogViewModel(string title, string manufacturer, string model) : base(null)
        {
            Title = title;
            Manufacturer = manufacturer ?? string.Empty;
            Model = model ?? string.Empty;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The manufacturer being entered.
        /// </summary>
        public string Manufacturer
        {
            get => _manufacturer;
            set
            {
                if (value == _manufacturer) return;
                _manufacturer = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The model name being entered.
        /// </summary>
        public string Model
        {
            get => _model;
            set
            {
                if (value == _model) return;
                _model = value;
                NotifyPropertyChanged();
            }
        }

        #endregion
    }
}
