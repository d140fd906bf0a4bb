using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvoro.Core
{
    /// <summary>
    /// The outcome of a validation or save: valid while it holds no message.
    /// </summary>
    public class Notification
    {
        private readonly List<NotificationItem> _items = new List<NotificationItem>();

        /// <summary>
        /// Adds a message.
        /// </summary>
        public void Add(NotificationItem item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// True while no message was added.
        /// </summary>
        public bool IsValid()
        {
            return _items.Count == 0;
        }

        /// <summary>
        /// The messages, one a line, as an alert shows them.
        /// </summary>
        public override string ToString()
        {
            return string.Join(Environment.NewLine, _items.Select(item => item.Message));
        }
    }
}
