/*
 * Contract for messages keyed by sender type and string: Send publishes, Subscribe registers a
 * callback with an optional source, Unsubscribe removes it.
 */
using System;

namespace iTimeKeep.Client.Services
{
  public interface IMessengerService
  {
    void Send<TSender>(TSender sender, string message) where TSender : class;
    void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class;
    void Unsubscribe<TSender>(object subscriber, string message) where TSender : class;
  }
}
