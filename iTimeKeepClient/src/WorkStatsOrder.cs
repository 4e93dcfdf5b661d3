/*
 * Holds which FieldType appears in each of six display rows; each row is nullable, so a row left
 * unset stays null.
 */
namespace iTimeKeep.Client
{
    public class WorkStatsOrder
    {
        public FieldType? Row1FieldType { get; set; }
        public FieldType? Row2FieldType { get; set; }
        public FieldType? Row3FieldType { get; set; }
        public FieldType? Row4FieldType { get; set; }
        public FieldType? Row5FieldType { get; set; }
        public FieldType? Row6FieldType { get; set; }

        /// <summary>
        /// Returns a new instance on each call with all six rows filled: billable, released, draft,
        /// non-billable, unreleased, error.
        /// </summary>
        public static WorkStatsOrder Default()
        {
            return new WorkStatsOrder()
            {
                Row1FieldType = FieldType.Billable,
                Row2FieldType = FieldType.Released,
                Row3FieldType = FieldType.Draft,
                Row4FieldType = FieldType.NonBillable,
                Row5FieldType = FieldType.UnReleased,
                Row6FieldType = FieldType.Error,
            };
        }
    }
}
