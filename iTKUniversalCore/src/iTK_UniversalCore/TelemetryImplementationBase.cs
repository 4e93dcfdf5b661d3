/*
 * Serves as the shared base for telemetry backends and holds the enabled flag, the environment,
 * the current user profile and a lazy initialization flag. Each public tracking method calls
 * EnsureInitialization, which runs Initialize_Internal once, until IdentifyEnvironment changes the
 * environment. TrackEvent accepts only events of type "Event", queues them until a user with a
 * non-zero id is identified, then adds device details and hands them to TrackEvent_Internal.
 * IdentifyUser replaces the profile when the user or subscription id changes, calls
 * SetUser_Internal and replays the queue. A static cache of the last user property values lets
 * subclasses send only changes.
 */
using iTimeKeep.Client.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Core;
using System.Linq;
using iTimeKeep.Client;

namespace iTK_UniversalCore
{
    public abstract class TelemetryImplementationBase : ITelemetry
    {
        /// <summary>
        /// Static, so all instances share one cache; each constructor replaces it and LogoutUser
        /// clears it.
        /// </summary>
        private static Dictionary<string, object> LatestUserProperties;

        private List<TelemetryEventData> EventsQueuedUntilAfterIdentify { get; set; }

        protected string Environment { get; set; }

        protected bool Enabled { get; set; }

        protected SubscriptionUserProfile UserProfile { get; set; }

        protected DeviceContext Context { get; }

        /// <summary>
        /// For events with these names, properties whose keys are in UserPropertyNames are also
        /// sent as user properties.
        /// </summary>
        protected static List<string> EventNamesWithUserProperties = new List<string>(new String[] { "TimecardChanged", "ApplicationLoaded", "MyTimeRefreshed", "MoreTimeLoaded" });

        protected static List<string> UserPropertyNames = new List<string>(new String[] {
            "Today_Date",
            "Today_SavedHours", "Today_SavedTimecards",
            "Today_IncompleteHours", "Today_IncompleteTimecards",
            "Today_ErrorHours", "Today_ErrorTimecards", "Today_TimerTimecards",
            "Older_IncompleteHours", "Older_IncompleteTimecards",
            "Older_ErrorHours", "Older_ErrorTimecards", "Older_TimerTimecards" });

        /// <summary>
        /// False until Initialize_Internal has run; IdentifyEnvironment sets it back to false so
        /// the next tracking call initializes again.
        /// </summary>
        protected bool InternalInitialized { get; set; }

        public TelemetryImplementationBase(DeviceContext context = null)
        {
            this.Context = context ?? Factory.Resolve<DeviceContext>();
            this.Environment = "";
            // Starts without an identified user; IsUserIdentified treats UserId 0 as no user.
            UserProfile = new SubscriptionUserProfile();
            Enabled = true;
            LatestUserProperties = new Dictionary<string, object>();
            this.EventsQueuedUntilAfterIdentify = new List<TelemetryEventData>();
            this.InternalInitialized = false;
        }

        public virtual void LogoutUser()
        {
            this.UserProfile = new SubscriptionUserProfile();
            LatestUserProperties.Clear();
            this.EventsQueuedUntilAfterIdentify.Clear();
        }

        public virtual void Enable()
        {
            this.Enabled = true;
        }

        public virtual void Disable()
        {
            this.Enabled = false;
        }

        public virtual void IdentifyEnvironment(string environment)
        {
            // Passing the same environment again keeps the current initialization.
            if (environment != this.Environment)
            {
                this.Environment = environment;
                this.InternalInitialized = false;
            }
        }

        public virtual void IdentifyUser(SubscriptionUserProfile user)
        {
            // A change is seen only when the incoming user id or subscription id differs from the
            // current one; a null user, or one whose User and Subscription are both null, leaves
            // everything as it is.
            var changed = false;
            if (user != null)
            {
                if ((user.User != null) && (user.User.UserId != UserProfile.User.UserId))
                {
                    changed = true;
                }
                if ((user.Subscription != null) && (user.Subscription.SubscriptionId != UserProfile.Subscription.SubscriptionId))
                {
                    changed = true;
                }
            }
            if (!changed)
            {
                return;
            }
            // The profile is set before SetUser_Internal and the replay, so both see the new user.
            UserProfile = user;
            SetUser_Internal();
            FlushPendingEvents();
        }

        protected virtual void EnsureInitialization()
        {
            if (this.InternalInitialized) { return; }

            Initialize_Internal();
            this.InternalInitialized = true;
        }

        protected virtual void Initialize_Internal()
        {
        }

        protected virtual Task SetUser_Internal(IPropertyService propertyService = null,
                                        IMatterService matterService = null,
                                        ITimeCardManager timeCardManager = null)
        {
            return Task.FromResult(0);
        }

        protected bool IsUserIdentified
        {
            get
            {
                return (UserProfile.User.UserId != 0);
            }
        }

        public virtual void TrackPageView(string pageName)
        {
            EnsureInitialization();
        }

        public virtual void TrackEvent(TelemetryEventData eventInfo)
        {
            // Disabled or non-"Event" items are dropped here, before queuing, so they are never
            // replayed.
            if (!Enabled) { return; }
            if (eventInfo.EventType != "Event") { return; }
            EnsureInitialization();

            if (!IsUserIdentified)
            {
                // Queued events get their device properties later, when FlushPendingEvents sends
                // them through this method again.
                EventsQueuedUntilAfterIdentify.Add(eventInfo);
                return;
            }
            eventInfo.AddProperty("PlatformName", Context.PlatformName);
            eventInfo.AddProperty("AppVersion", Context.AppVersion);
            eventInfo.AddProperty("DeviceType", Context.DeviceType);
            TrackEvent_Internal(eventInfo);

            if (EventNamesWithUserProperties.Contains(eventInfo.EventName))
            {
                // For example, a "TimecardChanged" event that holds Today_SavedHours and LTV_Hours
                // passes only Today_SavedHours on to UpdateUserProperties.
                var eventPropertiesForUser = ((Dictionary<string, object>)eventInfo.Properties).Where(p => UserPropertyNames.Contains(p.Key)).ToDictionary(x => x.Key, x => x.Value);
                if (eventPropertiesForUser.Count > 0)
                {
                    this.UpdateUserProperties(UserProfile.User, eventPropertiesForUser);
                }
            }
        }

        protected abstract void TrackEvent_Internal(TelemetryEventData eventInfo);

        public virtual void TrackRequest(string requestName, DateTimeOffset requestTime, TimeSpan requestDuration, string responseCode, bool success)
        {
            EnsureInitialization();
        }

        public virtual void TrackMetric(string metricName, double value)
        {
            EnsureInitialization();
        }

        public virtual void TrackException(Exception ex, List<string> extraTags = null)
        {
            EnsureInitialization();
        }

        public virtual void TrackException(Exception ex)
        {
            EnsureInitialization();
        }

        public virtual void TackTrace(string traceMessage, int severityLevel, IDictionary<string, string> properties)
        {
            EnsureInitialization();
        }

        public virtual void AppLaunched()
        {
            EnsureInitialization();
        }

        public virtual void AppSuspended()
        {
            EnsureInitialization();
        }

        public virtual void AppResumed()
        {
            EnsureInitialization();
        }

        public virtual void UpdateUserProperties(UserProfile user, Dictionary<string, object> userProperties)
        {
            EnsureInitialization();
        }

        /// <summary>
        /// Returns only the entries that are new or that differ, by Equals, from the cached value,
        /// and stores them in the cache. With cache {A=1} and input {A=1, B=2}, it returns {B=2}
        /// and the cache becomes {A=1, B=2}. Equals compares boxed values, so an int 1 and a long 1
        /// count as different.
        /// </summary>
        protected static Dictionary<string, object> FilterUnchangedProperties(Dictionary<string, object> userProperties)
        {
            var propertiesChanged = new Dictionary<string, object>();
            foreach (var item in userProperties)
            {
                if (!LatestUserProperties.ContainsKey(item.Key))
                {
                    LatestUserProperties.Add(item.Key, item.Value);
                    propertiesChanged.Add(item.Key, item.Value);
                }
                else
                {
                    if (!LatestUserProperties[item.Key].Equals(item.Value))
                    {
                        LatestUserProperties[item.Key] = item.Value;
                        propertiesChanged.Add(item.Key, item.Value);
                    }
                }
            }
            return propertiesChanged;
        }

        /// <summary>
        /// Static, so replays from all instances take turns on one lock.
        /// </summary>
        private static object lockObject = new object();

        private void FlushPendingEvents()
        {
            // Without an identified user, the queue is left as it is.
            if (!IsUserIdentified) { return; }

            Monitor.Enter(lockObject);

            try
            {
                // Copying and clearing first lets TrackEvent add to the queue during the replay
                // without changing the list being enumerated.
                var pendingEvents = new List<TelemetryEventData>(EventsQueuedUntilAfterIdentify);
                EventsQueuedUntilAfterIdentify.Clear();
                foreach (var eventItem in pendingEvents)
                {
                    TrackEvent(eventItem);
                }
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
        }
    }
}
