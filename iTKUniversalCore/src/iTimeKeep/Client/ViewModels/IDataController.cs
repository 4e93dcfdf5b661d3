/*
 * Clears stored data, and only ClearAllData takes a vault flag.
 */
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels
{
    public interface IDataController
    {
        Task ClearAllData(bool clearVault);
        Task ClearData();
    }
}
