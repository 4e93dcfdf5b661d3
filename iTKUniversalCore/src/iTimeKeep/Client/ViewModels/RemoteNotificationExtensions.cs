/*
 * Shows a two-button modal asking the user to turn on push notifications and runs optional
 * callbacks for each answer. When the current status is Denied, tapping activate opens a second OK
 * modal explaining that the settings page will follow. Pressing OK requests activation, runs the
 * activate callback and then opens settings. Otherwise activation is requested directly, followed
 * by the callback. The two methods differ only in their callbacks: one awaits Func<Task>
 * callbacks, the other calls plain Action callbacks.
 */
using System;
using System.Threading.Tasks;
// ReSharper disable StyleCop.SA1027
// ReSharper disable StyleCop.SA1028

namespace iTimeKeep.Client.ViewModels
{
    public static class RemoteNotificationExtensions
    {
        public static async Task RequestActivationAsync(this iTK_UniversalCore.IRemoteNotifications remoteNotifications, string caption, string body, string activateLabel, string dontActivateLabel, Func<Task> executeIfActivate = null, Func<Task> executeIfDontActivate = null)
        {
            // The view manager is resolved once and captured by the button lambdas, so the nested
            // OK modal opens through the same instance.
            var _viewManager = Factory.Resolve<IViewManager>();
            await _viewManager.OpenModalView(iTK_UniversalCore.ModalFactory.TwoButtons(
                            caption,
                            body,
                            activateLabel, dontActivateLabel, async () =>
                            {
                                // The notification status is read when the activate button is
                                // tapped, not when the dialog is built.
                                if (remoteNotifications.GetNotificationsStatus() == iTK_UniversalCore.UserResponseNotification.Denied)
                                {
                                    await _viewManager.OpenModalView(iTK_UniversalCore.ModalFactory.Ok("Enable Notifications", "The settings page will open next, please enable push notifications for iTimekeep", async () =>
                                    {
                                        await remoteNotifications.RequestActivate();

                                        if (executeIfActivate != null)
                                        {
                                            await executeIfActivate();
                                        }

                                        // Settings are opened only after the awaited callback has
                                        // finished.
                                        remoteNotifications.NavigateToSettings();
                                    }));
                                }
                                else
                                {
                                    // Without a Denied status no explanation modal is shown and no
                                    // navigation to settings happens.
                                    await remoteNotifications.RequestActivate();

                                    if (executeIfActivate != null)
                                    {
                                        await executeIfActivate();
                                    }
                                }
                            }, async () =>
                            {
                                // Declining only runs the optional callback. Activation is never
                                // requested on this path.
                                if (executeIfDontActivate != null)
                                {
                                    await executeIfDontActivate();
                                }
                            }));
        }

        /// <summary>
        /// Despite the name lacking Async, this returns a Task for the opened modal and is awaited
        /// like the method above.
        /// </summary>
        public static async Task RequestActivation(this iTK_UniversalCore.IRemoteNotifications remoteNotifications, string caption, string body, string activateLabel, string dontActivateLabel, Action executeIfActivate = null, Action executeIfDontActivate = null)
        {
            var _viewManager = Factory.Resolve<IViewManager>();
            await _viewManager.OpenModalView(iTK_UniversalCore.ModalFactory.TwoButtons(
                            caption,
                            body,
                            activateLabel, dontActivateLabel, async () =>
                            {
                                if (remoteNotifications.GetNotificationsStatus() == iTK_UniversalCore.UserResponseNotification.Denied)
                                {
                                    await _viewManager.OpenModalView(iTK_UniversalCore.ModalFactory.Ok("Enable Notifications", "The settings page will open next, please enable push notifications for iTimekeep", async () =>
                                    {
                                        await remoteNotifications.RequestActivate();

                                        // The Action callback runs synchronously, so any work it
                                        // starts in the background is not awaited before settings
                                        // open.
                                        executeIfActivate?.Invoke();

                                        remoteNotifications.NavigateToSettings();
                                    }));
                                }
                                else
                                {
                                    await remoteNotifications.RequestActivate();

                                    executeIfActivate?.Invoke();
                                }
                            }, () =>
                            {
                                // The button action returns a Task, so this lambda returns
                                // Task.CompletedTask after the synchronous callback.
                                executeIfDontActivate?.Invoke();

                                return Task.CompletedTask;
                            }));
        }
    }
}
