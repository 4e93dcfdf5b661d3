using System;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using Splat;

namespace iTK_UniversalCore
{
    /// <summary>
    /// The async void helpers can't be awaited. Every exception is caught inside them, so none
    /// escapes to the synchronization context.
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// Silently fires a task without return to the caller, does not reports any type of exception.
        /// </summary>
        public static async void FireAndForgetSilent(this Task task)
        {
            try
            {
                // ConfigureAwait(false) means the catch blocks may run off the UI thread.
                await task.ConfigureAwait(false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fires a task without return to the caller, reports error and displays an alert.
        /// </summary>
        public static async void FireAndForgetWithErrors(this Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogAndDisplayTaskError(ex);
            }
        }

        /// <summary>
        /// Fires a task without return to the caller, logs exceptions if any.
        /// </summary>
        public static async void FireAndForgetWithLog(this Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogTaskError(ex);
            }
        }

        /// <summary>
        /// Fires a task and retuns a bool to the caller. In case of exception, returns false.
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public static async Task<bool> FireAndReturnBool(this Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogTaskError(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fires a task and returns an object to the caller. In case of exception it will return null.
        /// </summary>
        /// <param name="task"></param>
        /// <param name="returnedObject"></param>
        /// <returns></returns>
        public static async Task<T> FireAndReturn<T>(this Task task, T returnedObject)
        {
            // The caller can't tell a failure from a successful run that returned default(T). For
            // example, a null returnedObject looks the same as an exception.
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogTaskError(ex);
                return default(T);
            }

            return returnedObject;
        }

        /// <summary>
        /// If no view manager can be resolved, the error is dropped without logging.
        /// </summary>
        private static void LogAndDisplayTaskError(Exception ex)
        {
            var viewManager = Factory.Resolve<IViewManager>();
            if (viewManager is null)
            {
                return;
            }

            viewManager.LogAndDisplayError(ex);
        }

        /// <summary>
        /// Only the message is written to the debug log, while the full exception goes to
        /// telemetry.
        /// </summary>
        private static void LogTaskError(Exception ex)
        {
            LogHost.Default.Debug($"[EXCEPTION]: {ex.Message}");
            ApplicationModel.Model.Telemetry.TrackException(ex);
        }
    }
}
