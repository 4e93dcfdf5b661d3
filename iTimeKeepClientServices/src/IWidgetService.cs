/*
 * Contract for saving and deleting account information, both without arguments.
 */
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.Services
{
    public interface IWidgetService
    {
        void SaveAccountInfo();
        void DeleteAccountInfo();
    }
}
