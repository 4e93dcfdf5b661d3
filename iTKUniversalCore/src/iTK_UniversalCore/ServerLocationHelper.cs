/*
 * Holds the two known server locations, production and development, each carrying a map from
 * service name to the key that service uses there. The constructor builds both and keeps
 * production aside as the fallback. CurrentServerLocation looks up the location id reported by the
 * web API service, resolved from Factory on every read, and returns production when no location
 * matches. WellKnownServices supplies the dictionary keys that callers use to read ServiceKeys.
 */
using System.Collections.Generic;
using System.Linq;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;

namespace iTK_UniversalCore
{
    public class ServerLocationHelper
    {
        // We support 2 end points. Development - which resolves to our test
        // server (and debug builds) while our Production endpoint works with the 
        // production backend (and release builds)

        private ServerLocation Production { get; }

        public ServerLocationHelper()
        {
            ServerLocations = new List<ServerLocation>();

            var production = new ServerLocation()
            {
                LocationId = "PRODUCTION",
                Private = false
            };
            // Each assignment uses the indexer, so a repeated service name overwrites the earlier
            // value instead of throwing.
            production.ServiceKeys[WellKnownServices.MockLogServiceName] = WellKnownKeys.MockApiLogProductionId;
            production.ServiceKeys[WellKnownServices.AzureAppInsights] = WellKnownKeys.AzureInsights_Other;
            production.ServiceKeys[WellKnownServices.Segment] = WellKnownKeys.Segment_Production;
            production.ServiceKeys[WellKnownServices.AppBoy_iOS] = WellKnownKeys.AppBoy_Production_iOS;
            production.ServiceKeys[WellKnownServices.AppBoy_Android] = WellKnownKeys.AppBoy_Production_Android;
            production.ServiceKeys[WellKnownServices.Branch] = WellKnownKeys.Branch_Pro;
            production.ServiceKeys[WellKnownServices.SytezaSsoClientId] = WellKnownKeys.SytezaSsoClientId_Pro;
            production.ServiceKeys[WellKnownServices.SytezaSsoB2CAuthorityUri] = WellKnownKeys.SytezaSsoB2CAuthorityUri_Pro;

            // Kept in its own property so CurrentServerLocation can fall back to it without
            // searching the list.
            Production = production;
            ServerLocations.Add(production);


            var development = new ServerLocation()
            {
                LocationId = "DEVELOPMENT",
                Private = false
            };
            development.ServiceKeys[WellKnownServices.MockLogServiceName] = WellKnownKeys.MockApiLogDevelopmentId;
            // Both locations share the same insights key; every other service gets a separate key
            // per location.
            development.ServiceKeys[WellKnownServices.AzureAppInsights] = WellKnownKeys.AzureInsights_Other;
            development.ServiceKeys[WellKnownServices.Segment] = WellKnownKeys.Segment_Other;
            development.ServiceKeys[WellKnownServices.AppBoy_iOS] = WellKnownKeys.AppBoy_Other_iOS;
            development.ServiceKeys[WellKnownServices.AppBoy_Android] = WellKnownKeys.AppBoy_Other_Android;
            development.ServiceKeys[WellKnownServices.Branch] = WellKnownKeys.Branch_Dev;
            development.ServiceKeys[WellKnownServices.SytezaSsoClientId] = WellKnownKeys.SytezaSsoClientId_Dev;
            development.ServiceKeys[WellKnownServices.SytezaSsoB2CAuthorityUri] = WellKnownKeys.SytezaSsoB2CAuthorityUri_Dev;

            ServerLocations.Add(development);
        }

        /// <summary>
        /// Filled once by the constructor, but the list itself is mutable, so locations added later
        /// are seen by every lookup below.
        /// </summary>
        public List<ServerLocation> ServerLocations { get; private set; } 
        /// <summary>
        /// Builds a new list on every read; both built-in locations have Private set to false, so
        /// both are returned unless private entries are added.
        /// </summary>
        public List<ServerLocation> PublicServerLocations => ServerLocations.Where(l => l.Private == false).ToList();
        /// <summary>
        /// An unknown or null current id falls back to production; for example, an id of STAGING
        /// yields the production location.
        /// </summary>
        public ServerLocation CurrentServerLocation => ServerLocations.FirstOrDefault(l => l.LocationId == Factory.Resolve<IAlvatiaWebApiService>().CurrentServerLocationId) ?? Production;


        public bool InProduction()
        {
            // Compares the raw id instead of using CurrentServerLocation, so an unmatched id
            // returns false here even though CurrentServerLocation resolves to production.
            return Factory.Resolve<IAlvatiaWebApiService>().CurrentServerLocationId == "PRODUCTION";
        }

        /// <summary>
        /// Private, so the key values can be reached only through each location's ServiceKeys.
        /// </summary>
        private class WellKnownKeys
        {
            public const string MockApiLogProductionId = "<MOCK_LOG_PRODUCTION_ID>";
            public const string MockApiLogDevelopmentId = "<MOCK_LOG_DEVELOPMENT_ID>";
            public const string AzureInsights_Other = "<APP_INSIGHTS_INSTRUMENTATION_KEY>";
            public const string Segment_Production = "<SEGMENT_WRITE_KEY_PRODUCTION>";
            public const string Segment_Other = "<SEGMENT_WRITE_KEY_OTHER>";
            public const string AppBoy_Production_iOS = "<APPBOY_API_KEY_PRODUCTION_IOS>";
            public const string AppBoy_Production_Android = "<APPBOY_API_KEY_PRODUCTION_ANDROID>";
            public const string AppBoy_Other_iOS = "<APPBOY_API_KEY_OTHER_IOS>";
            public const string AppBoy_Other_Android = "<APPBOY_API_KEY_OTHER_ANDROID>";
            public const string Branch_Pro = "<BRANCH_LIVE_KEY>";
            public const string Branch_Dev = "<BRANCH_TEST_KEY>";
            public const string SytezaSsoClientId_Dev = "<SSO_CLIENT_ID_DEV>";
            public const string SytezaSsoB2CAuthorityUri_Dev = "https://identity-dev.example/tfp/identity-dev.example/b2c_1a_signin_itimekeep";
            public const string SytezaSsoClientId_Pro = "<SSO_CLIENT_ID_PRO>";
            public const string SytezaSsoB2CAuthorityUri_Pro = "https://identity.example/tfp/identity.example/b2c_1a_signin_itimekeep";
        }

        /// <summary>
        /// Public names used both when ServiceKeys is filled and when callers read a key back.
        /// </summary>
        public class WellKnownServices
        {
            public const string MockLogServiceName = "MockLogServiceName";
            public const string AzureAppInsights = "AzureAppInsights";
            public const string Segment = "Segment";
            public const string AppBoy_iOS = "AppBoy_iOS";
            public const string AppBoy_Android = "AppBoy_Android";
            public const string Branch = "Branch";
            public const string SytezaSsoClientId = "SytezaSsoClientId";
            public const string SytezaSsoB2CAuthorityUri = "SytezaSsoB2CAuthorityUri";
        }
    }

    /// <summary>
    /// LocationId is matched exactly, case included, against the web API service's current id.
    /// </summary>
    public class ServerLocation
    {
        public ServerLocation()
        {
            ServiceKeys = new Dictionary<string, string>();
        }

        public string LocationId { get; set; }
        public bool Private { get; set; }
        /// <summary>
        /// Created empty by the constructor and never replaced, because the setter is private;
        /// entries are added through the indexer.
        /// </summary>
        public Dictionary<string, string> ServiceKeys { get; private set; }
    }
}
