using iTimeKeepContracts.v3.AppBoy;
using iTimeKeepContracts.v3.Settings.RecommenderSettings;
using iTimeKeepContracts.v3.Settings.TimeTelligence;
using System.Collections.Generic;
using System.Linq;

namespace iTimeKeepContracts.v3.Extensions { 
    //just a single class to hold the extension method, breaks out from the others
    internal static class CollectionExtensions
    {
        /// <summary>
        /// A null collection counts as empty. Any() may start enumerating, so a single-use sequence
        /// can lose an item.
        /// </summary>
        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> col)
        {
            return col != null && col.Any();
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> col)
        {
            return col == null || !col.Any();
        }
    }
}
