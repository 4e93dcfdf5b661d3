// Stands in for the phone's home-screen widgets (not available here): no widget is installed; the
// last call is kept, so whether account info is shared with widgets can be inspected.
using iTimeKeep.Client.Services;

namespace iTimeKeep.PhoneStandIn
{
    public class WidgetService : IWidgetService
    {
        public bool AccountInfoSaved { get; private set; }

        public void SaveAccountInfo() => AccountInfoSaved = true;
        public void DeleteAccountInfo() => AccountInfoSaved = false;
    }
}
