/*
 * Build version constants and a converter that turns a three-part dotted build string into one
 * digit string.
 */
using System;
namespace iTimeKeep.Client
{
    public class BuildVersions
    {
        public const string Build2021 = "20.2.1";
        public const string Version202 = "20.2";

        /// <summary>
        /// "20.2.1" gives "20" + "2" + "001" = "202001"; a string without exactly three
        /// dot-separated parts gives an empty string.
        /// </summary>
        public static string ToAndroidBuild(string build)
        {
            var parts = build.Split('.');
            if (parts.Length != 3)
            {
                return string.Empty;
            }

            return parts[0] + parts[1] + parts[2].PadLeft(3, '0');
        }
    }
}
