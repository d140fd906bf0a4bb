using System.Collections.Generic;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the battery safety dialog: the heading and the advice lists it is given.
    /// </summary>
    public class BatterySafetyDialogViewModel : DialogViewModelBase
    {
        #region Constructor

        public BatterySafetyDialogViewModel(string description, List<string> informationList, List<string> generalDoList, List<string> generalDontList,
            List<string> chargingDoList, List<string> chargingDontList, List<string> dischargingDoList, List<string> dischargingDontList,
            List<string> disposalDoList, List<string> disposalDontList) : base(null)
        {
            Description = description;
            InformationList = informationList;
            GeneralDoList = generalDoList;
            GeneralDontList = generalDontList;
            ChargingDoList = chargingDoList;
            ChargingDontList = chargingDontList;
            DischargingDoList = dischargingDoList;
            DischargingDontList = dischargingDontList;
            DisposalDoList = disposalDoList;
            DisposalDontList = disposalDontList;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Charging do's.
        /// </summary>
        public List<string> ChargingDoList { get; }

        /// <summary>
        /// Charging don'ts.
        /// </summary>
        public List<string> ChargingDontList { get; }

        /// <summary>
        /// The dialog's heading, such as "LiPo Safety".
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Discharging do's.
        /// </summary>
        public List<string> DischargingDoList { get; }

        /// <summary>
        /// Discharging don'ts.
        /// </summary>
        public List<string> DischargingDontList { get; }

        /// <summary>
        /// Disposal do's.
        /// </summary>
        public List<string> DisposalDoList { get; }

        /// <summary>
        /// Disposal don'ts.
        /// </summary>
        public List<string> DisposalDontList { get; }

        /// <summary>
        /// General do's.
        /// </summary>
        public List<string> GeneralDoList { get; }

        /// <summary>
        /// General don'ts.
        /// </summary>
        public List<string> GeneralDontList { get; }

        /// <summary>
        /// General information about the chemistry.
        /// </summary>
        public List<string> InformationList { get; }

        #endregion
    }
}
