/*
 * Builds structured events for an external event log. CreateEvent fills the standard fields from
 * the current UTC time, the signed-in user and the service trace id, then returns an
 * ExternalEventEntry. Chained AddProperty and AddObject calls on that entry append name/value
 * pairs to CustomInfo.
 */
namespace iTK_UniversalCore.Code
{
    using ElvaVik.iTimeKeep.WebServices;
    using iTimeKeep.Client;
    using iTimeKeepContracts.v3;
    using System;
    using System.Runtime.CompilerServices;
    public class ExternalEventEntry : ExternalEventInformation
    {
        public ExternalEventEntry AddProperty(string propertyName, string propertyValue)
        {
            this.CustomInfo.Add(new NameValuePair() { Name = propertyName, Value = propertyValue });
            return this;
        }
        public ExternalEventEntry AddObject(string propertyName, object propertyObject)
        {
            // Any object is turned into a string with ContentHelper.QuickSerialize, so it can be
            // attached as a plain property value.
            string propertyValue = ContentHelper.QuickSerialize(propertyObject, true);
            return this.AddProperty(propertyName, propertyValue);
        }
}

    public class ExternalEventLogHelper
    {
        /// <summary>
        /// Level is stored as the int value, so severity runs numerically from Debug (10) to Fatal
        /// (50) whatever the declaration order; Error, the CreateEvent default, is stored as 40.
        /// </summary>
        public enum EventLevel
        {
            Fatal = 50,
            Info=20,
            Warn = 30,
            Error = 40,
            Debug = 10,
        }
        public static ExternalEventEntry CreateEvent(string message, ExternalEventLogHelper.EventLevel level = EventLevel.Error, [CallerMemberName] string callingMethodName = "")
        {
            return new ExternalEventEntry
            {
                EventTimeUTC = iTimeKeepUtils.FormatUTCDateTime(DateTime.UtcNow),
                Level = (int)level,
                UserId = ApplicationModel.Model.UserId,
                TraceId = iTimeKeepUtils.ServiceCallTraceId,
                Source = "iTimekeep X",
                Location = callingMethodName,
                Message = message,
                Description = "",
            };
        }
    }
}
