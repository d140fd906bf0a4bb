using System;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the date range dialog: the custom range's two dates and whether the
    /// real-time choice is offered. The dialog itself checks the range before it reports it.
    /// </summary>
    public class DateRangeDialogViewModel : DialogViewModelBase
    {
        #region Private variables

        private DateTime _startDate;

        private DateTime _stopDate;

        #endregion

        #region Constructor

        public DateRangeDialogViewModel(DateTime startDate, DateTime stopDate, bool realTimeButtonVisible) : base(null)
        {
            StartDate = startDate;
            StopDate = stopDate;
            RealTimeButtonVisible = realTimeButtonVisible;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// True when the dialog offers the real-time choice.
        /// </summary>
        public bool RealTimeButtonVisible { get; }

        /// <summary>
        /// First day of the custom range.
        /// </summary>
        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                if (value == _startDate) return;
                _startDate = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Last day of the custom range.
        /// </summary>
        public DateTime StopDate
        {
            get => _stopDate;
            set
            {
                if (value == _stopDate) return;
                _stopDate = value;
                NotifyPropertyChanged();
            }
        }

        #endregion
    }
}
