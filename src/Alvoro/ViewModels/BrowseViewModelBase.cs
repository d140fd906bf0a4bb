/*
 * Base for list-browsing view models over items of type T: it holds the master list and a filter
 * caption, and keeps the list current through message subscriptions. An optional update message
 * reloads through the virtual Load. Each PhotoDownloaded message loads the photo from the device
 * and copies it into the matching items by reflection. ReleaseUnmanagedResources removes both
 * subscriptions and empties the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using Alvoro.Models;
using GarveRen;

namespace Alvoro.ViewModels
{
    public class BrowseViewModelBase<T> : ViewModelBase
    {

        #region Private variables

        public readonly String DefaultImageFileName;

        /// <summary>
        /// Shown until a subclass sets a real filter caption.
        /// </summary>
        private String _filterDescription = "UNKNOWN";

        private ObservableCollection<T> _masterList;

        private readonly String _updateMessage;

        #endregion

        /********************************************************
		 * PUBLIC PROPERTIES
		 ********************************************************/
        #region Public properties


        public string FilterDescription
        {
            get => _filterDescription;
            set
            {
                if (value == _filterDescription) return;
                _filterDescription = value;
                NotifyPropertyChanged();
            }
        }
        public Boolean IsLookup { get; set; }

        public ObservableCollection<T> MasterList
        {
            get => _masterList;
            set
            {
                if (value == _masterList) return;
                _masterList = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        /********************************************************
		 * CONSTRUCTORS
		 ********************************************************/
        #region Constructor

        public BrowseViewModelBase(IIocContainer iocContainer, String defaultImageFileName, String updateMessage, Boolean isLookup = false, Boolean automaticallyLoad = true) : base(iocContainer)
        {
            DefaultImageFileName = defaultImageFileName;
            _updateMessage = updateMessage;
            IsLookup = isLookup;
            // With a null or empty update message no reload subscription is made, and
            // ReleaseUnmanagedResources skips the matching unsubscribe.
            if (!String.IsNullOrEmpty(updateMessage))
            {
                IocContainer.MessageManager.Subscribe<String>(this, updateMessage, LoadAfterUpdate);
            }
            IocContainer.MessageManager.Subscribe<String>(this, "PhotoDownloaded", PhotoDownloaded);
            // Load is virtual, so an override runs here before the derived constructor's body; a
            // subclass needing its own setup first can pass false and call Load itself.
            if (automaticallyLoad)
            {
                Load();
            }
        }

        #endregion

        /********************************************************
		 * METHODS
		 ********************************************************/
        #region Methods


        public static Type GetTypeOfMasterList(ObservableCollection<T> o) => typeof(T);

        /// <summary>
        /// The subclass hook runs first, before the empty id and null picture checks. Each item's
        /// PhotoGuid, which must be a string, is read, and every item with that id gets the
        /// picture, duplicates included. Nothing happens if T lacks either property or the list is
        /// null.
        /// </summary>
        public virtual void AssignPicture(String photoId, Byte[] picture)
        {
            AssignPictureAdditional(photoId, picture);

            if (String.IsNullOrEmpty(photoId))
            {
                return;
            }
            if (picture == null)
            {
                return;
            }

            var photoGuidProperty = GetMasterListItemProperty("PhotoGuid");
            if (photoGuidProperty == null)
            {
                return;
            }

            var pictureProperty = GetMasterListItemProperty("Picture");
            if (pictureProperty == null)
            {
                return;
            }

            if (MasterList == null)
            {
                return;
            }
            foreach (var item in MasterList)
            {
                var photoGuid = (String)photoGuidProperty.GetValue(item);
                if (photoGuid == photoId)
                {
                    pictureProperty.SetValue(item, picture);
                }
            }

        }

        public virtual void AssignPictureAdditional(String photoId, Byte[] picture)
        {

        }

        /// <summary>
        /// Load the master list from db
        /// </summary>
        public virtual void Load()
        {

        }

        /// <summary>
        /// Release managed resources
        /// </summary>
        public override void ReleaseUnmanagedResources()
        {
            base.ReleaseUnmanagedResources();   
            IocContainer.MessageManager.Unsubscribe<String>(this, "PhotoDownloaded");
            if (!String.IsNullOrEmpty(_updateMessage))
            {
                IocContainer.MessageManager.Unsubscribe<String>(this, _updateMessage);
            }
            if (_masterList != null)
            {
                // Clearing before dropping lets views bound to the collection see it emptied; the
                // field is set directly, so no MasterList notification is raised.
                _masterList.Clear();
                _masterList = null;
            }
        }

        /// <summary>
        /// Looks the property up on T, not on each item's runtime type; GetRuntimeProperty returns
        /// null for an unknown name.
        /// </summary>
        public System.Reflection.PropertyInfo GetMasterListItemProperty(String propertyName)
        {
            var t = GetTypeOfMasterList(MasterList);
            return System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(t, propertyName);
        }

        public void LoadAfterUpdate(String sender, String args) => Load();

        public void PhotoDownloaded(String sender, String photoId)
        {
            var picture = IocContainer.PhotoSyncManager.LoadPictureFromDevice(photoId, DefaultImageFileName);
            AssignPicture(photoId, picture);
            // Raised explicitly because AssignPicture changes items inside the list, not the list
            // reference.
            NotifyPropertyChanged("MasterList");
        }

        #endregion
    }
}
