/*
 * Builds an account's base address from its region and environment. BuildBaseUrl gets the host
 * from GetDomainByEnvironmentAndRegion, then appends a trailing slash, with an optional path
 * segment in between. US accounts use a lookup table keyed by environment. Other regions get a
 * host from a two-way environment label plus a suffix from GetExtensionByRegion, which
 * OCGClientOptionsExtensions also calls.
 */
using System;
using ElvaVik.iTimeKeep.SDK.v3.iTimeKeep;

namespace iTimeKeepContracts.v3.Extensions
{
    public static class iTimeKeepAccountExtensions
    {
        public static string BuildBaseUrl(this iTimeKeepAccount account, string prefix = "")
        {
            // For example, prefix "api" gives host + "/api/", while null or empty gives host +
            // "/"; the prefix is inserted as is, with no trimming or escaping.
            return !string.IsNullOrEmpty(prefix)
                ? $"{GetDomainByEnvironmentAndRegion(account.Region, account.Environment)}/{prefix}/"
                : $"{GetDomainByEnvironmentAndRegion(account.Region, account.Environment)}/";
        }

        private static string GetDomainByEnvironmentAndRegion(Region region, string environment)
        {
            if (region != Region.US)
            {
                // Hosts built here have no trailing slash; BuildBaseUrl adds it.
                return $"https://{GetDomainByEnvironment(environment)}.parentcorp.{GetExtensionByRegion(region)}.example";
            }

            return GetUsDomainsByEnvironment(environment);
        }

        private static string GetUsDomainsByEnvironment(string environment)
        {
            switch (environment)
            {
                //prod
                case "PRODUCTION":
                    return "https://services.hostedsvc.example";
                case "DEVELOPMENT":
                    return "https://devcloud.vendorcorp.example";
                case "STAGING":
                    return "https://stagecloud.vendorcorp.example";
                case "TEST":
                    return "https://testcloud.vendorcorp.example";
                // QA appears only in this table; the OCG tables have no QA case, so there it falls
                // through to production.
                case "QA":
                return "https://qaitimekeep.parentcorp.example";

                //local
                case "LOCAL (Dev A)":
                    return "https://devbox-a.example";
                case "LOCAL (Dev B)":
                    return "https://devbox-b.example";
                case "LOCAL (Dev C)":
                case "LOCAL":
                    return "https://devbox-c.example";
                // An unrecognized environment name, including one that differs only in casing,
                // resolves to the production host.
                default:
                    return "https://services.hostedsvc.example";
            }
        }

        /// <summary>
        /// Only the exact string PRODUCTION gets the production label; every other value, null
        /// included, gets the dev label.
        /// </summary>
        private static string GetDomainByEnvironment(string environment)
        {
            switch (environment)
            {
                case "PRODUCTION":
                    return "itimekeep";
                default:
                    return "itimekeepdev";
            }
        }
        public static string GetExtensionByRegion(Region region)
        {
            switch (region)
            {
                case Region.US:
                    return "com";
                case Region.UK:
                    return "co.uk";
                case Region.Europe:
                    return "eu";
                case Region.Canada:
                    return "ca";
                case Region.Australia:
                // Australia and APA share one suffix.
                case Region.APA:
                    return "com.au";
                default:
                    // Region.US is also mapped here, although the account path reaches this only
                    // for non-US regions; any other enum value throws.
                    throw new ArgumentOutOfRangeException(nameof(region), region, null);
            }
        }
    }
}
