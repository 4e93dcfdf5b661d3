/*
 * Describes delegation requests and groups pending ones for a response. DelegationRequest ties a
 * user summary to a request time, reason and expiration date, all stored as strings.
 * Response_PendingDelegationRequests splits requests into those sent and those received for
 * approval.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class DelegationRequest
    {
        /// <summary>
        /// The strings start empty and User is a fresh UserSummary, so a request built without
        /// input has no null members.
        /// </summary>
        public DelegationRequest()
        {
            User = new UserSummary();
            RequestTime = "";
            RequestReason = "";
            ExpirationDate = "";
        }

        public UserSummary User { get; set; }

        public string RequestTime { get; set; }

        public string RequestReason { get; set; }            // Optional

        public string ExpirationDate { get; set; }
    }

    public class Response_PendingDelegationRequests : iTimeKeepBase
    {
        public Response_PendingDelegationRequests()
        {
            // Both lists start empty, so a response with nothing pending serializes as empty
            // lists.
            SentForApproval = new List<DelegationRequest>();
            ReceivedForApproval = new List<DelegationRequest>();
        }

        public List<DelegationRequest> SentForApproval { get; set; }
        public List<DelegationRequest> ReceivedForApproval { get; set; }
    }
}
