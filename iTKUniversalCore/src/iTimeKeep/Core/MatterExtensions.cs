/*
 * Text helpers for matters: case-insensitive search marking, sort keys chosen by a sort-type
 * string, a combined search string, and display strings for the client and the matter.
 * FilterMatters relies on GetMatterClientString and GetMatterString, and it also reads each item's
 * EffectiveContentFilter. GetMatterString in turn calls IsTemporaryMatter.
 */
using System.Collections.Generic;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;

namespace iTimeKeep.Core {
    public static class MatterExtensions {
        /// <summary>
        /// This marks the items rather than filtering them: every item gets MeetsFilterCriteria
        /// set, and the same sequence is returned. Each item must be a reference, or the flag
        /// writes are lost. A null filter returns the sequence without touching the flags. An empty
        /// filter matches everything, because Contains("") is true.
        /// </summary>
        public static IEnumerable<SearcheableMatter> FilterMatters(this IEnumerable<SearcheableMatter> matters, string filter) {
            if (filter == null) return matters;
            foreach (var sm in matters) {
                sm.MeetsFilterCriteria = sm.TheMatter.GetMatterClientString("-").ToLower().Contains(filter.ToLower())
                    || sm.TheMatter.GetMatterString().ToLower().Contains(filter.ToLower())
                    || sm.EffectiveContentFilter.ToLower().Contains(filter.ToLower());
            }

            return matters;
        }

        /// <summary>
        /// This builds a lowercase sort key by joining two fields in the named order. For example,
        /// "clientnamematternumber" with client "Acme" and label "001" gives "acme001". An unknown
        /// sort type returns "", so all such matters tie.
        /// </summary>
        public static string DetermineEffectiveContent_Sort(this Matter theMatter, string sortType) {
            switch (sortType) {
                case "clientnamemattername":
                    return theMatter.ClientName.ToLower() + theMatter.MatterName.ToLower();
                case "clientnamematternumber":
                    return theMatter.ClientName.ToLower() + theMatter.MatterLabel.ToLower();
                case "clientnumbermattername":
                    return theMatter.ClientLabel.ToLower() + theMatter.MatterName.ToLower();
                case "clientnumbermatternumber":
                    return theMatter.ClientLabel.ToLower() + theMatter.MatterLabel.ToLower();

                case "matternameclientname":
                    return theMatter.MatterName.ToLower() + theMatter.ClientName.ToLower();
                case "matternameclientnumber":
                    return theMatter.MatterName.ToLower() + theMatter.ClientLabel.ToLower();
                case "matternumberclientname":
                    return theMatter.MatterLabel.ToLower() + theMatter.ClientName.ToLower();
                case "matternumberclientnumber":
                    return theMatter.MatterLabel.ToLower() + theMatter.ClientLabel.ToLower();
                default:
                    return "";
            }
        }

        /// <summary>
        /// The five lowercased fields are joined into one string, with "A" between each, so a
        /// single Contains check can search all of them.
        /// </summary>
        public static string DetermineEffectiveContent_Filter(this Matter theMatter) {
            return theMatter.MatterLabel.ToLower() + "A" + theMatter.MatterName.ToLower() + "A" + theMatter.MatterDescription.ToLower() + "A"
                + theMatter.ClientLabel.ToLower() + "A" + theMatter.ClientName.ToLower();
        }

        /// <summary>
        /// A null matter gives the default. A ClientLabel other than "" gives "label: name", for
        /// example "C1: Acme". Otherwise the name is used, or the default when the name is blank.
        /// </summary>
        public static string GetMatterClientString(this Matter matter, string defaultValue = "-") {
            if (matter == null) {
                return defaultValue;
            }

            if (matter.ClientLabel != string.Empty) {
                return matter.ClientLabel + ": " + matter.ClientName;
            }

            return string.IsNullOrWhiteSpace(matter.ClientName) ? defaultValue : matter.ClientName;
        }

        /// <summary>
        /// This follows the same rule as the client string, but with "" as the default. A temporary
        /// matter with no label shows "Temporary Matter" even when it has a name.
        /// </summary>
        public static string GetMatterString(this Matter matter, string defaultValue = "") {
            if (matter == null) {
                return defaultValue;
            }

            if (matter.MatterLabel != string.Empty) {
                return matter.MatterLabel + ": " + matter.MatterName;
            }

            if (matter.IsTemporaryMatter()) {
                return "Temporary Matter";
            }

            return string.IsNullOrWhiteSpace(matter.MatterName) ? defaultValue : matter.MatterName;
        }

        /// <summary>
        /// A null matter counts as not temporary.
        /// </summary>
        public static bool IsTemporaryMatter(this Matter matter) => matter?.Temporary ?? false;
    }
}
