using System;
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// Represents an element to be executed inside a <see cref="NavigationQueueManager"/>.
    /// </summary>
    public interface INavigationItem
    {
        /// <summary>
        /// Represents the name of this task <see cref="INavigationItem"/>.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Executes its behaviour and proceeds by calling <paramref name="next"/>.
        /// </summary>
        /// <param name="next">When this operation is expected to be completed.</param>
        Task Invoke(Func<Task> next);
    }
}
