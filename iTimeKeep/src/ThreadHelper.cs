/*
 * Runs delegates on the UI thread, calling them inline when already there and otherwise posting
 * them through Device.BeginInvokeOnMainThread. The UI thread is recognised by the managed thread
 * id stored by Initialize, so Initialize must run on that thread at startup before the other
 * members are used. The async forms hand results and exceptions back to the caller through a
 * TaskCompletionSource.
 */
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace iTimeKeep
{
    public static class ThreadHelper
    {
        public static int MainThreadId { get; private set; }

        public static void Initialize(int mainThreadId)
        {
            MainThreadId = mainThreadId;
        }

        public static bool IsOnMainThread => Thread.CurrentThread.ManagedThreadId == MainThreadId;

        /// <summary>
        /// Off the main thread the action is queued, and this method returns at once without
        /// waiting for it to run.
        /// </summary>
        public static void RunOnMainThread(System.Action function)
        {
            if (IsOnMainThread)
            {
                function();
            }
            else
            {
                Device.BeginInvokeOnMainThread(function);
            }
        }

        public static Task RunOnMainThreadAsync(System.Func<Task> function)
        {
            if (IsOnMainThread)
            {
                return function();
            }

            // Off the main thread the returned task completes when function does, and
            // exceptions it throws are passed on to the caller.
            return RunOnMainThreadAsync<object>(async () =>
            {
                await function();
                return null;
            });
        }
        
        public static async Task<T> RunOnMainThreadAsync<T>(System.Func<Task<T>> function)
        {
            T result = default(T);
            
            if (IsOnMainThread)
            {
                result = await function();
            }
            else
            {
                // The posted lambda is async void, so its result or exception comes back only
                // through this source; without the catch, an exception would never reach the
                // awaiting caller.
                var completion = new TaskCompletionSource<T>();
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        completion.SetResult(await function());
                    }
                    catch (System.Exception exception)
                    {
                        completion.SetException(exception);
                    }
                });
                result = await completion.Task;
            }

            return result;
        }
    }
}
