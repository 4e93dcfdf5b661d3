/*
 * Declares enums in which some names alias existing values, so two spellings denote the same state
 * and compare equal.
 */
namespace iTimeKeep.Client
{
    public enum PeriodDateRanges
    {
        current,
        previous,
        This_Week,
        Default = current,
        AddOneMonth = previous
    }

    public enum KeyboardMessageAction
    {
        Dismiss,
        Show
    }

    public enum TimerStatus
    {
        DidNotStart,
        Running,
        Paused,
        Ended,
        NotCreated,
        Deleted,
        /// <summary>
        /// RUNNING equals Running (1) and STOPPED equals Ended (3); for such shared values,
        /// Enum.ToString may return either name.
        /// </summary>
        RUNNING = Running,
        PAUSED = Paused,
        STOPPED = Ended,
        CREATED = NotCreated,
        NOT_STARTED = DidNotStart,
    }

    public enum TimerHistoryStatus
    {
        Started,
        Paused,
        Resumed,
        Nudge,
        Reset,
        Ended,
        Reverted,
        Added,
        Stopped = Ended
    }
}
