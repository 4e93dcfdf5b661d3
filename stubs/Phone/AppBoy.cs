// Stands in for the phone's analytics service, Braze/AppBoy (not available here): each call is
// recorded in memory and nothing is sent.
using System.Collections.Generic;
using iTK_UniversalCore;

namespace iTimeKeep.PhoneStandIn
{
    public class AppBoy : IAppBoy
    {
        public class Call { public string Method; public object[] Arguments; public override string ToString() => Method + "(" + string.Join(", ", Arguments) + ")"; }

        readonly List<Call> _calls = new List<Call>();

        public IReadOnlyList<Call> Calls { get { lock (_calls) return _calls.ToArray(); } }

        void Record(string method, params object[] arguments) { lock (_calls) _calls.Add(new Call { Method = method, Arguments = arguments }); }

        public void FlushData() => Record(nameof(FlushData));
        public void LogCustomEvent(string name, Dictionary<string, object> properties) => Record(nameof(LogCustomEvent), name, properties);
        public void LogPurchase(string productIdentify, string currencyCode, decimal price, int quantity) => Record(nameof(LogPurchase), productIdentify, currencyCode, price, quantity);
        public void SetUserCustomAttribute(string name, object val) => Record(nameof(SetUserCustomAttribute), name, val);
        public void SetUserData(string userId, string email, string country, string firstName, string lastName) => Record(nameof(SetUserData), userId, email, country, firstName, lastName);
    }
}
