/*
 * Lets a task run unawaited while still passing any fault to a handler through a continuation.
 */
using System;
using System.Threading.Tasks;

namespace iTimeKeep.Client
{
    public static class AsyncUtility
    {
        public static void PerformAsyncTaskWithoutAwait(this Task task, Action<Task> exceptionHandler)
        {
            task.ContinueWith(t => { exceptionHandler(t); }, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
