/*
 * Holds one holiday as a date string and a label, both empty by default.
 */
namespace iTimeKeepContracts.v3
{
    public class HolidayItem : iTimeKeepBase
    {
        public string Date { get; set; }

        public string Label { get; set; }

        public HolidayItem()
        {
            Date = "";
            Label = "";
        }
    }
}
