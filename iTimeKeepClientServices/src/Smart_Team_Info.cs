/*
 * Plain data holders for participants and team details; only Participant adds behavior.
 */
using System;
using System.Collections.Generic;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.Services
{
	public class Participant
	{
		public UserSummaryExtended User { get; set; }
		public bool Selected { get; set; }
		public bool Enabled { get; set; }

		/// <summary>
		/// Two participants are equal when their users share a UserId. GetHashCode hashes the same
		/// id, giving 0 for a null User, so hashed collections agree with Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			var item = (Participant)obj;
			return User.UserId == item?.User.UserId;
		}

		public override int GetHashCode()
		{
			return User?.UserId.GetHashCode() ?? 0;
		}
	}

	public class SmartTeam
	{
		public string MatterId { get; set; }
		public List<UserSummaryExtended> Team { get; set; }

	}
	public class SmartTeamInfo
	{
		public List<Participant> Participants { get; set; }
		public UserSummary CreatedBy { get; set; }
		public DateTime CreatedDateTime { get; set; }

		public string EventId { get; set; }
	}
}
