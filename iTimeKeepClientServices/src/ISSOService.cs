using System.Linq;
using System.Threading.Tasks;

namespace iTimeKeep.Client.Services
{
    /// <summary>
    /// SSO token provider without a login hint.
    /// </summary>
    public interface ISSOService
    {
        /// <summary>
        /// Gets a fresh access token or gets one from the cache if still valid
        /// </summary>
        Task<string> GetFreshAccessToken(bool forceInteractive = false);
        Task SignOut();
    }
}
