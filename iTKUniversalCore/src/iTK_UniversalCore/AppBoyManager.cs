/*
 * Sends telemetry to an IAppBoy client, always through a private adapter that writes a debug log
 * line before it passes each call on. When the base class identifies a user, SetUser_Internal
 * sends the user's id, email, country and names, stores a count of time cards on temporary matters
 * as a custom attribute, and flushes. Each tracked event is logged as a custom event, and a
 * "TimecardChanged" event that carries LTV_Hours is also logged as a purchase. User properties
 * pass through the base class's shared cache, so only new or changed values are set.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Core;
using iTimeKeepContracts.v3;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace iTK_UniversalCore
{
    public class AppBoyManager : TelemetryImplementationBase
    {
        /// <summary>
        /// When no client is passed, one is resolved from Factory; either way it is wrapped in
        /// AppBoyAdapter, so every call below is debug-logged.
        /// </summary>
        public AppBoyManager(IAppBoy appBoy = null) : base()
        {
            AppBoy = new AppBoyAdapter(appBoy ?? Factory.Resolve<IAppBoy>());
        }

        private IAppBoy AppBoy { get; set; }

        protected override async Task SetUser_Internal(IPropertyService propertyService = null,
                                                        IMatterService matterService = null,
                                                        ITimeCardManager timeCardManager = null)
        {
            // A disabled instance returns before EnsureInitialization, so it neither initializes
            // nor sends user data.
            if (!Enabled) { return; }
            EnsureInitialization();

            // Reads UserProfile.User and its Location without null checks; IdentifyUser assigns
            // the profile just before it calls this method.
            AppBoy.SetUserData(iTimeKeepUtils.IntegerToGlobalString(UserProfile.User.UserId), UserProfile.User.Email, UserProfile.User.Location.Country, UserProfile.User.FirstName, UserProfile.User.LastName);

            var theProperties = (propertyService ?? Factory.Resolve<IPropertyService>()) as IPropertyService;
            var theTimeCardManager = (timeCardManager ?? Factory.Resolve<ITimeCardManager>()) as ITimeCardManager;

            // The value is an int count, for example 2 when two loaded time entries use temporary
            // matters, or 0 when the property service disallows them.
            AppBoy.SetUserCustomAttribute("NumberTempMatterTimecards", GetNumTimeCardsWithTempMatters(theTimeCardManager, theProperties));

            AppBoy.FlushData();
        }

        private async Task<int> GetTemporaryMatters(IMatterService matterService, IPropertyService propertyService)
        {
            if (!propertyService.AllowTemporaryMatters())
            {
                return 0;
            }
            var searchableMatters = await matterService.GetTemporaryMatters(false);
            if (searchableMatters.IsNullOrEmpty()) { return 0; }
            return searchableMatters.Count;
        }

        /// <summary>
        /// Returns 0 early when temporary matters are not allowed; otherwise it counts the
        /// TimeEntries whose TheMatter reports IsTemporaryMatter, so each entry's TheMatter must be
        /// set.
        /// </summary>
        private int GetNumTimeCardsWithTempMatters(ITimeCardManager timeCardManager, IPropertyService propertyService)
        {
            if (!propertyService.AllowTemporaryMatters())
            {
                return 0;
            }

            var tempMatterTimeCards = timeCardManager.TimeEntries.Where(x => x.TheMatter.IsTemporaryMatter());
            if (!tempMatterTimeCards.IsNullOrEmpty())
            {
                return tempMatterTimeCards.Count();
            }
            return 0;
        }

        /// <summary>
        /// These lifecycle overrides are empty, so unlike the base versions they do not call
        /// EnsureInitialization.
        /// </summary>
        public override void AppLaunched()
        {
        }

        public override void AppSuspended()
        {
        }

        public override void AppResumed()
        {
        }

        protected override void TrackEvent_Internal(TelemetryEventData eventInfo)
        {
            // The cast needs Properties to be a Dictionary<string, object> at run time; any other
            // type throws InvalidCastException.
            var properties = (Dictionary<string, object>)eventInfo.Properties;
            AppBoy.LogCustomEvent(eventInfo.EventName, properties);
            if (eventInfo.EventName == "TimecardChanged")
            {
                if (properties.ContainsKey("LTV_Hours"))
                {
                    // Unboxing with (decimal) works only on a boxed decimal; a boxed int or double
                    // throws InvalidCastException. The hours become the price of one "Hours"
                    // purchase in USD, so 1.5 hours is sent as price 1.5 with quantity 1.
                    var ltvHours = (decimal)properties["LTV_Hours"];
                    AppBoy.LogPurchase("Hours", "USD", ltvHours, 1);
                }
            }
        }

        /// <summary>
        /// This empty override replaces the base LogoutUser, so the profile, the shared property
        /// cache and the queued events are not reset here.
        /// </summary>
        public override void LogoutUser()
        {
        }

        public override void UpdateUserProperties(UserProfile user, Dictionary<string, object> userProperties)
        {
            if (!Enabled) { return; }
            EnsureInitialization();

            // FilterUnchangedProperties also records the values in the shared cache, so a repeated
            // call with the same values returns here without setting anything.
            var filteredProperties = FilterUnchangedProperties(userProperties);
            if (filteredProperties.Count == 0) { return; }

            foreach (var item in filteredProperties)
            {
                AppBoy.SetUserCustomAttribute(item.Key, item.Value);
            }
        }

        private class AppBoyAdapter : IAppBoy, IEnableLogger
        {
            public AppBoyAdapter(IAppBoy appBoy)
            {
                AppBoy = appBoy;
            }

            private IAppBoy AppBoy { get; set; }

            public void FlushData()
            {
                Log("FlushData");
                AppBoy.FlushData();
            }

            public void LogCustomEvent(string name, Dictionary<string, object> properties)
            {
                Log("LogCustomEvent", name);
                AppBoy.LogCustomEvent(name, properties);
            }

            public void LogPurchase(string productIdentify, string currencyCode, decimal price, int quantity)
            {
                Log("LogPurchase", productIdentify);
                AppBoy.LogPurchase(productIdentify, currencyCode, price, quantity);
            }

            public void SetUserCustomAttribute(string name, object val)
            {
                // val.ToString() runs for the log text, so val must not be null.
                Log("SetUserCustomAttribute", name + " = " + val.ToString());
                AppBoy.SetUserCustomAttribute(name, val);
            }

            public void SetUserData(string userId, string email, string country, string firstName, string lastName)
            {
                Log("SetUserData", userId + ", " + email + ", " + country + ", " + firstName + ", " + lastName);
                AppBoy.SetUserData(userId, email, country, firstName, lastName);
            }

            private void Log(string location, string message = "")
            {
                this.Log().Debug("AppBoyAdapter - " + location + ": " + message);
            }
        }
    }
}
