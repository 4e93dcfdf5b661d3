using System.Collections.Generic;

namespace iTK_UniversalCore
{
    /// <summary>
    /// The analytics service of the phone (events, purchases, user attributes); the platform supplies it.
    /// </summary>
    public interface IAppBoy
    {
        void FlushData();
        void LogCustomEvent(string name, Dictionary<string, object> properties);
        void LogPurchase(string productIdentify, string currencyCode, decimal price, int quantity);
        void SetUserCustomAttribute(string name, object val);
        void SetUserData(string userId, string email, string country, string firstName, string lastName);
    }
}
