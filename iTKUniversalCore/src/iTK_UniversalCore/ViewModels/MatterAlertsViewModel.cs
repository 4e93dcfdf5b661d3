using System.Collections.Generic;
using Splat;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTK_UniversalCore.Controllers;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// Holds the alerts about a matter for display; the list passed in is kept as given, not
    /// copied.
    /// </summary>
    public class MatterAlertsViewModel : ViewModelBase
    {
        #region 'Surfaced Commands'
        public AsyncCommand<SearcheableMatter> SelectMatterCommand { get; private set; }
        #endregion

        public List<MatterAlert> MatterAlerts { get; private set; }

        public MatterAlertsViewModel(List<MatterAlert> theMatterAlerts) : base("MatterAlerts")
        {
            MatterAlerts = theMatterAlerts;
        }
    }
}
