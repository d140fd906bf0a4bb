using System;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the dialog shown while the licence renewal instructions are sent.
    /// </summary>
    public class SendingLicenseInstructionsDialogViewModel : ViewModelBase
    {
        #region Constructor

        public SendingLicenseInstructionsDialogViewModel(String userEmail) : base(null)
        {
            UserEmail = userEmail;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The address the instructions are sent to.
        /// </summary>
        public String UserEmail { get; }

        #endregion
    }
}
