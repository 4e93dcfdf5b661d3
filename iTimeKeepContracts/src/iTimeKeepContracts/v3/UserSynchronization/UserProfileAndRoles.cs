using System.Collections.Generic;

namespace iTimeKeepContracts.v3.UserSynchronization
{
    public class UserProfileAndRoles : iTimeKeepBase
    {
        /// <summary>
        /// The id, role list and profile are all created up front, so none of them starts as null.
        /// </summary>
        public UserProfileAndRoles()
        {
            LocalUserId = string.Empty;
            Roles = new List<string>();
            this.LocalProfile = new LocalProfile();
        }

        // Not used for create as the system has to assign an ID.
        //   The contents of this value will be ignored on PUT /Users/Create
        //   See other doc comments on the method about how this value shoudl just be confitured to be the email address.
        public string LocalUserId { get; set; }

        public LocalProfile LocalProfile { get; set; }

        /// <summary>
        /// Role names are sent as plain strings.
        /// </summary>
        public List<string> Roles { get; set; }
    }

    public class CreateUserWithProfileAndRoles : UserProfileAndRoles
    {
        /// <summary>
        /// Password and NotifyUser are used only when the user is created.
        /// </summary>
        public string Password { get; set; }

        public bool NotifyUser { get; set; }
    }
}
