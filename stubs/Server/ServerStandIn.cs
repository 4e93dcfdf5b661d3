// STAND-IN for the app maker's iTimeKeep web API server (the "Alvatia web API" behind
// https://services.hostedsvc.example/rest/services/ and .../sso/services/), which cannot be had.
// A small working replacement: it serves the routes the app's web client calls (sign-in,
// subscriptions, properties, device registration, delegation, time entries, timers, timer
// templates, matters and code lists, stats) and the SAML sign-in page (its sign-in provider, a
// plain stand-in), keeps its state in memory, seeded from seed.json beside it, and does the real
// work on that state (tokens, storing and versioning entries, submit/release, one running timer
// per user, matter constraints, search, stats). It listens on
// 127.0.0.1 only; the app reaches it through an HttpMessageHandler that sends the fixed hosts here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace iTimeKeep.Stubs.Server
{
    // Starts and stops the stand-in, as its own program (Main) or inside a test process (Start).
    public sealed class ServerStandIn
    {
        readonly WebApplication _app;

        ServerStandIn(WebApplication app, StandInState state)
        {
            _app = app;
            State = state;
            BaseUrl = app.Urls.First().TrimEnd('/');
        }

        public string BaseUrl { get; private set; } // "http://127.0.0.1:PORT"
        public StandInState State { get; private set; }

        // Where the stand-in tells what it does (calls, verification codes, reset mails): standard
        // error when run as a program; null, the default inside tests, keeps it quiet.
        public static Action<string> Log { get; set; }

        // Starts on 127.0.0.1:port (0 = a free port) with the state read from dataFile (default:
        // seed.json beside the assembly).
        public static ServerStandIn Start(int port = 0, string dataFile = null)
        {
            var state = StandInState.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture));
            var app = builder.Build();
            app.Run(new Routes(state).Handle);
            app.StartAsync().GetAwaiter().GetResult();
            return new ServerStandIn(app, state);
        }

        public async Task StopAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
        }

        // dotnet run --project stubs/Server -- [--port 5080] [--data seed.json]
        public static async Task<int> Main(string[] args)
        {
            int port = 5080;
            string dataFile = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[++i], CultureInfo.InvariantCulture);
                else if (args[i] == "--data")
                    dataFile = Path.GetFullPath(args[++i]);
            }
            Log = Console.Error.WriteLine;
            var server = Start(port, dataFile);
            Console.WriteLine("listening on " + server.BaseUrl);
            await server._app.WaitForShutdownAsync();
            return 0;
        }
    }

    // An error answer: its status and, for some routes, a payload that goes with it.
    public sealed class ServiceFault : Exception
    {
        public ServiceFault(string code, string label, string description, object response = null)
            : base(description)
        {
            Status = new GenericError { ErrorCode = code, ErrorLabel = label, ErrorDescription = description };
            Response = response;
        }

        public GenericError Status { get; private set; }
        public object Response { get; private set; }
    }

    // One call as a route sees it.
    public sealed class Call
    {
        public ServiceCallContext Context { get; set; }
        public JToken Request { get; set; }
        public string Authorization { get; set; } // the Authorization header (sign-in provider's bearer)
        public StandInUser Caller { get; set; } // the signed-in user
        public StandInUser Actor { get; set; } // whom the call acts for: the caller, or a delegate's principal
        public StandInSubscription Subscription { get; set; }

        public T Body<T>()
        {
            if (Request == null || Request.Type == JTokenType.Null)
                return typeof(T) == typeof(string) ? (T)(object)"" : default(T);
            return Request.ToObject<T>(JsonSerializer.CreateDefault());
        }
    }

    // The route table, and what every route shares: the envelope, the token and the access checks.
    public sealed partial class Routes
    {
        const string Prefix = "itimekeep/v3/";

        enum Access
        {
            Anonymous, // sign-in routes
            User, // a valid token, no subscription yet
            Subscription // a valid token and a subscription the user belongs to
        }

        sealed class Route
        {
            public Access Access;
            public Func<Call, object> Handler;
        }

        readonly StandInState _state;
        readonly Dictionary<string, Route> _routes = new Dictionary<string, Route>(StringComparer.OrdinalIgnoreCase);

        public Routes(StandInState state)
        {
            _state = state;
            AddAccountRoutes();
            AddTimeEntryRoutes();
            AddMatterRoutes();
        }

        void Add(string route, Func<Call, object> handler, Access access = Access.Subscription)
        {
            _routes[route] = new Route { Access = access, Handler = handler };
        }

        // A route whose answer is Empty.
        void AddAction(string route, Action<Call> action) => Add(route, c =>
        {
            action(c);
            return new Empty();
        });

        static ServiceFault Fault(string code, string label, string description, object response = null) => new ServiceFault(code, label, description, response);

        static ServiceFault NotFound(string what, string id) => Fault("FAILED", what + " not found", "There is no " + what.ToLowerInvariant() + " '" + id + "'.");

        // The route is the path after "itimekeep/v3/", whatever base comes before it. Every answer
        // is HTTP 200 with a ServiceResponse; only Status.ErrorCode "OK" is a success.
        public async Task Handle(HttpContext http)
        {
            var path = http.Request.Path.Value ?? "";
            if (HttpMethods.IsGet(http.Request.Method) && path.StartsWith("/sso/saml/", StringComparison.OrdinalIgnoreCase))
            {
                await SamlSignInPage(http);
                return;
            }
            var at = path.IndexOf(Prefix, StringComparison.OrdinalIgnoreCase);
            var name = at < 0 ? path.Trim('/') : path.Substring(at + Prefix.Length).Trim('/');
            var envelope = new ServiceResponse<object>();
            string answer = null;
            try
            {
                if (!HttpMethods.IsPost(http.Request.Method) || at < 0 || !_routes.TryGetValue(name, out var route))
                    throw Fault("NOT_SUPPORTED", "Not supported", "The server does not offer '" + name + "'.");
                var call = await ReadCall(http);
                lock (_state.Sync)
                {
                    Authorize(call, route.Access);
                    envelope.Response = route.Handler(call);
                    // Written out under the lock, as the answer may hold stored objects.
                    answer = JsonConvert.SerializeObject(envelope);
                }
            }
            catch (ServiceFault fault)
            {
                envelope.Status = fault.Status;
                envelope.Response = fault.Response;
            }
            catch (Exception ex)
            {
                envelope.Status = new GenericError { ErrorCode = "FAILED", ErrorLabel = "Request failed", ErrorDescription = "The request could not be carried out: " + ex.Message };
                envelope.Response = null;
            }
            if (answer == null)
                lock (_state.Sync)
                    answer = JsonConvert.SerializeObject(envelope);
            ServerStandIn.Log?.Invoke("POST " + name + " -> " + envelope.Status.ErrorCode);
            http.Response.StatusCode = 200;
            http.Response.ContentType = "application/json; charset=utf-8";
            await http.Response.WriteAsync(answer);
        }

        // Reads the ServiceRequest: raw JSON, or a form whose one field holds the JSON. Dates stay
        // the strings that were sent.
        static async Task<Call> ReadCall(HttpContext http)
        {
            string body;
            if (http.Request.HasFormContentType)
                body = (await http.Request.ReadFormAsync()).Select(f => f.Value.ToString()).FirstOrDefault() ?? "";
            else
                using (var reader = new StreamReader(http.Request.Body))
                    body = await reader.ReadToEndAsync();
            var json = new JsonTextReader(new StringReader(string.IsNullOrWhiteSpace(body) ? "{}" : body)) { DateParseHandling = DateParseHandling.None };
            var request = JObject.Load(json);
            return new Call
            {
                Context = request["CallContext"]?.ToObject<ServiceCallContext>() ?? new ServiceCallContext(),
                Request = request["Request"],
                Authorization = http.Request.Headers["Authorization"].ToString()
            };
        }

        // The token (else BAD_LOGIN), the subscription (NOT_AUTHORIZED; NO_BC when not available)
        // and, when TargetUserId names another user, that the caller is that user's approved
        // delegate (else NOT_AUTHORIZED).
        void Authorize(Call call, Access access)
        {
            if (access == Access.Anonymous)
                return;
            call.Caller = call.Actor = _state.ReadToken(call.Context.Credentials?.AuthenticationToken);
            if (call.Caller == null)
                throw Fault("BAD_LOGIN", "Session expired", "Your sign-in is no longer valid. Please sign in again.");
            if (access == Access.User)
                return;

            var mine = _state.Subscriptions.Where(s => s.Member(call.Caller.UserId) != null).ToList();
            call.Subscription = call.Context.TargetSubscriptionId > 0
                ? mine.FirstOrDefault(s => s.SubscriptionId == call.Context.TargetSubscriptionId)
                : mine.OrderByDescending(s => s.IsAvailable).FirstOrDefault();
            if (call.Subscription == null)
                throw Fault("NOT_AUTHORIZED", "Not authorized", "You have no access to this subscription.");
            if (!call.Subscription.IsAvailable)
                throw Fault("NO_BC", "Subscription unavailable", "The subscription '" + call.Subscription.SubscriptionName + "' is not available at the moment.");

            var target = call.Context.TargetUserId;
            if (target > 0 && target != call.Caller.UserId)
            {
                if (!call.Subscription.Delegations.Any(d => d.Approved && d.PrincipalUserId == target && d.DelegateUserId == call.Caller.UserId)
                    || call.Subscription.Member(target) == null)
                    throw Fault("NOT_AUTHORIZED", "Not authorized", "You are not allowed to keep time for this user.");
                call.Actor = _state.FindUser(target);
            }
        }
    }
}
