/*
 * Session data: its id, recommender names and words to ignore.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3.Recommend
{
    public class SessionInformation
    {
        public string SessionId { get; set; }
        public List<string> Recommenders { get; set; }
        public List<string> IgnoreWords { get; set; }
    }
}
