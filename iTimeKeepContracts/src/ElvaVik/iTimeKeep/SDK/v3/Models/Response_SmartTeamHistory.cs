/*
 * Model of a smart team's history: the participant summaries, the user who created it, and the
 * creation time.
 */
using System;
using System.Collections.Generic;
using iTimeKeepContracts.v3;
using ElvaVik.iTimeKeep.WebServices;

namespace ElvaVik.iTimeKeep.SDK.v3.Models
{
    public class Response_SmartTeamHistory
    {
        public List<UserSummary> Participants { get; set; }
        public UserSummary CreatedByUser { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
