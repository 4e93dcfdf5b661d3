/*
 * Lets any ICommand raise its can-execute change when it implements IRaiseCanExecuteChanged; other
 * commands are silently ignored.
 */
using System.Windows.Input;

namespace iTK_UniversalCore
{
    public static class CommandExtensions
    {
        public static void RaiseCanExecuteChanged(this ICommand command)
        {
            var canRaise = command as IRaiseCanExecuteChanged;
            canRaise?.RaiseCanExecuteChanged();
        }
    }
}
