/*
 * Contract for opening a URL given as a string.
 */
namespace iTimeKeep.Client.Services
{
    public interface IWebService
    {
        void OpenUrl(string url);
    }
}
