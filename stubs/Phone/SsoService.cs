// Stands in for the phone's Azure AD sign-in provider (MSAL; not available here). The server
// stand-in accepts the bearer "sso:<email>" for a known user, so the fresh access token is
// "sso:" + the user name last set, or else the one the user entered in the app (the vault's).
// Sign-out forgets it; with no user name there is no token (null).
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;

namespace iTimeKeep.PhoneStandIn
{
    public class SsoService : ISSOService
    {
        public string UserName { get; set; }

        public Task<string> GetFreshAccessToken(bool forceInteractive = false)
        {
            var user = string.IsNullOrEmpty(UserName) ? Factory.Resolve<IVaultService>()?.UserName : UserName;
            return Task.FromResult(string.IsNullOrEmpty(user) ? null : "sso:" + user);
        }

        public Task SignOut() { UserName = null; return Task.CompletedTask; }
    }
}
