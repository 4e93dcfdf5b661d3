/*
 * Extension methods on IViewManager for common navigation. They read the top of the navigation
 * stack, send the user to SSO login, open calendar views and open the editor for a new time entry.
 * Others show errors in OK modals and reset the stack to My Time. Services are resolved through
 * Factory inside the methods, except ShowCalendarView, whose subscription service comes from the
 * caller. Both calendar methods mark infrastructure as legacy by the same test on the
 * subscription's billing API versions. LogAndDisplayError records the exception in telemetry and
 * then calls DisplayErrorWithoutTracking.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Code;
using iTK_UniversalCore.Controllers;
using iTK_UniversalCore.ViewModels;
using Splat;
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace iTK_UniversalCore
{
    public static class ViewManagerExtensions
    {
        /// <summary>
        /// The last entry of the navigation stack is the topmost view. The result is null when the
        /// stack is empty, so callers use the null-conditional operator.
        /// </summary>
        public static ViewModelBase TopViewModel(this IViewManager viewManager)
        {
            return viewManager.GetNavigationStack().LastOrDefault();
        }

        public static async Task AuthenticationFailedHandler(this IViewManager viewManager)
        {
            await viewManager.ReplaceView(new SSOLoginViewModel(
                vaultService: null,
                applicationController: null));
        }

        public static async Task ShowCustomCalendarView(
            this IViewManager viewManager,
            DateTime fromDate,
            DateTime toDate,
            PeriodMode chartType,
            bool isMissingTime = false,
            string title = "Calendar")
        {
            var subscriptionService = Factory.Resolve<ISubscriptionService>();
            // Legacy when BillingAPI is below 3 or Backend below 1. For example, BillingAPI 3 with
            // Backend 0 is legacy, while 3 with 1 is not. A null anywhere in this chain throws.
            var isLegacyInfrastructure = subscriptionService.CurrentSubscriptionInfo.Subscription.Version.BillingSystemAPI.BillingAPI < 3 || subscriptionService.CurrentSubscriptionInfo.Subscription.Version.BillingSystemAPI.Backend < 1;
            await viewManager.PushView(new CalendarFilteredViewModel(isLegacyInfrastructure, fromDate, toDate, chartType, isMissingTime, title));
        }

        public static async Task ShowCalendarView(this IViewManager viewManager, ISubscriptionService subscriptionService, bool isMissingTime = false)
        {
            var isLegacyInfrastructure = subscriptionService.CurrentSubscriptionInfo.Subscription.Version.BillingSystemAPI.BillingAPI < 3 || subscriptionService.CurrentSubscriptionInfo.Subscription.Version.BillingSystemAPI.Backend < 1;
            var calendar = new MonthlyStatsSimpleNonBillableViewModel(isLegacyInfrastructure, false, true);
            await viewManager.PushView(calendar);
            // Missing time goes the way of the calendar's Missing Time button, which asks for a
            // daily goal first when there is none.
            if (isMissingTime)
                await calendar.ShowMissingTimeCommand.ExecuteAsync();
        }

        /// <summary>
        /// The new entry model is created with the given date and origin; sendTimeCardBackForUpdate
        /// is passed on as allowsContinuousMode.
        /// </summary>
        public static async Task PushViewAddNewTimeEntry(this IViewManager viewManager, DateTime? defaultDate, string origin, bool sendTimeCardBackForUpdate = false)
        {
            var timecardService = Factory.Resolve<ITimeEntriesService>();
            var timecard = timecardService.CreateTimeEntryModel(date: defaultDate, createdFrom: origin);
            await viewManager.PushView(new EditTimeViewModel(timecard, allowsContinuousMode: sendTimeCardBackForUpdate));
        }

        public static async Task PushViewAddNewTimer(this IViewManager viewManager, DateTime? defaultDate, string origin, bool sendTimeCardBackForUpdate = false)
        {
            var timerService = Factory.Resolve<ITimerService>();
        }

        /// <summary>
        /// Shows the error in an OK modal and writes it only to the debug log, without telemetry.
        /// </summary>
        public static Task DisplayErrorWithoutTracking(this IViewManager viewManager, Exception ex)
        {
            LogHost.Default.Debug($"[EXCEPTION]: {ex.Message}");
            // Cases are checked top to bottom, and any exception type not listed falls to the
            // generic message, which includes ex.Message.
            switch (ex)
            {
                // API errors show the label and description carried in the exception's APIError
                // rather than the exception message.
                case ApiCallException apiEx:
                    return viewManager.OpenModalView(ModalFactory.Ok(
                        apiEx.APIError.ErrorLabel,
                        apiEx.APIError.ErrorDescription));
                case SocketException socketEx:
                    return viewManager.OpenModalView(ModalFactory.Ok(
                        "Connection error",
                        $"There was an unexpected error processing your request. Please try again and contact customer support if the problem persists. Additional information is included below:{Environment.NewLine}{Environment.NewLine}{ex.Message}"));
                case ImageTooLargeException imageEx:
                    return viewManager.OpenModalView(ModalFactory.Ok(
                        "Image too large",
                        $"This image is too large"));
                default:
                    return viewManager.OpenModalView(ModalFactory.Ok(
                        "Unexpected Error!",
                        $"There was an unexpected error processing your request. Please try again and contact customer support if the problem persists. Additional information is included below:{Environment.NewLine}{Environment.NewLine}{ex.Message}"));
            }
        }

        public static Task LogAndDisplayError(this IViewManager viewManager, Exception ex)
        {
            // The exception is tracked before the modal is requested.
            Factory.Resolve<ITelemetry>().TrackException(ex);
            return viewManager.DisplayErrorWithoutTracking(ex);
        }

        /// <summary>
        /// ReplaceStack drops the current navigation history; the default providers are added
        /// matter first, then work date.
        /// </summary>
        public static Task LoadMyTimeView(this IViewManager viewManager)
        {
            return viewManager.ReplaceStack(new MyTimeViewModel(
                                    TimecardDefaultValueProviderCollection.Create().Add(Factory.Resolve<DefaultMatterProvider>()).Add(Factory.Resolve<DefaultWorkDateProvider>()),
                                    subscriptionService: null));
                                
        }
    }
}
