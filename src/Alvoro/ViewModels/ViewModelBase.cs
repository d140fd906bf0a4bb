using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Alvoro.Core;
using Alvoro.Models;
using GarveRen;
using GarveRen.Helpers;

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

        /// <summary>
        /// A message for the user while the model saves, the local store is busy or a sync runs; empty otherwise.
        /// </summary>
        public String CheckBusy()
        {
            if (IsBusy || IocContainer.AlvoroMobileClient.LocalStorageIsBusy()) return "Still busy processing a previous operation. Please try again in a few seconds.";
            return IocContainer.LockManager.IsBusySynchronising() ? "Busy synchronising with the cloud. Please try again in a few seconds." : String.Empty;
        }

        /// <summary>
        /// Raises PropertyChanged for the property named, by default the caller.
        /// </summary>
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

        /// <summary>
        /// Releases what ReleaseUnmanagedResources holds.
        /// </summary>
        public void Dispose()
        {
            ReleaseUnmanagedResources();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Inserts a new record or updates a stored one through the mobile client, busy meanwhile; the notification
        /// holds the failed write, if any.
        /// </summary>
        protected async Task<Notification> InsertOrSave<T>(T model, Boolean isNew)
        {
            var result = new Notification();
            IsBusy = true;
            try
            {
                NotificationHelper.AddEngageResultToResultIfNecessary(isNew
                    ? await IocContainer.AlvoroMobileClient.InsertAsync(model)
                    : await IocContainer.AlvoroMobileClient.SaveAsync(model), result);
            }
            finally
            {
                IsBusy = false;
            }

            return result;
        }

        #endregion
    }
}
