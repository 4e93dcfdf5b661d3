// Stands in for the phone's Syteza Identity sign-in provider (not available here). The server
// stand-in accepts the bearer "sso:<email>" for a known user, so the fresh access token is
// "sso:" + the login hint the app hands in (which becomes the user name kept), or else the last
// one kept. Sign-out forgets it; with no user name there is no token (null).
using System.Threading.Tasks;
using iTimeKeep.Client.Services;

namespace iTimeKeep.PhoneStandIn
{
    public class SytezaSsoService : ISytezaSsoService
    {
        public string UserName { get; set; }

        public Task<string> GetFreshAccessToken(bool forceInteractive = false, string loginHint = "")
        {
            if (!string.IsNullOrEmpty(loginHint)) UserName = loginHint;
            return Task.FromResult(string.IsNullOrEmpty(UserName) ? null : "sso:" + UserName);
        }

        public Task SignOut() { UserName = null; return Task.CompletedTask; }
    }
}
