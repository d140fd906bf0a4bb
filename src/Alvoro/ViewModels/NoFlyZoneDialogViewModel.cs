using System.Collections.Generic;
using Alvoro.DataObjects;
using Alvoro.Helpers;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// One no-fly zone near the flight: its kind, range, why / do / don't advice and the pilot's
    /// permission for it.
    /// </summary>
    public class NoFlyZoneDialogViewModel : ViewModelBase
    {
        #region Private variables

        private bool _isPermissionSelectionVisible;
        private string _permissionSwitchImage = "noSubtle.png";

        #endregion

        #region Constructor

        public NoFlyZoneDialogViewModel(string flightLatitude, string flightLongitude, string description, string icon, NoFlyZoneItem noFlyZoneItem, List<string> whyList, List<string> doList, List<string> dontList, string permissionText) : base(null)
        {
            FlightLatitude = flightLatitude;
            FlightLongitude = flightLongitude;
            Description = description;
            Icon = icon;
            NoFlyZoneItem = noFlyZoneItem;
            WhyList = whyList;
            DoList = doList;
            DontList = dontList;
            PermissionText = permissionText;
            RangeDescription = new LegalLocationHelper().NoFlyZoneItemRangeDescription(noFlyZoneItem);
            SetupPermissionSwitchImage();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The zone's kind, as the dialog title shows it.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// What the pilot should do.
        /// </summary>
        public List<string> DoList { get; }

        /// <summary>
        /// What the pilot should not do.
        /// </summary>
        public List<string> DontList { get; }

        /// <summary>
        /// Latitude of the flight.
        /// </summary>
        public string FlightLatitude { get; }

        /// <summary>
        /// Longitude of the flight.
        /// </summary>
        public string FlightLongitude { get; }

        /// <summary>
        /// The zone kind's image.
        /// </summary>
        public string Icon { get; }

        /// <summary>
        /// Shows the permission row.
        /// </summary>
        public bool IsPermissionSelectionVisible
        {
            get => _isPermissionSelectionVisible;
            set
            {
                if (value == _isPermissionSelectionVisible) return;
                _isPermissionSelectionVisible = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The zone shown; its permission flag is changed in place.
        /// </summary>
        public NoFlyZoneItem NoFlyZoneItem { get; }

        /// <summary>
        /// "yes.png" when the zone has permission, else "no.png".
        /// </summary>
        public string PermissionSwitchImage
        {
            get => _permissionSwitchImage;
            private set
            {
                if (value == _permissionSwitchImage) return;
                _permissionSwitchImage = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The wording of the permission row.
        /// </summary>
        public string PermissionText { get; }

        /// <summary>
        /// The zone's radius for a circular zone, else empty.
        /// </summary>
        public string RangeDescription { get; }

        /// <summary>
        /// Why the zone is restricted.
        /// </summary>
        public List<string> WhyList { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Brings the switch image in line with the zone's permission.
        /// </summary>
        public void SetupPermissionSwitchImage()
        {
            PermissionSwitchImage = NoFlyZoneItem.HavePermission ? "yes.png" : "no.png";
        }

        #endregion
    }
}
