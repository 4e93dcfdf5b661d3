using System.Threading.Tasks;

namespace iTK_UniversalCore
{
    /// <summary>
    /// A handler for the links whose Id it carries.
    /// </summary>
    public interface IDeepLink
    {
        string Id { get; }
        Task Invoke(DeepLink link);
        Task<bool> ValidateLink(DeepLink link);
    }
}
