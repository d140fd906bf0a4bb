using System.ComponentModel;
using Alvoro.Helpers;
using GarveRen;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Viewmodel for the about dialog
    /// </summary>
    public class AboutViewModel : INotifyPropertyChanged
    {
        private readonly IIocContainer _iocContainer;
        private string _pilotCount;

        public AboutViewModel(IIocContainer iocContainer)
        {
            _iocContainer = iocContainer;

            // The pilot, aircraft and flight counts are read once, synchronously, when the model
            // is built. All three are combined into this one string.
            PilotCount = SystemStatusHelper.StatusCountDescription(iocContainer.AlvoroMobileClient.GetPilotCount(), iocContainer.AlvoroMobileClient.GetAircraftCount(), iocContainer.AlvoroMobileClient.GetAircraftFlightCount());
        }

        /// <summary>
        /// The current count of pilots in Open Sky Flight
        /// </summary>
        public string PilotCount
        {
            get => _pilotCount;
            set
            {
                // Assigning the same text again raises no PropertyChanged.
                if (value == _pilotCount) return;
                _pilotCount = value;
                NotifyPropertyChanged(nameof(PilotCount));
            }
        }

        /// <summary>
        /// Current version of Open Sky Flight
        /// </summary>
        public string Version => _iocContainer.ApplicationManager.CurrentApplicationVersion();

        /// <summary>
        /// The notification event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
