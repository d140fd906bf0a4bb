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

        public List<string> ChargingDoList { get; }

        public List<string> ChargingDontList { get; }

        /// <summary>
        /// The dialog's heading, such as "LiPo Safety".
        /// </summary>
        public string Description { get; }

        public List<string> DischargingDoList { get; }

        public List<string> DischargingDontList { get; }

        public List<string> DisposalDoList { get; }

        public List<string> DisposalDontList { get; }

        public List<string> GeneralDoList { get; }

        public List<string> GeneralDontList { get; }

        public List<string> InformationList { get; }

        #endregion
    }
}
