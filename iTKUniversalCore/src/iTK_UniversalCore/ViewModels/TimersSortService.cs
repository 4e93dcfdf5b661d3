/*
 * Keeps the fixed display labels for ordering timers and exposes them as a list in one set order.
 * The property service is either passed in or resolved from the factory.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using System.Collections.Generic;

namespace iTK_UniversalCore.ViewModels
{
    public class TimersSortService : ITimersSortService
    {
        private const string ClientCode = "Client code";
        private const string ClientNameAscending = "Client name (ascending)";
        private const string ClientNameDescending = "Client name (descending)";
        private const string MatterCodeAscending = "Matter code (ascending)";
        private const string MatterCodeDescending = "Matter code (descending)";
        private const string MatterNameAscending = "Matter name (ascending)";
        private const string MatterNameDescending = "Mater name (descending)";
        private const string RecentlyCreation = "Recently creation";

        private readonly IPropertyService _propertyService;

        public TimersSortService(IPropertyService propertyService = null)
            => _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();

        /// <summary>
        /// Each read builds a new list of the eight labels in this order, so a caller that changes
        /// its list leaves other callers' lists unchanged.
        /// </summary>
        public List<string> SortOptions => new List<string>
        {
            ClientCode, ClientNameAscending, ClientNameDescending,
            MatterCodeAscending, MatterCodeDescending, MatterNameAscending, MatterNameDescending,
            RecentlyCreation
        };
    }
}
