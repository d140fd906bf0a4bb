using GarveRen;
using Xamarin.Forms;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// The flight plan of a live flight: the type of operation and the location.
    /// </summary>
    public class FlightPlanDialogViewModel : DialogViewModelBase
    {
        #region Private variables

        private string _location;
        private short _operationType;

        #endregion

        #region Constructor

        public FlightPlanDialogViewModel(IIocContainer iocContainer, short operationType, string location, short windDirection, short windSpeed, short cloudCover) : base(iocContainer)
        {
            OperationType = operationType;
            Location = location;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The location name.
        /// </summary>
        public string Location
        {
            get => _location;
            private set
            {
                if (value == _location) return;
                _location = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(LocationColor));
            }
        }

        /// <summary>
        /// Red while no location is set (empty or the "LOCATION" placeholder), else green.
        /// </summary>
        public Color LocationColor => string.IsNullOrEmpty(Location) || Location == "LOCATION" ? Color.Red : Color.Green;

        /// <summary>
        /// The operation type's name.
        /// </summary>
        public string OperationDescription => IocContainer.OperationHelper.OperationTypeDescription(OperationType);

        /// <summary>
        /// The operation type code.
        /// </summary>
        public short OperationType
        {
            get => _operationType;
            private set
            {
                if (value == _operationType) return;
                _operationType = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(OperationDescription));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the location chosen in the location dialog.
        /// </summary>
        public void SetLocation(string location)
        {
            Location = location;
        }

        /// <summary>
        /// Sets the operation type from its name in the operation list.
        /// </summary>
        public void SetOperationType(string operationType)
        {
            if (IocContainer.OperationHelper.OperationTypes().TryGetValue(operationType, out var value))
            {
                OperationType = value;
            }
        }

        #endregion
    }
}
