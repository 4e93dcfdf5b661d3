/*
 * Demo client that keeps the private iTimeKeep client's behaviour but returns a demo time-entry
 * service wrapper for any base URL, ignoring the noInternet flag.
 */
namespace iTK_UniversalCore.Demo
{
    public class iTimeKeepClient_DEMO : ElvaVik.iTimeKeep.SDK.v3.iTimeKeep.iTimeKeepClient_Private
    {
        public iTimeKeepClient_DEMO(ElvaVik.iTimeKeep.SDK.v3.iTimeKeep.iTimeKeepAccount account) : base(account) { }

        protected override ElvaVik.iTimeKeep.WebServices.v3.ServiceWrapper_TimeEntryManagement GetServiceProxy(string baseURL, bool noInternet = false)
        {
            return new ServiceWrapper_TimeEntryManagement_DEMO(baseURL);
        }
    }
}
