using System.Collections.Generic;
using System.Linq;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// Lists the issues of a time entry (matter alerts, OCG results, errors) grouped by kind.
    /// Matter alerts come in through TimeCardIssueExtensions.ToTimeCardIssues. The editor's issues
    /// line opens it.
    /// </summary>
    public class AlertsViewModel : ViewModelBase
    {
        public AlertsViewModel(IEnumerable<TimeCardIssue> issues) : base("Alerts")
        {
            Issues = (issues ?? Enumerable.Empty<TimeCardIssue>())
                .GroupBy(x => x.Type)
                .Select(g =>
                {
                    var group = new GroupedTimeCardIssues { GroupTitle = GroupTitleFor(g.Key) };
                    group.AddRange(g.OrderBy(x => x.Severity));
                    return group;
                })
                .ToList();
        }

        public List<GroupedTimeCardIssues> Issues { get; private set; }

        static string GroupTitleFor(IssueType type)
        {
            switch (type)
            {
                case IssueType.Matter:
                    return "Matter Alerts";
                case IssueType.OCG:
                    return "Validation";
                default:
                    return "Errors";
            }
        }
    }
}
