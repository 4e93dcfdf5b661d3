/*
 * Sets licensed modules for one user. The constructor starts UserId at zero and the module list
 * empty, so neither is null.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class Request_UserLicensedModules : iTimeKeepBase
    {
        public Request_UserLicensedModules()
        {
            UserId = 0;
            LicensedModules = new List<string>();
        }

        public int UserId { get; set; }
        public List<string> LicensedModules { get; set; }       // See ModuleStrings in iTimeKeepBase
    }
}
