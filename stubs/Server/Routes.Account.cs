using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.SDK.v3.Models;
using iTimeKeepContracts.v3;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace iTimeKeep.Stubs.Server
{
    // Sign-in, subscriptions, properties, device registration, delegation, profile and the small
    // per-subscription lists.
    public sealed partial class Routes
    {
        void AddAccountRoutes()
        {
            // Sign-in (itimekeep/v3/auth/..., under rest/services or sso/services): no token needed.
            Add("auth/regiondatacenter", c => _state.FindUser(c.Body<string>())?.Region ?? "US", Access.Anonymous);
            Add("auth/signininformation", c => new SignInInfo
            {
                Authority = _state.FindUser(c.Body<string>())?.Authority ?? SignInInfo.Authorities.Alvatia,
                Version = SignInInfo.Versions.V2
            }, Access.Anonymous);
            Add("auth/authenticate", Authenticate, Access.Anonymous);
            Add("auth/authenticatesso", AuthenticateSso, Access.Anonymous);
            Add("auth/forgotpassword", ForgotPassword, Access.Anonymous);
            Add("forgotpassword", ForgotPassword, Access.Anonymous);
            Add("auth/saml/authnrequest", SamlAuthnRequest, Access.Anonymous);
            Add("auth/getversion", c => Version(), Access.Anonymous);
            Add("getversion", c => Version(), Access.Anonymous);
            Add("auth/test", c => new TestBatteryResults
            {
                Results = (c.Body<TestBattery>() ?? new TestBattery()).Tests.Select(t => new TestResult
                {
                    Source = t,
                    Status = t.Name == "ping" ? new GenericError() : new GenericError { ErrorCode = "NOT_SUPPORTED", ErrorLabel = "Unknown test", ErrorDescription = "Only the test 'ping' is known." }
                }).ToList()
            }, Access.Anonymous);

            Add("subscriptions/get", GetSubscriptions, Access.User);
            Add("properties/getvalues", GetProperties);
            Add("properties/setvalues", SetProperties);
            AddAction("properties/apptrackingdenied", c => c.Subscription.SetProperty(c.Caller.UserId, "Itk.AppTrackingPermissionDenied", c.Body<bool>() ? "true" : "false"));
            Add("system/getbrazeblacklist", c => c.Subscription.BrazeBlacklist);
            Add("globalinformation", c =>
            {
                var info = JsonConvert.DeserializeObject<GlobalInformation>(JsonConvert.SerializeObject(c.Subscription.GlobalInformation));
                info.Abbreviations.AddRange(Shortcuts(c));
                return info;
            });
            Add("calendarstatuspreferences/get", c => c.Subscription.CalendarStatusPreferences);
            Add("lookup/get", c => c.Subscription.Lookups.Where(l => string.Equals(l.Kind, c.Body<string>(), StringComparison.OrdinalIgnoreCase)).ToList());
            // A Thrive goal only where a Thrive policy is set up; otherwise the user's own goal stays theirs to change.
            Add("dailygoal/get", c => new Response_ThrivePeriodGoal
            {
                HasThriveGoal = c.Subscription.Property(c.Actor.UserId, "iTK.Thrive.Policy.IsConfigured") == "true" && c.Subscription.DailyGoal(c.Actor.UserId) > 0,
                GoalHours = c.Subscription.DailyGoal(c.Actor.UserId), FiscalYearStartMonth = 1
            });
            Add("timecards/gettimercategoriesforuser", c => c.Subscription.TimerCategories.Select(t => new TimerCategory
            {
                CategoryId = t.CategoryId, CategoryName = t.CategoryName, SubscriptionId = c.Subscription.SubscriptionId, UserId = c.Actor.UserId, TimeColor = t.TimeColor
            }).ToList());

            AddAction("profile/update", UpdateProfile);
            Add("avatar/uploadimage", UploadAvatar);
            AddAction("avatar/deleteImage", c => c.Caller.AvatarImage = "");
            Add("support/createticket", c =>
            {
                var ticket = c.Body<Request_OpenSupportTicket>() ?? new Request_OpenSupportTicket();
                if (string.IsNullOrWhiteSpace(ticket.UserMessage))
                    throw Fault("FAILED", "Ticket not opened", "A support ticket needs a description of the problem.");
                var number = _state.NewId();
                ServerStandIn.Log?.Invoke("support ticket " + number + " from " + c.Caller.Email + ": " + ticket.UserMessage);
                return new Response_OpenSupportTicket { UserMessage = "Thank you. Your support ticket number is " + number + "; we will contact you at " + c.Caller.Email + "." };
            });
            AddAction("abbreviations/save", SaveShortcut);
            AddAction("abbreviations/delete", c => Shortcuts(c).RemoveAll(s => string.Equals(s.Anchor, c.Body<string>(), StringComparison.OrdinalIgnoreCase)));

            Add("device/startregistration", StartDeviceRegistration);
            Add("device/completeregistration", CompleteDeviceRegistration);
            Add("device/renewregistration", c =>
            {
                var old = c.Body<Request_RenewDeviceRegistration>()?.OldAuthenticationToken ?? "";
                if (!_state.DeviceTokens.TryGetValue(old, out var registration) || registration.UserId != c.Caller.UserId)
                    throw Fault("NOT_AUTHORIZED", "Device not registered", "This device is not registered any more. Please register it again.");
                _state.DeviceTokens.Remove(old);
                return IssueDeviceToken(registration);
            });

            Add("delegates/getpendingrequests", GetPendingDelegations);
            Add("delegates/getprincipals", c => c.Subscription.Delegations.Where(d => d.Approved && d.DelegateUserId == c.Caller.UserId).Select(d => Summary(d.PrincipalUserId)).ToList());
            Add("delegates/getdelegates", c => c.Subscription.Delegations.Where(d => d.Approved && d.PrincipalUserId == c.Actor.UserId).Select(d => Summary(d.DelegateUserId)).ToList());
            Add("delegates/getprincipalpermissions", c => c.Subscription.Member(c.Actor.UserId).Permissions);
            // Timekeepers of the subscription (not the caller) whose name or e-mail holds the text.
            Add("delegates/searchprincipals", c => c.Subscription.Members.Where(m => m.UserId != c.Caller.UserId && m.Permissions.Contains("Timekeeper"))
                .Select(m => _state.FindUser(m.UserId)).Where(u => u != null && (u.FirstName + " " + u.LastName + " " + u.Email).Contains((c.Body<Request_Search>()?.Text ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
                .Select(u => u.ToSummary()).ToList());
            AddAction("delegates/request", RequestDelegateAccess);
            AddAction("delegates/resolve", ResolveDelegateRequest);
            Add("delegates/revoke", c =>
            {
                // The principal ends a delegate's access (PrincipalUserId 0 = the caller), or the delegate its own.
                var request = c.Body<Request_RevokeDelegateAccess>() ?? new Request_RevokeDelegateAccess();
                var principal = request.PrincipalUserId > 0 ? request.PrincipalUserId : c.Caller.UserId;
                if (principal != c.Caller.UserId && request.DelegateUserId != c.Caller.UserId)
                    throw Fault("NOT_AUTHORIZED", "Not authorized", "Only the timekeeper or the delegate can end a delegation.");
                c.Subscription.Delegations.RemoveAll(d => d.PrincipalUserId == principal && d.DelegateUserId == request.DelegateUserId);
                // The delegate no longer starts working for this timekeeper.
                if (c.Subscription.Property(request.DelegateUserId, "iTK.Delegation.DefaultPrincipalId") == principal.ToString(CultureInfo.InvariantCulture))
                    c.Subscription.SetProperty(request.DelegateUserId, "iTK.Delegation.DefaultPrincipalId", "0");
                return new Empty();
            });
        }

        // Password sign-in, or sign-in with a device token from device registration.
        object Authenticate(Call c)
        {
            var credentials = c.Context.Credentials ?? new AccountCredentials();
            var user = _state.FindUser(credentials.UserName);
            DeviceRegistration device = null;
            var valid = user != null && (!string.IsNullOrEmpty(credentials.Password)
                ? user.Password.Length > 0 && user.Password == credentials.Password
                : _state.DeviceTokens.TryGetValue(credentials.AuthenticationToken ?? "", out device) && device.UserId == user.UserId);
            if (!valid)
                throw Fault("BAD_LOGIN", "Sign-in failed", "The email address or password is not correct.");
            return _state.IssueToken(user, device?.DeviceId);
        }

        // Sign-in through a third-party provider. The provider is a plain stand-in here: the bearer
        // "sso:<email>" vouches for that user.
        object AuthenticateSso(Call c)
        {
            const string scheme = "Bearer sso:";
            var bearer = (c.Authorization ?? "").Trim();
            var user = bearer.StartsWith(scheme, StringComparison.OrdinalIgnoreCase) ? _state.FindUser(bearer.Substring(scheme.Length)) : null;
            if (user == null)
                throw Fault("BAD_LOGIN", "Sign-in failed", "The sign-in provider did not confirm who you are.");
            return _state.IssueToken(user, null);
        }

        object ForgotPassword(Call c)
        {
            var name = c.Body<Request_ForgotPassword>()?.Username ?? "";
            if (_state.FindUser(name) != null)
                ServerStandIn.Log?.Invoke("password reset mail sent to " + name);
            return new Response_ForgotPassword { UserMessage = "If an account exists for " + name + ", we have sent it an email with a link to reset the password." };
        }

        // The URL of the sign-in page for this request (its id after the application's name).
        object SamlAuthnRequest(Call c)
        {
            var request = c.Body<Request_GetSamlAuthnRequest>() ?? new Request_GetSamlAuthnRequest();
            var user = _state.FindUser(request.Username);
            if (user?.Authority != SignInInfo.Authorities.Saml2)
                return new Response_GetSamlAuthnRequest { IsValid = false, Url = "", Message = "Single sign-on is not set up for this account." };
            var id = Guid.NewGuid().ToString("N");
            _state.SamlRequests[id] = user.UserId;
            return new Response_GetSamlAuthnRequest { IsValid = true, Url = "https://services.hostedsvc.example/sso/saml/" + Uri.EscapeDataString(request.ApplicationName ?? "itk") + "/" + id + "/", Message = "" };
        }

        // GET sso/saml/APP/ID/...: the sign-in provider's page. The provider is a plain stand-in here: it signs in
        // the user of the request without asking anything, and its answer sets the cookie with a device token.
        async Task SamlSignInPage(HttpContext http)
        {
            var id = http.Request.Path.Value.Split('/', StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(3) ?? "";
            string text;
            lock (_state.Sync)
            {
                if (_state.SamlRequests.Remove(id, out var userId))
                {
                    var device = IssueDeviceToken(new DeviceRegistration { UserId = userId, DeviceId = Guid.NewGuid().ToString("D"), MethodId = "SAML" });
                    http.Response.Headers.SetCookie = "alvatia-authenticationtoken=" + device.AuthenticationToken + "; Path=/; Secure; HttpOnly";
                    text = "Signed in as " + _state.FindUser(userId).Email + ". Returning to iTimeKeep.";
                }
                else
                {
                    http.Response.StatusCode = 404;
                    text = "This sign-in request is not known or was used already. Please sign in again.";
                }
            }
            ServerStandIn.Log?.Invoke("GET " + http.Request.Path + " -> " + http.Response.StatusCode);
            http.Response.ContentType = "text/html; charset=utf-8";
            await http.Response.WriteAsync("<html><body><p>" + WebUtility.HtmlEncode(text) + "</p></body></html>");
        }

        static VersionInformation Version()
        {
            return new VersionInformation
            {
                iTimeKeepAPI = 3, BillingSystemAPI = new BillingSystemVersion { BillingAPI = 3, Backend = 1 }, Build = new BuildVersion { Build = 1, Revision = 0 }
            };
        }

        object GetSubscriptions(Call c)
        {
            return _state.Subscriptions.Where(s => s.Member(c.Caller.UserId) != null).Select(s => new SubscriptionUserProfile
            {
                Subscription = new SubscriptionInformation
                {
                    SubscriptionId = s.SubscriptionId, SubscriptionName = s.SubscriptionName, IsAvailable = s.IsAvailable,
                    IsRestricted = s.IsRestricted, ServiceURLs = s.ServiceURLs, Version = Version(),
                    BillingSystem = new SystemInformation { SystemId = "standin", SystemLabel = "Stand-in billing system", VersionNumber = "3.1", VersionName = "3.1" }
                },
                User = c.Caller.ToProfile(),
                Permissions = s.Member(c.Caller.UserId).Permissions.ToList()
            }).ToList();
        }

        // The actor's value of each name (own, else the subscription's); names without a value are
        // left out, so the client takes its defaults.
        object GetProperties(Call c)
        {
            return (c.Body<List<string>>() ?? new List<string>()).Distinct()
                .Where(name => c.Subscription.Property(c.Actor.UserId, name) != null)
                .Select(name => new PropertyInfo
                {
                    PropertyName = name, PropertyValue = c.Subscription.Property(c.Actor.UserId, name),
                    PropertyLevel = c.Subscription.HasOwnProperty(c.Actor.UserId, name) ? PropertyLevelType.ForUser : 10
                }).ToList();
        }

        object SetProperties(Call c)
        {
            var updates = c.Body<List<PropertyUpdateInfo>>() ?? new List<PropertyUpdateInfo>();
            foreach (var update in updates.Where(u => !string.IsNullOrWhiteSpace(u.Info?.PropertyName)))
            {
                c.Subscription.SetProperty(c.Actor.UserId, update.Info.PropertyName, update.Info.PropertyValue);
                update.Info.PropertyLevel = PropertyLevelType.ForUser;
            }
            return updates;
        }

        void UpdateProfile(Call c)
        {
            var profile = c.Body<UserProfile>() ?? new UserProfile();
            var user = c.Caller;
            user.FirstName = profile.FirstName ?? user.FirstName;
            user.LastName = profile.LastName ?? user.LastName;
            user.Phone = profile.Phone ?? user.Phone;
            user.Title = profile.Title ?? user.Title;
            user.PracticeArea = profile.PracticeArea ?? user.PracticeArea;
            user.TimeZone = profile.TimeZone ?? user.TimeZone;
            user.Location = profile.Location ?? user.Location;
            user.Initials = string.IsNullOrWhiteSpace(profile.Initials) ? user.Initials : profile.Initials;
        }

        object UploadAvatar(Call c)
        {
            var image = c.Body<string>();
            if (!Convert.TryFromBase64String(image, new byte[image.Length], out _))
                throw Fault("FAILED", "Picture not saved", "The picture could not be read.");
            c.Caller.AvatarImage = image;
            return "https://services.hostedsvc.example/rest/services/itimekeep/v3/avatar/" + c.Caller.UserId.ToString(CultureInfo.InvariantCulture) + "-" + _state.NewId() + ".png";
        }

        static List<ExpadingAbbreviation> Shortcuts(Call c)
        {
            if (!c.Subscription.Shortcuts.TryGetValue(c.Actor.UserId, out var list))
                c.Subscription.Shortcuts[c.Actor.UserId] = list = new List<ExpadingAbbreviation>();
            return list;
        }

        void SaveShortcut(Call c)
        {
            var shortcut = c.Body<ItkShortcut>();
            if (string.IsNullOrWhiteSpace(shortcut?.Anchor))
                throw Fault("FAILED", "Shortcut not saved", "A shortcut needs the text that it expands.");
            Shortcuts(c).RemoveAll(s => string.Equals(s.Anchor, shortcut.Anchor, StringComparison.OrdinalIgnoreCase));
            Shortcuts(c).Add(new ExpadingAbbreviation { Anchor = shortcut.Anchor, ExpandedText = shortcut.ExpandedText ?? "", Kind = "User" });
        }

        // "Silent" registers at once, unless the subscription requires verification
        // (ITK.ITK_RequireDeviceRegistration); then a six-digit code is "mailed" (to the log).
        object StartDeviceRegistration(Call c)
        {
            var request = c.Body<Request_StartDeviceRegistration>() ?? new Request_StartDeviceRegistration();
            var silent = !string.Equals(request.PreferredMethodId, "Email", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(c.Subscription.Property(c.Caller.UserId, "ITK.ITK_RequireDeviceRegistration"), "true", StringComparison.OrdinalIgnoreCase);
            var registration = new DeviceRegistration
            {
                UserId = c.Caller.UserId,
                DeviceId = string.IsNullOrWhiteSpace(request.DeviceInfo?.DeviceId) ? Guid.NewGuid().ToString("D") : request.DeviceInfo.DeviceId,
                MethodId = silent ? "Silent" : "Email",
                VerificationCode = silent ? "Silent" : RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6", CultureInfo.InvariantCulture)
            };
            var blob = Guid.NewGuid().ToString("N");
            _state.PendingRegistrations[blob] = registration;
            if (!silent)
                ServerStandIn.Log?.Invoke("device verification code for " + c.Caller.Email + ": " + registration.VerificationCode);
            return new Response_StartDeviceRegistration { DeviceId = registration.DeviceId, MethodId = registration.MethodId, CompleteRegistrationBlob = blob };
        }

        object CompleteDeviceRegistration(Call c)
        {
            var request = c.Body<Request_CompleteDeviceRegistration>() ?? new Request_CompleteDeviceRegistration();
            if (!_state.PendingRegistrations.TryGetValue(request.RegistrationBlob ?? "", out var registration) || registration.UserId != c.Caller.UserId)
                throw Fault("NOT_AUTHORIZED", "Registration not found", "This device registration has expired. Please start again.");
            if (!string.Equals(request.VerificationCode?.Trim(), registration.VerificationCode, StringComparison.OrdinalIgnoreCase))
                throw Fault("FAILED", "Wrong code", "The verification code is not correct.");
            _state.PendingRegistrations.Remove(request.RegistrationBlob);
            return IssueDeviceToken(registration);
        }

        Response_CompleteDeviceRegistration IssueDeviceToken(DeviceRegistration registration)
        {
            var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
            _state.DeviceTokens[token] = registration;
            return new Response_CompleteDeviceRegistration { DeviceId = registration.DeviceId, AuthenticationToken = token };
        }

        UserSummary Summary(int userId) => _state.FindUser(userId)?.ToSummary() ?? new UserSummary { UserId = userId };

        object GetPendingDelegations(Call c)
        {
            var pending = new Response_PendingDelegationRequests();
            foreach (var d in c.Subscription.Delegations.Where(d => !d.Approved))
            {
                if (d.DelegateUserId == c.Caller.UserId)
                    pending.SentForApproval.Add(new DelegationRequest { User = Summary(d.PrincipalUserId), RequestTime = d.RequestTime, RequestReason = d.RequestReason });
                if (d.PrincipalUserId == c.Caller.UserId)
                    pending.ReceivedForApproval.Add(new DelegationRequest { User = Summary(d.DelegateUserId), RequestTime = d.RequestTime, RequestReason = d.RequestReason });
            }
            return pending;
        }

        void RequestDelegateAccess(Call c)
        {
            var request = c.Body<Request_RequestDelegateAccess>() ?? new Request_RequestDelegateAccess();
            if (c.Subscription.Member(request.PrincipalUserId)?.Permissions.Contains("Timekeeper") != true || request.PrincipalUserId == c.Caller.UserId)
                throw Fault("FAILED", "Request not sent", "This user cannot be asked for delegate access.");
            if (!c.Subscription.Delegations.Any(d => d.PrincipalUserId == request.PrincipalUserId && d.DelegateUserId == c.Caller.UserId))
                c.Subscription.Delegations.Add(new StandInDelegation { PrincipalUserId = request.PrincipalUserId, DelegateUserId = c.Caller.UserId, RequestReason = request.RequestReason ?? "", RequestTime = StandInState.NowUtc() });
        }

        // Only the principal answers a request; a denied request is dropped.
        void ResolveDelegateRequest(Call c)
        {
            var request = c.Body<Request_ResolveDelegateRequest>() ?? new Request_ResolveDelegateRequest();
            if (request.PrincipalUserId > 0 && request.PrincipalUserId != c.Caller.UserId)
                throw Fault("NOT_AUTHORIZED", "Not authorized", "Only the timekeeper can answer a delegation request.");
            var delegation = c.Subscription.Delegations.FirstOrDefault(d => d.PrincipalUserId == c.Caller.UserId && d.DelegateUserId == request.DelegateUserId && !d.Approved)
                ?? throw Fault("FAILED", "Request not found", "There is no pending request from this user.");
            if (request.ApproveOrDenyRequest)
                delegation.Approved = true;
            else
                c.Subscription.Delegations.Remove(delegation);
        }
    }
}
