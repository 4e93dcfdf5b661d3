/*
 * Holds one abbreviation entry made of an anchor, its expanded text and a kind, all starting as
 * empty strings.
 */
namespace iTimeKeepContracts.v3
{
    public class ExpadingAbbreviation : iTimeKeepBase
    {
        public string Anchor { get; set; }

        public string ExpandedText { get; set; }

        public string Kind { get; set; }

        public ExpadingAbbreviation()
        {
            Anchor = "";
            ExpandedText = "";
            Kind = "";
        }
    }
}
