/*
 * A titled list of time card issues that exposes itself through Issues.
 */
using System.Collections.Generic;
namespace iTK_UniversalCore
{
    public class GroupedTimeCardIssues : List<TimeCardIssue>
    {
        public string GroupTitle { get; set; }
        public IEnumerable<TimeCardIssue> Issues => this;
    }
}
