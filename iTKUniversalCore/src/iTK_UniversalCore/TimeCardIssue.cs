/*
 * Describes one time card problem: its type, severity, label, message, and any OCG narrative
 * results that belong to it.
 */
using System;
using System.Collections.Generic;

namespace iTK_UniversalCore
{
    public class TimeCardIssue
    {
        public IssueType Type { get; set; }
        public Severity Severity { get; set; }
        public string Label { get; set; }
        public string Message { get; set; }
        public List<iTimeKeepContracts.v3.OCG.OcgNarrativeResult> Narratives { get; set; }
    }
}
