/*
 * Supplies the HttpMessageHandler passed to SDK accounts, as Watch_iTimeKeepServices does.
 */
using System.Net.Http;

namespace iTimeKeep.Client.Services
{
    public interface IHttpMessageHandlerService
    {
        HttpMessageHandler GetCustomHttpMessageHandler();
    }
}
