/*
 * Keeps the client's delegation state: the principal the user is acting for, the principal,
 * delegate and request lists, and the permissions in effect. Request, approve, deny and revoke
 * calls go to the web API service and are then recorded through telemetry. Assigning
 * PrincipalUserId forwards the id to the web API service. SwitchPrincipal sets it before fetching
 * the principal's permissions and merging them into the current subscription's list. Clear returns
 * to acting as oneself and empties the lists in place.
 */
using iTimeKeep.Client;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
	public class DelegationManager : IDelegationManager
	{
		private readonly IAlvatiaWebApiService _alvatiaWebApiService;
		private readonly ISubscriptionService _subscriptionService;
		private readonly IPropertyService _propertyService;
		private readonly ITelemetry _telemetry;
		private int _principalUserId;
		/// <summary>
		/// The assistant's own permissions, kept apart because the current profile's Permissions is
		/// overwritten with the merged list.
		/// </summary>
		private List<string> _assistantOwnPermissions;
		/// <summary>
		/// Profile whose permissions were copied into _assistantOwnPermissions; the copy is taken
		/// again only when a different profile is current, and Clear sets this to null to force
		/// that.
		/// </summary>
		private SubscriptionUserProfile _assistantOwnPermissionsOf;

		//
		// CONSTRUCTOR
		//
		public DelegationManager(ITelemetry telemetry = null,
			IPropertyService propertyService = null,
			IAlvatiaWebApiService alvatiaWebApiService = null,
			ISubscriptionService subscriptionService = null)
		{
			_telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
			_propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
			_subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
			_alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();

			//
			// not reset-able
			//
			AllPrincipals = new List<UserSummary>();
			AllDelegates = new List<UserSummary>();
			DelegateRequestsSentForApproval = new List<DelegationRequest>();
			DelegateRequestsReceivedForApproval = new List<DelegationRequest>();
		}

		//
		// PUBLIC PROPERT(Y)(IES)
		//
		public List<UserSummary> AllPrincipals { get; private set; }
		public List<UserSummary> AllDelegates { get; private set; }
		public List<DelegationRequest> DelegateRequestsSentForApproval { get; private set; }
		public List<DelegationRequest> DelegateRequestsReceivedForApproval { get; private set; }
		public bool DelegationEnabled { get; set; }
		public int DefaultPrincipalId { get; set; }

		//
		// PUBLIC METHODS
		//
		public void Clear()
		{
			AllPrincipals.Clear();
			AllDelegates.Clear();
			DelegateRequestsSentForApproval.Clear();
			DelegateRequestsReceivedForApproval.Clear();
			// Goes through the setter, so the web API service is also given 0, which
			// IsWorkingAsDelegate reads as acting as oneself.
			PrincipalUserId = 0;
			DelegationEnabled = false;
			DefaultPrincipalId = 0;
			_assistantOwnPermissionsOf = null;
		}

		public int PrincipalUserId
		{
			get => _principalUserId;
			set
			{
				_principalUserId = value;
				_alvatiaWebApiService.SetPrincipalUser(_principalUserId);
			}
		}

		public UserSummary CurrentPrincipal
		{
			get
			{
				var rVal = AllPrincipals.FirstOrDefault(p => p.UserId == PrincipalUserId);
				// With no matching principal, including when PrincipalUserId is 0, a placeholder
				// summary is returned rather than null.
				return rVal ?? DummyDatabinding.theUserSummary;
			}
		}

		public bool IsWorkingAsDelegate
		{
			get => PrincipalUserId != 0;
		}

		public bool CanActAsPrincipal
		{
			get
			{
				if (_subscriptionService.CurrentSubscriptionInfo.Permissions.Contains("Timekeeper"))
					return true;
				return false;
			}
		}

		public bool CanActAsDelegate
		{
			get
			{
				if (_subscriptionService.CurrentSubscriptionInfo.Permissions.Contains("Delegate"))
					return true;
				return false;
			}
		}

		public async Task<GenericError> RequestDelegateAccess(UserSummary theUser, string userMessage)
		{
			var result = await _alvatiaWebApiService.RequestDelegateAccess(theUser.UserId, userMessage);
			TrackCustomEvents.RequestDelegateAccess(_telemetry, theUser, userMessage);
			return result.Status;
		}

		public async Task<GenericError> ApproveOrDenyDelegateRequest(DelegationRequest request, bool approveOrDeny)
		{
			// true approves and false denies; the same flag picks the telemetry event.
			var result = await _alvatiaWebApiService.ResolveDelegateRequest(request.User.UserId, approveOrDeny);
			if (approveOrDeny)
			{
				TrackCustomEvents.ApproveDelegateRequest(_telemetry, request.User);
			}
			else
			{
				TrackCustomEvents.DenyDelegateRequest(_telemetry, request.User);
			}
			return result.Status;
		}

		public async Task<GenericError> RevokeDeletageAccess(UserSummary theUser)
		{
			var result = await _alvatiaWebApiService.RevokeDelegateAccess(theUser.UserId);
			TrackCustomEvents.RevokeDelegateAccess(_telemetry, theUser);
			return result.Status;
		}

		public async Task SwitchPrincipal(UserSummary selectedUser)
		{
			await _propertyService.SetAndSendToServerAsync("iTK.Delegation.DefaultPrincipalId", iTimeKeepUtils.IntegerToGlobalString(selectedUser.UserId));
			PrincipalUserId = selectedUser.UserId;
			DefaultPrincipalId = selectedUser.UserId;
			// Runs after PrincipalUserId is set: GetPrincipalPermissions is passed no id, and the
			// setter has already given the new principal to the web API service.
			await UpdateAssistantPermissionsFromPrincipal();

			TrackCustomEvents.SwitchPrincipal(_telemetry, selectedUser);
		}

		public int DetermineEffectiveTimekeeperId()
		{
			// The principal's id while acting as a delegate, otherwise the signed-in user's own
			// UserId.
			return IsWorkingAsDelegate ? PrincipalUserId : ApplicationModel.Model.UserId;
		}

		public async Task UpdateAssistantPermissionsFromPrincipal()
		{
			//
			// combine the permissions from assistant and principal
			//
			// The own list is read again once another profile (a new selection or reload) is current.
			if (_assistantOwnPermissionsOf != _subscriptionService.CurrentSubscriptionInfo)
			{
				_assistantOwnPermissionsOf = _subscriptionService.CurrentSubscriptionInfo;
				_assistantOwnPermissions = _assistantOwnPermissionsOf.Permissions.ToList();
			}
			var assistantPermissions = _assistantOwnPermissions;
			// Example: own [Delegate] with principal A's [Timekeeper, Edit] gives [Timekeeper,
			// Edit, Delegate]; switching to principal B's [Timekeeper] gives [Timekeeper,
			// Delegate], because the merge starts from the stored own list, not the previous
			// result.
			var principalPermissions = await _alvatiaWebApiService.GetPrincipalPermissions();
			// Union keeps each permission once; each call combines the assistant's own
			// permissions with those of the current principal only.
			_subscriptionService.CurrentSubscriptionInfo.Permissions =
				principalPermissions.Union(assistantPermissions).ToList();
		}
	}
}
