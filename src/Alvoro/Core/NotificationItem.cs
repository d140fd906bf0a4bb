namespace Alvoro.Core
{
    /// <summary>
    /// One message of a Notification.
    /// </summary>
    public class NotificationItem
    {
        /// <summary>
        /// The text shown to the user.
        /// </summary>
        public string Message { get; set; }
    }
}
