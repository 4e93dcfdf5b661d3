/*
 * Tests the web-service layer under the app: a token reader checked on hand-built tokens, and a
 * service proxy whose HTTP traffic goes through a recording handler placed in the shared client
 * factory. The proxy test checks the URL and JSON envelope it posts and the answer it parses. It
 * also checks that an HttpRequestException comes back as a BAD_CONNECTION status rather than as an
 * exception.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.SDK.v3;
using ElvaVik.iTimeKeep.WebServices;
using ElvaVik.iTimeKeep.WebServices.v3;
using iTimeKeepContracts.v3;
using Xunit;
using Utils = ElvaVik.iTimeKeep.WebServices.Utils;

// The app keeps static state (the HTTP client, the service registry, the Forms application): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace iTimeKeep.Tests
{
    public class ContractsTests
    {
        static string Token(long? exp, long? nbf)
        {
            // These are base64url segments without padding: '=' is trimmed, and '+' and '/' become
            // '-' and '_'.
            string Part(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            // A null exp or nbf leaves that claim out. For example, Token(now + 3600, null) has
            // sub and exp but no nbf.
            var claims = "{\"sub\":\"a\"" + (exp.HasValue ? ",\"exp\":" + exp : "") + (nbf.HasValue ? ",\"nbf\":" + nbf : "") + "}";
            return Part("{\"alg\":\"HS256\"}") + "." + Part(claims) + ".sig";
        }

        [Fact]
        public void JwtIsUsableOnlyWhenStartedAndNotAboutToExpire()
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // With a 120-second margin, expiry in an hour is fine but expiry in 60 seconds counts
            // as soon. An nbf ten seconds ago has started, one ten minutes ahead has not, and a
            // missing nbf counts as started. An empty token counts as expired.
            var fresh = new QuickJWT(Token(now + 3600, now - 10));
            Assert.False(fresh.IsExpiredOrWillExpireSoon(120));
            Assert.False(fresh.IsNotYetValid());
            Assert.True(new QuickJWT(Token(now + 60, now - 10)).IsExpiredOrWillExpireSoon(120));
            Assert.True(new QuickJWT(Token(now + 3600, now + 600)).IsNotYetValid());
            Assert.False(new QuickJWT(Token(now + 3600, null)).IsNotYetValid());
            Assert.True(new QuickJWT("").IsExpiredOrWillExpireSoon());
        }

        /// <summary>
        /// Keeps the last request's URL and body and answers through Answer, which may throw to act
        /// as a network failure.
        /// </summary>
        class Recorder : HttpMessageHandler
        {
            public string Url, Body;
            public Func<HttpResponseMessage> Answer;
            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Url = request.RequestUri.ToString();
                Body = await request.Content.ReadAsStringAsync();
                return Answer();
            }
        }

        [Fact]
        public async Task ProxyPostsTheEnvelopeAndTurnsALostConnectionIntoBadConnection()
        {
            var handler = new Recorder { Answer = () => new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("{\"Status\":{\"ErrorCode\":\"OK\"},\"Response\":\"US\"}") } };
            // The factory's handler is shared static state, so the finally block resets it with
            // null even when an assertion fails.
            HttpClientFactory.InitHandler(handler);
            try
            {
                var proxy = new ServiceWrapper_AuthenticationManagement("https://host.example/rest/services/", noInternet: true);
                var request = Utils.InitializeServiceRequest(new ServiceCallContext(), "a@b.example");
                var answer = await proxy.GetRegionDataCenter(request);
                Assert.Equal("https://host.example/rest/services/itimekeep/v3/auth/regiondatacenterFORCETHROW", handler.Url);
                Assert.Contains("\"Request\":\"a@b.example\"", handler.Body);
                Assert.Equal("US", answer.Response);

                // The second call must not throw. The lost connection returns a status that
                // Utils.IsError treats as an error.
                handler.Answer = () => throw new HttpRequestException("unreachable");
                var lost = await proxy.GetRegionDataCenter(request);
                Assert.Equal("BAD_CONNECTION", lost.Status.ErrorCode);
                Assert.True(Utils.IsError(lost.Status));
            }
            finally
            {
                HttpClientFactory.InitHandler(null);
            }
        }
    }
}
