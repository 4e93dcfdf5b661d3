/*
 * Debounces a string callback with one static stopwatch and call counter shared by every caller,
 * so each new call restarts the wait for all pending calls, whatever their input.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels.Extensions
{
    public static class Debouncer
    {
        private static Stopwatch _sw = new Stopwatch();
        private static int _debounceTime;
        private static int _callCount;

        public static async Task DelayProcessing(this string input, Action<string> callback, int delay = 300)
        {
            _debounceTime = delay;
            _callCount++;
            var currentCount = _callCount;
            _sw.Restart();

            while (_sw.ElapsedMilliseconds < _debounceTime)
            {
                await Task.Delay(10).ConfigureAwait(true);
            }

            // Only the newest call passes: for two calls 100 ms apart, both wait until 300 ms
            // after the second, and the first sees count 2 instead of 1 and drops.
            if (currentCount == _callCount)
            {
                callback(input);
                _callCount = 0;
            }
        }
    }
}
