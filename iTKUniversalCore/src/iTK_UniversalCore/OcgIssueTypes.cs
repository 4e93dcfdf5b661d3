/*
 * Holds the string values for issue types: error, warning and info.
 */
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    public class OcgIssueTypes
    {
        public const string error = "error";
        public const string warning = "warning";
        public const string info = "info";

        public OcgIssueTypes()
        {
        }
    }
}
