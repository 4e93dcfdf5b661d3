/*
 * Timer category types. TimerCategory ties an id and name to a subscription, a user and a
 * TimeColor made of an id, a name and an RGB string. Request_SetCategory sets or clears the
 * category on one time entry, and Request_AssignTimerCategory names a category by id and name.
 */
namespace iTimeKeepContracts.v3
{
    //{
    //    "categoryId": 6,
    //    "categoryName": "First Note",
    //    "subscriptionId": 1058,
    //    "userId": 10010,
    //    "timeColor":{ "colorId": 2,"colorName": "Green","rgb": "#009F48"}
    //}
    public class TimeColor
    {
        public int ColorId { get; set; }
        public string ColorName { get; set; }
        public string RGB { get; set; }
    }

    public class TimerCategory
    {
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        public int SubscriptionId { get; set; }
        public int UserId { get; set; }
        public TimeColor TimeColor { get; set; }
    }

    public class Request_SetCategory
    {
        public string TimeEntryId { get; set; }
        public int? CategoryId { get; set; } // if null, means Clear the category
    }

    public class Request_AssignTimerCategory
    {
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
    }
}
