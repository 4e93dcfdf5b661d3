/*
 * Per-field preference: a field id, a disabled flag and an integer sort order.
 */
namespace iTimeKeepContracts.v3
{
    public class CalendarStatusPreference
    {
        public string FieldId { get; set; }
        public bool Disabled { get; set; }
        public int SortOrder { get; set; }
    }
}
