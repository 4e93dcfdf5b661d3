/*
 * Pairs an OCG narrative result with the severity given to it.
 */
using iTimeKeepContracts.v3.OCG;

namespace iTK_UniversalCore
{
    public class OcgNarrativesIssue
    {
        public Severity Severity { get; set; }
        public OcgNarrativeResult Narrative { get; set; }
    }
}
