using System;

namespace Alvoro.ViewModels
{
    /// <summary>
    /// Backing model for the sign-in page: the credentials the user types.
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        #region Private variables

        private String _email;

        private String _password;

        #endregion

        #region Constructor

        public LoginViewModel() : base(null)
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The e-mail address the user signs in with.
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
        /// The password the user signs in with.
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

        #endregion
    }
}
