/*
 * Contract for starting a timer with an interval and a boolean-returning callback.
 */
using System;
namespace iTimeKeep.Client.Services
{
    public interface ISystemTimer
    {
        void StartTimer(TimeSpan interval, Func<bool> timerTickCallback);
        int GetThreadId();
    }
}
