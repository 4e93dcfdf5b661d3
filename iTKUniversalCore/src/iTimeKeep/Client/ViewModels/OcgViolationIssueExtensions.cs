/*
 * Maps an OCG violation issue onto a ComplianceIssue. It copies the validation message kind and
 * text, the rule and scope ids, and NeedsAck as its string form.
 */
using System.Collections.Generic;
using ElvaVik.iTimeKeep.SDK.v3.Models;
using iTimeKeepContracts.v3.OCG;

namespace iTimeKeep.Client.ViewModels
{
    public static class OcgViolationIssueExtensions
    {
        public static ComplianceIssue ToComplianceIssue(this OcgViolationIssue issue)
        {
            var result = new ComplianceIssue
            {
                issue_type = issue.ValidationMessage.Kind,
                message = issue.ValidationMessage.Text,
                needs_ack = issue.NeedsAck.ToString(),
                rule = issue.RuleId,
                scope = issue.ScopeId,
            };

            result.NarrativeResult = issue.CompilationInfo?.NarrativeResult;
            // When the compilation info carries a narrative result, workDescription is named as
            // the failing field. A missing CompilationInfo leaves both NarrativeResult and
            // FailingFields null.
            result.FailingFields = issue.CompilationInfo?.NarrativeResult != null ? new List<string> { "workDescription" } : null;

            return result;
        }
    }
}
