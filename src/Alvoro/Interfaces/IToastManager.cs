namespace Alvoro.Interfaces
{
    /// <summary>
    /// Shows brief messages without blocking the user.
    /// </summary>
    public interface IToastManager
    {
        /// <summary>
        /// Shorts the alert.
        /// </summary>
        /// <param name="message">The message.</param>
        void ShortAlert(string message);
    }
}
