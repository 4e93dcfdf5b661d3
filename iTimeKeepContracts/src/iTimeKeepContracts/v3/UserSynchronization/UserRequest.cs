/*
 * Requests that act on a user identified by email. UserRequest holds the email and a Notify flag
 * that defaults to true. SetUserRoles_Request adds a role name list, and
 * SetLocalUserMapping_Request pairs the email with a new local user mapping but has no Notify.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3.UserSynchronization
{
    public class UserRequest : iTimeKeepBase
    {
        public UserRequest()
        {
            AffectedUserEmail = string.Empty;
            Notify = true;
        }

        public string AffectedUserEmail { get; set; }

        public bool Notify { get; set; }
    }

    public class SetUserRoles_Request : UserRequest
    {
        /// <summary>
        /// The base constructor runs first, so this request also starts with an empty email and
        /// Notify set to true.
        /// </summary>
        public SetUserRoles_Request()
        {
            RoleNames = new List<string>();
        }

        public List<string> RoleNames { get; set; }
    }

    public class SetLocalUserMapping_Request : iTimeKeepBase
    {
        public SetLocalUserMapping_Request()
        {
            AffectedUserEmail = string.Empty;
            NewLocalUserMapping = string.Empty;
        }

        public string AffectedUserEmail { get; set; }

        public string NewLocalUserMapping { get; set; }

    }
}
