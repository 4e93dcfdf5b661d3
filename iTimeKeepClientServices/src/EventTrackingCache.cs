/*
 * Limits how often each named event is tracked. CanEventBeTracked returns false for names on a
 * blacklist fetched from the web API, and for names already tracked within the past day. Otherwise
 * it stamps the name with the current local time and returns true. The stamps live in a dictionary
 * that is read lazily from secure storage under one key and written back whole on every new stamp,
 * so the limit survives restarts. If LoadBlacklistedEvents fails, the blacklist is left empty and
 * no event is blocked on that ground.
 */
namespace iTimeKeep.Client.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class EventTrackingCache : IEventTrackingCache
    {
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly ISecureStorage _secureStorage;
        private Dictionary<string, DateTime> _eventsTracked;
        private List<string> _blacklistedEvents;
        private const string TheEventsTracked = nameof(TheEventsTracked);

        public EventTrackingCache(ISecureStorage secureStorage = null, IAlvatiaWebApiService alvatiaWebApiService = null)
        {
            _secureStorage = secureStorage ?? Factory.Resolve<ISecureStorage>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
        }

        public bool CanEventBeTracked(string eventName)
        {
            if (_blacklistedEvents.IsNotNullOrEmpty() && _blacklistedEvents.Contains(eventName))
            {
                return false;
            }

            // The map is reloaded from storage whenever it is empty, not only on first use.
            // LoadEventTrackingCache never returns null because of its fallback.
            if (_eventsTracked.IsNullOrEmpty())
            {
                _eventsTracked = LoadEventTrackingCache();
            }

            if (_eventsTracked.IsNotNullOrEmpty())
            {
                if (_eventsTracked.ContainsKey(eventName))
                {
                    // The window is one day from the stored stamp. If an event was stamped 09:00
                    // Monday, a call at 08:59 Tuesday returns false, and a call at 09:01 Tuesday
                    // re-stamps it and returns true.
                    if (_eventsTracked[eventName].AddDays(1) > DateTime.Now)
                    {
                        return false;
                    }
                    else
                    {
                        // The removal must come before the add, because Dictionary.Add throws on a
                        // key that is already present.
                        _eventsTracked.Remove(eventName);
                        AddEventTrackedToCache(eventName);
                        return true;
                    }
                }
                else
                {
                    AddEventTrackedToCache(eventName);
                    return true;
                }
            }

            AddEventTrackedToCache(eventName);
            return true;
        }

        public async Task LoadBlacklistedEvents()
        {
            try
            {
                _blacklistedEvents = await _alvatiaWebApiService.GetBlacklistedEvents();
            }
            catch
            {
                _blacklistedEvents = new List<string>();
            }
        }

        private void AddEventTrackedToCache(string eventName)
        {
            _eventsTracked.Add(eventName, DateTime.Now);
            _secureStorage.StoreInformation<Dictionary<string, DateTime>>(TheEventsTracked, _eventsTracked);
        }

        private Dictionary<string, DateTime> LoadEventTrackingCache()
        {
            return _secureStorage.LoadInformation<Dictionary<string, DateTime>>(TheEventsTracked) ?? new Dictionary<string, DateTime>();
        }
    }
}
