/*
 * Plain model pairing an anchor string with the text it expands to.
 */
using iTimeKeepContracts.v3;
using ElvaVik.iTimeKeep.WebServices;

namespace ElvaVik.iTimeKeep.SDK.v3.Models
{
    public class ItkShortcut
    {
        public string Anchor { get; set; }
        public string ExpandedText { get; set; }
    }
}
