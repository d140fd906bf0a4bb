using System;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the sign-up page. The fields start empty, not null, because the page
    /// trims them before it validates them.
    /// </summary>
    public class SignUpViewModel : ViewModelBase
    {
        #region Private variables

        private String _userName = String.Empty;

        private String _email = String.Empty;

        private String _password = String.Empty;

        private String _confirmPassword = String.Empty;

        #endregion

        #region Constructor

        public SignUpViewModel() : base(null)
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The user's first and last name.
        /// </summary>
        public String UserName
        {
            get => _userName;
            set
            {
                if (value == _userName) return;
                _userName = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The e-mail address the account is created for.
        /// </summary>
        public String Email
        {
            get => _email;
            set
            {
                if (value == _email) return;
                _email = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The chosen password.
        /// </summary>
        public String Password
        {
            get => _password;
            set
            {
                if (value == _password) return;
                _password = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The password typed a second time; the page compares it with Password.
        /// </summary>
        public String ConfirmPassword
        {
            get => _confirmPassword;
            set
            {
                if (value == _confirmPassword) return;
                _confirmPassword = value;
                NotifyPropertyChanged();
            }
        }

        #endregion
    }
}
