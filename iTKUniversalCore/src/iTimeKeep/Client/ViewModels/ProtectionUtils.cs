/*
 * Runs a call and, if it throws, logs the exception through Splat's LogHost and returns the result
 * of a fallback call instead. The Until variants apply this protection only up to a given time.
 * After that time they write a console note and run the call unprotected, so its exceptions
 * propagate to the caller.
 */
using System;
using System.Threading.Tasks;
using Splat;

namespace iTimeKeep.Client.ViewModels
{
    public static class ProtectionUtils
    {
        public static async Task<T> ProtectCall<T>(this Func<Task<T>> call, Func<Task<T>> protectedCall)
        {
            // The fallback runs after the try/catch rather than inside it. Exceptions thrown by
            // protectedCall are therefore neither logged nor caught here.
            bool has_exception = false;
            try
            {
                return await call();
            }
            catch (Exception ex)
            {
                // Any exception type is caught and logged with its own message before the fallback
                // runs.
                LogHost.Default.Error(ex, ex.Message);

                has_exception = true;
            }

            if (has_exception)
            {
                return await protectedCall();
            }

            return default(T);
        }

        public static T ProtectCall<T>(this Func<T> call, Func<T> protectedCall)
        {
            bool has_exception = false;
            try
            {
                return call();
            }
            catch (Exception ex)
            {
                LogHost.Default.Error(ex, ex.Message);

                has_exception = true;
            }

            if (has_exception)
            {
                return protectedCall();
            }

            return default(T);
        }

        public static async Task<T> ProtectCallUntil<T>(this Func<Task<T>> call, Func<Task<T>> protectedCall, DateTime until)
        {
            // The comparison uses local time from DateTime.Now. Once that is past until, the
            // call's exceptions reach the caller.
            if (DateTime.Now > until)
            {
                Console.WriteLine("Remove this protection in this call " + call.GetType().Name);
                return await call();
            }

            return await call.ProtectCall(protectedCall);
        }

        public static T ProtectCallUntil<T>(this Func<T> call, Func<T> protectedCall, DateTime until)
        {
            if (DateTime.Now > until)
            {
                // The note names the delegate's runtime type, which for a lambda is its delegate
                // type rather than the target method.
                Console.WriteLine("Remove this protection in this call " + call.GetType().Name);
                return call();
            }

            return call.ProtectCall(protectedCall);
        }
    }
}
