/*
 * Names the timer control buttons: play, resume, stop, end and nudge.
 */
namespace iTimeKeep
{
    public enum ButtonNames
    {
        Play,
            Resume,
        Stop,
        End,
        Nudge
    }
}
