/*
 * Raised when an entry's start time is, or would become, later than its end time.
 */
using System;

namespace iTimeKeep.Client.ViewModels.Model.Exceptions.StartAndEndTime
{
    public class StartTimeGreaterThatEndTimeException : Exception
    {
	    public StartTimeGreaterThatEndTimeException() { }
    }
}
