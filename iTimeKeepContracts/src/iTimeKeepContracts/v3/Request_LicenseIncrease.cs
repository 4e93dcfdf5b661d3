/*
 * Requests more licences, with a separate integer count for each of three modules.
 */
namespace iTimeKeepContracts.v3
{
    public class Request_LicenseIncrease : iTimeKeepBase
    {
        public int ITKLicenseRequest { get; set; }

        public int OCGLicenseRequest { get; set; }

        public int ThriveLicenseRequest { get; set; }
    }
}
