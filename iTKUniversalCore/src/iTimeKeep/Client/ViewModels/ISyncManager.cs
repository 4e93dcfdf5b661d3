/*
 * Declares a sync manager that registers sync services, handles key-based inserts, updates and
 * deletes of class-typed items, and syncs pending work.
 */
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels
{
    public enum SyncType
    {
        Insert,
        Update,
        Delete
    }

    public interface ISyncManager
    {
        /// <summary>
        /// Returns an ISyncManager, so several registrations can be chained together.
        /// </summary>
        ISyncManager RegisterSyncService(ISyncService syncService);

        Task<bool> SyncPendingItems();

        Task<T> Insert<T>(string key, T input) where T : class;

        Task Delete<T>(string key, T input) where T : class;

        Task Update<T>(string key, T input) where T : class;

        Task<bool> IsSomethingPendingToSync();
    }
}
