/*
 * UserSummary holds a user's id, login name, first name and last name, which start as zero or
 * empty. UserSummaryExtended adds an AvatarURL that also starts empty, set after the base
 * constructor has run.
 */
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3
{
    public class UserSummary : iTimeKeepBase
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        public UserSummary()
        {
            UserId = 0;
            UserName = "";
            FirstName = "";
            LastName = "";
        }
	}

    public class UserSummaryExtended : UserSummary
    {
        public UserSummaryExtended ()
        {
            AvatarURL = "";
        }

        public string AvatarURL { get; set; }
    }
}
