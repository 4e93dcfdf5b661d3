using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using Newtonsoft.Json;

namespace ElvaVik.iTimeKeep.WebServices
{
    /// <summary>
    /// Sends the service requests over one shared HttpClient. The "_Safe" calls never throw: a failed
    /// connection comes back as the status BAD_CONNECTION, any other failure as FAILED.
    /// </summary>
    public static class HttpClientFactory
    {
        private static readonly object _lock = new object();
        private static HttpMessageHandler _handler;
        private static HttpClient _client;
        private static IHTTPLogger _logger = new NOOPHTTPLogger();

        /// <summary>
        /// Sends every later request through the given handler; null goes back to the default one.
        /// </summary>
        public static void InitHandler(HttpMessageHandler handler)
        {
            lock (_lock)
            {
                _handler = handler;
                Reset();
            }
        }

        /// <summary>
        /// Drops the shared client, so the next request starts with a new one.
        /// </summary>
        public static void Reset()
        {
            lock (_lock)
            {
                _client?.Dispose();
                _client = null;
            }
        }

        public static void SetHTTPLogger(IHTTPLogger logger)
        {
            _logger = logger ?? new NOOPHTTPLogger();
        }

        private static HttpClient GetClient()
        {
            lock (_lock)
            {
                return _client ?? (_client = _handler == null ? new HttpClient() : new HttpClient(_handler, false));
            }
        }

        /// <summary>
        /// Sends a request whose answer is a ServiceResponse envelope.
        /// </summary>
        public static async Task<ServiceResponse<T>> MakeServiceRequest_Safe<T>(HttpMethod method, string url, ServiceCallContext context, ContentHelper content, TimeSpan? timeout = null, List<NameValuePair> requestHeaders = null)
        {
            var sent = await Send(method, url, content, timeout, requestHeaders);
            if (sent.Item1 != null)
                return Utils.InitializeServiceResponse(default(T), sent.Item1);
            try
            {
                return JsonConvert.DeserializeObject<ServiceResponse<T>>(sent.Item2) ?? Utils.InitializeServiceResponse(default(T), Failed("Empty answer from " + url));
            }
            catch (Exception ex)
            {
                _logger.LogError(method.Method, url, DateTimeOffset.Now, ex);
                return Utils.InitializeServiceResponse(default(T), Failed(ex.Message));
            }
        }

        /// <summary>
        /// Sends a request whose answer is a plain body, and wraps it in a ServiceResponse.
        /// </summary>
        public static async Task<ServiceResponse<T>> MakeServiceRequest_WrapResponse_Safe<T>(HttpMethod method, string url, ContentHelper content, List<NameValuePair> requestHeaders = null)
        {
            var sent = await Send(method, url, content, null, requestHeaders);
            if (sent.Item1 != null)
                return Utils.InitializeServiceResponse(default(T), sent.Item1);
            try
            {
                return Utils.InitializeServiceResponse(string.IsNullOrWhiteSpace(sent.Item2) ? default(T) : JsonConvert.DeserializeObject<T>(sent.Item2));
            }
            catch (Exception ex)
            {
                return Utils.InitializeServiceResponse(default(T), Failed(ex.Message));
            }
        }

        /// <summary>
        /// Reads a web resource and checks that it holds the expected content: NOT_AUTHORIZED when
        /// it is refused or differs, FAILED when it cannot be reached.
        /// </summary>
        public static async Task<GenericError> CheckWebResourceAccess(string url, string expectedContent)
        {
            var sent = await Send(HttpMethod.Get, url, null, null, null);
            if (sent.Item1 != null)
                return sent.Item1.ErrorCode == "BAD_CONNECTION" ? Failed(sent.Item1.ErrorDescription) : Utils.CreateError("NOT_AUTHORIZED", sent.Item1.ErrorLabel, sent.Item1.ErrorDescription);
            if (!string.IsNullOrEmpty(expectedContent) && (sent.Item2 ?? "").Trim() != expectedContent.Trim())
                return Utils.CreateError("NOT_AUTHORIZED", "Not authorized", "The resource did not hold the expected content.");
            return Utils.CreateOKResponse();
        }

        /// <summary>
        /// Returns (error, body): error is null when the server answered with a success code.
        /// </summary>
        private static async Task<Tuple<GenericError, string>> Send(HttpMethod method, string url, ContentHelper content, TimeSpan? timeout, List<NameValuePair> requestHeaders)
        {
            var started = DateTimeOffset.Now;
            try
            {
                using (var message = new HttpRequestMessage(method, url))
                using (var cancel = new CancellationTokenSource(timeout ?? TimeSpan.FromSeconds(100)))
                {
                    message.Content = content?.CreateHttpContent();
                    foreach (var header in requestHeaders ?? new List<NameValuePair>())
                        message.Headers.TryAddWithoutValidation(header.Name, header.Value);

                    using (var response = await GetClient().SendAsync(message, cancel.Token).ConfigureAwait(false))
                    {
                        var body = response.Content == null ? "" : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        _logger.LogRequest(method.Method, url, started, DateTimeOffset.Now - started, ((int)response.StatusCode).ToString(), response.IsSuccessStatusCode);
                        if (response.IsSuccessStatusCode)
                            return Tuple.Create<GenericError, string>(null, body);
                        return Tuple.Create(Failed("The server answered " + (int)response.StatusCode + " " + response.ReasonPhrase), body);
                    }
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is OperationCanceledException || ex is WebException || ex is UriFormatException)
            {
                _logger.LogError(method.Method, url, started, ex);
                return Tuple.Create(Utils.CreateError("BAD_CONNECTION", "No Connection", "The server could not be reached: " + ex.Message), (string)null);
            }
        }

        private static GenericError Failed(string description)
        {
            return Utils.CreateError("FAILED", "Request Failed", description);
        }
    }
}
