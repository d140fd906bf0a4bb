using Alvoro.Constants;
using Alvoro.Interfaces;
using GarveRen.Managers;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;

[assembly: Dependency(typeof(VaultManager))]

namespace GarveRen.Managers
{
    /// <summary>
    /// Keeps the signed-in user's service token in the app's stored properties, so a restart can
    /// resume the session.
    /// </summary>
    public class VaultManager : IVaultManager
    {
        #region private constants

        private const string UserIdKey = ClientConstants.VaultResource + ".UserId";
        private const string TokenKey = ClientConstants.VaultResource + ".Token";

        #endregion

        #region public methods

        /// <summary>
        /// Forgets the stored token.
        /// </summary>
        public void DeleteMobileServiceToken()
        {
            Application.Current.Properties.Remove(UserIdKey);
            Application.Current.Properties.Remove(TokenKey);
            Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// Signs the service client in with the stored token, when there is one.
        /// </summary>
        public void GetMobileServiceToken()
        {
            var properties = Application.Current.Properties;
            if (!properties.TryGetValue(UserIdKey, out var userId) || !properties.TryGetValue(TokenKey, out var token))
                return;

            Client.CurrentUser = new MobileServiceUser((string)userId)
            {
                MobileServiceAuthenticationToken = (string)token
            };
        }

        /// <summary>
        /// Stores the token of the user the service client is signed in as.
        /// </summary>
        public void SaveMobileServiceToken()
        {
            var user = Client.CurrentUser;
            Application.Current.Properties[UserIdKey] = user.UserId;
            Application.Current.Properties[TokenKey] = user.MobileServiceAuthenticationToken;
            Application.Current.SavePropertiesAsync();
        }

        #endregion

        #region private properties

        private static IMobileServiceClient Client => ((App)Application.Current).IocContainer.DatabaseManager.FetchClientService();

        #endregion
    }
}
