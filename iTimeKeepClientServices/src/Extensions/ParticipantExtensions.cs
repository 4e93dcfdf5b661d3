/*
 * Converts user summaries into Participant objects, each carrying the same Selected and Enabled
 * flags, both false unless given.
 */
using System.Collections.Generic;
using System.Linq;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.Services.Extensions
{
  public static class ParticipantExtensions
  {
    static Participant ToParticipant(this UserSummaryExtended user, bool selected = false, bool enabled = false)
    {
      return new Participant
      {
        Enabled = enabled,
        Selected = selected,
        User = user
      };
    }

    /// <summary>
    /// A plain UserSummary is copied field by field into a new UserSummaryExtended with an empty
    /// AvatarURL, whereas the overload above stores the given extended object itself.
    /// </summary>
    static Participant ToParticipant(this UserSummary user, bool selected = false, bool enabled = false)
    {
      return new Participant
      {
        Enabled = enabled,
        Selected = selected,
        User = new UserSummaryExtended
        {
          FirstName = user.FirstName,
          AvatarURL = string.Empty,
          LastName = user.LastName,
          UserId = user.UserId,
          UserName = user.UserName
        }
      };
    }

    public static IEnumerable<Participant> ToParticipants(this IEnumerable<UserSummaryExtended> users, bool selected = false, bool enabled = false)
    {
      // Select is deferred: nothing is converted until enumeration, and each enumeration builds
      // new Participant objects, so flags changed on one pass are not seen on the next.
      return users.Select(x => x.ToParticipant(selected, enabled));
    }

    public static IEnumerable<Participant> ToParticipants(this IEnumerable<UserSummary> users, bool selected = false, bool enabled = false)
    {
      return users.Select(x => x.ToParticipant(selected, enabled));
    }
  }
}
