/*
 * Forwards send, subscribe and unsubscribe calls to Xamarin.Forms MessagingCenter, keyed by sender
 * type and message text. A null source on subscribe, which is the default, lets the callback
 * receive the message from any sender of that type.
 */
using System;
using iTimeKeep.Client.Services;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class MessengerService : IMessengerService
    {
        public void Send<TSender>(TSender sender, string message) where TSender : class
        {
            MessagingCenter.Send(sender, message);
        }
        
        public void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null)
            where TSender : class
        {
            MessagingCenter.Subscribe(subscriber, message, callback, source);
        }

        public void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
        {
            MessagingCenter.Unsubscribe<TSender>(subscriber, message);
        }
    }
}
