/*
 * Case-insensitive text search over smart codes. A code matches when the filter occurs in its
 * single label or in its effective filter content. A null or empty filter returns the sequence
 * unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using iTK_UniversalCore;

namespace iTimeKeep.Core {
    public static class SmartCodeExtensions {
        public static IEnumerable<SmartCode> FilterCodes(this IEnumerable<SmartCode> codes, string filter) {
            return string.IsNullOrEmpty(filter)
                ? codes
                : codes.Where(
                    code => code.SingleLabel.ToLower().Contains(filter.ToLower()) || code.EffectiveContent_Filter.ToLower().Contains(filter.ToLower()));
        }
    }
}
