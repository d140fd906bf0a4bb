namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the flying weight dialog: the heading and the weight being chosen.
    /// </summary>
    public class FlyingWeightSelectionDialogViewModel : DialogViewModelBase
    {
        #region Private variables

        private long _flyingWeight;

        #endregion

        #region Constructor

        public FlyingWeightSelectionDialogViewModel(string title, long flyingWeight) : base(null)
        {
            Title = title;
            FlyingWeight = flyingWeight;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The flying weight the entry and stepper edit.
        /// </summary>
        public long FlyingWeight
        {
            get => _flyingWeight;
            set
            {
                if (value == _flyingWeight) return;
                _flyingWeight = value;
                NotifyPropertyChanged();
            }
        }

        #endregion
    }
}
