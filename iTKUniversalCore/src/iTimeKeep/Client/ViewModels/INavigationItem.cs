/*
 * Declares a named navigation step whose Invoke receives the following step as an async delegate.
 */
using Splat;
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels
{
    public interface INavigationItem : IEnableLogger
    {
        string Name { get; }
        Task Invoke(System.Func<System.Threading.Tasks.Task> next);
    }
}
