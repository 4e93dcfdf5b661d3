using System;

namespace ElvaVik.iTimeKeep.SDK.v3.Models
{
    /// <summary>
    /// Per-field state for a calendar item, keyed by FieldId.
    /// </summary>
    public class CalendarItemStatus
    {

        // Field or decorated tab guid
        public string FieldId { get; set; }

        // Is this a disabled field
        public Boolean Disabled { get; set; }

        // Do not always send
        public int SortOrder { get; set; }

        public CalendarItemStatus()
        {

        }

    }
}
