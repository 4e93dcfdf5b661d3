/*
 * Works out the base address for the OCG client from its options. GetOcgUrl uses an explicit
 * BaseUrl first. Otherwise, a non-US region gets a host built from an environment label and a
 * region suffix, and US uses a fixed table keyed by environment. Environment names match exactly
 * and case-sensitively, and unknown names fall through to the production entries.
 */
using System;
using ElvaVik.iTimeKeep.SDK.v3.iTimeKeep;
using static ElvaVik.iTimeKeep.SDK.v3.OCGClient;
using iTimeKeepContracts.v3.Extensions;

namespace iTimeKeepContracts.v3.Extensions
{
    public static class OCGClientOptionsExtensions
    {

        public static string GetOcgUrl(this OCGClientOptions ocg)
        {
            // An empty BaseUrl counts as unset, just like null.
            if (!string.IsNullOrEmpty(ocg.BaseUrl))
            {
                return ocg.BaseUrl;
            }
            else if (ocg.Region != Region.US)
            {
                return ocg.Environment.GetDomainByRegion(ocg.Region);
            }

            return ocg.Environment.GetUsDomain();
        }

        /// <summary>
        /// TEST and every LOCAL variant return the same string as DEVELOPMENT.
        /// </summary>
        private static string GetUsDomain(this string environment)
        {
            switch (environment)
            {
                //prod
                case "PRODUCTION":
                    return "https://ocgliveapi.hostedsvc.example/";
                case "DEVELOPMENT":
                    return " https://devocgliveapi.parentcorp.example/";
                case "STAGING":
                    return "https://stagingocgliveapi.parentcorp.example/";


                //local
                
                case "LOCAL (Dev B)":
                case "LOCAL (Dev A)":
                case "TEST":
                case "LOCAL (Dev C)":
                case "LOCAL":
                    return " https://devocgliveapi.parentcorp.example/";
                default:
                    return "https://ocgliveapi.hostedsvc.example/";

            }
        }

        /// <summary>
        /// Returns only a host label; GetDomainByRegion wraps it into a full address.
        /// </summary>
        private static string GetDomainByEnvironment(string environment)
        {
            switch (environment)
            {
                //keep the domain name consistent
                case "PRODUCTION":
                    return "ocgliveapi";
                case "LOCAL (Dev B)":
                case "DEVELOPMENT":
                case "LOCAL (Dev A)":
                case "STAGING":
                case "TEST":
                case "LOCAL (Dev C)":
                case "LOCAL":
                    return "devocgliveapi";
                default:
                    return "ocgliveapi";

            }
        }

        private static string GetDomainByRegion(this string environment, Region region)
        {
            string domainName = GetDomainByEnvironment(environment);

            // Only UK in DEVELOPMENT switches to its own label; UK in STAGING or TEST keeps the
            // shared dev label.
            if(region == Region.UK && environment == "DEVELOPMENT")
            {
                domainName = "devocgukapi";
            }

            // The suffix comes from iTimeKeepAccountExtensions.GetExtensionByRegion, which throws
            // for a region outside its switch. For example, Region.Canada in PRODUCTION gives the
            // label ocgliveapi with suffix ca, and the result ends in a slash.
            return "https://"+domainName+ ".parentcorp." + iTimeKeepAccountExtensions.GetExtensionByRegion(region)+".example/";
            
         }

    }
}
