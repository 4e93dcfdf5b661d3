using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace ElvaVik.iTimeKeep.WebServices
{
    /// <summary>
    /// The body of a request: named text parts. A single unnamed part is sent as it is (JSON);
    /// named parts are sent as a form.
    /// </summary>
    public class ContentHelper
    {
        protected readonly List<KeyValuePair<string, string>> Parts = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Serializes an object to JSON; with ignoreNulls, properties whose value is null are left out.
        /// </summary>
        public static string QuickSerialize(object value, bool ignoreNulls = false)
        {
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings { NullValueHandling = ignoreNulls ? NullValueHandling.Ignore : NullValueHandling.Include });
        }

        public virtual HttpContent CreateHttpContent()
        {
            if (Parts.Count == 1 && string.IsNullOrEmpty(Parts[0].Key))
                return new StringContent(Parts[0].Value, Encoding.UTF8, "application/json");
            return new FormUrlEncodedContent(Parts);
        }
    }

    public class ContentHelperSimple : ContentHelper
    {
        public static ContentHelperSimple Create()
        {
            return new ContentHelperSimple();
        }

        public ContentHelperSimple Add(string name, string value)
        {
            Parts.Add(new KeyValuePair<string, string>(name, value));
            return this;
        }
    }
}
