using System.Threading.Tasks;
namespace iTimeKeep.Client.Services
{
    /// <summary>
    /// Single sign-on token provider.
    /// </summary>
    public interface ISytezaSsoService
    {
        /// <summary>
        /// Gets a fresh access token or gets one from the cache if still valid.
        /// </summary>
        Task<string> GetFreshAccessToken(bool forceInteractive = false, string loginHint = "");
        Task SignOut();
    }
}
