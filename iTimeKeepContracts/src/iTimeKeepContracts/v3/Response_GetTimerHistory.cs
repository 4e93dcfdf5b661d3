/*
 * Wraps timer history entries in a list that starts empty.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class Response_GetTimerHistory
    {
        public List<TimerHistory> TimerHistory { get; set; } = new List<TimerHistory>();
    }
}
