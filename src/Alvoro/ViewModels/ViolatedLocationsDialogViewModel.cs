using System.Collections.Generic;
using System.Linq;
using Alvoro.DataObjects;
using Alvoro.Interfaces;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// The airports and no-fly zones that make a position unsafe, and the one switch that grants
    /// or withdraws permission for all of them.
    /// </summary>
    public class ViolatedLocationsDialogViewModel : ViewModelBase
    {
        #region Private variables

        private bool _isPermissionSelectionVisible;
        private readonly ILegalLocationHelper _legalLocationHelper;
        private string _permissionSwitchImage;

        #endregion

        #region Constructor

        public ViolatedLocationsDialogViewModel(string flightLatitude, string flightLongitude, IEnumerable<LegalLocationItem> illegalLocations, ILegalLocationHelper legalLocationHelper) : base(null)
        {
            FlightLatitude = flightLatitude;
            FlightLongitude = flightLongitude;
            // The items are shared with the caller, so permissions set here are seen there too.
            IllegalLocations = illegalLocations.ToList();
            _legalLocationHelper = legalLocationHelper;
            SetupPermissionSwitchImage();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Latitude of the position that was checked.
        /// </summary>
        public string FlightLatitude { get; }

        /// <summary>
        /// Longitude of the position that was checked.
        /// </summary>
        public string FlightLongitude { get; }

        /// <summary>
        /// True when every listed airport and zone has permission.
        /// </summary>
        public bool HaveAllPermissions => _legalLocationHelper.AllLocationsHavePermission(IllegalLocations);

        /// <summary>
        /// The restricted places found near the position.
        /// </summary>
        public List<LegalLocationItem> IllegalLocations { get; }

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
        /// "yes.png" when all permissions are held, else "no.png".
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

        #endregion

        #region Methods

        /// <summary>
        /// Grants or withdraws permission for every listed place.
        /// </summary>
        public void SetAllPermissions(bool haveAllPermissions)
        {
            _legalLocationHelper.SetAllPermissions(haveAllPermissions, IllegalLocations);
            SetupPermissionSwitchImage();
        }

        /// <summary>
        /// Brings the switch image in line with the places' permissions.
        /// </summary>
        public void SetupPermissionSwitchImage()
        {
            PermissionSwitchImage = HaveAllPermissions ? "yes.png" : "no.png";
        }

        #endregion
    }
}
