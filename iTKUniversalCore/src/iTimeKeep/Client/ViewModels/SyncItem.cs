/*
 * Defines a message-only exception for sync failures and a holder that pairs a key and item with a
 * SyncType and an already-synced flag.
 */
using System;

namespace iTimeKeep.Client.ViewModels
{
    public class SyncException : Exception
    {
        public SyncException(string message) : base(message)
        {
            
        }
    }
    
    public class SyncItem<T>
    {
        public string? Key { get; set; }
        public T? Item { get; set; }
        public SyncType SyncType { get; set; }
        public bool AlreadySync { get; set; } = false;
    }
}
