using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Splat;


namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// Manages execution of <see cref="INavigationItem"/>.
    /// </summary>
    public class NavigationQueueManager : IEnableLogger
    {
        #region variables

        /// <summary>
        /// Factories are stored instead of instances, so each step is built fresh when it becomes
        /// the head of the queue.
        /// </summary>
        private readonly List<Func<INavigationItem>> _navigationItems;
        /// <summary>
        /// The lock is static, so every manager instance shares it.
        /// </summary>
        private static readonly object LockObject = new object();
        /// <summary>
        /// Raised by Clear, so a step started before it cannot move on the queue set up after it.
        /// </summary>
        private int _generation;
        #endregion        
        /// <summary>
        /// When it's true prevents navigation continuation.
        /// </summary>
        public bool NavigationSuspended { get; private set; }

        /// <summary>
        /// It's true when navigation stopped by suspension.
        /// </summary>
        private bool NavigationPending { get; set; }

        public NavigationQueueManager()
        {                        
            _navigationItems = new List<Func<INavigationItem>>();       
        }
        
        /// <summary>
        /// Executes <see cref="INavigationItem"/> located at first position in the queue.
        /// </summary>
        public async Task NavigateNext(bool log = false)
        {
            if (log)
            {
                this.Log().Debug("Navigating");
            }

            INavigationItem item = null;
            int generation;
            lock (LockObject)
            {
                // While suspended, the request is remembered and replayed once by
                // ResumeNavigation.
                if (NavigationSuspended)
                {
                    NavigationPending = true;

                    if (log)
                    {
                        this.Log().Debug("NavigationSuspended, setting [NavigationPending = true]");
                    }

                    return;
                }

                generation = _generation;
                var nextItem = _navigationItems.FirstOrDefault();
                if (nextItem == null)
                {
                    return;
                }

                // The head is built but not removed; it is removed only when its step calls
                // next().
                item = nextItem();
                if (item == null)
                {
                    return;
                }

                if (log)
                {
                    this.Log().Debug("Navigating Next: " + item.Name);
                }
            }

            // Invoke runs outside the lock so a step can await UI work without blocking suspend or
            // resume.
            await item.Invoke(() =>
            {
                // After Clear, a late next() from a stale step does nothing, even once the queue
                // is set up again.
                if (IsNavigationStarted && generation == _generation)
                {
                    // This removal is not under the lock.
                    _navigationItems.RemoveAt(0);
                    return NavigateNext(log);
                }

                return Task.FromResult(0);
            });
        }

        /// <summary>
        /// Registers an item to be executed when starting to navigate.
        /// </summary>
        /// <param name="item">The item to register.</param>
        /// <returns>Self to allow navigation setup fluent syntax.</returns>
        public NavigationQueueManager RegisterNavigationItem(Func<INavigationItem> item)
        {
            _navigationItems.Add(item);

            return this;
        }

        /// <summary>
        /// Stops navigating until resumed.
        /// </summary>
        public void SuspendNavigation()
        {
            lock (LockObject)
            {
                // Suspending twice does nothing, so a pending flag that is already set is kept.
                if (NavigationSuspended)
                {
                    return;
                }

                NavigationSuspended = true;
                NavigationPending = false;
            }
        }

        /// <summary>
        /// Resumes navigation.
        /// </summary>
        public async Task ResumeNavigation()
        {
            bool resumeNavigation = false;
            lock (LockObject)
            {
                if (!NavigationSuspended)
                {
                    return;
                }

                NavigationSuspended = false;

                if (NavigationPending)
                {
                    resumeNavigation = true;
                    NavigationPending = false;
                }
            }

            // Navigation resumes without logging, whatever the original call asked for.
            if (resumeNavigation)
            {
                await NavigateNext();
            }
        }

        /// <summary>
        /// Clears all navigation items so it can be setup again.
        /// </summary>
        public void Clear()
        {
            // Items are removed while a step may still be running; that step's next() then sees
            // a new generation.
            _generation++;
            _navigationItems.Clear();
        }

        /// <summary>
        /// Whether navigation is started or not.
        /// </summary>
        public bool IsNavigationStarted => _navigationItems.Any();
    }
}
