using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Alvoro.Models;
using GarveRen;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Base of every view model: the container, the signed-in user, the busy flag, the title and
    /// change notification.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        #region Private variables

        private Boolean _isBusy;

        private String _title;

        #endregion

        #region Constructor

        public ViewModelBase(IIocContainer iocContainer)
        {
            IocContainer = iocContainer;
            CurrentUser = iocContainer?.DatabaseManager?.CurrentUser();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The app's managers and helpers.
        /// </summary>
        public IIocContainer IocContainer { get; }

        /// <summary>
        /// The signed-in user, as the local store held it when the model was built.
        /// </summary>
        public LoginUser CurrentUser { get; set; }

        /// <summary>
        /// True while the model loads or saves.
        /// </summary>
        public Boolean IsBusy
        {
            get => _isBusy;
            set
            {
                if (value == _isBusy) return;
                _isBusy = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The title its page or dialog shows.
        /// </summary>
        public String Title
        {
            get => _title;
            set
            {
                if (value == _title) return;
                _title = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The notification event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged([CallerMemberName] String propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Drops subscriptions and cached lists; derived models extend it.
        /// </summary>
        public virtual void ReleaseUnmanagedResources()
        {
        }

        public void Dispose()
        {
            ReleaseUnmanagedResources();
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
