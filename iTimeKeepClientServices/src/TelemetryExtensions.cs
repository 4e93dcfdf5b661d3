/*
 * Telemetry helpers: one records a participants-added event, one sends a trace message, and the
 * rest turn an exception or the current subscription into short text tags. TrackingExceptionTags
 * picks a type-specific tag builder and falls back to a single type-name tag for any other type.
 * TrackSubscriptionInfo builds identifier signals from the subscription service's current state.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.Services
{
    public static class TelemetryExtensions
    {
        public static void TimecardParticipantsAdded(this ITelemetry telemetry, int participants)
        {
            var itemEventData = TelemetryEventData.Create("TimecardParticipantsAdded", "Event");
            itemEventData.AddProperty("ParticipantsAdded", participants);
            telemetry.TrackEvent(itemEventData);
        }

        /// <summary>
        /// Sends a message to the trace log as an error.
        /// </summary>
        public static void SendFullLogTrace(this ITelemetry telemetry, string message)
        {
            telemetry.TackTrace(message, 3, null);
        }

        public static IEnumerable<string> TrackingExceptionTags(this Exception ex)
        {
            // Cases are tried in order and also match derived types, so a subclass of
            // SocketException still gets socket tags. An unlisted type yields only its type name,
            // with no message.
            switch (ex)
            {
                case SocketException socketException:
                    return TrackingSocketExceptionTags(socketException);
                case ApiCallException apiCallException:
                    return TrackingApiCAllExceptionTags(apiCallException);
                case NavigationRendererException navigationRendererException:
                    return TrackingNavigationRendererException(navigationRendererException);
                default:
                    return TrackingAnotherException(ex);
            }
        }

        public static IEnumerable<string> TrackingApiCAllExceptionTags(this ApiCallException apiCallException)
        {
            // The ?. operators leave Label, Description, Error code and Internal error empty when
            // APIError is null, rather than throwing, because interpolating null produces an empty
            // string.
            return new List<string>
            {
                $"Message: {apiCallException.Message}",
                $"Source: {apiCallException.Source}",
                $"Label: {apiCallException.APIError?.ErrorLabel}",
                $"Description: {apiCallException.APIError?.ErrorDescription}",
                $"Error code: {apiCallException.APIError?.ErrorCode}",
                $"Internal error: {apiCallException.APIError?.InternalError}",
                $"Milliseconds elapsed {apiCallException.Milliseconds}"
            }
            ;
        }

        public static IEnumerable<string> TrackingSocketExceptionTags(this SocketException socketException)
        {
            return new List<string> {
                $"Message: {socketException.Message}",
                $"ErrorCode: {socketException.ErrorCode}",
                $"Source: {socketException.Source}",
                $"Native error code: {socketException.NativeErrorCode}"
            };
        }

        public static IEnumerable<string> TrackingNavigationRendererException(this NavigationRendererException navigationRendererException)
        {
            return new List<string>
            {
                $"Message: {navigationRendererException.BaseException.Message}",
                $"Page name: {navigationRendererException.PageName}"
            };
        }

        public static IEnumerable<string> TrackingAnotherException(this Exception ex)
        {
            // Only the runtime type's full name is recorded, for example "Exception type:
            // System.InvalidOperationException".
            return new List<string>
            {
                $"Exception type: {ex.GetType()}"
            };
        }

        public static IEnumerable<string> TrackSubscriptionInfo(this ITelemetry telemetry, ISubscriptionService subscriptionService)
        {
            // Yields zero, one or two signals: "S:" with the subscription id and "U:" with the
            // user id, each converted by iTimeKeepUtils.IntegerToGlobalString. A null
            // CurrentSubscriptionInfo gives an empty list.
            var signals = new List<string>();
            if(subscriptionService.CurrentSubscriptionInfo?.Subscription != null)
            {
                signals.Add("S:" + iTimeKeepUtils.IntegerToGlobalString(subscriptionService.CurrentSubscriptionInfo.Subscription.SubscriptionId));
            }
            if(subscriptionService.CurrentSubscriptionInfo?.User != null)
            {
                signals.Add("U:" + iTimeKeepUtils.IntegerToGlobalString(subscriptionService.CurrentSubscriptionInfo.User.UserId));
            }
            return signals;
        }
    }
}
