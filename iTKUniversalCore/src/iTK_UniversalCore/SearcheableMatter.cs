/*
 * Wraps a matter for searching, with its effective filter content, a temp-matter flag and a
 * settable match flag that starts true.
 */
using iTimeKeep.Core;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    public class SearcheableMatter
    {
        public Matter TheMatter { get; }
        public string EffectiveContentFilter { get; }
        public bool IsTempMatter { get; }
        public bool MeetsFilterCriteria { get; set; } = true;

        public SearcheableMatter(Matter theMatter, bool isTempMatter = false)
        {
            TheMatter = theMatter;
            // Computed once in the constructor and never refreshed afterward.
            EffectiveContentFilter = theMatter.DetermineEffectiveContent_Filter();
            IsTempMatter = isTempMatter;
        }
    }
}
