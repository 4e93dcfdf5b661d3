/*
 * Contract that loads blocked event names and tells whether an event may be tracked.
 */
using System.Threading.Tasks;

namespace iTimeKeep.Client.Services
{
  public interface IEventTrackingCache
  {
    bool CanEventBeTracked(string eventName);
    Task LoadBlacklistedEvents();
  }
}
