/*
 * Holds the string codes the client compares against service status values, grouped as errors,
 * warnings and updates. Each constant's value is the same text as its name, so a code read from a
 * response must match that text exactly.
 */
namespace iTK_UniversalCore.Code
{
    public class WellKnownNotifications
    {

        public class Errors
        {
            /// <summary>
            /// TimerController switches on response.Status.ErrorCode against BAD_CONNECTION, FAILED
            /// and READ_ONLY, and a C# string switch compares case-sensitively.
            /// </summary>
            public const string BAD_CONNECTION = "BAD_CONNECTION";
            public const string BAD_LOGIN = "BAD_LOGIN";
            public const string NOT_AUTHORIZED = "NOT_AUTHORIZED";
            public const string NO_USER_MAP = "NO_USER_MAP";
            public const string NO_BC = "NO_BC";
            public const string NO_BACKEND = "NO_BACKEND";
            public const string READ_ONLY = "READ_ONLY";
            public const string FAILED = "FAILED";
        }

        public class Warnings
        {
            public const string TIMECARD_ERRORS = "TIMECARD_ERRORS";
            public const string TIMER_LONG_RUNNING = "TIMER_LONG_RUNNING";
            public const string TIMERS_OLD_NOTENDED = "TIMERS_OLD_NOTENDED";
            public const string TIMECARD_DRAFTS = "TIMECARD_DRAFTS";

            public const string FILTER_ENGAGED = "FILTER_ENGAGED";
            public const string TIMECARDS_NEED_REFRESH = "TIMECARDS_NEED_REFRESH";

        }

        public class Updates
        {
            public const string SUBSCRIPTION_CUSTOM_1 = "SUBSCRIPTION_CUSTOM_1";
            public const string SUBSCRIPTION_CUSTOM_2 = "SUBSCRIPTION_CUSTOM_2";
            public const string SUBSCRIPTION_CUSTOM_3 = "SUBSCRIPTION_CUSTOM_3";

            public const string ITK_NEW_VERSION = "ITK_NEW_VERSION";
            public const string ITK_MAINTENANCE = "ITK_MAINTENANCE";
        }

    }
}
