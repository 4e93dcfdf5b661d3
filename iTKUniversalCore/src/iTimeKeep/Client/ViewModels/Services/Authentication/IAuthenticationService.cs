/*
 * Authenticates the user asynchronously and returns no value.
 */
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels.Services.Authentication
{
    public interface IAuthenticationService
    {
        Task AuthenticateUser();
    }
}
