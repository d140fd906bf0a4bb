using System.Collections.ObjectModel;
using System.Linq;
using Alvoro.Models;
using GarveRen;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// The user's saved map locations, by name, reloaded when they change.
    /// </summary>
    public class LocationSelectionListDialogViewModel : BrowseViewModelBase<LocationSelection>
    {
        #region Constructor

        public LocationSelectionListDialogViewModel(IIocContainer iocContainer) : base(iocContainer, null, "LocationSelectionUpdated", true)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fills the list from the local store, sorted by name.
        /// </summary>
        public override void Load()
        {
            MasterList = new ObservableCollection<LocationSelection>(IocContainer.DatabaseManager.Fetch_LocationSelectionList().OrderBy(x => x.Description));
        }

        #endregion
    }
}
