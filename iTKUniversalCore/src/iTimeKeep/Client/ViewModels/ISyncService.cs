/*
 * Declares a sync service that reports its base type and an integer SyncPriority.
 */
using System;
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels
{
    public interface ISyncService
    {
        Task StartSync();

        Task<bool> IsSomethingPendingToSync();

        Type GetTypeBase();

        int SyncPriority { get; }
    }
}
