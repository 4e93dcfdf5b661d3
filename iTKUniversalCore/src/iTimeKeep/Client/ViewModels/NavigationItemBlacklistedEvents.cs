/*
 * Navigation step that awaits loading the blacklisted tracking events and then moves the queue on.
 */
using System;
using System.Threading.Tasks;

using iTimeKeep.Client.Services;

using JetBrains.Annotations;

using Splat;


namespace iTimeKeep.Client.ViewModels
{
    public class NavigationItemBlacklistedEvents : INavigationItem, IEnableLogger
    {        
        private readonly IEventTrackingCache _eventTrackingCache;        
        
        public NavigationItemBlacklistedEvents(IEventTrackingCache eventTrackingCache = null)           
        {        
            _eventTrackingCache = eventTrackingCache ?? Factory.Resolve<IEventTrackingCache>();            
        }
        
        public string Name => "NavigationItemBlacklistedEvents";

        [UsedImplicitly]
        public async Task Invoke(Func<Task> next)
        {             
            // The next step waits for this load; an exception stops the chain here without calling
            // next.
            await _eventTrackingCache.LoadBlacklistedEvents();            
            await next();            
        }      
    }
}
