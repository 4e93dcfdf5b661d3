/*
 * A role label and description, both set to empty strings rather than null.
 */
namespace iTimeKeepContracts.v3.UserSynchronization
{
    public class Role : iTimeKeepBase
    {
        public Role()
        {
            RoleLabel = string.Empty;
            RoleDescriptin = string.Empty;
        }

        public string RoleLabel { get; set; }

        public string RoleDescriptin { get; set; }
    }

}
