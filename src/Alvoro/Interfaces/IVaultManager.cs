namespace Alvoro.Interfaces
{
    /// <summary>
    /// Interface IVaultManager
    /// </summary>
    public interface IVaultManager
    {
        /// <summary>
        /// Deletes the mobile service token.
        /// </summary>
        void DeleteMobileServiceToken();

        /// <summary>
        /// Gets the mobile service token.
        /// </summary>
        void GetMobileServiceToken();

        /// <summary>
        /// Saves the mobile service token.
        /// </summary>
        void SaveMobileServiceToken();
    }
}
