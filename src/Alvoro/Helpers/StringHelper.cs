using System.Text.RegularExpressions;

namespace Alvoro.Helpers
{
    /// <summary>
    /// Checks and converts the strings the app sends to the service.
    /// </summary>
    public static class StringHelper
    {
        #region Private Fields

        // A local part, an @, and a domain of dot-separated labels ending in a top-level domain of two or more letters.
        private static readonly Regex _emailAddress = new Regex(@"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@([A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z]{2,}$");

        #endregion

        #region Public Methods

        /// <summary>
        /// "true" or "false", as the service's parameters take a flag.
        /// </summary>
        public static string BoolToString(bool value)
        {
            return value ? "true" : "false";
        }

        /// <summary>
        /// True for an address such as pilot@example.com; false for empty text, a missing part or a space.
        /// </summary>
        public static bool IsValidEmailAddress(string email)
        {
            return !string.IsNullOrEmpty(email) && _emailAddress.IsMatch(email);
        }

        #endregion
    }
}
