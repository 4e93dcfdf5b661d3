/*
 * Exposes the remote v3 time-keeping operations as async methods: time entries, timers and timer
 * templates, delegation, device registration, properties, profile, temporary matters and
 * statistics. Apart from the string-based SavePropertyValue, each method first awaits an
 * authentication check on the inherited Account. If that check fails, the method returns the error
 * in a typed response without contacting the service. Otherwise it gets a proxy for the
 * subscription base URL, builds a call context, wraps its payload with that context and awaits the
 * matching proxy operation. Most methods return the proxy reply unchanged, while GetPropertyValue
 * and the SavePropertyValue overloads reshape it.
 */
using ElvaVik.iTimeKeep.WebServices;
using ElvaVik.iTimeKeep.WebServices.v3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using ElvaVik.iTimeKeep.SDK.v3.Models;

namespace ElvaVik.iTimeKeep.SDK.v3.iTimeKeep
{
	/// <summary>
	/// Declares no fields, so all of its state comes from the base class: Account,
	/// ITKBaseURL_ForSubscription, SimulateNoInternet, GetServiceProxy and
	/// CreateServiceCallContext. Every method is virtual, so a subclass can override any single
	/// remote call and leave the others unchanged.
	/// </summary>
	public class iTimeKeepClient_Private : iTimeKeepClient
	{
		/// <summary>
		/// Passes the account straight to the base constructor. That inherited Account later
		/// supplies the authentication check that opens each method.
		/// </summary>
		public iTimeKeepClient_Private(iTimeKeepAccount account)
			: base(account)
		{
		}

		#region Methods

		/// <summary>
		/// Sends a principal search with a context built from false. The delegation, profile,
		/// lookup, support-ticket and device-registration methods also pass false. The time-entry,
		/// timer, shortcut, matter and statistics methods pass true.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<UserSummary>>> SearchPrincipals(Request_Search request)
		{
			// Authentication is awaited before any proxy is created, so a failed check never
			// reaches the network. The outcome is a GenericError value that the method inspects;
			// the failure is not thrown.
			GenericError initError = await Account.EnsureUserAuthenticated();
			// On failure the caller still gets a ServiceResponse of the declared type, with a null
			// payload and initError. Callers can therefore handle a failed sign-in and a failed
			// remote call through the same reply shape.
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<UserSummary>>(null, initError);

			// A proxy is requested on every call rather than cached here. The current
			// ITKBaseURL_ForSubscription and SimulateNoInternet values are read each time, so a
			// change to either takes effect on the next call.
			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			// This flag is the same one that GetPropertyValue and the property-saving methods
			// expose to callers as forPrincipal. Here it is fixed to false.
			ServiceCallContext context = CreateServiceCallContext(false);
			// InitializeServiceRequest pairs the context with the payload. The awaited reply is
			// passed back without inspection, so any remote error reaches the caller only through
			// the reply's own status.
			var svcResponse = await proxy.SearchPrincipals(Utils.InitializeServiceRequest<Request_Search>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Reads one property by sending a one-name list to the bulk GetPropertyValues operation
		/// and then picking the matching entry out of the reply.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<string>> GetPropertyValue(string propertyName, bool forPrincipal)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<string>(null, initError);

			// Seeds the result with an empty string and a null error before the remote call. A
			// successful reply that lacks the requested name therefore returns that seed rather
			// than null.
			var response = Utils.InitializeServiceResponse<string>("", null);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			// Unlike most methods, the caller's forPrincipal chooses the context flag here.
			ServiceCallContext context = CreateServiceCallContext(forPrincipal);
			var svcResponse = await proxy.GetPropertyValues(Utils.InitializeServiceRequest<List<string>>(context, new List<string>() { propertyName }));
			// A remote error is copied onto the seeded string response through
			// SetServiceCallStatus. The caller therefore receives the service status while the
			// return type stays ServiceResponse<string> rather than the list type.
			if (Utils.IsError(svcResponse.Status))
				return Utils.SetServiceCallStatus(response, svcResponse.Status);

			// Matches with C# string ==, which is ordinal and case-sensitive, and keeps the first
			// match if names repeat. Example: asking for "Theme" when the reply holds only "theme"
			// finds nothing, so the seeded value is returned.
			var getResponse = svcResponse.Response.Where(p => p.PropertyName == propertyName).FirstOrDefault();
			if (getResponse != null)
				response.Response = getResponse.PropertyValue;

			return response;
		}

		/// <summary>
		/// Sends the whole TimeEntry rather than just an identifier, with a context built from
		/// true. The service reply is typed as TimeEntry.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<TimeEntry>> DeleteTimeEntry(TimeEntry entry)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<TimeEntry>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.DeleteTimeEntry(Utils.InitializeServiceRequest<TimeEntry>(context, entry));

			return svcResponse;
		}

		/// <summary>
		/// Fetches time entries using the criteria in the request. GetTimeEntriesById returns the
		/// same Response_GetTimeEntries type, so one handler can process both replies.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_GetTimeEntries>> GetTimeEntries(Request_GetTimeEntries request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_GetTimeEntries>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetTimeEntries(Utils.InitializeServiceRequest<Request_GetTimeEntries>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Returns the same reply type as GetTimeEntries but selects entries through its own
		/// request type and a separate proxy operation.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_GetTimeEntries>> GetTimeEntriesById(Request_GetTimeEntriesById request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_GetTimeEntries>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetTimeEntriesById(Utils.InitializeServiceRequest<Request_GetTimeEntriesById>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Starts a timer from a TimerInfo. Its reply type, Response_StartTimer, differs from the
		/// TimerInfo returned by StopTimer, RestoreTimerHistory and SetTimer.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_StartTimer>> StartTimer(TimerInfo request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_StartTimer>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.StartTimer(Utils.InitializeServiceRequest<TimerInfo>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Takes a TimeEntryVersion, the same input type SubmitIncompleteTimeEntry takes, and
		/// returns a TimerInfo.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<TimerInfo>> StopTimer(TimeEntryVersion request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<TimerInfo>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.StopTimer(Utils.InitializeServiceRequest<TimeEntryVersion>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// The string payload goes to the service as given, with no local check. A null or empty
		/// value is sent unchanged.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_GetTimerHistory>> GetTimerHistory(string request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_GetTimerHistory>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetTimerHistory(Utils.InitializeServiceRequest<string>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// The request travels as a Request_RestoreTimer and the reply is a TimerInfo, the same
		/// reply type as StopTimer and SetTimer.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<TimerInfo>> RestoreTimerHistory(Request_RestoreTimer request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<TimerInfo>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.RestoreTimerHistory(Utils.InitializeServiceRequest<Request_RestoreTimer>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Sends a TimerInfo and gets a TimerInfo back. StartTimer takes the same input type but
		/// returns Response_StartTimer instead.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<TimerInfo>> SetTimer(TimerInfo request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<TimerInfo>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.SetTimer(Utils.InitializeServiceRequest<TimerInfo>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Submits free text wrapped in a Request_TimeEntryText. The reply is the same
		/// Response_TimeEntryChange that UpdateTimeEntry and both offline-sync methods return.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_TimeEntryChange>> AddTimeEntryFromText(Request_TimeEntryText request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_TimeEntryChange>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.AddTimeEntryFromText(Utils.InitializeServiceRequest<Request_TimeEntryText>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Uses Request_TimeEntryChange, the same request type as the two offline-sync methods, but
		/// calls its own proxy operation.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_TimeEntryChange>> UpdateTimeEntry(Request_TimeEntryChange request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_TimeEntryChange>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.UpdateTimeEntry(Utils.InitializeServiceRequest<Request_TimeEntryChange>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Takes a TimeEntryVersion, like StopTimer, and returns the resulting TimeEntry from the
		/// service.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<TimeEntry>> SubmitIncompleteTimeEntry(TimeEntryVersion request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<TimeEntry>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.SubmitIncompleteTimeEntry(Utils.InitializeServiceRequest<TimeEntryVersion>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Acts on a whole TimePeriod and returns a string payload. ReleaseTimecardsById works from
		/// a list of identifiers and returns a nullable integer instead.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<string>> ReleaseTime(TimePeriod period)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<string>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.ReleaseTime(Utils.InitializeServiceRequest<TimePeriod>(context, period));

			return svcResponse;
		}

		/// <summary>
		/// All three device-registration methods build their context from false. Start and Complete
		/// each have their own reply type.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_StartDeviceRegistration>> StartDeviceRegistration(Request_StartDeviceRegistration request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_StartDeviceRegistration>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(false);
			var svcResponse = await proxy.StartDeviceRegistration(Utils.InitializeServiceRequest<Request_StartDeviceRegistration>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Returns Response_CompleteDeviceRegistration, which RenewDeviceRegistration also returns.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_CompleteDeviceRegistration>> CompleteDeviceRegistration(Request_CompleteDeviceRegistration request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_CompleteDeviceRegistration>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(false);
			var svcResponse = await proxy.CompleteDeviceRegistration(Utils.InitializeServiceRequest<Request_CompleteDeviceRegistration>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Takes its own request type but reuses the reply type of CompleteDeviceRegistration, so
		/// one handler can process both replies.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_CompleteDeviceRegistration>> RenewDeviceRegistration(Request_RenewDeviceRegistration request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_CompleteDeviceRegistration>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(false);
			var svcResponse = await proxy.RenewDeviceRegistration(Utils.InitializeServiceRequest<Request_RenewDeviceRegistration>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Sends the ticket request with a false-flag context and returns the service reply
		/// unchanged.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_OpenSupportTicket>> OpenSupportTicket(Request_OpenSupportTicket request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_OpenSupportTicket>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(false);
			var svcResponse = await proxy.OpenSupportTicket(Utils.InitializeServiceRequest<Request_OpenSupportTicket>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// GetWorkStats, GetWorkStats_ByMatter and GetTimekeepingStats all take a bare TimePeriod
		/// and all pass true to the context builder. They differ only in proxy operation and reply
		/// type.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<WorkStats>> GetWorkStats(TimePeriod period)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<WorkStats>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetWorkStats(Utils.InitializeServiceRequest<TimePeriod>(context, period));

			return svcResponse;
		}

		/// <summary>
		/// Same TimePeriod input as GetWorkStats, but the reply comes back as WorkStats_ByMatter.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<WorkStats_ByMatter>> GetWorkStats_ByMatter(TimePeriod period)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<WorkStats_ByMatter>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetWorkStats_ByMatter(Utils.InitializeServiceRequest<TimePeriod>(context, period));

			return svcResponse;
		}

		/// <summary>
		/// Same TimePeriod input again, returning TimekeepingStats. GetTimekeepingStats2 below uses
		/// a dedicated request type instead.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<TimekeepingStats>> GetTimekeepingStats(TimePeriod period)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<TimekeepingStats>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetTimekeepingStats(Utils.InitializeServiceRequest<TimePeriod>(context, period));

			return svcResponse;
		}

		/// <summary>
		/// The three delegation-change methods return Empty. Success or failure is read only from
		/// the reply's status.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Empty>> RequestDelegateAccess(Request_RequestDelegateAccess request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Empty>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(false);
			var svcResponse = await proxy.RequestDelegateAccess(Utils.InitializeServiceRequest<Request_RequestDelegateAccess>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Like RequestDelegateAccess, builds its context from false and returns Empty.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Empty>> ResolveDelegateRequest(Request_ResolveDelegateRequest request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Empty>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(false);
			var svcResponse = await proxy.ResolveDelegateRequest(Utils.InitializeServiceRequest<Request_ResolveDelegateRequest>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Returns Empty too, so callers check only the status to learn whether the revoke went
		/// through.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Empty>> RevokeDelegateAccess(Request_RevokeDelegateAccess request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Empty>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(false);
			var svcResponse = await proxy.RevokeDelegateAccess(Utils.InitializeServiceRequest<Request_RevokeDelegateAccess>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Parameterless calls still send a request: a new Empty instance is wrapped with the
		/// context, so the request has the same shape as every other operation.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<UserSummary>>> GetDelegates()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<UserSummary>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(false);
			var svcResponse = await proxy.GetDelegates(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// Returns the same List&lt;UserSummary&gt; type as GetDelegates and SearchPrincipals.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<UserSummary>>> GetPrincipals()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<UserSummary>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(false);
			var svcResponse = await proxy.GetPrincipals(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// Sends an Empty payload with a false-flag context and returns the pending-request reply
		/// as received.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_PendingDelegationRequests>> GetPendingDelegationRequests()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_PendingDelegationRequests>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(false);
			var svcResponse = await proxy.GetPendingDelegationRequests(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// Bulk form of GetPropertyValue. The caller's list is sent unchanged, including an empty
		/// list, and the full PropertyInfo list comes back with no filtering or empty-string
		/// default.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<PropertyInfo>>> GetPropertyValues(List<string> propertyNames, bool forPrincipal)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<PropertyInfo>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(forPrincipal);
			var svcResponse = await proxy.GetPropertyValues(Utils.InitializeServiceRequest<List<string>>(context, propertyNames));

			return svcResponse;
		}

        /// <summary>
        /// Matches GetPropertyValues in proxy operation, context flag and payload. The only
        /// difference is the opening check, which calls
        /// EnsureUserAuthenticatedWithoutAuthCredentials on the account.
        /// </summary>
        public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<PropertyInfo>>> GetPropertyValuesWithoutAuthCredentials(List<string> propertyNames, bool forPrincipal)
        {
            GenericError initError = await Account.EnsureUserAuthenticatedWithoutAuthCredentials();
            if (Utils.IsError(initError))
                return Utils.InitializeServiceResponse<List<PropertyInfo>>(null, initError);

            var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

            ServiceCallContext context = CreateServiceCallContext(forPrincipal);
            var svcResponse = await proxy.GetPropertyValues(Utils.InitializeServiceRequest<List<string>>(context, propertyNames));

            return svcResponse;
        }

        /// <summary>
        /// Builds a single PropertyUpdateInfo and returns only the status of saving it. This method
        /// performs no authentication itself; the overload it calls does.
        /// </summary>
        public virtual async Task<GenericError> SavePropertyValue(string propertyName, string propertyValue, bool forPrincipal)
		{
			var pInfo = new PropertyUpdateInfo();
			// The level is always ForUser whatever forPrincipal holds. forPrincipal reaches only
			// the call context, through the overload.
			pInfo.Info.PropertyLevel = PropertyLevelType.ForUser;
			pInfo.Info.PropertyName = propertyName;
			pInfo.Info.PropertyValue = propertyValue;
			// Chains into the PropertyUpdateInfo overload, which in turn calls SavePropertyValues.
			// One save therefore passes through three methods.
			var svcResponse = await SavePropertyValue(pInfo, forPrincipal);
			// A null reply yields a null GenericError rather than an error object. Otherwise the
			// status from the bulk save is returned as is.
			if (svcResponse == null)
				return null;
			return svcResponse.Status;
		}

		/// <summary>
		/// Single-item form of SavePropertyValues. It wraps the update in a one-element list,
		/// delegates, and unwraps the first returned item. The authentication check runs here and
		/// again inside SavePropertyValues.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<PropertyUpdateInfo>> SavePropertyValue(PropertyUpdateInfo update, bool forPrincipal)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<PropertyUpdateInfo>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(forPrincipal);
			var svcResponse = await this.SavePropertyValues(new List<PropertyUpdateInfo>() { update }, forPrincipal);

			// The null-conditional chain gives a null payload when the bulk reply has no Response
			// or an empty list. The status is copied from the bulk reply either way. Example: if
			// the service echoes one updated PropertyUpdateInfo, that item is returned; if it
			// echoes an empty list, the payload is null with the same status.
			var result = Utils.InitializeServiceResponse<PropertyUpdateInfo>(svcResponse?.Response?.FirstOrDefault(), svcResponse.Status);
			return result;
		}

		/// <summary>
		/// The proxy operation behind this method is named SetPropertyValues. The updates list is
		/// sent in the order given and the reply comes back untouched.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<PropertyUpdateInfo>>> SavePropertyValues(List<PropertyUpdateInfo> updates, bool forPrincipal)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<PropertyUpdateInfo>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(forPrincipal);
			var svcResponse = await proxy.SetPropertyValues(Utils.InitializeServiceRequest<List<PropertyUpdateInfo>>(context, updates));

			return svcResponse;
		}

		/// <summary>
		/// Builds the context from false and sends an Empty payload, like the other parameterless
		/// delegation and profile reads.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<UserProfile>> GetUserProfile()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<UserProfile>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(false);
			var svcResponse = await proxy.GetUserProfile(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// Returns Empty, so the caller learns only whether the update succeeded. The profile type
		/// sent here is the same one GetUserProfile returns.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Empty>> UpdateUserProfile(UserProfile profile)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Empty>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(false);
			var svcResponse = await proxy.UpdateUserProfile(Utils.InitializeServiceRequest<UserProfile>(context, profile));

			return svcResponse;
		}

		/// <summary>
		/// kind is sent as the whole string payload. Which lookup list comes back is decided by the
		/// service.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<LookupValue>>> GetLookupValues(string kind)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<LookupValue>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(false);
			var svcResponse = await proxy.GetLookupValues(Utils.InitializeServiceRequest<string>(context, kind));

			return svcResponse;
		}

		/// <summary>
		/// One of the parameterless reads that pass true to the context builder, unlike
		/// GetUserProfile and GetDelegates, which pass false.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<MessageTransportSettings>> GetMessageReceiverConfigurationForUser()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<MessageTransportSettings>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetMessageReceiverConfigurationForUser(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// Sends the full ItkShortcut object and returns Empty on success.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Empty>> SaveShortcut(ItkShortcut request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Empty>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.SaveShortcut(Utils.InitializeServiceRequest<ItkShortcut>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Deletes by a string key, not by the ItkShortcut object that SaveShortcut takes.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Empty>> DeleteShortcut(string request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Empty>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.DeleteShortcut(Utils.InitializeServiceRequest<string>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Sends a list of strings in one request and gets a list of
		/// Response_GetSmartTeamParticipants back.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<Response_GetSmartTeamParticipants>>> GetMatterParticipants(List<string> request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<Response_GetSmartTeamParticipants>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetMatterParticipants(Utils.InitializeServiceRequest<List<string>>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Posts one Request_AddSmartTeamParticipants and receives a list of
		/// Response_AddSmartTeamParticipants.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<Response_AddSmartTeamParticipants>>> AddParticipantsToTimecard(Request_AddSmartTeamParticipants request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<Response_AddSmartTeamParticipants>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.AddParticipantsToTimecard(Utils.InitializeServiceRequest<Request_AddSmartTeamParticipants>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// A single string selects the timecard. The reply is a Response_SmartTeamHistory rather
		/// than the participant lists used by the two methods above.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_SmartTeamHistory>> GetTimecardParticipants(string request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_SmartTeamHistory>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetTimecardParticipants(Utils.InitializeServiceRequest<string>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Returns a list of strings and builds its context from true. GetPrincipals, by contrast,
		/// builds its context from false.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<string>>> GetPrincipalPermissions()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<string>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetPrincipalPermissions(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// Also parameterless with a true-flag context. It returns a list of
		/// Response_GetPrincipalsWithPermissions.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<Response_GetPrincipalsWithPermissions>>> GetPrincipalsWithPermissions()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<Response_GetPrincipalsWithPermissions>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetPrincipalsWithPermissions(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// Releases by a list of identifiers and returns a nullable integer. ReleaseTime, by
		/// contrast, takes a TimePeriod and returns a string.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<int?>> ReleaseTimecardsById(List<string> request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<int?>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.ReleaseTimecardsById(Utils.InitializeServiceRequest<List<string>>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Creates a temporary matter from one string and returns the created Matter.
		/// UpdateTemporaryMatter takes a structured request, while DeleteTemporaryMatter again
		/// takes a string.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Matter>> AddTemporaryMatter(string request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Matter>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.AddTemporaryMatter(Utils.InitializeServiceRequest<string>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Returns the updated Matter, the same reply type AddTemporaryMatter uses.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Matter>> UpdateTemporaryMatter(Request_UpdateTemporaryMatter request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Matter>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.UpdateTemporaryMatter(Utils.InitializeServiceRequest<Request_UpdateTemporaryMatter>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Deletes by string and returns Empty, so only the status reports the outcome.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Empty>> DeleteTemporaryMatter(string request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Empty>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.DeleteTemporaryMatter(Utils.InitializeServiceRequest<string>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Parameterless read that returns every temporary matter the service supplies as a
		/// List&lt;Matter&gt;.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<Matter>>> GetTemporaryMatters()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<Matter>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetTemporaryMatters(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// Unlike GetTimekeepingStats, which takes a bare TimePeriod, this uses a dedicated request
		/// type and returns TimekeepingStats2.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<TimekeepingStats2>> GetTimekeepingStats2(Request_GetTimekeepingStats2 request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<TimekeepingStats2>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetTimekeepingStats2(Utils.InitializeServiceRequest<Request_GetTimekeepingStats2>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Shares the Request_TimeEntryChange input and Response_TimeEntryChange reply with
		/// UpdateTimeEntry, but goes through a separate offline-sync proxy operation.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_TimeEntryChange>> AddSyncOfflineTimeEntry(Request_TimeEntryChange newEntry)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_TimeEntryChange>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.AddSyncOfflineTimeEntry(Utils.InitializeServiceRequest<Request_TimeEntryChange>(context, newEntry));

			return svcResponse;
		}

		/// <summary>
		/// Same types as AddSyncOfflineTimeEntry. It calls the update form of the offline-sync
		/// operation.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_TimeEntryChange>> UpdateSyncOfflineTimeEntry(Request_TimeEntryChange newEntry)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_TimeEntryChange>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.UpdateSyncOfflineTimeEntry(Utils.InitializeServiceRequest<Request_TimeEntryChange>(context, newEntry));

			return svcResponse;
		}

		/// <summary>
		/// The avatar travels as a string payload and the service replies with a string.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<string>> UploadAvatar(string avatar)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<string>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.UploadAvatar(Utils.InitializeServiceRequest<string>(context, avatar));

			return svcResponse;
		}

		/// <summary>
		/// Sends an Empty payload and returns Empty. The status is the only result.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Empty>> DeleteAvatar()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Empty>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.DeleteAvatar(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// Parameterless read returning a list of CalendarItemStatus, with a context built from
		/// true.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<CalendarItemStatus>>> GetCalendarPreferences()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<CalendarItemStatus>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetCalendarPreferences(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// Sends an Empty payload and returns a Response_ThrivePeriodGoal as received.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_ThrivePeriodGoal>> GetThriveDailyGoal()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_ThrivePeriodGoal>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetThriveDailyGoal(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// Request-based overload. The criteria travel as a Request_GetTimers payload.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_GetTimers>> GetTimers(Request_GetTimers request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_GetTimers>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetTimers(Utils.InitializeServiceRequest<Request_GetTimers>(context, request));

			return svcResponse;
		}

        /// <summary>
        /// No-criteria overload. It sends an Empty payload to a proxy GetTimers that accepts Empty,
        /// and gets back the same Response_GetTimers type as the overload above.
        /// </summary>
        public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_GetTimers>> GetTimers()
        {
            GenericError initError = await Account.EnsureUserAuthenticated();
            if (Utils.IsError(initError))
                return Utils.InitializeServiceResponse<Response_GetTimers>(null, initError);

            var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

            ServiceCallContext context = CreateServiceCallContext(true);
            var svcResponse = await proxy.GetTimers(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

            return svcResponse;
        }

        /// <summary>
        /// Deletes a template by string key and returns Empty.
        /// </summary>
        public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Empty>> DeleteTimerTemplate(string request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Empty>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.DeleteTimerTemplate(Utils.InitializeServiceRequest<string>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Takes a Request_TimerChange and returns a Response_TimerChange, the same pair of types
		/// UpdateTemplate uses.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_TimerChange>> CreateTimerTemplate(Request_TimerChange request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_TimerChange>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.CreateTimerTemplate(Utils.InitializeServiceRequest<Request_TimerChange>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Sends the new ordering in a Request_TimerOrder. Only the status of the Empty reply
		/// reports the result.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Empty>> UpdateOrderTimer(Request_TimerOrder request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Empty>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.UpdateOrderTimer(Utils.InitializeServiceRequest<Request_TimerOrder>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Pins by string key. UnPinTimer takes the same kind of key and mirrors this call.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Empty>> PinTimer(string request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Empty>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.PinTimer(Utils.InitializeServiceRequest<string>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Counterpart to PinTimer, taking the same string key and returning Empty.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Empty>> UnPinTimer(string request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Empty>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.UnPinTimer(Utils.InitializeServiceRequest<string>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Same request and reply types as CreateTimerTemplate, sent to the proxy's update
		/// operation instead.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Response_TimerChange>> UpdateTemplate(Request_TimerChange request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Response_TimerChange>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.UpdateTemplate(Utils.InitializeServiceRequest<Request_TimerChange>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Sends a full TimeEntry and returns the TimeEntry the service reports back.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<TimeEntry>> CreatePausedTimer(TimeEntry request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<TimeEntry>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.CreatePausedTimer(Utils.InitializeServiceRequest<TimeEntry>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Parameterless read returning a list of strings, with a context built from true.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<string>>> GetBlacklistedEvents()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<string>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetBlacklistedEvents(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// The bool is the whole request payload. This uses its own proxy operation rather than the
		/// generic SavePropertyValue path.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<Empty>> SetAppTrackingDeniedProperty(bool value)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<Empty>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.SetAppTrackingDeniedProperty(Utils.InitializeServiceRequest<bool>(context, value));

			return svcResponse;
		}

		/// <summary>
		/// The proxy operation behind this method is named SubmitBulkBatch. The list is sent as
		/// given and a list of Response_BulkSubmit comes back.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<Response_BulkSubmit>>> SubmitBatch(List<Request_BulkSubmit> timeEntriesRequest)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<Response_BulkSubmit>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.SubmitBulkBatch(Utils.InitializeServiceRequest<List<Request_BulkSubmit>>(context, timeEntriesRequest));

			return svcResponse;
		}

		/// <summary>
		/// Asks for status by a list of strings and receives a list of Response_BatchStatus,
		/// following a SubmitBatch call.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<Response_BatchStatus>>> BatchStatus(List<string> timeEntries)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<Response_BatchStatus>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.BatchStatus(Utils.InitializeServiceRequest<List<string>>(context, timeEntries));

			return svcResponse;
		}

		/// <summary>
		/// The proxy operation behind this method is named GetTimerColors. The reply is a list of
		/// TimeColor.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<TimeColor>>> GetTimeColors()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<TimeColor>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetTimerColors(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// Parameterless read of the TimerCategory list, with a context built from true.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<List<TimerCategory>>> GetTimerCategoriesForUser()
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<List<TimerCategory>>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.GetTimerCategoriesForUser(Utils.InitializeServiceRequest<Empty>(context, new Empty()));

			return svcResponse;
		}

		/// <summary>
		/// Sends a Request_SetCategory and returns the affected TimeEntry. AssignTimerCategory
		/// instead returns a TimerCategory.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<TimeEntry>> SetTimerCategory(Request_SetCategory request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<TimeEntry>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.SetTimerCategory(Utils.InitializeServiceRequest<Request_SetCategory>(context, request));

			return svcResponse;
		}

		/// <summary>
		/// Takes a Request_AssignTimerCategory and returns the resulting TimerCategory, without the
		/// TimeEntry that SetTimerCategory returns.
		/// </summary>
		public virtual async Task<iTimeKeepContracts.v3.ServiceResponse<TimerCategory>> AssignTimerCategory(Request_AssignTimerCategory request)
		{
			GenericError initError = await Account.EnsureUserAuthenticated();
			if (Utils.IsError(initError))
				return Utils.InitializeServiceResponse<TimerCategory>(null, initError);

			var proxy = GetServiceProxy(this.ITKBaseURL_ForSubscription, SimulateNoInternet);

			ServiceCallContext context = CreateServiceCallContext(true);
			var svcResponse = await proxy.AssignTimerCategory(Utils.InitializeServiceRequest<Request_AssignTimerCategory>(context, request));

			return svcResponse;
		}

		#endregion

	}
}
