/*
 * Pairs a user summary with the list of permission names for that user.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class Response_GetPrincipalsWithPermissions : iTimeKeepBase
    {
        public UserSummary User { get; set; }
        public List<string> Permissions { get; set; }
    }
}
