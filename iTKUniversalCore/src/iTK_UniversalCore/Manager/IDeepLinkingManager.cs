/*
 * Declares an asynchronous executor for a deep link.
 */
using System.Threading.Tasks;

namespace iTK_UniversalCore.Manager
{
    public interface IDeepLinkingManager
    {
        Task Execute(DeepLink link);
    }
}
