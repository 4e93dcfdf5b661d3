/*
 * Bundles system-wide settings: abbreviation and holiday lists, permission flags for updating,
 * deleting and releasing time entries, ten selection labels and custom field definitions. The
 * labels SelectionLabel0 to SelectionLabel9 use the same 0 to 9 numbering as the Selection lists
 * in MatterConstraints and the SelectionId fields in TimeEntry. The lists are created empty, so
 * callers can add to them without null checks.
 */
using System.Collections.Generic;
namespace iTimeKeepContracts.v3
{
    public class GlobalInformation : iTimeKeepBase
    {
        public List<ExpadingAbbreviation> Abbreviations { get; set; }

        public List<HolidayItem> HolidayInformation { get; set; }

        public bool SystemAllowsTimeEntryUpdate { get; set; }

        public bool SystemAllowsTimeEntryDelete { get; set; }

        public bool SystemAllowsTimeEntryRelease { get; set; }

        public string SelectionLabel0 { get; set; }

        public string SelectionLabel1 { get; set; }

        public string SelectionLabel2 { get; set; }

        public string SelectionLabel3 { get; set; }

        public string SelectionLabel4 { get; set; }

        public string SelectionLabel5 { get; set; }

        public string SelectionLabel6 { get; set; }

        public string SelectionLabel7 { get; set; }

        public string SelectionLabel8 { get; set; }

        public string SelectionLabel9 { get; set; }

        public List<CustomTimecardFieldDefinition> CustomFields { get; set; }

        public GlobalInformation()
        {
            Abbreviations = new List<ExpadingAbbreviation>();

            HolidayInformation = new List<HolidayItem>();

            // Update and delete default to allowed, but SystemAllowsTimeEntryRelease is never
            // assigned here, so it keeps the bool default of false until a caller sets it.
            SystemAllowsTimeEntryUpdate = true;
            SystemAllowsTimeEntryDelete = true;

            SelectionLabel0 = "";
            SelectionLabel1 = "";
            SelectionLabel2 = "";
            SelectionLabel3 = "";
            SelectionLabel4 = "";
            SelectionLabel5 = "";
            SelectionLabel6 = "";
            SelectionLabel7 = "";
            SelectionLabel8 = "";
            SelectionLabel9 = "";
            CustomFields = new List<CustomTimecardFieldDefinition>();
        }
    }
}
