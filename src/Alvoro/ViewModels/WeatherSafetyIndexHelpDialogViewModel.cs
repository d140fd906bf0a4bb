/*
 * Holds the title and the why and how texts for the safety index help dialog, all set once in the
 * constructor; the two setters notify on every assignment without an equality check.
 */
using GarveRen;

namespace Alvoro.ViewModels
{
    public class WeatherSafetyIndexHelpDialogViewModel : DialogViewModelBase
    {
        private string _how;
        private string _why;

        public WeatherSafetyIndexHelpDialogViewModel(IIocContainer iocContainer, string title, string why, string how) : base(iocContainer)
        {
            Title = title;
            Why = why;
            How = how;
        }

        public string How
        {
            get => _how;
            set
            {
                _how = value;
                NotifyPropertyChanged(nameof(How));
            }
        }

        public string Why
        {
            get => _why;
            set
            {
                _why = value;
                NotifyPropertyChanged(nameof(Why));
            }
        }
    }
}
