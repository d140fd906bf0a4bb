namespace Alvoro.Core
{
    /// <summary>
    /// One message of a Notification.
    /// </summary>
    public class NotificationItem
    {
        public string Message { get; set; }
    }
}
