/*
 * Defines a notification that carries a label, a command label and an async command, plus a
 * handler that raises a notification against a parent notification or clears it.
 */
namespace iTK_UniversalCore.Code
{
    public interface IApplicationNotification
    {
        string Label { get; set; }
        string CommandLabel { get; set; }
        AsyncCommand ActionCommand { get; set; }
        void CheckStatus();
    }

    public interface INotificationHandler
    {
        void Raise(IApplicationNotification parentNotification);
        void Clear();
    }
}
