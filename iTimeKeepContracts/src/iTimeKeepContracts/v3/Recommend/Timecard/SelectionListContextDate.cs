/*
 * Selection list types: a locator that pairs a label with a list id, and context data that pairs a
 * label with its items.
 */
namespace iTimeKeepContracts.v3.Recommend.Timecard
{
    public class SelectionListLocator
    {
        public string SelectionLabel { get; set; }
        public string SelectionListId { get; set; }
    }

    public class SelectionListContextData
    {
        public string SelectionLabel { get; set; }
        public SelectionListItems SelectionItems { get; set; }
    }
}
