/*
 * Loads a snapshot of diagnostic values from the application controller when the view loads and
 * exposes it as a dictionary for display, with a busy indicator shown during the collection.
 */
using iTK_UniversalCore.Controllers;
using iTimeKeep;
using iTimeKeep.Client;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    public class DebugInfoViewModel : ViewModelBase
    {
        private readonly IApplicationController _applicationController;

        public DebugInfoViewModel(IApplicationController applicationController = null) : base("DebugInfo")
        {
            _applicationController = applicationController ?? Factory.Resolve<IApplicationController>();
        }

        public Dictionary<string, object> DebugInformation { get; private set; }

        protected override Task OnViewLoaded()
        {
            RequestBusyIndicator(true, "Loading Debug Information");
            // The collection runs synchronously on the load call, so the busy indicator only
            // covers that call; the change notification is needed because the property has a
            // private setter with no notification of its own.
            DebugInformation = _applicationController.CollectDebugInformation(true);
            OnPropertyChanged(nameof(DebugInformation));
            RequestBusyIndicator(false);

            return Task.CompletedTask;
        }
    }
}
