/*
 * Exposes the current task scheduler's id and a repeating Xamarin.Forms timer, which keeps firing
 * while its callback returns true.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class SystemTimer : ISystemTimer
    {
        public int GetThreadId()
        {
            return TaskScheduler.Current.Id;
        }

        public void StartTimer(TimeSpan interval, Func<bool> timerTickCallback)
        {
            Device.StartTimer(interval, timerTickCallback) ;
        }
    }
}
