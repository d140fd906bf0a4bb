/*
 * Passes messages that carry one string argument through the Xamarin.Forms MessagingCenter, keyed
 * by the sender type T and the message name.
 */
using Alvoro.Interfaces;
using System;
using Xamarin.Forms;

namespace Alvoro.Managers
{
    public class MessageManager : IMessageManager
    {        
        public void Send<T>(T sender, string message, string args) where T : class
        {
	        MessagingCenter.Send(sender, message, args);
        }

        public void Subscribe<T>(object subscriber, string message, Action<T, string> callback) where T : class
        {
	        MessagingCenter.Subscribe(subscriber, message, callback);
        }

        /// <summary>
        /// To remove a subscription, pass the same T and message name that were used to subscribe.
        /// </summary>
        public void Unsubscribe<T>(object subscriber, string message) where T : class
        {
	        MessagingCenter.Unsubscribe<T, string>(subscriber, message);
        }
    }
}
