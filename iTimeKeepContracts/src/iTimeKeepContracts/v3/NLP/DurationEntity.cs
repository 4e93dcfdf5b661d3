/*
 * Duration entity stored as whole seconds; ToString renders compact hour, minute and second parts
 * and skips any part that is zero.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace iTimeKeepContracts.v3.NLP
{
    public class DurationEntity : EntityBase
    {
        public int TotalSeconds { get; set; }

        public override string GetEntityType()
        {
            return EntityTypes.duration;
        }

        public override string ToString()
        {
            // For example, 3725 gives 1h2m5s and 120 gives 2m; zero gives "0 minutes", and nothing
            // else is appended because every part is zero.
            TimeSpan ts = new TimeSpan(0, 0, TotalSeconds);
            var result = new StringBuilder();
            if (ts == TimeSpan.Zero)
            {
                result.Append("0 minutes");
            }

            if (ts.Hours > 0) result.AppendFormat("{0}h", ts.Hours);
            if (ts.Minutes > 0) result.AppendFormat("{0}m", ts.Minutes);
            if (ts.Seconds > 0) result.AppendFormat("{0}s", ts.Seconds);
            return result.ToString();
        }
    }
}
