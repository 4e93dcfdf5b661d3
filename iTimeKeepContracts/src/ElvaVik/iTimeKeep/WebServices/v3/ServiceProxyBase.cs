/*
 * Base for service proxies that POST a serialized request to a URL built from a base address, a
 * subclass route prefix and a route. Post calls GetFullURL, serializes the request and runs the
 * HTTP call on a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.WebServices.v3;
using iTimeKeepContracts.v3;

namespace ElvaVik.iTimeKeep.WebServices.v3 {
    public abstract class ServiceProxyBase {
        public bool SimulateNoInternet { get; set; }

        protected string BaseURL { get; set; } = "";

        protected abstract string GetRoutePrefix();

        public ServiceProxyBase(string baseURL, bool noInternet = false) {
            BaseURL = baseURL;
            SimulateNoInternet = noInternet;
        }

        protected virtual string GetFullURL(string relativeURL) {
            // Parts are joined as given with no separator added, so the base, prefix and route
            // must carry their own slashes.
            string url = BaseURL + GetRoutePrefix() + relativeURL;

            if (SimulateNoInternet) {
                // Appended after the route, so every URL built here changes while the offline
                // simulation is on.
                url += "FORCETHROW";
            }

            return url;
        }

        public virtual async Task<ServiceResponse<TResponse>> Post<TRequest, TResponse>(ServiceRequest<TRequest> request, string route, List<NameValuePair> requestHeaders = null) {
            string fullUrl = GetFullURL(route);

            ContentHelper content = ContentHelperSimple.Create().Add("", ContentHelper.QuickSerialize(request, true));

            return await Task.Run(() => HttpClientFactory.MakeServiceRequest_Safe<TResponse>(System.Net.Http.HttpMethod.Post, fullUrl, request.CallContext, content, null, requestHeaders));
        }
    }
}
