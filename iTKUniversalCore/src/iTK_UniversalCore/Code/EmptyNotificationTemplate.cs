/*
 * A notification fixed to the id "FAILED" at Error level, with nothing added.
 */
namespace iTK_UniversalCore.Code {
    public class EmptyNotificationTemplate : ApplicationNotification {
        public EmptyNotificationTemplate() : base("FAILED", ApplicationNotificationLevel.Error) {
        }
    }
}
