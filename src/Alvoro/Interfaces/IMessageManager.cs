using System;

namespace Alvoro.Interfaces
{
    /// <summary>
    /// Publish and subscribe messaging keyed by the strings in MessageConstants.
    /// </summary>
    public interface IMessageManager
    {
        /// <summary>
        /// Sends the specified message.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sender">The sender.</param>
        /// <param name="message">The message.</param>
        /// <param name="args">The arguments.</param>
        void Send<T>(T sender, string message, string args) where T : class;

        /// <summary>
        /// Subscribes the specified subscriber.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="subscriber">The subscriber.</param>
        /// <param name="message">The message.</param>
        /// <param name="callback">The callback.</param>
        void Subscribe<T>(object subscriber, string message, Action<T, string> callback) where T : class;

        /// <summary>
        /// Unsubscribes the specified subscriber.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="subscriber">The subscriber.</param>
        /// <param name="message">The message.</param>
        void Unsubscribe<T>(object subscriber, string message) where T : class;
    }
}
