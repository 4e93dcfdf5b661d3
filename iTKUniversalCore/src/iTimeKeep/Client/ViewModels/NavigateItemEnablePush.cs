/*
 * Navigation step that asks the user to turn on notifications, only on the app's first launch and
 * only when notifications are not already enabled, then always moves the queue on.
 */
using System;
using System.Threading.Tasks;

using iTimeKeep.Client.Services;

using iTK_UniversalCore;

using Splat;


namespace iTimeKeep.Client.ViewModels
{
    public class NavigateItemEnablePush : INavigationItem, IEnableLogger
    {
        private readonly IRemoteNotifications _remoteNotifications;
        private readonly IVersionService _versionService;

        public NavigateItemEnablePush(
            IRemoteNotifications remoteNotifications = null,
            IVersionService versionService = null)
        {
            _remoteNotifications = remoteNotifications ?? Factory.Resolve<IRemoteNotifications>();
            _versionService = versionService ?? Factory.Resolve<IVersionService>();
        }

        /// <summary>
        /// Order is only used in the log line below; queue position comes from registration order.
        /// </summary>
        public int Order => 13;

        public string Name => "Navigate_EnablePush";

        public async Task Invoke(Func<Task> next)
        {  
            this.Log().Debug($"Executing Navigation Item {Order}: {Name}");

            // Both conditions must hold, so later launches never prompt here, even with
            // notifications still off.
            if (!_remoteNotifications.AreNotificationsEnabled() && _versionService.IsFirstLaunch())
            {
                await _remoteNotifications.RequestActivation(
                    "Get Notified",
                    "Enable notifications to get timekeeping alerts and reminders?", 
                    "Sure",
                    "Not Now");
            }

            // The next step runs after the request completes, whatever the user chose.
            await next();
        }
    }
}
