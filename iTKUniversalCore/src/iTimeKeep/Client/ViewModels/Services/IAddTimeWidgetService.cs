/*
 * Processes an add-time widget, given the next async step, and returns a bool.
 */
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels.Services
{
    public interface IAddTimeWidgetService
    {
        bool ProcessAddTimeWidget(System.Func<Task> next);
    }
}
