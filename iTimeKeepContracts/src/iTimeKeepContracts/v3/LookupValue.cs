/*
 * A labelled lookup entry grouped by kind; the constructor sets all three strings to empty rather
 * than null.
 */
namespace iTimeKeepContracts.v3
{
    public class LookupValue : iTimeKeepBase
    {
        public LookupValue()
        {
            Kind = "";
            LookupId = "";
            LookupLabel = "";
        }

        public string Kind { get; set; }

        public string LookupId { get; set; }

        public string LookupLabel { get; set; }
    }
}
