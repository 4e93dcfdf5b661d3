/*
 * Declares the delegation state of the signed-in user and the calls that change it. It holds lists
 * of principals, delegates and pending requests in both directions, the principal ids in use, and
 * calls to request, approve or deny, revoke and switch.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
	/// <summary>
	/// The delegation state of the signed-in user: the principals an assistant acts for and the
	/// assistants of a timekeeper.
	/// </summary>
	public interface IDelegationManager
	{
		List<UserSummary> AllPrincipals { get; }
		List<UserSummary> AllDelegates { get; }
		List<DelegationRequest> DelegateRequestsSentForApproval { get; }
		List<DelegationRequest> DelegateRequestsReceivedForApproval { get; }
		bool DelegationEnabled { get; set; }
		int DefaultPrincipalId { get; set; }
		int PrincipalUserId { get; set; }
		UserSummary CurrentPrincipal { get; }
		bool IsWorkingAsDelegate { get; }
		bool CanActAsPrincipal { get; }
		bool CanActAsDelegate { get; }
		void Clear();
		/// <summary>
		/// AddTimekeeperViewModel awaits this with the user's message and checks the returned
		/// GenericError with IsError before closing its view.
		/// </summary>
		Task<GenericError> RequestDelegateAccess(UserSummary theUser, string userMessage);
		Task<GenericError> ApproveOrDenyDelegateRequest(DelegationRequest request, bool approveOrDeny);
		Task<GenericError> RevokeDeletageAccess(UserSummary theUser);
		Task SwitchPrincipal(UserSummary selectedUser);
		int DetermineEffectiveTimekeeperId();
		Task UpdateAssistantPermissionsFromPrincipal();
	}
}
