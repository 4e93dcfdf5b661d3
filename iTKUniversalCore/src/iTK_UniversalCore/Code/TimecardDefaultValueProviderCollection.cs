using System.Collections.Generic;

namespace iTK_UniversalCore.Code
{
    /// <summary>
    /// The default value providers of a new time entry, applied in the order they were added.
    /// </summary>
    public class TimecardDefaultValueProviderCollection
    {
        private readonly List<ITimecardDefaultValueProvider> _providers = new List<ITimecardDefaultValueProvider>();

        public static TimecardDefaultValueProviderCollection Create()
        {
            return new TimecardDefaultValueProviderCollection();
        }

        public TimecardDefaultValueProviderCollection Add(ITimecardDefaultValueProvider provider)
        {
            if (provider != null)
                _providers.Add(provider);
            return this;
        }

        public void SetDefaultValues(TimeEntryModel onThisEntry)
        {
            foreach (var provider in _providers)
                provider.SetDefaultValues(onThisEntry);
        }
    }
}
