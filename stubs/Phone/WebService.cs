// Stands in for the phone's web browser (not available here): opening a URL writes it to PhoneLog.
using iTimeKeep.Client.Services;

namespace iTimeKeep.PhoneStandIn
{
    public class WebService : IWebService
    {
        public void OpenUrl(string url) => PhoneLog.Line("open URL " + url);
    }
}
